/*
 * Code-behind for a WPF user control that shows a trader's orders, completed deals and cancelled
 * orders in tabbed data grids, plus an embedded CefSharp browser page. Grid, filter, copy and
 * cancel actions are forwarded to a MyTraderViewModel, which is also the control's data context.
 * Hovering a cell starts a shared timer that moves a static popup onto that cell, fills the
 * popup's view model from the row and keeps it in step with the row's Qty and ExecQty until the
 * mouse leaves both. Hovering a clock image starts a second timer that writes a countdown into the
 * row's RemainingTime. The browser gets a JsObj object whose getParameter hands the page the
 * session and server details.
 */
using CefSharp;
using CefSharp.Wpf;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Garriza;
using FENRARA.Frame.Enums;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Command;
using PopupTypeEnum = FENRARA.XBond.Plugin.Command.PopupTypeEnum;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using MenuItem = System.Windows.Controls.MenuItem;


namespace FENRARA.XBond.Plugin.View
{
    public partial class MyTrading : UserControl
    {
        #region
        /// <summary>
        /// Object exposed to page script under the name JsObj (see InitBrowser); it also hooks the
        /// browser's frame-load event so the page binds it after each main-frame load.
        /// </summary>
        public class getWinFormData
        {
            /// <summary>
            /// The browser this object was created for; its loaded main frame receives the bind
            /// script.
            /// </summary>
            ChromiumWebBrowser chromiumWebBrowser;
            /// <summary>
            /// Subscribes to FrameLoadEnd once per instance; InitBrowser creates one instance per
            /// control.
            /// </summary>
            public getWinFormData(ChromiumWebBrowser OriginachromiumWebBrowser)
            {
                chromiumWebBrowser = OriginachromiumWebBrowser;
                chromiumWebBrowser.FrameLoadEnd += OnFrameLoadEnd;
            }
            public void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
            {
                // Sub-frames are skipped, so the bind script runs once per page load, in the top
                // document.
                if (e.Frame.IsMain)
                {
                    // BindObjectAsync makes JsObj available to the page's JavaScript; the task
                    // returned by EvaluateScriptAsync is not awaited.
                    var script = "(function(){CefSharp.BindObjectAsync('JsObj');})()";
                    e.Frame.EvaluateScriptAsync(script);
                }
            }
            /// <summary>
            /// Called from page script. It reads the current user name, session ID, app and web
            /// server URLs and institution short name from LocalEnv at call time, so a later login
            /// shows up on the next call, and returns them serialized by MsgHelper.
            /// </summary>
            public string getParameter()
            {
                WebParamter param = new WebParamter()
                {
                    username = LocalEnv.UserInfo.UserName,
                    sid = LocalEnv.UserInfo.SessionID,
                    ws = LocalEnv.ConfInfo.ServerUrl.Data.App,
                    web = LocalEnv.ConfInfo.ServerUrl.Data.Web,
                    takerId = LocalEnv.UserInfo.InstitutionShortname
                };
                return Ats.Foundation.Message.MsgHelper.Serializer<WebParamter>(param);
            }
        }
        #endregion
        /// <summary>
        /// View model behind all three grids; it becomes the DataContext in
        /// UserControl_Initialized, and the handlers below also call it directly.
        /// </summary>
        MyTraderViewModel _myTraderViewModel = new MyTraderViewModel();

        /// <summary>
        /// Per-instance timer that refreshes RemainingTime for the row under the clock image (drv).
        /// </summary>
        private DispatcherTimer firmToNoTimer;

        /// <summary>
        /// Menu shared by all three grids, taken from the CopyContextMenu resource.
        /// </summary>
        private ContextMenu contextMenu;
        /// <summary>
        /// Third item of contextMenu; the tab handler shows it only on the completed-deals tab.
        /// </summary>
        private MenuItem copyIdeal;
               
