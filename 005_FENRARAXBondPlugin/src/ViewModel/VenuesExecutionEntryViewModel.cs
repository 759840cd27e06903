/*
 * Drives a WPF dialog that either records a trade against a venue order or reports the outcome of
 * cancelling one, depending on the flags passed to Init. Init must run first: it stores the window
 * and order, sizes the window, picks button texts, brushes and styles, and fills the bound fields
 * from the order. Each command closes the window, in some cases after queueing a request.
 * GetInnerOrder builds the request from the bound fields on the UI thread, ConfirmOrder or
 * CancelSuccess sends it through InnerHandler on a pool thread, and DealReply shows a warning on
 * the dispatcher when the reply reports failure.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FENRARA.Common.Handler.Inner;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.View.Component;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class VenuesExecutionEntryViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by Init; true makes the dialog a small cancel-result prompt, and CloseClick and
        /// ConfirmClick branch on it.
        /// </summary>
        private bool _isCancel;
        Window _myWindow;
        ExecutionReport _currentOrder;
        /// <summary>
        /// Set by Init; true makes a confirmed entry go out with status "7" instead of a status
        /// mapped from the order.
        /// </summary>
        private bool _isFromCancel;
        /// <summary>
        /// Placeholder put in the counterparty exchange box when the chosen send price type
        /// disables it.
        /// </summary>
        private const string _commonStr = "--";

        private readonly string EXECUTE = "录入成交";
        private readonly string CANCELRESULT = "撤销结果";
        private readonly string CANCEL = "取消";
        private readonly string CONFIRM = "确认";
        private readonly string CONFIRMSUCCES = "撤销成功";
        private readonly string CANCELFAIL = "撤销失败";
        private readonly string CANCELFAIL_EXEC = "撤销失败，已成交";

        private string _title = string.Empty;
        private string _side = string.Empty;
        private string _goodsCode = string.Empty;
        private string _venue = string.Empty;
        private string _price = string.Empty;
        private string _amount = string.Empty;
        private string _countpartyName = string.Empty;
        private string _countpartyExchange = string.Empty;
        /// <summary>
        /// Only the cancel-result layout sets this, to 120; the entry layout keeps this default of
        /// 100.
        /// </summary>
        private int _confirmBtnWidth = 100;
        private string _cancelTxt = string.Empty;
        private string _confirmTxt = string.Empty;

        public string Title { get => _title; set { _title = value; OnPropertyChanged("Title"); } }
        public string Side { get => _side; set { _side = value; OnPropertyChanged("Side"); } }
        public Brush SideBrush { get => _sideBrush; set { _sideBrush = value; OnPropertyChanged("SideBrush"); } }
        public Brush CancelBrush { get => _cancelBrush; set { _cancelBrush = value; OnPropertyChanged("CancelBrush"); } }
        public Style CancelStyle { get => _cancelStyle; set { _cancelStyle = value; OnPropertyChanged("CancelStyle"); } }
        public Style ConfirmStyle { get => _confirmStyle; set { _confirmStyle = value; OnPropertyChanged("ConfirmStyle"); } }
        public Brush ConfirmBrush { get => _confirmBrush; set { _confirmBrush = value; OnPropertyChanged("ConfirmBrush"); } }
        public string GoodsCode { get => _goodsCode; set { _goodsCode = value; OnPropertyChanged("GoodsCode"); } }
        public Brush VenueBGBrush { get => _venueBGBrush; set { _venueBGBrush = value; OnPropertyChanged("VenueBGBrush"); } }
        public string Venue { get => _venue; set { _venue = value; OnPropertyChanged("Venue"); } }
        public string Price { get => _price; set { _price = value; OnPropertyChanged("Price"); } }
        public string Amount { get => _amount; set { _amount = value; OnPropertyChanged("Amount"); } }
        public string CountpartyName { get => _countpartyName; set { _countpartyName = value; OnPropertyChanged("CountpartyName"); } }
        public string CountpartyExchange { get => _countpartyExchange; set { _countpartyExchange = value; OnPropertyChanged("CountpartyExchange"); } }
        public int RowHeightLabel { get => _rowHeightLabel; set { _rowHeightLabel = value; OnPropertyChanged("RowHeightLabel"); } }
        public int RowHeightBox { get => _rowHeightBox; set { _rowHeightBox = value; OnPropertyChanged("RowHeightBox"); } }
        public int CancelBtnWidth { get => _cancelBtnWidth; set { _cancelBtnWidth = value; OnPropertyChanged("CancelBtnWidth"); } }
        public int ConfirmBtnWidth { get => _confirmBtnWidth; set { _confirmBtnWidth = value; OnPropertyChanged("ConfirmBtnWidth"); } }
        public string CancelTxt { get => _cancelTxt; set { _cancelTxt = value; OnPropertyChanged("CancelTxt"); } }
        public string ConfirmTxt { get => _confirmTxt; set { _confirmTxt = value; OnPropertyChanged("ConfirmTxt"); } }
        public ComboBoxItem SendPriceType
        {
            get => _sendPriceType;
            set
            {
                _sendPriceType = value;
                OnPropertyChanged("SendPriceType");

                // A null item or an item without a Tag leaves the box's enabled state and text
                // untouched.
                if (value != null && value.Tag != null)
                {
                    string enumVal = value.Tag as string;
                    // Tags "4" and "50" lock the exchange box and fill it with the placeholder;
                    // any other tag unlocks it and clears the placeholder while keeping text the
                    // user typed.
                    if (!string.IsNullOrEmpty(enumVal) && (enumVal == "4" || enumVal == "50"))
                    {
                        ExchangeTxtEnable = false;
                        CountpartyExchange = _commonStr;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(CountpartyExchange) && CountpartyExchange == _commonStr)
                        {
                            CountpartyExchange = string.Empty;
                        }
                        ExchangeTxtEnable = true;
                    }
                }
            }
        }
        public DateTime? SelectDate { get => _selectDate; set { _selectDate = value; OnPropertyChanged("SelectDate"); } }
        public int SelectSetle { get => _selectSetle; set { _selectSetle = value; OnPropertyChanged("SelectSetle"); } }
        public Visibility PositionVisibility { get => _positionVisibility; set { _positionVisibility = value; OnPropertyChanged("PositionVisibility"); } }
        public string PostionTxt { get => _postionTxt; set { _postionTxt = value; OnPropertyChanged("PostionTxt"); } }

        public Visibility SendPriceTypeVisibility { get => _sendPriceTypeVisibility; set { _sendPriceTypeVisibility = value; OnPropertyChanged("SendPriceTypeVisibility"); } }
        public Visibility SettleTypeVisibility { get => _settleTypeVisibility; set { _settleTypeVisibility = value; OnPropertyChanged("SettleTypeVisibility"); } }

        public bool ExchangeTxtEnable { get => _exchangeTxtEnable; set { _exchangeTxtEnable = value; OnPropertyChanged("ExchangeTxtEnable"); } }

        /// <summary>
        /// Each read of these properties creates a new RelayCommand.
        /// </summary>
        public ICommand CancelCommand => new RelayCommand(OnCancelClick);
        public ICommand CloseCommand => new RelayCommand(CloseClick);
        public ICommand OkCommand => new RelayCommand(ConfirmClick);

        private void OnCancelClick()
        {
            _myWindow.Close();
        }

        /// <summary>
        /// In cancel-result mode the request is built here on the UI thread with status "4" and
        /// then queued, so closing the window right after does not affect what is sent.
        /// </summary>
        private void CloseClick()
        {
            if (_isCancel)
            {
                ThreadPoolHelper.InvokeThreadPool(CancelSuccess, GetInnerOrder("4"));
            }

            _myWindow.Close();
        }

        /// <summary>
        /// Called on a pool thread; BeginInvoke moves the message box onto the UI thread and
        /// returns without waiting, and a successful reply shows nothing.
        /// </summary>
        private void DealReply(PResult result)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!result.IsSuccess())
                {
                    CustomMessageBox.Warning(result.Msg);
                }
            }));
        }

        private void CancelFail()
        {
            // Opens a second dialog for the same order with the flags false and true; this window
            // is closed afterwards by ConfirmClick.
            VenuesExecutionEntryView view = new VenuesExecutionEntryView(_currentOrder, false, true);
            view.Show();
        }

        private void ConfirmClick()
        {
            if (_isCancel)
            {
                CancelFail();
            }
            else
            {
                // The parameters are checked exactly once on either path: in the condition for a
                // normal entry, and inside the branch when coming from a cancel. A failed check
                // returns before the window closes, so the user can correct the input.
                if (_isFromCancel || CheckParam())
                {
                    WaitCallback callback = new WaitCallback(ConfirmOrder);
                    InnerOrderReq reqMsg = null;
                    if (_isFromCancel)
                    {
                        if (!CheckParam()) return;
                        // Status "7" is used as ExecType and also mapped to a reject reason in
                        // GetInnerOrder.
                        reqMsg = GetInnerOrder("7");
                    }
                    else
                    {
                        reqMsg = GetInnerOrder(string.Empty);
                    }
                    
                    ThreadPoolHelper.InvokeThreadPool(callback, reqMsg);
                }
                else
                {
                    return;
                }

            }

            _myWindow.Close();
        }

        /// <summary>
        /// Can show two error boxes in one call, and both make the result false.
        /// </summary>
        private bool CheckParam()
        {
            bool isSuccess = true;
            // A negative SelectSetle means Init found no known settle type in the order.
            if (string.IsNullOrEmpty(Price) || string.IsNullOrEmpty(Amount) || !SelectDate.HasValue || SelectSetle < 0)
            {
                isSuccess = false;
                CustomMessageBox.Error("成交价/成交量/报价机构/结算方式未输入");
            }

            decimal val = 0;
            // Only an amount that parses is checked here. For example 1050 fails on the remainder
            // of 50, 900 fails as below 1000, and 2000 passes; no upper bound is checked.
            if (decimal.TryParse(Amount, out val))
            {
                if (val % 100 > 0 || val < 1000)
                {
                    isSuccess = false;
                    CustomMessageBox.Error(string.Format("量必须是100的整数倍且在范围（1000,1000000），当前输入值：{0}", Amount));
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Runs on a pool thread and blocks on the send; an exception is only logged, so the user
        /// sees no message for it.
        /// </summary>
        private void ConfirmOrder(object orderReq)
        {
            try
            {
                PResult reply = InnerHandler.Instance.TransactionOrder(orderReq as InnerOrderReq);
                DealReply(reply);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Same pattern as ConfirmOrder, but sends a cancel request through InnerHandler.
        /// </summary>
        private void CancelSuccess(object orderReq)
        {
            try
            {
                PResult reply = InnerHandler.Instance.CancelOrder(orderReq as InnerOrderReq);
                DealReply(reply);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private string GetSettle()
        {
            string settle = string.Empty;
            if (SelectDate.HasValue)
            {
                if (SelectDate.HasValue)
                {
                    if (SettleParseHelper.IsSpotSettle(SelectDate, SelectSetle))
                    {
                        // For a spot settle the result is "2" when the date is tomorrow and today,
                        // "3" when tomorrow and not today, and "1" when not tomorrow.
                        settle = SettleParseHelper.IsTomorrow(SelectDate, SelectSetle) ? SettleParseHelper.IsToday(SelectDate) ? "2" : "3" : "1";
                    }
                    else
                    {
                        // For other dates the result is the month and day plus an offset. For
                        // example 5 March with SelectSetle 0 gives "03.05+0", and any other
                        // SelectSetle gives "03.05+1".
                        settle = SelectDate.Value.ToString("MM.dd") + (SelectSetle == 0 ? "+0" : "+1");
                    }
                }
            }

            return settle;
        }

        /// <summary>
        /// Needs Init to have set _currentOrder. An empty status takes ExecType from the order's
        /// ExecType through the "venuestatus" map and leaves the reject reason empty. A given
        /// status is used as ExecType and mapped through "rejecterreason".
        /// </summary>
        private InnerOrderReq GetInnerOrder(string status)
        {
            InnerOrderReq req = new InnerOrderReq();
            req.ClOrdID = _currentOrder.ClOrdID;
            req.ExecType = string.IsNullOrEmpty(status) ? CommonMapUtil.FindEnum(_currentOrder.ExecType, "venuestatus") : status;
            req.OrderID = _currentOrder.OrderID;
            req.Lastpartyname = LocalEnv.UserInfo.FullName;
            req.CounterPartySubName = CountpartyExchange;
            req.CounterPartyName = CountpartyName;
            // Strips thousands separators, so an amount of "1,000" is sent as "1000".
            req.LastQty = (Amount.Replace(",", ""));
            req.LastPx = (Price.Replace(",", ""));
            req.Rejecterreason = string.IsNullOrEmpty(status) ? status : CommonMapUtil.FindEnum(status, "rejecterreason");
            // The trade method comes from the selected combo item's Tag when that selector is
            // shown (IB codes), and from the position text otherwise.
            if (SendPriceTypeVisibility == Visibility.Visible)
            {
                req.TradeMethod = SendPriceType == null ? string.Empty : SendPriceType.Tag as string;
            }
            else
            {
                req.TradeMethod = PostionTxt;
            }
            
            req.SettlType = GetSettle();

            return req;
        }

        /// <summary>
        /// Call once, before any command runs. The isCancel branch builds the small two-button
        /// result prompt with all optional rows collapsed. The other branch builds the full entry
        /// form. The order-derived fields are filled in both cases.
        /// </summary>
        public void Init(Window myWindow, ExecutionReport order, bool isCancel, bool isFromCancel)
        {
            _isCancel = isCancel;
            _isFromCancel = isFromCancel;
            _myWindow = myWindow;
            var gdCode = order.SecurityID;
            if (isCancel)
            {
                myWindow.Height = 127;
                myWindow.Width = 300;
                CancelBtnWidth = 100;
                ConfirmBtnWidth = 120;
                RowHeightLabel = RowHeightBox = 0;
                Title = string.Format("{0}-{1}",CANCELRESULT, order.OrderID);
                CancelTxt = CONFIRMSUCCES;
                ConfirmTxt = CANCELFAIL_EXEC;
                CancelBrush = (Brush)_myWindow.FindResource("ColorBrush.Red7");
                ConfirmBrush = (Brush)_myWindow.FindResource("ColorBrush.Gray15");
                CancelStyle = (Style)_myWindow.FindResource("SmallConfirmBtnStyle");
                ConfirmStyle = (Style)_myWindow.FindResource("SmallCancelBtnStyle");

                SettleTypeVisibility = Visibility.Collapsed;
                SendPriceTypeVisibility = Visibility.Collapsed;
                PositionVisibility = Visibility.Collapsed;
            }
            else
            {
                // A security code ending in "IB" shows the send price type selector instead of the
                // position box; an empty code leaves both visibilities as they are.
                if (!string.IsNullOrEmpty(gdCode))
                {
                    if (gdCode.EndsWith("IB"))
                    {
                        SendPriceTypeVisibility = Visibility.Visible;
                        PositionVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        SendPriceTypeVisibility = Visibility.Collapsed;
                        PositionVisibility = Visibility.Visible;
                    }
                }

                ComboBox cb = _myWindow.FindName("cbSendPriceType") as ComboBox;
                if (cb != null && cb.Items != null && cb.Items.Count > 0)
                {
                    // Goes through the property so the Tag rule for the exchange box runs for the
                    // first item, and sets SelectedIndex so the combo box shows the same item.
                    SendPriceType = cb.Items[0] as ComboBoxItem;
                    cb.SelectedIndex = 0;
                }

                if (!string.IsNullOrEmpty(order.SettlType))
                {
                    // Maps "1", "3" or any "+0" to 0, and "2" or any "+1" to 1. Any other text,
                    // such as "5", gives -1, which CheckParam later rejects. An empty SettlType
                    // leaves SelectSetle unchanged.
                    SelectSetle = order.SettlType.Equals("1") || order.SettlType.Contains("+0") || order.SettlType.Equals("3") ? 0 : (order.SettlType.Equals("2") || order.SettlType.Contains("+1")) ? 1 : -1;
                }
                SelectDate = CommonUtils.ConvertToDateTime2(order.SettlDate);

                SettleTypeVisibility = Visibility.Visible;
                myWindow.Height = 194;
                myWindow.Width = 590;
                RowHeightLabel = 20;
                RowHeightBox = 45;
                CancelBtnWidth = 60;
                Title = string.Format("{0}-{1}", EXECUTE, order.OrderID);
                CancelBrush = (Brush)_myWindow.FindResource("ColorBrush.Gray15");
                ConfirmBrush = (Brush)_myWindow.FindResource("ColorBrush.Red7");
                CancelStyle = (Style)_myWindow.FindResource("SmallCancelBtnStyle");
                ConfirmStyle = (Style)_myWindow.FindResource("SmallConfirmBtnStyle");
                CancelTxt = CANCEL;
                ConfirmTxt = CONFIRM;
            }

            // Stored after the layout branch but before any command can run, as GetInnerOrder and
            // CancelFail read it.
            _currentOrder = order;
            // Side "1" shows Bid; every other value shows Ofr.
            if (order.Side.Equals("1"))
            {
                Side = "Bid";
                SideBrush = (Brush)_myWindow.FindResource("ColorBrush.Orange7");
            }
            else
            {
                Side = "Ofr";
                SideBrush = (Brush)_myWindow.FindResource("ColorBrush.Blue10");
            }

            GoodsCode = order.SecurityID;
            Venue = CommonMapUtil.FindEnum(order.Venues, "venues");
            Price = order.Price;
            decimal val = 0;
            // Commas are removed and the decimal part is truncated, so "1,500.75" shows as "1500".
            // Text that does not parse is shown as it is. A value beyond int range makes the cast
            // throw an OverflowException.
            if (decimal.TryParse(order.OrderQty.Replace(",",""), out val))
            {
                int change = (int)val;
                Amount = change.ToString();
            }
            else
            {
                Amount = order.OrderQty;
            }
            VenueBGBrush = (Brush)_myWindow.FindResource("ColorBrush.Red13");
        }

        private Brush _sideBrush;
        private Brush _cancelBrush;
        private Style _cancelStyle;
        private Style _confirmStyle;
        private Brush _confirmBrush;
        private Brush _venueBGBrush;
        private int _rowHeightLabel;
        private int _rowHeightBox;
        private int _cancelBtnWidth;
        private ComboBoxItem _sendPriceType;
        private DateTime? _selectDate;
        private int _selectSetle;
        private Visibility _positionVisibility;
        private string _postionTxt;
        private Visibility _sendPriceTypeVisibility;
        private Visibility _settleTypeVisibility;
        private bool _exchangeTxtEnable = true;
    }
}
