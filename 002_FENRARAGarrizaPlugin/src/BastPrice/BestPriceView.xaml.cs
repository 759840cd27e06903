/*
 * Shows bonds in a grid and lets the user rename tab headers and scroll the tab strip. Bond
 * records are read from SQLite on a pool thread and turned into GarrizaBondInfo rows on the UI
 * thread. Rows with a repeated code are dropped, and the rest are kept in three collections: a
 * code list, a lookup by code and the collection bound to uiGrid1. One button starts a background
 * loop that keeps moving randomly chosen rows to the top with new random values, and another
 * button ends it through a shared flag.
 */
using CefSharp;
using LiveCharts.Defaults;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Garriza;
using FENRARA.Data.Plugin.Sqlite;
using FENRARA.Frame;
using FENRARA.Frame.UI;
using FENRARA.Garriza.Plugin.Main;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace FENRARA.Garriza.Plugin.BastPrice
{
    /// <summary>
    /// BestPriceView.xaml 的交互逻辑
    /// </summary>
    public partial class BestPriceView : UserControl
    {

        /// <summary>
        /// Codes in load order; GetList picks random entries from it.
        /// </summary>
        List<string> ListCode = new List<string>();
        /// <summary>
        /// Looks up a row by its code so a row can be found without searching the bound collection.
        /// </summary>
        Dictionary<string, GarrizaBondInfo> dicBond = new Dictionary<string, GarrizaBondInfo>();
        ObservableCollection<GarrizaBondInfo> ListGarrizaBond = new ObservableCollection<GarrizaBondInfo>();
        /// <summary>
        /// Set on the first Loaded event so that later Loaded events do not reload the bonds.
        /// </summary>
        private bool isload;

        #region tabControl
        private const string OverflowScrollviewer = "PART_OverflowScrollviewer";
        /// <summary>
        /// Found in the tab control's template by GetUI; it stays null until GetUI finds a
        /// CustomScrollViewer part.
        /// </summary>
        private CustomScrollViewer _scrollViewerOverflow;
        /// <summary>
        /// The tab whose header is being edited, set by a double-click and read when the edit is
        /// committed.
        /// </summary>
        System.Windows.Controls.TabItem tabItem;
        /// <summary>
        /// True only while TextBox_KeyDown moves focus to the tab, so the LostFocus raised by that
        /// move does not commit the text a second time.
        /// </summary>
        bool isFocus;

        /// <summary>
        /// Widths per tab used by CalculateScrollViewerWidth: 86 for up to two tabs, 84 for up to
        /// five, and 83 beyond that; 83 is also the scroll step.
        /// </summary>
        int TabItemWidth3 = 86;
        int TabItemWidth2 = 84;
        int TabItemWidth = 83;
        public BestPriceView()
        {
            InitializeComponent();
            uiGrid1.DataContext = ListGarrizaBond;
            this.Loaded += BestPriceView_Loaded;
        }



        /// <summary>
        /// Shared by every instance of the view and used for the random codes and values in the
        /// update loop.
        /// </summary>
        private static Random rd = new Random();



        private void BestPriceView_Loaded(object sender, RoutedEventArgs e)
        {
            if (isload)
            {
                return;
            }

            // Both collections are cleared here and again in InitGarrizaBondInfo, so a reload
            // starts from empty.
            isload = true;
            dicBond.Clear();
            ListCode.Clear();

            // Loading runs on a pool thread so the query does not block the UI. The results go
            // back through the Dispatcher because ListGarrizaBond is bound to uiGrid1 and must only
            // change on the UI thread.
            ThreadPool.QueueUserWorkItem(o =>
            {
                List<BondsInfoPo> listBondInfo = SqliteManager.Instance.GetAllBonds();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    InitGarrizaBondInfo(listBondInfo);
                }));
            });
        }

        private void InitGarrizaBondInfo(List<BondsInfoPo> listBondInfo)
        {
            // On a null result nothing is cleared, and the grid keeps its earlier rows.
            if (listBondInfo != null)
            {
                int i = 0;
                ListGarrizaBond.Clear();
                List<GarrizaBondInfo> ListPb = new List<GarrizaBondInfo>();
                foreach (var bondBaseInfo in listBondInfo)
                {
                    i++;
                    GarrizaBondInfo garrizaBond = new GarrizaBondInfo();
                    garrizaBond.IsEnable = true;
                    garrizaBond.Code = bondBaseInfo.Bond_ID;
                    garrizaBond.ShortName = bondBaseInfo.Short_Name;
                    garrizaBond.SettleSpeed = "T+1";
                    // Bid and offer both come from the same closing yield, and an empty value
                    // becomes 0. A non-empty value that is not a number makes Convert.ToDecimal
                    // throw, which stops the load.
                    garrizaBond.ClosePriceBid = string.IsNullOrEmpty(bondBaseInfo.closing_Price_Yield) ? 0 : Convert.ToDecimal(bondBaseInfo.closing_Price_Yield);
                    garrizaBond.ClosePriceOfr = string.IsNullOrEmpty(bondBaseInfo.closing_Price_Yield) ? 0 : Convert.ToDecimal(bondBaseInfo.closing_Price_Yield);

                    garrizaBond.ZeroInterestRate = "--";
                    garrizaBond.NssZeroInterestRate = "--";
                    garrizaBond.RelativePriceDiff = "--";
                    garrizaBond.Yeild =string.IsNullOrEmpty(bondBaseInfo.valuation_yield)? "--": bondBaseInfo.valuation_yield;
                    garrizaBond.MaturityTerm = bondBaseInfo.RemaingingTime;

                    ListPb.Add(garrizaBond);
                }

                // The rows are built first and published afterwards, so the lookup and the code
                // list are filled in the same pass as the bound collection.
                dicBond.Clear();
                ListCode.Clear();
                foreach (var item in ListPb)
                {
                    // If a Bond_ID appears more than once, only the first one is kept. ListCode,
                    // dicBond and ListGarrizaBond always get the same codes in the same order.
                    if (!dicBond.ContainsKey(item.Code))
                    {
                        ListCode.Add(item.Code);
                        dicBond.Add(item.Code, item);
                        ListGarrizaBond.Add(item);
                    }
                }
            }
        }


        private void uiMainTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void uiMainTab_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }


        private void uiGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void GetUI()
        {
            // FindName returns a part only once the template has been applied, so this must run
            // after that.
            _scrollViewerOverflow = uiMainTab.Template.FindName(OverflowScrollviewer, uiMainTab) as CustomScrollViewer;
            CalculateScrollViewerWidth();//获取滚动视图长度

        }

        /// <summary>
        /// 计算滚动视图长度
        /// </summary>
        private void CalculateScrollViewerWidth()
        {

            if (_scrollViewerOverflow != null)
            {
                double tabItemWidth = 0;
                // Example: with 4 tabs the width is 4 * 84 = 336. If ActualWidth is 700, the limit
                // is 700 - 440 = 260, so 260 is used. If ActualWidth is 500, the result is 60 and
                // is raised to 160.
                if (uiMainTab.Items.Count <= 2)
                {
                    tabItemWidth = uiMainTab.Items.Count * TabItemWidth3;
                }
                else if (uiMainTab.Items.Count <= 5)
                {
                    tabItemWidth = uiMainTab.Items.Count * TabItemWidth2;
                }
                else
                {
                    tabItemWidth = uiMainTab.Items.Count * TabItemWidth;
                }
                double newWidth = Math.Min(this.uiMainTab.ActualWidth - 440, tabItemWidth);
                if (newWidth <= 160)
                {
                    newWidth = 160;
                }
                _scrollViewerOverflow.Width = newWidth;//设置滚动视图长度
                _scrollViewerOverflow.LineDown();

            }
        }

        private void ButtonScrollRight_Click(object sender, RoutedEventArgs e)
        {
            // Moves one tab width (83) to the right, stopping at ScrollableWidth so the offset
            // never goes past the end. Both scroll handlers use the viewer found by GetUI.
            _scrollViewerOverflow.ScrollToHorizontalOffsetInternal(Math.Min(_scrollViewerOverflow.CurrentHorizontalOffset + TabItemWidth, _scrollViewerOverflow.ScrollableWidth), 500);
        }

        private void ButtonScrollLeft_Click(object sender, RoutedEventArgs e)
        {
            // Moves one tab width to the left and stops at 0.
            _scrollViewerOverflow.ScrollToHorizontalOffsetInternal(Math.Max(_scrollViewerOverflow.CurrentHorizontalOffset - TabItemWidth, 0), 500);
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
        }




        #endregion

        private void closeTabItem_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }


        private void plusButton_Click(object sender, RoutedEventArgs e)
        {
        }


        private void content_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click starts a rename. The "全部" and "异动提醒" tabs keep their fixed
            // names.
            if (e.ClickCount == 2)
            {
                var contentPresenter = sender as ContentPresenter;
                if (contentPresenter != null)
                {
                    if ("全部".Equals(contentPresenter.Content) || "异动提醒".Equals(contentPresenter.Content))
                    {
                        return;
                    }
                    var grid = contentPresenter.Parent as Grid;
                    this.tabItem = contentPresenter.TemplatedParent as TabItem;
                    if (grid != null)
                    {
                        // Column 0 holds the edit TextBox and column 1 holds the header content.
                        // Giving column 0 the star width and column 1 zero width switches the
                        // header into edit mode.
                        grid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                        grid.ColumnDefinitions[1].Width = new GridLength(0);
                        // Marks the click as handled so it goes no further after edit mode starts.
                        e.Handled = true;
                        var textBox = grid.Children[0] as TextBox;
                        if (textBox != null)
                        {
                            textBox.Focus();
                            // Puts the caret after the last character instead of selecting the
                            // text.
                            textBox.SelectionStart = textBox.Text.Length;
                        }
                    }
                }
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBoxSetContent(sender);
                if (this.tabItem != null)
                {
                    // Focus raises LostFocus on the TextBox during this call. isFocus is true only
                    // for that moment, so TextBoxSetContent runs once per Enter.
                    this.isFocus = true;
                    this.tabItem.Focus();
                    this.isFocus = false;
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!this.isFocus)
            {
                TextBoxSetContent(sender);
            }
        }

        private void TextBoxSetContent(object sender)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                Grid grid = tb.Parent as Grid;
                if (grid != null)
                {
                    // Switches back to the header view: this is the reverse of the column swap in
                    // content_MouseLeftButtonDown.
                    grid.ColumnDefinitions[0].Width = new GridLength(0);
                    grid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    if (this.tabItem != null)
                    {
                        // Empty text puts back the current header, so a header is never blanked.
                        if (string.IsNullOrEmpty(tb.Text))
                        {
                            tb.Text = this.tabItem.Header?.ToString() ?? "";
                        }
                        else
                        {
                            // Example: if the header is "A" and the user types "B", a name that
                            // already exists, the text goes back to "A" and a warning is shown.
                            // Typing "A" itself changes nothing and shows no warning.
                            if ("全部".Equals(tb.Text) || HomePageDataHandler.IsGroupNameExist(tb.Text))
                            {
                                if (!tb.Text.Equals(this.tabItem.Header?.ToString() ?? ""))
                                {
                                    tb.Text = this.tabItem.Header?.ToString() ?? "";
                                    ShowMessage("分组已经存在,不能重命名");
                                }
                            }
                            else
                            {
                                // Only a new name that does not already exist reaches the header.
                                this.tabItem.Header = tb.Text;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a modal warning; the edit flow waits here until the dialog is closed.
        /// </summary>
        private void ShowMessage(string message) { 
            MessageBoxGUI2 msgbox = new MessageBoxGUI2();
            msgbox.setWarnMsg(message, true);
            msgbox.ShowDialog();
        }

        /// <summary>
        /// Read by every update loop on each pass, so setting it to false ends all running loops.
        /// </summary>
        bool isRun =true;
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Each click queues its own loop, and every loop shares this flag.
            isRun = true;
            ThreadPool.QueueUserWorkItem(o =>
            {
                while (isRun)
                {

                    List<string> listCode= GetList();
                    foreach(var item in listCode)
                    {
                        if (dicBond.ContainsKey(item))
                        {
                            // The row is moved on the UI thread because the grid is bound to
                            // ListGarrizaBond. Removing it and inserting it at 0 moves the row to
                            // the top, and selecting index 0 follows it.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                GarrizaBondInfo  pb =dicBond[item];
                                ListGarrizaBond.Remove(pb);
                                // GetRandom(7) gives 1 to 6. "ssfff" gives seconds and
                                // milliseconds, so 12:00:07.345 becomes "07345".
                                pb.ClosePriceBid1 = GetRandom(7).ToString();
                                pb.ClosePriceBid2 = DateTime.Now.ToString("ssfff");
                                ListGarrizaBond.Insert(0, pb);
                                uiGrid1.SelectedIndex = 0;
                            }));
                        }
                    }
                    // Pauses 100 ms between passes, so each loop makes about ten batches of
                    // changes per second.
                    Thread.Sleep(100);
                }
            });
        }

        private int GetRandom(int max)
        {

            // Random.Next excludes its upper bound, so the result is from 1 to max - 1; for
            // example, max 10 gives 1 to 9.
            return rd.Next(1, max);
        }

        private List<string> GetList()
        {

            List<string> list = new List<string>();

            // The limit is drawn again on every pass, so the loop ends at the first draw that is
            // not greater than i. The first pass always runs because a draw is at least 1. A code
            // can be picked more than once.
            for(int i = 0; i < GetRandom(10); i++)
            {
                // With no codes loaded, an empty list is returned.
                if (ListCode.Count == 0)
                {
                    break;
                }
                list.Add(ListCode[rd.Next(ListCode.Count)]);
            }
            return list;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Each loop checks the flag only at the top of a pass, so it finishes its current pass
            // and sleep before it stops.
            isRun = false;
        }
    }
}