        /// <summary>
        /// InitializeComponent must run first because InitBrowser and the lookups below use the
        /// elements and resources it creates.
        /// </summary>
        public MyTrading()
        {
            InitializeComponent();
            InitBrowser();
            // CrossPopup and Timer4ControlDetailPopup are static, so only the first MyTrading
            // built creates them, and their handlers are that instance's methods; later instances,
            // pop-out ones included, share them.
            if(CrossPopup==null)
            {
                CrossPopup = new Popup();
                CrossPopup.Child = new CrossQtyPopup();
                CrossPopup.StaysOpen = true;
                CrossPopup.Closed += CrossPopup_Closed;
                CrossPopup.Opened += CrossPopup_Opened;
            }
            if (Timer4ControlDetailPopup == null)
            {
                Timer4ControlDetailPopup = new System.Windows.Threading.DispatcherTimer();
                Timer4ControlDetailPopup.Interval = new TimeSpan(500);
                Timer4ControlDetailPopup.Tick += ControlPopup;
            }
            // firmToNoTimer is an instance field, so this branch runs in every constructor.
            if(firmToNoTimer==null)
            {
                firmToNoTimer = new System.Windows.Threading.DispatcherTimer();
                firmToNoTimer.Interval = new TimeSpan(1000);
                firmToNoTimer.Tick += FirmToNoTimer_Tick;
            }
            // Must run before copyIdeal is read, since that lookup indexes contextMenu.Items.
            SetContextMenu();
            // The pop-out button (btnFullScreen) opens the chosen list in its own window: another
            // MyTrading on the tab of that PopupTypeEnum (the tabs are in the enum's order).
            if (CommonUtils.PopupWindowCommand.ContentFactory == null)
            {
                CommonUtils.PopupWindowCommand.ContentFactory = type => { var view = new MyTrading(); view.TradeInfo_tabControl.SelectedIndex = (int)type; return view; };
            }
            if(copyIdeal == null)
            {
                // Relies on the menu's item order: index 2 is the item for copying ideals.
                copyIdeal = contextMenu.Items[2] as MenuItem;
            }
        }

        /// <summary>
        /// Loads the menu on the first call and keeps it; the right-click handlers call this again,
        /// and after the first load those calls change nothing.
        /// </summary>
        private void SetContextMenu()
        {
            if (contextMenu == null)
            {
                contextMenu = this.FindResource("CopyContextMenu") as ContextMenu;
            }
        }

        #region 
        /// <summary>
        /// Detaches from the shown row and clears both targets, so ControlPopup treats the next
        /// hover as a new cell.
        /// </summary>
        private void CrossPopup_Closed(object sender, EventArgs e)
        {
            if (placementTargetObject != null)
            {
                // Uses the popup's current target rather than placementTargetObject, because that
                // is the row CurrentItem_PropertyChanged was attached to.
                DataGridCell shownCell = CrossPopup.PlacementTarget as DataGridCell;
                DataRowView drv = shownCell != null ? shownCell.DataContext as DataRowView : null;
                if (drv != null)
                {
                    drv.PropertyChanged -= CurrentItem_PropertyChanged;
                }
                placementTargetObject = null;
                CrossPopup.PlacementTarget = null;
            }
        }
        /// <summary>
        /// Attaches to the hovered row when the popup opens; ControlPopup attaches directly only
        /// when the popup is already open, so each row is attached once.
        /// </summary>
        private void CrossPopup_Opened(object sender, EventArgs e)
        {
            if (placementTargetObject != null)
            {
                DataRowView drv = placementTargetObject.DataContext as DataRowView;
                drv.PropertyChanged += CurrentItem_PropertyChanged;
            }
        }
        /// <summary>
        /// Keeps the open popup's totals in step with its row: only Qty and ExecQty changes are
        /// passed on, each to the matching view-model property.
        /// </summary>
        private void CurrentItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "Qty" || e.PropertyName == "ExecQty")
                {
                    DataRowView drv = sender as DataRowView;                    
                    // The update is queued on the application dispatcher, so it runs on the UI
                    // thread whatever thread changed the row.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (CrossPopup != null && CrossPopup.Child != null && CrossPopup.Child is CrossQtyPopup)
                        {
                            // The row may have left its table between the change and this
                            // callback; reading it then would fail, so the update is skipped.
                            if(drv.Row.RowState==DataRowState.Detached)
                            {
                                return;
                            }
                            CrossQtyPopup cqp = (CrossPopup.Child as CrossQtyPopup);
                            if (cqp != null && cqp.DataContext != null && cqp.DataContext is CrossQtyPopupViewModel)
                            {
                                CrossQtyPopupViewModel vm = cqp.DataContext as CrossQtyPopupViewModel;
                                if (e.PropertyName == "Qty")
                                {
                                    vm.TotalQty = CommonUtils.ConvertToLong(CommonUtils.ConvertToString(drv["Qty"]));
                                }
                                else if (e.PropertyName == "ExecQty")
                                {
                                    vm.ExeQty = CommonUtils.ConvertToLong(CommonUtils.ConvertToString(drv["ExecQty"]));
                                }

                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                // Only exceptions raised while queuing are caught here; the queued action runs
                // later, outside this try.
                LogHandler.Error(ex);
            }

        }

        #endregion
        /// <summary>
        /// Sets the DataContext at initialization, before the filter handlers below test for it;
        /// the orders operation grid starts collapsed.
        /// </summary>
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            this.DataContext = _myTraderViewModel;
            _myTraderViewModel.IsHiddenMyOrdersOperationGrid = System.Windows.Visibility.Collapsed;
            SetMyOrderOperationGridMargin();
        }

