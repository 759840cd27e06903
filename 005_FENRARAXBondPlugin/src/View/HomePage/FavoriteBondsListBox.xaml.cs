/*
 * Code-behind for a group's favorite-bonds panel: it builds its own view model, makes it the
 * DataContext, and turns UI events into view-model calls. Filter list selections become the
 * FilterBondType, FilterCreditBondType, FilterRemainingTime and FilterRating calls; column-header
 * clicks and the sort combo become SortDv calls; the add, delete, batch-import and double-click
 * actions go to the matching view-model methods. Init must run after construction so the group id
 * is set before the view model's Init, and Clear disposes the view model and detaches it.
 * Switching between list and card mode swaps the list's view, item style and template, moves the
 * search controls, and saves the mode per group through HomePageDataHandler.
 */
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel.HomePage;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;

using Rectangle = System.Windows.Shapes.Rectangle;
using System.Windows.Media.Animation;
using System.Windows.Forms;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Application = System.Windows.Application;
using ListBox = System.Windows.Controls.ListBox;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
using LocalEnv = FENRARA.Frame.Utils.LocalEnv;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// FavoriteBondsListBox.xaml 的交互逻辑
    /// </summary>
    public partial class FavoriteBondsListBox : UserControl
    {
        /// <summary>
        /// The one view model this control owns; every handler forwards to it, and Clear both
        /// clears and disposes it.
        /// </summary>
        private FavoriteBondsListBoxViewModel _FavoriteBondsListBoxViewModel = new FavoriteBondsListBoxViewModel();

        /// <summary>
        /// Content of the "all" entry in the filter lists; ItemsSelectionChanged keeps it mutually
        /// exclusive with the other entries and expects it at index 0.
        /// </summary>
        const string ALL = "全部";

        /// <summary>
        /// Header of the column sorted last by a header click, kept so its arrow can be reset to
        /// None when a different column is clicked.
        /// </summary>
        GridViewColumnHeader lstGVCH = null;

        /// <summary>
        /// Direction last applied by a header click; GridViewColumnHeader_Click switches it between
        /// Ascending and Descending.
        /// </summary>
        MyListSortDirection lstListDirection = MyListSortDirection.None;

        public FavoriteBondsListBox()
        {
            InitializeComponent();
            this.DataContext = _FavoriteBondsListBoxViewModel;
			SizeChanged += FavoriteBondsListBox_SizeChanged;

            // The interest-rate and credit-bond lists keep the Show All toggle in sync before
            // filtering; the remaining-time and rating lists apply the "all" exclusivity rule
            // before filtering.
            InterestRateDebtListBox.SelectionChanged += InterestRateDebtListBox_SelectionChanged;
            CreditBondListBox.SelectionChanged += CreditBondListBox_SelectionChanged;
            RemaingingTimeFilterListBox.SelectionChanged += RemaingingTimeFilterListBox_SelectionChanged;
            Rating_CurrentFilterListBox.SelectionChanged += Rating_CurrentFilterListBox_SelectionChanged;
        }

		/// <summary>
		/// 初始化方法,用于当前QP初始化创建该对象后调用
		/// </summary>
		/// <param name="gi"></param>
		public void Init(HomeGroupInfo gi)
		{
            // groupID is set first because the view model's Init runs afterwards and the
            // display-mode dictionary is keyed by it.
            _FavoriteBondsListBoxViewModel.groupID = gi.id;

            // ContainsKey keeps groups with no saved mode from throwing on the indexer; only the
            // value "1" selects card mode, and any other or missing value leaves the button
            // unchecked.
            if(HomePageDataHandler.CatchHomePageDisplayModeDic.ContainsKey(gi.id)
                && HomePageDataHandler.CatchHomePageDisplayModeDic[gi.id] == "1") 
            {
                cardMode_btn.IsChecked = true;
            }

            // Runs only after groupID has been assigned above.
            _FavoriteBondsListBoxViewModel.Init();
		}

		private void FavoriteBondsListBox_SizeChanged(object sender, SizeChangedEventArgs e)
		{
		}

        private void listMode_btn_Click(object sender, RoutedEventArgs e)
        {
            // List mode hides the sort combo, because sorting is done through the column headers
            // there.
            ShowSortComboBox(false);

            if (FavoriteBondslistBox != null)
            {
                // Horizontal scrolling is allowed in list mode so grid columns wider than the
                // control stay reachable; card mode disables it.
                ScrollViewer.SetHorizontalScrollBarVisibility(FavoriteBondslistBox, ScrollBarVisibility.Auto);
                var itemStyle = (Style)FindResource("List_ListViewItemStyle");
                var viewStyle = (GridView)FindResource("List_View");
                FavoriteBondslistBox.View = viewStyle;
                FavoriteBondslistBox.ItemContainerStyle = itemStyle;
                // The card template is cleared so the GridView's columns render each row instead
                // of a card.
                FavoriteBondslistBox.ItemTemplate = null;

                //记录被改变的模式
                HomePageDataHandler.CatchHomePageDisplayModeDic[_FavoriteBondsListBoxViewModel.groupID] = "0";
                HomePageDataHandler.WriteHomePageDisplayMode();
            }
        }

        private void cardMode_btn_Click(object sender, RoutedEventArgs e)
        {
            ShowSortComboBox(true);

            if (FavoriteBondslistBox != null)
            {
                ScrollViewer.SetHorizontalScrollBarVisibility(FavoriteBondslistBox, ScrollBarVisibility.Disabled);
                var itemStyle = (Style)FindResource("Card_ListViewItemStyle");
                var itemTemplate = (DataTemplate)FindResource("Card_DataTemplate");
                FavoriteBondslistBox.ItemContainerStyle = itemStyle;
                FavoriteBondslistBox.ItemTemplate = itemTemplate;
                // The "as" cast sets View to null if the resource is not a PlainView.
                FavoriteBondslistBox.View = FindResource("cardView") as PlainView;

                //记录被改变的模式
                HomePageDataHandler.CatchHomePageDisplayModeDic[_FavoriteBondsListBoxViewModel.groupID] = "1";
                HomePageDataHandler.WriteHomePageDisplayMode();
            }
        }

        /// <summary>
        /// Right margins that push the search button and text box left; the card-mode values are
        /// each 188 larger (426 − 238, 296 − 108), leaving space for the separator, sort label and
        /// combo that only card mode shows.
        /// </summary>
        private static Thickness SearchBtn_ListModeMargin = new Thickness(0, 0, 238, 0);
        private static Thickness Search_TextBox_ListModeMargin = new Thickness(0, 0, 108, 0);

        private static Thickness SearchBtn_CardModeMargin = new Thickness(0, 0, 426, 0);
        private static Thickness Search_TextBox_CardModeMargin = new Thickness(0, 0, 296, 0);
        /// <summary>
        /// show is true for card mode and false for list mode; it sets the margins and the
        /// visibility of the three sort-related elements together.
        /// </summary>
        private void ShowSortComboBox(bool show)
        {
            if (!show)
            {
                SearchBtn.Margin = SearchBtn_ListModeMargin;
                Search_TextBox.Margin = Search_TextBox_ListModeMargin;
                sep.Visibility = Visibility.Collapsed;
                sort_CBC.Visibility = Visibility.Collapsed;
                sort_textblock.Visibility = Visibility.Collapsed;

                return;
            }

            SearchBtn.Margin = SearchBtn_CardModeMargin;
            Search_TextBox.Margin = Search_TextBox_CardModeMargin;
            sep.Visibility = Visibility.Visible;
            sort_CBC.Visibility = Visibility.Visible;
            sort_textblock.Visibility = Visibility.Visible;
        }

        private void SearchBtn_Click(object sender, RoutedEventArgs e)
        {
            FilterPopup.IsOpen = true;
        }

        /// <summary>
        /// Keeps "all" exclusive and never lets a filter list end up empty. Example: with "全部"
        /// selected, picking another entry deselects "全部"; picking "全部" deselects every other
        /// entry; deselecting the only selected entry selects it again. Every item is cast to
        /// ListBoxItem, and index 0 is taken to be the "all" entry.
        /// </summary>
        private void ItemsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null && sender is ListBox)
            {
                var lb = sender as ListBox;

                if (e.AddedItems.Count > 0)
                {
                    foreach (var it in e.AddedItems)
                    {
                        var lbi = it as ListBoxItem;
                        if (lbi != null)
                        {
                            // Equals on the constant string matches only when the item's content
                            // is that exact string.
                            if (ALL.Equals(lbi.Content))
                            {
                                foreach (ListBoxItem item in lb.Items)
                                {
                                    if (item.IsSelected && !ALL.Equals(item.Content))
                                    {
                                        // Changing IsSelected here raises SelectionChanged again,
                                        // re-entering this method with the removed item; "all" is
                                        // still selected then, so the removal branch does nothing.
                                        item.IsSelected = false;
                                    }
                                }
                            }
                            else
                            {
                                var allItem = (ListBoxItem)lb.Items[0];

                                if (allItem.IsSelected)
                                {
                                    allItem.IsSelected = false;
                                }
                            }
                        }
                    }
                }

                if (e.RemovedItems.Count > 0)
                {
                    foreach (var it in e.RemovedItems)
                    {
                        // Re-selecting the removed item when the selection is empty is what
                        // guarantees at least one entry stays selected.
                        if (lb.SelectedItems.Count == 0)
                        {
                            lb.SelectedItem = it;
                        }
                    }
                }
            }
        }

        private void InterestRateDebtListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The toggle is synced before filtering, so Show All reads checked exactly when
            // neither type list has a selection.
            AdjustShowAll_ToggleButtonCheck();

            if (_FavoriteBondsListBoxViewModel != null)
            {
                // The live SelectedItems collection is passed, so an empty selection reaches the
                // view model as an empty collection.
                _FavoriteBondsListBoxViewModel.FilterBondType(InterestRateDebtListBox.SelectedItems);
            }
        }

        private void CreditBondListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AdjustShowAll_ToggleButtonCheck();

            if (_FavoriteBondsListBoxViewModel != null)
            {
                _FavoriteBondsListBoxViewModel.FilterCreditBondType(CreditBondListBox.SelectedItems);
            }
        }

        private void RemaingingTimeFilterListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsSelectionChanged(sender, e);

            if (_FavoriteBondsListBoxViewModel != null)
            {
                _FavoriteBondsListBoxViewModel.FilterRemainingTime(RemaingingTimeFilterListBox.SelectedItems);
            }
        }

        private void Rating_CurrentFilterListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsSelectionChanged(sender, e);

            if (_FavoriteBondsListBoxViewModel != null)
            {
                _FavoriteBondsListBoxViewModel.FilterRating(Rating_CurrentFilterListBox.SelectedItems);
            }
        }

        /// <summary>
        /// The settlement-type list only applies the "all" rule; no view-model filter is called for
        /// it.
        /// </summary>
        private void SettlTypeFilterListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsSelectionChanged(sender, e);
        }

        private void CloseFilterButton_Click(object sender, RoutedEventArgs e)
        {
            this.FilterPopup.IsOpen = false;
        }

        private void Rating_CurrentFilterListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The first item is the "all" entry; the element named "Sep" in its template is hidden
            // so no separator is drawn beside it.
            var allItem = Rating_CurrentFilterListBox.Items[0];

            if (allItem != null && allItem is ListBoxItem)
            {
                var allLBI = allItem as ListBoxItem;

                var sep = allLBI.Template.FindName("Sep", allLBI);

                if (sep != null && sep is Rectangle)
                {
                    (sep as Rectangle).Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Clears and disposes the view model, then drops the DataContext so bindings no longer
        /// point at the disposed object.
        /// </summary>
        public void Clear()
        {
            if (_FavoriteBondsListBoxViewModel != null)
            {
                _FavoriteBondsListBoxViewModel.Clear();
                _FavoriteBondsListBoxViewModel.Dispose();

                DataContext = null;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The add dialog is modal and owned by the main window; a bond is sent only when the
            // dialog reports Result as true.
            var dataAdd = new AddBondWindow();
            dataAdd.Owner = Application.Current.MainWindow;
            dataAdd.ShowDialog();
            if (dataAdd.Result)
            {
                // 创建新的HomeGroupSecurityidsUpdateReq对象
                HomeGroupSecurityidsUpdateReq newlyadd = new HomeGroupSecurityidsUpdateReq();
                newlyadd.securityid = dataAdd.securityID;
                newlyadd.symbol = dataAdd.symbol; 
                
                newlyadd.action = "1";

                // 剩余期限按照规则存入remark中,在 《 批量导入 》功能中, 会根据规则, 到remark中取出剩余期限
                newlyadd.remark = dataAdd.securityID + "  " + dataAdd.symbol + "  " + dataAdd.remainingTime;

                // The terminal tag carries the server version taken from LocalEnv.
                newlyadd.terminal = string.Format("GARRIZAClient_v{0}", LocalEnv.ServerInfo.Version);

                _FavoriteBondsListBoxViewModel.AddAndUpdateBond(newlyadd);
            }
        }

        private void del_btn_Click(object sender, RoutedEventArgs e)
        {

            // The delete button sits inside a row, so its DataContext is that row's DataRowView.
            var item = ((sender as Button).DataContext as DataRowView);

            var contain = FavoriteBondslistBox.ItemContainerGenerator.ContainerFromItem(item);

            var li = contain as ListBoxItem;

            // DelBond gets no argument, so the clicked row is selected first to make it the list's
            // current item before the confirmation prompt.
            li.IsSelected = true;

            string message = "是否确定删除该债券？";
            string title = "删除债券";

            if (CustomMessageBox.Question(message, title))
            {
                _FavoriteBondsListBoxViewModel.DelBond();
            }
        }

        private void BatchImportBtn_Click(object sender, RoutedEventArgs e)
        {
            // Batch import opens non-modally and receives the current group id.
            var win = new BatchAddBondsWindow(_FavoriteBondsListBoxViewModel.groupID);
            win.Owner = Application.Current.MainWindow;
            win.Show();
        }

        /// <summary>
        /// Header click sorting. Clicking a header first moves it from None to Ascending, the next
        /// click to Descending, and the one after back to Ascending; clicking a different header
        /// first resets the previous header's arrow to None.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader)
            {
                var gvch = e.OriginalSource as GridViewColumnHeader;

                // Headers with no content are ignored.
                if (gvch.Content == null)
                {
                    return;
                }

                string content = gvch.Content.ToString();

                // A null column name means the header is not sortable, so the click does nothing.
                string columnSortName = _FavoriteBondsListBoxViewModel.ConvertColumnNameFromHeader(content);

                if (columnSortName == null)
                {
                    return;
                }

                // 更换排序列时，清除现排序方式
                if ((object)lstGVCH != gvch)
                {
                    if (null != lstGVCH)
                    {
                        SortDirectionManager.SetSortDirection(lstGVCH, MyListSortDirection.None);
                    }
                    lstGVCH = gvch;
                }

                MyListSortDirection msd = SortDirectionManager.GetSortDirection(gvch);

                if (MyListSortDirection.None == msd || msd == MyListSortDirection.Descending)
                {
                    lstListDirection = MyListSortDirection.Ascending;
                }
                else if (msd == MyListSortDirection.Ascending)
                {
                    lstListDirection = MyListSortDirection.Descending;
                }

                SortDirectionManager.SetSortDirection(gvch, lstListDirection);

                _FavoriteBondsListBoxViewModel.SortDv(columnSortName, lstListDirection);

                // listview排序方式切换为列排序时,清除下拉框的选择状态
                sort_CBC.SelectedIndex = 0;
            }
        }

        private void sort_CBC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Assumes the newly selected entry is a ComboBoxItem and maps its text to a column and
            // direction; lstGVCH and lstListDirection are not updated here.
            string sortType = (e.AddedItems[0] as ComboBoxItem).Content.ToString();

            if(sortType == "债券代码(升序)")
            {
                string columnSortName = _FavoriteBondsListBoxViewModel.ConvertColumnNameFromHeader("债券代码");
                _FavoriteBondsListBoxViewModel.SortDv(columnSortName, MyListSortDirection.Ascending);

                // Header arrows are updated only in list mode, where the view is a GridView; in
                // card mode there are no headers.
                var gridView = FavoriteBondslistBox.View as GridView;

                if (gridView != null)
                {
                    // Sorting by bond code shows its arrow on the "债券基本信息" header, found by
                    // searching the list's visual tree for a header with that text.
                    var item = CommonUtils.GetVisualChild<GridViewColumnHeader>(FavoriteBondslistBox, dp => dp.Content != null && dp.Content.ToString() == "债券基本信息");
                    SortDirectionManager.SetSortDirection(item, MyListSortDirection.Ascending);
                }

                return;
            }
            else if(sortType == "债券代码(降序)")
            {
                string columnSortName = _FavoriteBondsListBoxViewModel.ConvertColumnNameFromHeader("债券代码");
                _FavoriteBondsListBoxViewModel.SortDv(columnSortName, MyListSortDirection.Descending);

                var gridView = FavoriteBondslistBox.View as GridView;

                if (gridView != null)
                {
                    var item = CommonUtils.GetVisualChild<GridViewColumnHeader>(FavoriteBondslistBox, dp => dp.Content != null && dp.Content.ToString() == "债券基本信息");
                    SortDirectionManager.SetSortDirection(item, MyListSortDirection.Descending);
                }

                return;
            }
            else if(sortType == "剩余期限(升序)")
            {
                string columnSortName = _FavoriteBondsListBoxViewModel.ConvertColumnNameFromHeader("剩余期限");
                _FavoriteBondsListBoxViewModel.SortDv(columnSortName, MyListSortDirection.Ascending);

                var gridView = FavoriteBondslistBox.View as GridView;

                if (gridView != null)
                {
                    // Remaining-time sorting shows its arrow on the header whose text is "剩余期限".
                    var item = CommonUtils.GetVisualChild<GridViewColumnHeader>(FavoriteBondslistBox, dp => dp.Content != null && dp.Content.ToString() == "剩余期限");
                    SortDirectionManager.SetSortDirection(item, MyListSortDirection.Ascending);
                }

                return;
            }
            else if(sortType == "剩余期限(降序)")
            {
                string columnSortName = _FavoriteBondsListBoxViewModel.ConvertColumnNameFromHeader("剩余期限");
                _FavoriteBondsListBoxViewModel.SortDv(columnSortName, MyListSortDirection.Descending);

                var gridView = FavoriteBondslistBox.View as GridView;

                if (gridView != null)
                {
                    var item = CommonUtils.GetVisualChild<GridViewColumnHeader>(FavoriteBondslistBox, dp => dp.Content != null && dp.Content.ToString() == "剩余期限");
                    SortDirectionManager.SetSortDirection(item, MyListSortDirection.Descending);
                }

                return;
            }
        }

        private void FavoriteBondslistBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opening the trade book is left entirely to the view model.
            _FavoriteBondsListBoxViewModel.OpenTradeBook();
        }

        /// <summary>
        /// Set around programmatic changes to ShowAll_ToggleButton.IsChecked so the Checked and
        /// Unchecked handlers skip that change and reset the flag.
        /// </summary>
        private bool isNonmanualCheckShowAll = false;
        private void ShowAll_ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            if (isNonmanualCheckShowAll)
            {
                isNonmanualCheckShowAll = false;
                return;
            }

            // A manual check clears both type lists; their SelectionChanged handlers then re-sync
            // the toggle and filter again with an empty selection.
            if(InterestRateDebtListBox != null)
            {
                InterestRateDebtListBox.SelectedIndex = -1;
            }
            if(CreditBondListBox != null)
            {
                CreditBondListBox.SelectedIndex = -1;
            }
        }

        private void ShowAll_ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (isNonmanualCheckShowAll)
            {
                isNonmanualCheckShowAll = false;
                return;
            }
        }

        private void AdjustShowAll_ToggleButtonCheck()
        {
            bool isAllShow = true;
            // Show All counts as checked only when neither type list has any selection.
            if (InterestRateDebtListBox.SelectedItems.Count > 0
                || CreditBondListBox.SelectedItems.Count > 0)
            {
                isAllShow = false;
            }

            // The flag stays set only for the IsChecked assignment; it is reset here as well,
            // since no Checked or Unchecked event fires when the value does not change.
            isNonmanualCheckShowAll = true;
            ShowAll_ToggleButton.IsChecked = isAllShow;
            isNonmanualCheckShowAll = false;
        }

        /// <summary>
        /// Click fires on both checking and unchecking, so either one clears both type lists.
        /// </summary>
        private void ShowAll_ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            InterestRateDebtListBox.SelectedIndex = -1;
            CreditBondListBox.SelectedIndex = -1;
        }

        private void FilterPanel_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            // Passes FilterPanel's current filter dictionary to the view model whenever it
            // changes, as long as both are non-null.
            if(FilterPanel.FilterDic != null && _FavoriteBondsListBoxViewModel != null)
            {
                _FavoriteBondsListBoxViewModel.FilterData(FilterPanel.FilterDic);
            }
        }
    }
}
