/*
 * Drives a WPF list of bid and offer quotes whose rows are DataRowView items. Hovering an arrow
 * cell opens a shared detail popup, double-clicking a row opens a price-matching window, and a
 * right-click menu offers order, edit and cancel actions. The popup, its target Grid and a polling
 * DispatcherTimer are static, so every instance shares them. Arrow_MouseEnter records the target
 * and starts the timer, and ControlPopup fills the popup's view model, opens it, and closes it
 * once the mouse is over neither the popup nor the target. Row values are read by column name
 * through small Get* helpers, settlement codes are merged by GenAllSettlType, and windows are
 * opened through WindowManager under keys that allow one window each. The context menu is loaded
 * on first right-click and carries the clicked row in its Tag, which every menu handler reads
 * back.
 */
using System;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using FENRARA.Common.Api;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;
using FENRARA.Frame.Utils;
using FENRARA.Common.Model.Base;

using OrderCancelRequest = FENRARA.Common.Model.TBook.OrderCancelRequest;
namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// <see cref="QuotationList"/>.xaml 的交互逻辑
    /// </summary>
    public partial class QuotationList : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Static, so shared by every QuotationList; the first constructor creates it and wires its
        /// Tick to that instance's ControlPopup.
        /// </summary>
        private static DispatcherTimer Timer4ControlDetailPopup; //显示行情详情pop的定时器
        /// <summary>
        /// Holds the Grid most recently hovered; Arrow_MouseEnter sets it and ControlPopup clears
        /// it when the mouse has left both it and the popup.
        /// </summary>
        private static Grid placementTargetObject = null; //set pop placementtarget
        /// <summary>
        /// One popup for all lists; ControlPopup only fills it when its DataContext is a
        /// DetailPopupViewModel.
        /// </summary>
        private static Popup DetailPopup;
        /// <summary>
        /// Loaded from the OrderContextMenu resource on first right-click; its Tag is set to the
        /// clicked DataGridRow before it opens, and the menu handlers read the row from there.
        /// </summary>
        private ContextMenu contextMenu;
        public QuotationList()
        {
            InitializeComponent();
            // Only the first instance builds the popup and timer; later instances reuse them.
            if (DetailPopup == null)
            {
                DetailPopup = new DetailPopup();
                // With StaysOpen true the popup does not close on outside clicks, so closing is
                // left entirely to the mouse-over checks in ControlPopup.
                DetailPopup.StaysOpen = true;
            }
            if (Timer4ControlDetailPopup == null)
            {
                Timer4ControlDetailPopup = new DispatcherTimer();
                // TimeSpan(long) counts 100-nanosecond ticks, so 100 ticks is 10 microseconds and
                // the handler runs again on about every dispatcher pass while the timer is
                // enabled.
                Timer4ControlDetailPopup.Interval = new TimeSpan(100);
                Timer4ControlDetailPopup.Tick += ControlPopup;
            }
        }

        /// <summary>
        /// Each tick moves the popup to the hovered grid, fills and opens it if it is closed, then
        /// closes it and stops the timer once the mouse is over neither the popup nor its target.
        /// Because it polls IsMouseOver, the popup stays open while the mouse crosses from the
        /// arrow onto the popup itself.
        /// </summary>
        private void ControlPopup(object sender, EventArgs e)
        {
            if (placementTargetObject != null)
            {
                // Closing before retargeting makes the next block see IsOpen as false, so moving
                // to another row refreshes the contents and reopens at the new place.
                if (DetailPopup.PlacementTarget != placementTargetObject)
                {
                    DetailPopup.IsOpen = false;
                    DetailPopup.PlacementTarget = placementTargetObject;
                    DetailPopup.Placement = PlacementMode.Bottom;
                    DetailPopup.HorizontalOffset = 0;
                }
                if (!DetailPopup.IsOpen)
                {
                    // The view model is refreshed only on the closed-to-open change, so a popup
                    // that stays open keeps its contents until it is retargeted.
                    if (DetailPopup.DataContext != null && DetailPopup.DataContext is DetailPopupViewModel && placementTargetObject != null && placementTargetObject.DataContext is System.Data.DataRowView)
                    {
                        DataRowView drv = (DataRowView)placementTargetObject.DataContext;
                        string securityId = drv["SecurityID"] == null ? string.Empty : drv["SecurityID"].ToString();
                        string side = drv["Side"] == null ? string.Empty : drv["Side"].ToString();
                        // Every Side other than "1", including an empty one, is labelled Bid.
                        string sidename = side == "1" ? "Ofr" : "Bid";
                        StringBuilder allSettleTypeSB = new StringBuilder();
                        StringBuilder settleTypeSB = new StringBuilder();
                        // Fills both builders from the SettlType and then the SettlType_yuan
                        // column; the formats are described at Sub_GenSettleType.
                        GenAllSettlType(drv, ref allSettleTypeSB, ref settleTypeSB);
                        decimal px = CommonUtils.ConvertToDecimal(drv["EntryPx"].ToString());
                        // N4 gives four decimals with group separators, e.g. 1234.5 becomes
                        // "1,234.5000" in a culture that groups with commas.
                        string price = px.ToString("N4");
                        string totalQty = CommonUtils.ConvertToString(drv["Text"]);
                        string dataSource = CommonUtils.ConvertToString(drv["Source"]);
                        string venuesTypeGW = CommonUtils.ConvertToString(drv["VenueTypeGW"]);
                        DetailPopupViewModel vm = (DetailPopupViewModel)DetailPopup.DataContext;
                        vm.SecurtityID = securityId;
                        vm.Side = side;
                        vm.Px = px;
                        vm.Source = dataSource;
                        // Example: security "X1", side "1", settle labels "A,B" and price 100.1234
                        // give "X1  Ofr  A,B  100.1234", with two spaces between parts.
                        vm.Title = $"{securityId}  {sidename}  {allSettleTypeSB}  {price}";
                        vm.TotalQty = totalQty;
                        vm.AllSettleType = allSettleTypeSB.ToString();
                        vm.SettleType = settleTypeSB.ToString();
                        vm.VenuesTypeGW = venuesTypeGW;
                        // Called last, after every field above has been set on the view model.
                        vm.FilterData();
                    }
                    DetailPopup.IsOpen = true;
                }
            }
            // This close check runs on every tick, whether or not the block above has just opened
            // the popup.
            Grid targetElem = DetailPopup.PlacementTarget as Grid;
            if (!(DetailPopup.IsMouseOver))
            {
                if (targetElem != null)
                {
                    if (!targetElem.IsMouseOver)
                    {
                        // Clearing the target and stopping the timer ends the polling; the next
                        // Arrow_MouseEnter starts it again.
                        DetailPopup.IsOpen = false;
                        placementTargetObject = null;
                        DetailPopup.PlacementTarget = null;
                        Timer4ControlDetailPopup.Stop();
                    }
                }
                else
                {
                    // With no Grid as target there is nothing to track, so the popup is closed and
                    // polling stops in the same way.
                    DetailPopup.IsOpen = false;
                    placementTargetObject = null;
                    DetailPopup.PlacementTarget = null;
                    Timer4ControlDetailPopup.Stop();
                }
            }
        }

        /// <summary>
        /// Splits a comma list of settlement codes and appends each non-blank, trimmed code to two
        /// builders: settleTypeSB gets the code wrapped in single quotes, allSettleTypeSB gets the
        /// display name that ComboSourceUtil returns for it. The builders may already hold text
        /// from an earlier call, so a comma is added only when one is not empty. Example: " 0, 1 ,"
        /// with empty builders gives settleTypeSB "'0','1'" and allSettleTypeSB "&lt;name of
        /// 0&gt;,&lt;name of 1&gt;"; the blank last entry is skipped.
        /// </summary>
        private void Sub_GenSettleType(string settleType, ref StringBuilder allSettleTypeSB, ref StringBuilder settleTypeSB)
        {
            var settleTypeList = settleType.Split(',');
            foreach (var item in settleTypeList)
            {
                string settleTypeName = item.Trim();
                if (!string.IsNullOrEmpty(settleTypeName))
                {
                    if (settleTypeSB.Length > 0)
                    {
                        settleTypeSB.Append(",");
                    }
                    settleTypeSB.Append("'" + settleTypeName + "'");
                    string settleTypeEnumName = ComboSourceUtil.Instance.FindEnum(settleTypeName, "settletype");
                    // When the lookup returns the label 远期, the raw code is shown instead of that
                    // label.
                    if (settleTypeEnumName == "远期")
                    {
                        settleTypeEnumName = settleTypeName;
                    }
                    if (allSettleTypeSB.Length > 0)
                    {
                        allSettleTypeSB.Append(",");
                    }
                    allSettleTypeSB.Append(settleTypeEnumName);
                }
            }
        }

        /// <summary>
        /// Appends the SettlType codes first and the SettlType_yuan codes second to the same
        /// builders, giving one combined comma list; a code present in both columns appears twice.
        /// </summary>
        private void GenAllSettlType(System.Data.DataRowView drv, ref StringBuilder allSettleTypeSB, ref StringBuilder settleTypeSB)
        {
            string settleType = CommonUtils.ConvertToString(drv["SettlType"]);
            Sub_GenSettleType(settleType, ref allSettleTypeSB, ref settleTypeSB);
            string settleType_yuan = CommonUtils.ConvertToString(drv["SettlType_yuan"]);
            Sub_GenSettleType(settleType_yuan, ref allSettleTypeSB, ref settleTypeSB);
        }

        /// <summary>
        /// Stores the hovered Grid as the target even when its row has no FlagType, but starts
        /// polling only when FlagType is non-empty. If the timer is already running from an earlier
        /// hover, the next tick picks up the stored target anyway.
        /// </summary>
        private void Arrow_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            placementTargetObject = (Grid)sender;
            if (placementTargetObject.DataContext != null && placementTargetObject.DataContext is DataRowView &&
                !string.IsNullOrEmpty(CommonUtils.ConvertToString((placementTargetObject.DataContext as DataRowView)["FlagType"])))
            {
                DetailPopup.PlacementTarget = placementTargetObject;
                // Started only when idle; ControlPopup stops it when the mouse leaves.
                if (!Timer4ControlDetailPopup.IsEnabled)
                {
                    Timer4ControlDetailPopup.Start();
                }
            }
        }

        /// <summary>
        /// Left empty because leaving is detected by polling in ControlPopup.
        /// </summary>
        private void Arrow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Switches to entry-price mode. It highlights the yield button, clears IsShowNetPrice on
        /// the view model, and in the frozen, scrollable and incomplete grids hides the net-price
        /// columns and shows the entry-price ones. ShowSwitch also calls it with null arguments, so
        /// it must not use sender or e.
        /// </summary>
        private void Switch_Yield_Btn_Click(object sender, RoutedEventArgs e)
        {
            var enableStyle = (Style)this.FindResource("RedButtonStyle");
            var disableStyle = (Style)this.FindResource("GrayButtonStyle");
            Switch_Yield_Btn.Style = enableStyle;
            Switch_NetPrice_Btn.Style = disableStyle;
            if (this.DataContext != null && this.DataContext is QuotationListViewModel)
            {
                ((QuotationListViewModel)this.DataContext).IsShowNetPrice = false;
            }
            //frozen columns
            this.bidNetPriceColumn_Frozen.Visibility = System.Windows.Visibility.Collapsed;
            this.OfrNetPriceColumn_Frozen.Visibility = System.Windows.Visibility.Collapsed;
            this.bidEntryPxColumn_Frozen.Visibility = System.Windows.Visibility.Visible;
            this.OfrEntryPxColumn_Frozen.Visibility = System.Windows.Visibility.Visible;

            //scrollable columns
            this.bidNetPriceColumn.Visibility = System.Windows.Visibility.Collapsed;
            this.OfrNetPriceColumn.Visibility = System.Windows.Visibility.Collapsed;
            this.bidEntryPxColumn.Visibility = System.Windows.Visibility.Visible;
            this.OfrEntryPxColumn.Visibility = System.Windows.Visibility.Visible;

            //incomplete columns
            this.bid_InComplete_NetPriceColumn.Visibility = System.Windows.Visibility.Collapsed;
            this.Ofr_Incomplete_NetPriceColumn.Visibility = System.Windows.Visibility.Collapsed;
            this.bid_InComplete_EntryPxColumn.Visibility = System.Windows.Visibility.Visible;
            this.Ofr_Incomplete_EntryPxColumn.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Mirror of Switch_Yield_Btn_Click for net-price mode; the two methods must keep the same
        /// twelve columns and two buttons in opposite states.
        /// </summary>
        private void Switch_NetPrice_Btn_Click(object sender, RoutedEventArgs e)
        {
            var enableStyle = (Style)this.FindResource("RedButtonStyle");
            var disableStyle = (Style)this.FindResource("GrayButtonStyle");
            Switch_Yield_Btn.Style = disableStyle;
            Switch_NetPrice_Btn.Style = enableStyle;
            if (this.DataContext != null && this.DataContext is QuotationListViewModel)
            {
                ((QuotationListViewModel)this.DataContext).IsShowNetPrice = true;
            }
            //frozen columns
            this.bidNetPriceColumn_Frozen.Visibility = System.Windows.Visibility.Visible;
            this.OfrNetPriceColumn_Frozen.Visibility = System.Windows.Visibility.Visible;
            this.bidEntryPxColumn_Frozen.Visibility = System.Windows.Visibility.Collapsed;
            this.OfrEntryPxColumn_Frozen.Visibility = System.Windows.Visibility.Collapsed;

            //scrollable columns
            this.bidNetPriceColumn.Visibility = System.Windows.Visibility.Visible;
            this.OfrNetPriceColumn.Visibility = System.Windows.Visibility.Visible;
            this.bidEntryPxColumn.Visibility = System.Windows.Visibility.Collapsed;
            this.OfrEntryPxColumn.Visibility = System.Windows.Visibility.Collapsed;

            //incomplete columns
            this.bid_InComplete_NetPriceColumn.Visibility = System.Windows.Visibility.Visible;
            this.Ofr_Incomplete_NetPriceColumn.Visibility = System.Windows.Visibility.Visible;
            this.bid_InComplete_EntryPxColumn.Visibility = System.Windows.Visibility.Collapsed;
            this.Ofr_Incomplete_EntryPxColumn.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Hiding the buttons also forces entry-price mode, so the net-price columns cannot stay
        /// shown with no button left to switch back.
        /// </summary>
        public void ShowSwitch(bool show)
        {
            Switch_Yield_Btn.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            Switch_NetPrice_Btn.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            if (!show)
            {
                Switch_Yield_Btn_Click(null, null);
            }
        }

        /// <summary>
        /// Opens a bid-side SendPriceView for the view model's security, checking first so one
        /// window stays per BID key and SecurityID.
        /// </summary>
        private void OrderBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                var quotationListViewModel = this.DataContext as QuotationListViewModel;
                if (quotationListViewModel != null)
                {
                    if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetSendPriceWinKey(WindowKeyHelper.BID, quotationListViewModel.SecurityID)))
                    {
                        var control = new SendPriceView(quotationListViewModel.SecurityID, true);

                        WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetSendPriceWinKey(WindowKeyHelper.BID, quotationListViewModel.SecurityID), control, null);
                    }
                }
            }
        }

        /// <summary>
        /// Double-click on a bid row. When the row's settlement labels form more than one entry, it
        /// opens a PointPriceSettleView with a combined label; otherwise it opens a
        /// SendPointPriceView prefilled from the row. The bid side is marked by "1" for
        /// GetPriceMatchParam and by true for SendPointPriceView.
        /// </summary>
        private void BidDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The handler is attached to rows, so sender is the DataGridRow and its Item is read
            // as a DataRowView.
            var row = sender as System.Windows.Controls.DataGridRow;

            StringBuilder allSettleTypeSB = new StringBuilder();
            StringBuilder settleTypeSB = new StringBuilder();
            GenAllSettlType(row.Item as DataRowView, ref allSettleTypeSB, ref settleTypeSB);

            var quotationListViewModel = (QuotationListViewModel)this.DataContext;
            // Decided from the display labels, e.g. "A,B" counts as multiple and "A" does not.
            bool isMulitiple = CheckMultipleSettle(allSettleTypeSB.ToString());
            if (isMulitiple)
            {
                // Example label: "X1 Bid A,B 100.1234", with the price from GetClickPrice.
                var pricemsg = $"{quotationListViewModel.SecurityID} {"Bid"} {allSettleTypeSB.ToString()} {GetClickPrice(row.Item as DataRowView)}";
                if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetPriceMatchWinKey(GetPriceKey(row.Item as DataRowView))))
                {
                    var control = new PointPriceSettleView(pricemsg, allSettleTypeSB.ToString(), GetPriceMatchParam(row.Item as DataRowView, "1"));

                    WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetExecBackWinKey(GetPriceKey(row.Item as DataRowView)), control, null);
                }
            }
            else
            {
                if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetPriceMatchWinKey(GetPriceKey(row.Item as DataRowView))))
                {
                    var control = new SendPointPriceView(quotationListViewModel.SecurityID, true,
                        GetClickPrice(row.Item as DataRowView),
                        GetClickAmount(row.Item as DataRowView),
                        GetSettle(row.Item as DataRowView),
                        GetNetPrice(row.Item as DataRowView),
                        GetSource(row.Item as DataRowView),
                        GetWholeFlag(row.Item as DataRowView),
                        IsFirmFlag(row.Item as DataRowView)
                        );

                    WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetExecBackWinKey(GetPriceKey(row.Item as DataRowView)), control, null);
                }
            }
        }

        /// <summary>
        /// Gathers the clicked row's price, amount, net price, source, whole flag and firm flag
        /// into a PriceMatchParam, together with the view model's security and the side the caller
        /// gives ("1" from the bid grid, "2" from the offer grid).
        /// </summary>
        private PriceMatchParam GetPriceMatchParam(DataRowView drv, string side)
        {
            var quotationListViewModel = (QuotationListViewModel)this.DataContext;
            var pricematchpara = new PriceMatchParam()
            {
                Symbol = quotationListViewModel.SecurityID,
                Side = side,
                Price = GetClickPrice(drv),
                CustomFirmAmount = GetClickAmount(drv),
                NetPrice = GetNetPrice(drv),
                Terminal = GetSource(drv),
                WholeFlag = GetWholeFlag(drv),
                IsFirm = IsFirmFlag(drv),
            };
            return pricematchpara;
        }

        /// <summary>
        /// True only when the comma list has two or more entries; null or empty gives false. Split
        /// keeps empty entries, so a trailing comma would count, but Sub_GenSettleType never writes
        /// one.
        /// </summary>
        private bool CheckMultipleSettle(string allSettleTypeSB)
        {
            bool isMulitiple = false;
            if (!string.IsNullOrEmpty(allSettleTypeSB))
            {
                var settleTypeArr = allSettleTypeSB.Split(',');
                isMulitiple = settleTypeArr != null && settleTypeArr.Length > 1;
            }
            return isMulitiple;
        }

        /// <summary>
        /// Like the other single-column getters below, returns an empty string when drv is null.
        /// </summary>
        private string GetNetPrice(DataRowView drv)
        {
            string netPrice = string.Empty;
            if (drv != null)
            {
                netPrice = drv["NetPrice"].ToString();
            }
            return netPrice;
        }

        private string GetVenue(DataRowView drv)
        {
            string venue = string.Empty;
            if (drv != null)
            {
                venue = drv["VenueTypeGW"].ToString();
            }
            return venue;
        }

        /// <summary>
        /// Uses SettlType_yuan only when SettlType is empty, so a row with both returns SettlType's
        /// raw text, which may itself hold several comma-separated codes.
        /// </summary>
        private string GetSettle(DataRowView drv)
        {
            string settleType = string.Empty;
            if (drv != null)
            {
                settleType = drv["SettlType"].ToString();
                if (string.IsNullOrEmpty(settleType))
                {
                    settleType = drv["SettlType_yuan"].ToString();
                }
            }
            return settleType;
        }

        /// <summary>
        /// True only for the exact text "1"; any other value, including an empty one, means not
        /// firm.
        /// </summary>
        private bool IsFirmFlag(DataRowView drv)
        {
            bool isFirm = false;
            if (drv != null)
            {
                isFirm = drv["FirmFlag"].ToString().Equals("1");
            }
            return isFirm;
        }

        /// <summary>
        /// F4 gives four decimals with no group separators, e.g. 99.5 becomes "99.5000", unlike the
        /// N4 format in the popup title.
        /// </summary>
        private string GetClickPrice(DataRowView drv)
        {
            string price = string.Empty;
            if (drv != null)
            {
                price = CommonUtils.ConvertToDecimal(drv["EntryPx"].ToString()).ToString("F4");
            }
            return price;
        }

        private string GetSource(DataRowView drv)
        {
            string source = string.Empty;
            if (drv != null)
            {
                source = drv["Source"].ToString();
            }
            return source;
        }

        /// <summary>
        /// Qty passes through a decimal conversion, so it comes back in decimal's default text form
        /// with no fixed decimals.
        /// </summary>
        private string GetClickAmount(DataRowView drv)
        {
            string amount = string.Empty;
            if (drv != null)
            {
                amount = CommonUtils.ConvertToDecimal(drv["Qty"].ToString()).ToString();
            }
            return amount;
        }

        private string GetWholeFlag(DataRowView drv)
        {
            return CommonUtils.ConvertToString(drv["WholeFlag"]);
        }

        /// <summary>
        /// Offer-side counterpart of OrderBtn_Click, using the OFR key and false as the side flag.
        /// </summary>
        private void Ofr_OrderBtn_Click(object sender, RoutedEventArgs e)
        {
            var quotationListViewModel = (QuotationListViewModel)this.DataContext;
            if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetSendPriceWinKey(WindowKeyHelper.OFR, quotationListViewModel.SecurityID)))
            {
                var control = new SendPriceView(quotationListViewModel.SecurityID, false);

                WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetSendPriceWinKey(WindowKeyHelper.OFR, quotationListViewModel.SecurityID), control, null);
            }
        }

        /// <summary>
        /// The Key column identifies the quote; it is used to key the windows opened from it and,
        /// in the menu handlers, to look up the order.
        /// </summary>
        private string GetPriceKey(DataRowView drv)
        {
            string key = string.Empty;
            if (drv != null)
            {
                key = drv["Key"].ToString();
            }
            return key.ToString();
        }

        /// <summary>
        /// Offer counterpart of BidDataGrid_MouseDoubleClick; it differs only in the "Ofr" label,
        /// side "2" and false as the side flag.
        /// </summary>
        private void OfrDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var row = sender as System.Windows.Controls.DataGridRow;

            StringBuilder allSettleTypeSB = new StringBuilder();
            StringBuilder settleTypeSB = new StringBuilder();
            GenAllSettlType(row.Item as DataRowView, ref allSettleTypeSB, ref settleTypeSB);

            var quotationListViewModel = (QuotationListViewModel)this.DataContext;
            bool isMulitiple = CheckMultipleSettle(allSettleTypeSB.ToString());
            if (isMulitiple)
            {
                var pricemsg = $"{quotationListViewModel.SecurityID} {"Ofr"} {allSettleTypeSB.ToString()} {GetClickPrice(row.Item as DataRowView)}";
                if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetPriceMatchWinKey(GetPriceKey(row.Item as DataRowView))))
                {
                    var control = new PointPriceSettleView(pricemsg, allSettleTypeSB.ToString(), GetPriceMatchParam(row.Item as DataRowView, "2"));

                    WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetExecBackWinKey(GetPriceKey(row.Item as DataRowView)), control, null);
                }
            }
            else
            {
                if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetPriceMatchWinKey(GetPriceKey(row.Item as DataRowView))))
                {
                    var control = new SendPointPriceView(quotationListViewModel.SecurityID, false,
                        GetClickPrice(row.Item as DataRowView),
                        GetClickAmount(row.Item as DataRowView),
                        GetSettle(row.Item as DataRowView),
                        GetNetPrice(row.Item as DataRowView),
                        GetSource(row.Item as DataRowView),
                        GetWholeFlag(row.Item as DataRowView),
                        IsFirmFlag(row.Item as DataRowView)
                        );

                    WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetExecBackWinKey(GetPriceKey(row.Item as DataRowView)), control, null);
                }
            }
        }

        /// <summary>
        /// Returns the IsMe column and shows an info message when it is true; the cast needs IsMe
        /// to hold a bool.
        /// </summary>
        private bool CheckParam(System.Data.DataRowView drv)
        {
            bool isMe = (bool)drv["IsMe"];   
            if (isMe)
            {
                CustomMessageBox.Info("不能点击本机构报价");
            }
            return isMe;
        }

        /// <summary>
        /// Shows the price-mode buttons only when the "Venues" filter has exactly one ListBoxItem
        /// selected and its content matches the literal checked here; then the view model filters
        /// with the full dictionary. ShowSwitch runs first, so hiding the buttons resets to
        /// entry-price mode before filtering.
        /// </summary>
        private void FilterPanel_FilterDicChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.FilterPanel.FilterDic != null && this.DataContext != null && this.DataContext is QuotationListViewModel)
            {
                var vm = (QuotationListViewModel)this.DataContext;
                bool showSwitch = false;
                if (FilterPanel.FilterDic.ContainsKey("Venues") && FilterPanel.FilterDic["Venues"].Count == 1 && ((System.Windows.Controls.ListBoxItem)FilterPanel.FilterDic["Venues"][0]).Content.ToString() == "X-Bond")
                {
                    showSwitch = true;
                }
                this.ShowSwitch(showSwitch);
                vm.FilterData(this.FilterPanel.FilterDic);
            }
        }

        /// <summary>
        /// Each bid grid, on focus, clears the selection of the other two bid grids, so at most one
        /// bid row looks selected at a time.
        /// </summary>
        private void BidDataGrid_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.BidDataGrid_Frozen.SelectedIndex = -1;
            this.BidIncompleteDataGrid.SelectedIndex = -1;
        }

        private void BidDataGrid_Frozen_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.BidDataGrid.SelectedIndex = -1;
            this.BidIncompleteDataGrid.SelectedIndex = -1;
        }

        private void BidIncompleteDataGrid_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.BidDataGrid.SelectedIndex = -1;
            this.BidDataGrid_Frozen.SelectedIndex = -1;
        }

        /// <summary>
        /// Same rule for the three offer grids.
        /// </summary>
        private void OfrDataGrid_Frozen_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.OfrDataGrid.SelectedIndex = -1;
            this.OfrIncompleteDataGrid.SelectedIndex = -1;
        }

        private void OfrDataGrid_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.OfrDataGrid_Frozen.SelectedIndex = -1;
            this.OfrIncompleteDataGrid.SelectedIndex = -1;
        }

        private void OfrIncompleteDataGrid_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.OfrDataGrid.SelectedIndex = -1;
            this.OfrDataGrid_Frozen.SelectedIndex = -1;
        }

        /// <summary>
        /// FindResource throws when the key is missing, so OrderContextMenu must be defined in
        /// reachable resources.
        /// </summary>
        private void SetContextMenu()
        {
            if (contextMenu == null)
            {
                contextMenu = (ContextMenu)this.FindResource("OrderContextMenu");
            }
        }

        /// <summary>
        /// Order from the menu. It builds a PriceMatchParam from the tagged row, turning Side "1"
        /// into "SELL" and anything else into "BUY", always marks it firm and takes the amount from
        /// the user settings. The SendPriceView is shown directly rather than through
        /// WindowManager.
        /// </summary>
        private void OrderMenuItme_Click(object sender, RoutedEventArgs e)
        {
            if (contextMenu.Tag != null && (contextMenu.Tag is System.Windows.Controls.DataGridRow))
            {
                var gridRow = contextMenu.Tag as System.Windows.Controls.DataGridRow;
                if (gridRow.Item != null && gridRow.Item is System.Data.DataRowView)
                {
                    string side;
                    string securityId;
                    string price;
                    var drv = gridRow.Item as System.Data.DataRowView;
                    securityId = CommonUtils.ConvertToString(drv["SecurityID"]);
                    side = CommonUtils.ConvertToString(drv["Side"]);

                    // Passed raw, unlike GetClickPrice, which formats to four decimals.
                    price = CommonUtils.ConvertToString(drv["EntryPx"]);

                    var userSetting = SystemParamHandler.Instance.GetUserSetting();

                    string amount = userSetting.userQty;
                    var pricePara = new PriceMatchParam()
                    {
                        Side = side == "1" ? "SELL" : "BUY",
                        Price = price,
                        UpdataPrice = false,
                        CustomFirmAmount = amount,
                        IsFirm = true,
                        Symbol = securityId,
                        NonfirmTime = string.Empty,
                        OperationType = "1",//1为X-Bond
                        SettlType = GetSettle(drv),
                        NetPrice = GetNetPrice(drv),
                    };

                    var control = new SendPriceView(pricePara);
                    control.Show();
                }
            }
        }

        /// <summary>
        /// Right-click on a row: loads the menu, focuses the parent grid and then the row, selects
        /// the row, records it in the menu's Tag and opens the menu.
        /// </summary>
        private void DataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.DataGridRow)
            {
                SetContextMenu();
                var row = sender as System.Windows.Controls.DataGridRow;
                var dataGrid = row.GetParentObject<System.Windows.Controls.DataGrid>();
                dataGrid.Focus();
                row.Focus();
                row.IsSelected = true;
                if (contextMenu != null)
                {
                    contextMenu.Tag = row;
                }
                contextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Copies an order DataRow field by field into a NewOrderSingle. The input is a DataRow
        /// from MyOrderProcesser, not a grid row, and its column names differ from the quote rows
        /// (Price, SettleType). SecurityType comes from the bond info for SecurityID.
        /// </summary>
        private NewOrderSingle GetNewOrderSingle(DataRow drv)
        {
            string strategyOrderId = CommonUtils.ConvertToString(drv["STCCode"]);
            string securityID = CommonUtils.ConvertToString(drv["SecurityID"]);
            string amount = CommonUtils.ConvertToString(drv["Qty"]);
            string execAmount = CommonUtils.ConvertToString(drv["ExecQty"]);
            string price = CommonUtils.ConvertToString(drv["Price"]);
            string netPrice = CommonUtils.ConvertToString(drv["NetPrice"]);
            string settleType = CommonUtils.ConvertToString(drv["SettleType"]);
            string side = CommonUtils.ConvertToString(drv["Side"]);
            string wholeFlag = CommonUtils.ConvertToString(drv["WholeFlag"]);
            string firmFlag = CommonUtils.ConvertToString(drv["FirmFlag"]);
            string crossVenues = CommonUtils.ConvertToString(drv["CrossVenues"]);
            string firmToNonTime = CommonUtils.ConvertToString(drv["NonfirmTime"]);
            string venuesRdmNum = CommonUtils.ConvertToString(drv["VenuesRdmNum"]);
            string venuesSelectF = CommonUtils.ConvertToString(drv["VenuesSelectF"]);
            string selfSelectVenues = CommonUtils.ConvertToString(drv["SelfSelectVenues"]);
            string venues = CommonUtils.ConvertToString(drv["Veneues"]);
            string venueTypeGW = CommonUtils.ConvertToString(drv["VenueTypeGW"]);
            string algoName = CommonUtils.ConvertToString(drv["AlgoName"]);

            string quantID = CommonUtils.ConvertToString(drv["QuantID"]);

            string timeInForce = CommonUtils.ConvertToString(drv["TimeInForce"]);
            string orderStatus = CommonUtils.ConvertToString(drv["OrderStatus"]);
            string bizType = CommonUtils.ConvertToString(drv["BizType"]);
            string bizTypeId = CommonUtils.ConvertToString(drv["BizTypeID"]);
            string quoteID = CommonUtils.ConvertToString(drv["QuoteID"]);
            string roleID = CommonUtils.ConvertToString(drv["RoleID"]);
            string roleName = CommonUtils.ConvertToString(drv["RoleName"]);
            string symbol = CommonUtils.ConvertToString(drv["Symbol"]);
            string userId = CommonUtils.ConvertToString(drv["UserID"]);
            string institutionId = CommonUtils.ConvertToString(drv["InstitutionID"]);
            string institutionName = CommonUtils.ConvertToString(drv["InstitutionName"]);
            string traderId = CommonUtils.ConvertToString(drv["TraderID"]);
            string traderName = CommonUtils.ConvertToString(drv["TraderName"]);
            string showTrader = CommonUtils.ConvertToString(drv["ShowTrader"]);
            string terminal = CommonUtils.ConvertToString(drv["Terminal"]);
            string info3 = CommonUtils.ConvertToString(drv["Info3"]);

            NewOrderSingle order = new NewOrderSingle();
            var bondInfo = CommonUtils.GetBondsInfoPoBySecurityID(securityID);
            order.SecurityType = bondInfo.SECURITY_TYPE;
            order.BizType = bizType;
            order.BizTypeID = bizTypeId;
            order.QuoteID = quoteID;
            order.RoleID = roleID;
            order.RoleName = roleName;
            order.Symbol = symbol;
            order.UserID = userId;
            order.OrdStatus = orderStatus;
            order.StrategyOrderId = strategyOrderId;
            order.AlgoName = algoName;
            order.VenueTypeGW = venueTypeGW;
            order.Venues = venues;
            // A fresh ClOrdID is generated on every call.
            order.ClOrdID = DataTimeSequence.Instance.GetId();
            order.MarketIndicator = "4";
            order.OrdType = "2";
            order.OrderQty = amount;
            order.Price = price;
            order.NetPrice = netPrice;
            order.SecurityID = securityID;
            order.RiskManualCk = string.Empty; //风控确认（风险弹框选择 无）
            order.SettlType = settleType;
            order.Side = side;
            order.Terminal = $"GARRIZAClient_v{LocalEnv.ServerInfo.Version}";
            order.TimeInForce = timeInForce;
            order.UserName = LocalEnv.UserInfo.UserName;
            order.FirmFlag = firmFlag;
            order.CrossVenues = crossVenues; //是否允许跨境场所 下单填写（前端赋值）
            order.WholeFlag = wholeFlag;
            order.QuantID = quantID;
            order.FirmToNonTime = firmToNonTime;
            order.VenuesRdmNum = venuesRdmNum;
            order.VenuesSelectF = venuesSelectF;
            order.SelfSelectVenues = selfSelectVenues;
            order.InstitutionID = institutionId;
            order.InstitutionName = institutionName;
            order.TraderID = traderId;
            order.TraderName = traderName;
            order.ShowTrader = showTrader;
            order.Terminal = terminal;
            order.Info3 = info3;
            return order;
        }

        /// <summary>
        /// Edit: looks up the stored order by the row's Key, maps it to a PriceMatchParam with
        /// OldOrder set, and opens a SendPriceView with the fixed fields locked, one window per
        /// StrategyOrderId.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (contextMenu.Tag != null && (contextMenu.Tag is System.Windows.Controls.DataGridRow))
            {
                var gridRow = contextMenu.Tag as System.Windows.Controls.DataGridRow;
                if (gridRow.Item != null && gridRow.Item is System.Data.DataRowView)
                {
                    var key = CommonUtils.ConvertToString((gridRow.Item as System.Data.DataRowView)["Key"]);
                    var order = GetNewOrderSingle(MyOrderProcesser.Processer.GetOrderById(key));
                    var para = new PriceMatchParam();
                    para.CustomFirmAmount = order.OrderQty;
                    para.OrderId = order.StrategyOrderId;
                    para.RandomNum = order.VenuesRdmNum;
                    para.Side = order.Side;
                    para.Symbol = order.SecurityID;
                    para.SymbolName = order.Symbol;
                    para.WholeFlag = order.WholeFlag;

                    para.NetPrice = order.NetPrice;
                    para.Price = order.Price;
                    para.SettlType = order.SettlType;

                    para.NonfirmTime = order.FirmToNonTime;
                    para.CrossVenues = order.CrossVenues;
                    para.VenuesSelectF = order.VenuesSelectF;
                    para.SelfSelectVenues = order.SelfSelectVenues;
                    para.InstitutionID = order.InstitutionID;
                    para.InstitutionName = order.InstitutionName;
                    para.TraderID = order.TraderID;
                    para.TraderName = order.TraderName;
                    para.Terminal = order.Terminal;
                    para.Info3 = order.Info3;

                    // Only the exact text "1" counts as firm.
                    if (order.FirmFlag == "1")
                    {
                        para.IsFirm = true;
                    }
                    else
                    {
                        para.IsFirm = false;
                    }
                    para.OldOrder = order;
                    var sendPriceView = new SendPriceView(para);

                    //询买只能修改卖价
                    if (order.Side == "1")
                    {
                        sendPriceView.OfrBtn.IsEnabled = false;
                    }
                    //询卖只能修改买价
                    else if (order.Side == "2")
                    {
                        sendPriceView.BidBtn.IsEnabled = false;
                    }
                    // Firm orders also lock the amount box and the quick-amount buttons.
                    if (order.FirmFlag == "1")
                    {
                        sendPriceView.AmountTxt.IsEnabled = false;
                        sendPriceView.btnOne.IsEnabled = sendPriceView.btnThree.IsEnabled = sendPriceView.btnFive.IsEnabled = false;
                    }
                    // Security search, venue, date and settlement controls are locked whatever the
                    // side.
                    sendPriceView.Search_TextBox.IsEnabled = false;
                    sendPriceView.btnXBond.IsEnabled = false;

                    sendPriceView.datePicker.IsEnabled = false;

                    sendPriceView.cbSettle.IsEnabled = false;
                    sendPriceView.lbOne.IsEnabled = sendPriceView.lbOther.IsEnabled = sendPriceView.lbTomOne.IsEnabled = false;
                    sendPriceView.lbSpotOne.IsEnabled = sendPriceView.lbSpotOther.IsEnabled = false;
                    // Checked first so choosing edit again for an order that is already open does
                    // not open a second window.
                    if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetPointWinKey(order.StrategyOrderId)))
                    {
                        WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetPointWinKey(order.StrategyOrderId), sendPriceView, null);
                    }
                }
            }
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// DeleteOrder is async void, so this handler returns before the cancel finishes.
        /// </summary>
        private void MiCancel_Click(object sender, RoutedEventArgs e)
        {
            DeleteOrder();
        }

        /// <summary>
        /// Asks the user to confirm, then builds an OrderCancelRequest with a fresh ClOrdID, the
        /// row's Key as OrderID and the stored order's AlgoName when one is found. It awaits
        /// CancelOrder off the UI thread and shows the reply's Msg when the code is not "0000"; a
        /// null reply shows nothing.
        /// </summary>
        private async void DeleteOrder()
        {
            if (contextMenu.Tag != null && (contextMenu.Tag is System.Windows.Controls.DataGridRow))
            {
                var gridRow = contextMenu.Tag as System.Windows.Controls.DataGridRow;
                if (gridRow.Item != null && gridRow.Item is System.Data.DataRowView)
                {
                    var orderId = CommonUtils.ConvertToString((gridRow.Item as System.Data.DataRowView)["Key"]);
                    if (CustomMessageBox.Question("是否撤销该笔报价？", "删除订单"))
                    {
                        if (ClientApi.Instance.EnabledMsgLog == "1") //是否开启日志(1)
                        {
                            LogHandler.Info("点击撤单按钮");
                        }
                        OrderCancelRequest request = new OrderCancelRequest();
                        DataRow sorder = MyOrderProcesser.Processer.GetOrderById(orderId);
                        if (sorder != null)
                        {
                            request.AlgoName = CommonUtils.ConvertToString(sorder["AlgoName"]);
                        }
                        request.ClOrdID = DataTimeSequence.Instance.GetId();
                        request.OrderID = orderId;
                        var cancelOrderReply = await CancelOrder(request);
                        if (cancelOrderReply != null && cancelOrderReply.Code != "0000")
                        {
                            CustomMessageBox.Info($"删除订单失败, 原因:{cancelOrderReply.Msg}.", "删除订单");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs OrdersHandler.CancelOrder on a thread-pool thread through Task.Run; the reply is
        /// captured by the lambda and returned after the await, or null if it was never assigned.
        /// </summary>
        public async Task<TBookCancelReplyPo> CancelOrder(OrderCancelRequest cancelPo)
        {
            TBookCancelReplyPo reply = null;
            await Task.Run(() =>
            {
                reply = OrdersHandler.Instance.CancelOrder(cancelPo);
            });
            return reply;
        }

        /// <summary>
        /// Shows the edit and cancel items only for rows whose IsMe is true and hides them
        /// otherwise. The foreach casts every entry in Items to MenuItem, so the menu must hold
        /// only MenuItems.
        /// </summary>
        private void UserControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var contextMenu = sender as ContextMenu;
            if (contextMenu != null && contextMenu.Tag != null && (contextMenu.Tag is System.Windows.Controls.DataGridRow))
            {
                var gridRow = contextMenu.Tag as System.Windows.Controls.DataGridRow;
                if (gridRow.Item != null && gridRow.Item is System.Data.DataRowView)
                {
                    // IsMe must hold a bool for this cast.
                    var isMe = (bool)(gridRow.Item as System.Data.DataRowView)["IsMe"];
                    foreach (System.Windows.Controls.MenuItem menuItem in contextMenu.Items)
                    {
                        if (menuItem.Name.Equals("miEdit") || menuItem.Name.Equals("miCancel"))
                        {
                            menuItem.Visibility = isMe ? Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        private void OfrDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