        /// <summary>
        /// Row under the clock image, written by clock_img_MouseEnter and read by
        /// FirmToNoTimer_Tick; it keeps the last row after the mouse leaves. Locals named drv in
        /// other methods hide this field.
        /// </summary>
        private DataRowView drv;

        /// <summary>
        /// Adjusts the toolbar by the selected tab's header text, so the headers in the XAML must
        /// match these strings exactly. Each list tab also points the pop-out button at its
        /// PopupTypeEnum.
        /// </summary>
        private void TradeInfo_tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TradeInfo_tabControl.SelectedItem != null)
            {
                if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "我的订单")
                {
                    // All three filter controls are hidden on this tab; only the search box is
                    // offered.
                    myOrderFilter.Visibility = Visibility.Hidden;
                    myExeFilter.Visibility = Visibility.Hidden;
                    myCancelOrderFilter.Visibility = Visibility.Hidden;
                    Search_TextBox.Visibility = Visibility.Visible;
                    btnFullScreen.Command = CommonUtils.PopupWindowCommand;
                    btnFullScreen.CommandParameter = PopupTypeEnum.MyOrders;
                    copyIdeal.Visibility = Visibility.Collapsed;
                }
                else if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "当日完成")
                {
                    myOrderFilter.Visibility = Visibility.Hidden;
                    myExeFilter.Visibility = Visibility.Hidden;
                    myCancelOrderFilter.Visibility = Visibility.Hidden;
                    Search_TextBox.Visibility = Visibility.Collapsed;
                    btnFullScreen.Command = CommonUtils.PopupWindowCommand;
                    btnFullScreen.CommandParameter = PopupTypeEnum.MyExecutions;
                    copyIdeal.Visibility = Visibility.Visible;
                }
                else if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "已撤订单")
                {
                    myOrderFilter.Visibility = Visibility.Hidden;
                    myExeFilter.Visibility = Visibility.Hidden;
                    // The cancelled-orders tab is the only one that shows a filter control.
                    myCancelOrderFilter.Visibility = Visibility.Visible;
                    Search_TextBox.Visibility = Visibility.Visible;
                    btnFullScreen.Command = CommonUtils.PopupWindowCommand;
                    btnFullScreen.CommandParameter = PopupTypeEnum.MyCancelOrders;
                    copyIdeal.Visibility = Visibility.Collapsed;
                }
                else if((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "当日盈亏监控")
                {
                    // Only the search box changes here; the other controls keep whatever the
                    // previous tab set.
                    Search_TextBox.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Header check box: passes its state to the view model to select or clear all order rows;
        /// a null IsChecked counts as false.
        /// </summary>
        private void CheckBox_All_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is CheckBox)
            {
                bool isChecked = (sender as CheckBox).IsChecked == true;
                if (_myTraderViewModel != null)
                {
                    _myTraderViewModel.CheckBoxAllValueChange(isChecked);
                }
            }
        }
        private void Selected_Chk_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Forwards the filter control's current dictionary to the view model whenever it changes;
        /// the other two filter handlers follow the same pattern.
        /// </summary>
        private void myOrderFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is MyTraderViewModel)
            {
                (this.DataContext as MyTraderViewModel).ProcessMyOrdersFilterCondition(myOrderFilter.FilterDic);
            }
        }
        private void myExeFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is MyTraderViewModel)
            {
                (this.DataContext as MyTraderViewModel).ProcessMyExecutionsFilterConditon(myExeFilter.FilterDic);
            }
        }
        /// <summary>
        /// Same as CheckBox_All_Click, but for the cancelled-orders grid.
        /// </summary>
        private void CancelOrders_CheckBox_All_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is CheckBox)
            {
                bool isChecked = (sender as CheckBox).IsChecked == true;
                if (_myTraderViewModel != null)
                {
                    _myTraderViewModel.CheckBoxAllValueChange4CancelOrders(isChecked);
                }
            }
        }
        private void CancelOrders_Selected_Chk_Click(object sender, RoutedEventArgs e)
        {
        }
        private void myCancelOrderFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is MyTraderViewModel)
            {
                (this.DataContext as MyTraderViewModel).ProcessMyCancelOrdersFilterCondition(myCancelOrderFilter.FilterDic);
            }
        }
        #region
        /// <summary>
        /// Static, so the hover timer, the hovered cell and the popup are shared by every MyTrading
        /// instance.
        /// </summary>
        private static DispatcherTimer Timer4ControlDetailPopup;
        /// <summary>
        /// Cell the mouse last entered; ControlPopup compares it with CrossPopup.PlacementTarget to
        /// detect a move to a new cell.
        /// </summary>
        private static DataGridCell placementTargetObject;
        private static Popup CrossPopup;
        /// <summary>
        /// Runs on each tick of Timer4ControlDetailPopup. When the hovered cell differs from the
        /// popup's target, it moves the row subscription and places the popup under the new cell.
        /// It then loads the row's security, quantities, settle type and side into the popup's view
        /// model, builds its data with GenCrossDv and opens the popup. If the mouse is over neither
        /// the popup nor its target cell, it closes the popup and stops the timer.
        /// </summary>
        private void ControlPopup(object sender, EventArgs e)
        {
            try
            {
                if (placementTargetObject != null)
                {
                    bool needUpdate = false;
                    if (CrossPopup.PlacementTarget != placementTargetObject)
                    {
                        needUpdate = true;
                        DataGridCell oldCell = CrossPopup.PlacementTarget as DataGridCell;
                        DataRowView oldRow = oldCell != null ? oldCell.DataContext as DataRowView : null;
                        if (oldRow != null)
                        {
                            oldRow.PropertyChanged -= CurrentItem_PropertyChanged;
                        }
                        CrossPopup.PlacementTarget = placementTargetObject;
                        DataRowView newRow = placementTargetObject.DataContext as DataRowView;
                        // When the popup is closed, CrossPopup_Opened attaches to the row once
                        // IsOpen is set below; attaching here as well would subscribe twice.
                        if (CrossPopup.IsOpen && newRow != null)
                        {
                            newRow.PropertyChanged += CurrentItem_PropertyChanged;
                        }
                        CrossPopup.Placement = PlacementMode.Bottom;
                        CrossPopup.HorizontalOffset = 0;
                    }
                    if (needUpdate)
                    {
                        if (placementTargetObject != null)
                        {
                            DataRowView drv = placementTargetObject.DataContext as DataRowView;
                            if (drv != null)
                            {
                                // A detached row returns before the popup opens. PlacementTarget
                                // already points at the new cell, so later ticks see no change and
                                // run only the close check.
                                if (drv.Row.RowState == DataRowState.Detached)
                                {
                                    return;
                                }
                                if (CrossPopup != null && CrossPopup.Child != null && CrossPopup.Child is CrossQtyPopup)
                                {
                                    CrossQtyPopup cqp = (CrossPopup.Child as CrossQtyPopup);
                                    if (cqp != null && cqp.DataContext != null && cqp.DataContext is CrossQtyPopupViewModel)
                                    {
                                        CrossQtyPopupViewModel vm = cqp.DataContext as CrossQtyPopupViewModel;
                                        vm.SecurtityID = CommonUtils.ConvertToString(drv["SecurityID"]);
                                        vm.Symbol = CommonUtils.ConvertToString(drv["Symbol"]);
                                        vm.STCCode = CommonUtils.ConvertToString(drv["STCCode"]);
                                        vm.TotalQty = CommonUtils.ConvertToLong(CommonUtils.ConvertToString(drv["Qty"]));
                                        vm.ExeQty = CommonUtils.ConvertToLong(CommonUtils.ConvertToString(drv["ExecQty"]));
                                        vm.SettleType = CommonUtils.ConvertToString(drv["SettleType"]);
                                        vm.Side = CommonUtils.ConvertToString(drv["Side"]);
                                        // Called after every field is set, so GenCrossDv works
                                        // from the complete row data.
                                        vm.GenCrossDv();
                                    }
                                }
                            }
                        }
                        CrossPopup.IsOpen = true;
                    }
                }
                // This close check runs on every tick, including ticks with no hovered cell.
                DataGridCell crp = CrossPopup.PlacementTarget as DataGridCell;
                if (!CrossPopup.IsMouseOver)
                {
                    if (crp != null)
                    {
                        if (!crp.IsMouseOver)
                        {
                            CrossPopup.IsOpen = false;
                            Timer4ControlDetailPopup.Stop();
                        }
                    }
                    else
                    {
                        // With no target cell, the popup closes as soon as the mouse is off it.
                        CrossPopup.IsOpen = false;
                        Timer4ControlDetailPopup.Stop();
                    }
                }
            }
            catch (System.Data.RowNotInTableException)
            {
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }
        /// <summary>
        /// Hover entry for the cell template: sender is a Border whose templated parent is the
        /// DataGridCell. This handler only records the cell and starts the timer; the popup moves
        /// on the next tick.
        /// </summary>
        private void ContentPresenter_MouseEnter(object sender, MouseEventArgs e)
        {
            placementTargetObject = (((sender as Border).TemplatedParent) as DataGridCell);
            if (Timer4ControlDetailPopup.IsEnabled == false)
            {
                Timer4ControlDetailPopup.Start();
            }
        }

        /// <summary>
        /// Remembers the hovered row and starts the countdown timer; images whose DataContext is
        /// not a row are ignored.
        /// </summary>
        private void clock_img_MouseEnter(object sender, MouseEventArgs e)
        {
            if ((sender as Image).DataContext is DataRowView)
            {
                drv = (sender as Image).DataContext as DataRowView;
                if (firmToNoTimer.IsEnabled == false)
                {
                    firmToNoTimer.Start();
                }
            }
        }

        /// <summary>
        /// Stops the countdown; the last value written stays in the row.
        /// </summary>
        private void clock_img_MouseLeave(object sender, MouseEventArgs e)
        {
            if (firmToNoTimer.IsEnabled == true)
            {
                firmToNoTimer.Stop();
            }
        }

        /// <summary>
        /// Writes the time left in the row's non-firm window into RemainingTime. NonfirmTime is in
        /// minutes, measured from TransactTime against server time. For example, NonfirmTime 5 with
        /// 90 s elapsed gives 300 − 90 = 210 s, shown as 00:03:30; once more than 300 s have passed
        /// it shows 00:00:00.
        /// </summary>
        private void FirmToNoTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (drv != null && drv.Row.RowState != DataRowState.Detached)
                {
                    DateTime transactTime = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(drv["TransactTime"]));
                    TimeSpan span = DateTimeEx.ServerTime - transactTime;
                    long nonfirmTime = CommonUtils.ConvertToLong(drv["NonfirmTime"].ToString());
                    // The row is written under MyOrderProcesser's LockObj_MyOrders, so this write
                    // is serialized with any other code that takes that lock.
                    lock (MyOrderProcesser.Processer.LockObj_MyOrders)
                    {
                        if (span.TotalSeconds > (nonfirmTime * 60))
                        {
                            drv["RemainingTime"] = "00:00:00";
                        }
                        else
                        {
                            // Adding the seconds to a midnight DateTime and formatting it as
                            // HH:mm:ss turns them into a clock-style string.
                            drv["RemainingTime"] = DateTime.Parse("00:00:00").AddSeconds((nonfirmTime * 60) - span.TotalSeconds).ToString("HH:mm:ss");
                        }
                    }

                }
            }
            catch (System.Data.RowNotInTableException)
            {
            }
            catch (Exception ex)
            {
                // A row removed from its table is ignored silently by the catch above; other
                // errors are logged.
                LogHandler.Error(ex);
            }
        }

        #endregion



        private void MyOrders_dataGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetMyOrderOperationGridMargin();
        }

        /// <summary>
        /// Gives the operation grid a 10-pixel bottom margin while the orders grid's horizontal
        /// scroll bar is visible, so the grid clears the bar. Before the template has created the
        /// bar, nothing changes. Called on initialization, on resize and on visibility changes.
        /// </summary>
        private void SetMyOrderOperationGridMargin()
        {
            ScrollBar scrollBar = CommonUtils.GetVisualChild<ScrollBar>(MyOrders_dataGrid, (dp) => dp.Name == "PART_HorizontalScrollBar");
            if (scrollBar != null)
            {
                if (scrollBar.Visibility == Visibility.Visible)
                {
                    MyOrdersOperationGrid.Margin = new Thickness(0, 0, 0, 10);
                }
                else
                {
                    MyOrdersOperationGrid.Margin = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Passes true only when the completed-deals tab is selected, and false for any other tab
        /// or for no selection.
        /// </summary>
        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            if (TradeInfo_tabControl.SelectedItem != null && (TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "当日完成")
            {
                _myTraderViewModel.OpenHistoryPage(true);
            }
            else
            {
                _myTraderViewModel.OpenHistoryPage(false);
            }
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MyOrdersOperationGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetMyOrderOperationGridMargin();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Preview events tunnel before the button's own click handling, so the row is selected
        /// before any command bound to the button runs.
        /// </summary>
        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyOrders_dataGrid.SelectedItem = (sender as Button).DataContext;
        }

        private void ResumeBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyCancels_dataGrid.SelectedItem = (sender as Button).DataContext;
        }
        private void processBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyExecutions_dataGrid.SelectedItem = (sender as Button).DataContext;
        }

        /// <summary>
        /// Opens the shared menu only when rows are selected, so a copy always has rows to work on.
        /// </summary>
        private void MyOrders_dataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MyOrders_dataGrid.SelectedItems.Count > 0)
            {
                SetContextMenu();
                contextMenu.IsOpen = true;
            }
        }

        private void MyExecutions_dataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MyExecutions_dataGrid.SelectedItems.Count > 0)
            {
                SetContextMenu();
                contextMenu.IsOpen = true;
            }
        }

        private void MyCancels_dataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MyCancels_dataGrid.SelectedItems.Count > 0)
            {
                SetContextMenu();
                contextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Copies the selected rows of the current tab's grid, tagged Orders, Deals or Cancels for
        /// CopyRowText, then clears the selection. Passing true leaves the text on the clipboard
        /// after the application exits.
        /// </summary>
        private void copyRow_Click(object sender, RoutedEventArgs e)
        {
            if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "我的订单")
            {
                Clipboard.SetDataObject(_myTraderViewModel.CopyRowText(MyOrders_dataGrid.SelectedItems, "Orders"), true);
                MyOrders_dataGrid.UnselectAll();
            }
            else if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "当日完成")
            {
                Clipboard.SetDataObject(_myTraderViewModel.CopyRowText(MyExecutions_dataGrid.SelectedItems , "Deals"), true);
                MyExecutions_dataGrid.UnselectAll();
            }
            else if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "已撤订单")
            {
                Clipboard.SetDataObject(_myTraderViewModel.CopyRowText(MyCancels_dataGrid.SelectedItems , "Cancels"), true);
                MyCancels_dataGrid.UnselectAll();
            }
        }

        /// <summary>
        /// The cancel-all choice runs CancelAllOrdersCommand with the combo box and the chosen text,
        /// the two values DeleteAllOrders expects; the choice is then cleared so it can be made again.
        /// </summary>
        private void CancelAll_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex to -1 below raises this event again with no selection; this
            // check makes that second pass return.
            ComboBox cbm = sender as ComboBox;
            if (cbm == null || !(cbm.SelectedItem is ComboBoxItem))
            {
                return;
            }
            // The arguments are packed as an object array: the combo box first, then the chosen
            // item's text.
            _myTraderViewModel.CancelAllOrdersCommand.Execute(new object[] { cbm, (cbm.SelectedItem as ComboBoxItem).Content as string });
            cbm.SelectedIndex = -1;
        }

        /// <summary>
        /// Same tab dispatch as copyRow_Click, but using CopySTCCodeText.
        /// </summary>
        private void copySTCCode_Click(object sender, RoutedEventArgs e)
        {
            if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "我的订单")
            {
                Clipboard.SetDataObject(_myTraderViewModel.CopySTCCodeText(MyOrders_dataGrid.SelectedItems, "Orders"), true);
                MyOrders_dataGrid.UnselectAll();
            }
            else if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "当日完成")
            {
                Clipboard.SetDataObject(_myTraderViewModel.CopySTCCodeText(MyExecutions_dataGrid.SelectedItems, "Deals"), true);
                MyExecutions_dataGrid.UnselectAll();
            }
            else if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "已撤订单")
            {
                Clipboard.SetDataObject(_myTraderViewModel.CopySTCCodeText(MyCancels_dataGrid.SelectedItems, "Cancels"), true);
                MyCancels_dataGrid.UnselectAll();
            }
        }

        private void UserControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

        }

        /// <summary>
        /// Copies the selected deals with the Ideals tag; on other tabs, where the menu item is
        /// hidden, it does nothing.
        /// </summary>
        private void copyIdeal_Click(object sender, RoutedEventArgs e)
        {
            if ((TradeInfo_tabControl.SelectedItem as TabItem).Header.ToString() == "当日完成")
            {
                Clipboard.SetDataObject(_myTraderViewModel.CopyRowText(MyExecutions_dataGrid.SelectedItems, "Ideals"), true);
                MyExecutions_dataGrid.UnselectAll();
            }
        }
        /// <summary>
        /// Configures the embedded browser: sets all six font families to one face, points it at
        /// the dailayPnl route of the InformationHtml site and registers JsObj.
        /// </summary>
        public void InitBrowser()
        {
            // Synchronous binding, requested by the false passed to Register below, needs WCF
            // enabled in CefSharp.
            CefSharpSettings.WcfEnabled = true;
            // An empty URL and name delete all cookies, so the page starts without stored cookies
            // each time a control is built.
            Cef.GetGlobalCookieManager(null).DeleteCookies("", "");
            var font = "Microsoft YaHei UI";
            browser.BrowserSettings = new BrowserSettings(true)
            {
                StandardFontFamily = font,
                SansSerifFontFamily = font,
                SerifFontFamily = font,
                FantasyFontFamily = font,
                FixedFontFamily = font,
                CursiveFontFamily = font
            };
            string url = "";
            string weburl = LocalEnv.ConfInfo.InformationHtml;
            // Without InformationHtml the address stays empty, and the empty URL is still logged.
            if (!string.IsNullOrEmpty(weburl))
            {
                url = string.Format("{0}/#/dailayPnl", weburl);
            }
            LogHandler.Info("Open Web Url:" + url);
            browser.Address = url;
            // Registered after the address is set; the page binds JsObj through the FrameLoadEnd
            // handler that getWinFormData attaches.
            browser.JavascriptObjectRepository.Register("JsObj", new getWinFormData(browser), false);
        }
    }
}
