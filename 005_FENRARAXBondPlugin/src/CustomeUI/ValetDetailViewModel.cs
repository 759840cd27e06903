/*
 * Holds the state of a client deal form that has two parallel field sets: Idb-prefixed ones filled
 * from a quote picked in ComboxDatas, and plain ones typed by hand. PriceCheck selects the quote
 * set and RemarksCheck the manual one. Turning either on turns the other off and resets the
 * matching send-price ComboBox, which is found by name on the element given to Init, so Init must
 * run first. Picking a quote fills the Idb fields and fetches a settlement date in the background.
 * Check validates the active set and GetValetInfo packs it into an UpdateOrderReq.
 */
using FENRARA.Common.Handler.Cal;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Cal;
using FENRARA.Common.Model.EMS;
using FENRARA.XBond.Plugin.Convertor;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    public class ValetDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// The view passed to Init. The check setters look up ComboBoxes by name on it, so it must
        /// be set before RemarksCheck or IdbRemarksCheck change.
        /// </summary>
        private FrameworkElement _myOwn;

        /// <summary>
        /// Placeholder written into a trader field when the chosen send-price type needs no trader;
        /// the send-price setters remove it again when another type is picked.
        /// </summary>
        private string _commonStr = "--";

        /// <summary>
        /// Set by Init from whether the goods code ends in "IB". It decides whether the check
        /// setters reset the send-price combos and how trader entry is enabled. It stays true when
        /// Init gets an empty goods code.
        /// </summary>
        private bool _isBankCode = true;

        /// <summary>
        /// 预约信息
        /// </summary>
        public ObservableCollection<ComboxItemData> ComboxDatas
        {
            // No change notification is raised for this property; Init may swap in the caller's
            // collection.
            get { return _comboxDatas; }
        }

        private string _tradeDate = string.Empty;
        private string _settleType = string.Empty;

        private ObservableCollection<ComboxItemData> _comboxDatas = new ObservableCollection<ComboxItemData>();

        private bool _priceCheck;

        public bool PriceCheck
        {
            get { return _priceCheck; }
            // Turning this on turns RemarksCheck off and copies the value into IdbRemarksCheck,
            // which resets the Idb send-price combo and the Idb trader flag. Turning it off leaves
            // RemarksCheck unchanged, so both flags can end up false, and Check then fails.
            set
            {
                this._priceCheck = value;
                if (value)
                {
                    this.RemarksCheck = false;
                }
                this.IdbRemarksCheck = value;
                this.OnPropertyChanged("PriceCheck");
            }
        }

        private ComboxItemData _comboxSelectedItem;

        public ComboxItemData ComboxSelectedItem
        {
            get { return _comboxSelectedItem; }
            set
            {
                this._comboxSelectedItem = value;
                this.OnPropertyChanged("ComboxSelectedItem");

                // The Idb fields are refilled only when a quote is picked while PriceCheck is on.
                // The trader name is overwritten only when Idb trader entry is enabled, so
                // otherwise the current value is kept. A null item, or PriceCheck off, hides the
                // Idb panel.
                if (PriceCheck && _comboxSelectedItem != null)
                {
                    IdbVisibility = Visibility.Visible;
                    IdbYield = this.ComboxSelectedItem.NoMDEntry.MDEntryPx;
                    IdbClientInstName = this.ComboxSelectedItem.NoMDEntry.InstitutionName;
                    // 兼容界面上判断交易员是否可编辑为 空
                    if (this.IdbExchangeTxtEnable)
                    {
                        IdbClientExchanger = this.ComboxSelectedItem.NoMDEntry.TraderName;
                    }
                    IdbClientQty = this.ComboxSelectedItem.NoMDEntry.MDEntrySize;

                    // The settlement date arrives later through CalDate, so IdbSelectDate can
                    // still hold the previous value right after this setter returns.
                    CalDate(ComboxSelectedItem.NoMDEntry.SettlType);
                }
                else
                {
                    IdbVisibility = Visibility.Collapsed;
                }
            }
        }

        //根据下拉框bond选择的信息，计算出清算速度，相应改变对应的日历与选项
        private void CalDate(string settleType)
        {
            // The settlement call runs on a thread-pool thread, and its result is posted back with
            // Dispatcher.BeginInvoke so the bound properties are set on the UI thread. Any
            // exception on either side is swallowed, which leaves the date and settle index
            // unchanged.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(obj =>
            {
                try
                {
                    CalWeekDateReq req = new CalWeekDateReq();
                    req.settlementType = settleType;
                    var resp = CalHandler.Instance.calSettlementDate(req);
                    if (req != null
                                && resp.Data != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                //获取交易日 
                                var year = resp.Data.dealDate.Substring(0, 4);
                                var month = resp.Data.dealDate.Substring(4, 2);
                                var day = resp.Data.dealDate.Substring(6, 2);

                                IdbSelectDate = CommonUtils.ConvertToDateTime(year, month, day);
                                // Settle type "1", or any text containing "+0", maps to 0. Settle
                                // type "2", or text containing "+1", maps to 1. Anything else maps
                                // to -1. For example, "T+1" gives 1. Init maps unknown types to 0
                                // instead.
                                IdbSelectSetle = settleType.Equals("1") || settleType.Contains("+0") ? 0 : settleType.Equals("2") || settleType.Contains("+1") ? 1 : -1;
                            }
                            catch (Exception)
                            {
                            }
                        }));
                    }
                }
                catch (Exception)
                {
                }
            }));
        }


        private bool _comboxEnable;

        public bool ComboxEnable
        {
            get { return _comboxEnable; }
            set
            {
                this._comboxEnable = value;
                this.OnPropertyChanged("ComboxEnable");
            }
        }

        private bool _remarksCheck;

        public bool RemarksCheck
        {
            get { return _remarksCheck; }
            set
            {
                // The field is set before PriceCheck is cleared. Setting PriceCheck to false does
                // not call back into this setter, so the pair cannot loop. Clearing PriceCheck
                // also sets IdbRemarksCheck to false, which empties the Idb send-price combo.
                this._remarksCheck = value;
                if (value)
                {
                    this.PriceCheck = false;
                }
                this.OnPropertyChanged("RemarksCheck");

                // 取消备注选中时，清空发送价格选项
                if (value)
                {
                    // For bank codes, checking selects the first send-price item. If SendPriceType
                    // is still null, it is filled from that item, so GetValetInfo has a tag to
                    // send.
                    if (_isBankCode)
                    {
                        var cbSendPriceType = _myOwn.FindName("cbSendPriceType") as ComboBox;
                        if (cbSendPriceType != null)
                        {
                            cbSendPriceType.SelectedIndex = 0;
                            if (this.SendPriceType == null)
                                this.SendPriceType = cbSendPriceType.Items[0] as ComboBoxItem;
                        }
                    }
                }
                else
                {
                    // Unchecking empties the selection with index -1, for bank and non-bank codes
                    // alike.
                    var cbSendPriceType = _myOwn.FindName("cbSendPriceType") as ComboBox;
                    if (cbSendPriceType != null)
                    {
                        cbSendPriceType.SelectedIndex = -1;
                    }
                }
                #region 客户成交单统计交易情况-交易员必填

                // Trader entry follows the check for non-bank codes. For bank codes it is on only
                // when checked and the send-price index is below 3; after the reset above that
                // index is 0, so checking enables it. If the combo is not found, the flag is left
                // as it was.
                if (!_isBankCode)
                {
                    this.ExchangeTxtEnable = value;
                }
                else
                {
                    var cbSendPriceType = _myOwn.FindName("cbSendPriceType") as ComboBox;
                    if (cbSendPriceType != null)
                    {
                        if (value && cbSendPriceType.SelectedIndex < 3)
                        {
                            this.ExchangeTxtEnable = value;
                        }
                        else
                        {
                            this.ExchangeTxtEnable = false;
                        }
                    }
                }

                #endregion
            }
        }

        private bool _remarksTxtEnable;

        public bool RemarksTxtEnable
        {
            get { return _remarksTxtEnable; }
            set
            {
                this._remarksTxtEnable = value;
                this.OnPropertyChanged("RemarksTxtEnable");
            }
        }

        private bool _exchangeTxtEnable;

        /// <summary>
        /// 交易员
        /// </summary>
        public bool ExchangeTxtEnable
        {
            get { return _exchangeTxtEnable; }
            set
            {
                this._exchangeTxtEnable = value;
                this.OnPropertyChanged("ExchangeTxtEnable");
            }
        }

        private bool _idbExchangeTxtEnable;

        /// <summary>
        /// 交易员
        /// </summary>
        public bool IdbExchangeTxtEnable
        {
            get { return _idbExchangeTxtEnable; }
            set
            {
                this._idbExchangeTxtEnable = value;
                this.OnPropertyChanged("IdbExchangeTxtEnable");
            }
        }

        private Visibility _idbVisibility = Visibility.Collapsed;

        public Visibility IdbVisibility
        {
            get { return _idbVisibility; }
            set
            {
                this._idbVisibility = value;
                this.OnPropertyChanged("IdbVisibility");
            }
        }

        private Visibility _IDBBorderVisibility = Visibility.Collapsed;

        public Visibility IDBBorderVisibility
        {
            get { return _IDBBorderVisibility; }
            set
            {
                this._IDBBorderVisibility = value;
                this.OnPropertyChanged("IDBBorderVisibility");
            }
        }

        private string _clientInstName = string.Empty;

        public string ClientInstName
        {
            get { return _clientInstName; }
            set
            {
                this._clientInstName = value;
                this.OnPropertyChanged("ClientInstName");
            }
        }

        private string _yield = string.Empty;

        public string Yield
        {
            get { return _yield; }
            set
            {
                this._yield = value;
                this.OnPropertyChanged("Yield");
            }
        }

        private string _clientExchanger = string.Empty;

        public string ClientExchanger
        {
            get { return _clientExchanger; }
            set
            {
                this._clientExchanger = value;
                this.OnPropertyChanged("ClientExchanger");
            }
        }

        private string _idbClientInstName;

        public string IdbClientInstName
        {
            get { return _idbClientInstName; }
            set
            {
                this._idbClientInstName = value;
                this.OnPropertyChanged("IdbClientInstName");
            }
        }

        private string _idbYield;

        public string IdbYield
        {
            get { return _idbYield; }
            set
            {
                this._idbYield = value;
                this.OnPropertyChanged("IdbYield");
            }
        }

        private string _idbClientExchanger;

        public string IdbClientExchanger
        {
            get { return _idbClientExchanger; }
            set
            {
                this._idbClientExchanger = value;
                this.OnPropertyChanged("IdbClientExchanger");
            }
        }

        private bool _idbRemarksCheck;

        public bool IdbRemarksCheck
        {
            get { return _idbRemarksCheck; }
            set
            {
                // Applies the same rules as RemarksCheck to cbIdbSendPriceType and the Idb trader
                // flag. It does not fill IdbSendPriceType when that is null, and it does not touch
                // PriceCheck.
                this._idbRemarksCheck = value;
                this.OnPropertyChanged("IdbRemarksCheck");
                // 取消备注选中时，清空发送价格选项
                if (value)
                {
                    if (_isBankCode)
                    {
                        var cbSendPriceType = _myOwn.FindName("cbIdbSendPriceType") as ComboBox;
                        if (cbSendPriceType != null)
                        {
                            cbSendPriceType.SelectedIndex = 0;
                        }
                    }

                }
                else
                {
                    var cbSendPriceType = _myOwn.FindName("cbIdbSendPriceType") as ComboBox;
                    if (cbSendPriceType != null)
                    {
                        cbSendPriceType.SelectedIndex = -1;
                    }
                }

                #region 客户成交单统计交易情况-交易员必填

                if (!_isBankCode)
                {
                    this.IdbExchangeTxtEnable = value;

                }
                else
                {
                    var cbSendPriceType = _myOwn.FindName("cbIdbSendPriceType") as ComboBox;
                    if (cbSendPriceType != null)
                    {
                        if (value && cbSendPriceType.SelectedIndex < 3)
                        {
                            this.IdbExchangeTxtEnable = value;
                        }
                        else
                        {
                            this.IdbExchangeTxtEnable = false;
                        }
                    }
                }
                #endregion
            }
        }

        private string _idbClientQty;

        public string IdbClientQty
        {
            get { return _idbClientQty; }
            set
            {
                this._idbClientQty = value;
                this.OnPropertyChanged("IdbClientQty");
            }
        }

        private string _clientQty;

        public string ClientQty
        {
            get { return _clientQty; }
            set
            {
                this._clientQty = value;
                this.OnPropertyChanged("ClientQty");
            }
        }

        private ComboBoxItem _sendPriceType;

        public ComboBoxItem SendPriceType
        {
            get { return _sendPriceType; }
            set
            {
                // Only a non-null item with a Tag changes trader entry. Tag "4" or "50" disables
                // it and writes the "--" placeholder. Any other tag, including one that is not a
                // string, removes the placeholder if present and enables entry; a typed trader
                // name is kept.
                this._sendPriceType = value;
                if (value != null && value.Tag != null)
                {
                    var tagStr = value.Tag as string;

                    #region 客户成交单统计交易情况-交易员必填

                    //是互经代的话，不需要填交易员
                    if (!string.IsNullOrEmpty(tagStr) && (tagStr == "4" || tagStr == "50"))
                    {
                        this.ExchangeTxtEnable = false;
                        this.ClientExchanger = _commonStr;
                    }
                    #endregion
                    else
                    {
                        if (!string.IsNullOrEmpty(ClientExchanger) && ClientExchanger == _commonStr)
                        {
                            this.ClientExchanger = string.Empty;
                        }
                        this.ExchangeTxtEnable = true;
                    }
                }

                this.OnPropertyChanged("SendPriceType");
            }
        }

        private ComboBoxItem _idbSendPriceType;

        public ComboBoxItem IdbSendPriceType
        {
            get { return _idbSendPriceType; }
            set
            {
                // Mirrors SendPriceType for the Idb trader fields and the same placeholder.
                this._idbSendPriceType = value;
                if (value != null && value.Tag != null)
                {
                    var tagStr = value.Tag as string;

                    #region 客户成交单统计交易情况-交易员必填

                    //是互经代的话，不需要填交易员
                    if (!string.IsNullOrEmpty(tagStr) && (tagStr == "4" || tagStr == "50"))
                    {
                        this.IdbExchangeTxtEnable = false;
                        this.IdbClientExchanger = _commonStr;
                    }
                    #endregion
                    else
                    {
                        if (!string.IsNullOrEmpty(IdbClientExchanger) && IdbClientExchanger == _commonStr)
                        {
                            this.IdbClientExchanger = string.Empty;
                        }
                        this.IdbExchangeTxtEnable = true;
                    }
                }

                this.OnPropertyChanged("IdbSendPriceType");
            }
        }

        private DateTime? _selectDate;

        public DateTime? SelectDate
        {
            get { return _selectDate; }
            set
            {
                this._selectDate = value;
                this.OnPropertyChanged("SelectDate");
            }
        }

        private DateTime? _idbSelectDate;

        public DateTime? IdbSelectDate
        {
            get { return _idbSelectDate; }
            set
            {
                this._idbSelectDate = value;
                this.OnPropertyChanged("IdbSelectDate");
            }
        }

        /// <summary>
        /// 0 or 1 for the +0 or +1 settle choice; CalDate can set -1 for an unknown settle type.
        /// </summary>
        private int _idbSelectSetle;

        public int IdbSelectSetle
        {
            get { return _idbSelectSetle; }
            set
            {
                this._idbSelectSetle = value;
                this.OnPropertyChanged("IdbSelectSetle");
            }
        }

        /// <summary>
        /// Check requires this to be at least 0 for the manual set.
        /// </summary>
        private int _selectSetle;

        public int SelectSetle
        {
            get { return _selectSetle; }
            set
            {
                this._selectSetle = value;
                this.OnPropertyChanged("SelectSetle");
            }
        }

        /// <summary>
        /// Left at its default, Visibility.Visible, until Init sees a goods code. The same holds
        /// for the other visibility fields that have no initializer.
        /// </summary>
        private Visibility _dbPositionVisibility;

        public Visibility IdbPositionVisibility
        {
            get { return _dbPositionVisibility; }
            set
            {
                this._dbPositionVisibility = value;
                this.OnPropertyChanged("IdbPositionVisibility");
            }
        }

        private Visibility _positionVisibility;

        public Visibility PositionVisibility
        {
            get { return _positionVisibility; }
            set
            {
                this._positionVisibility = value;
                this.OnPropertyChanged("PositionVisibility");
            }
        }

        private string _postionTxt;

        public string PostionTxt
        {
            get { return _postionTxt; }
            set
            {
                this._postionTxt = value;
                this.OnPropertyChanged("PostionTxt");
            }
        }

        private string _idbPostionTxt;

        public string IdbPostionTxt
        {
            get { return _idbPostionTxt; }
            set
            {
                this._idbPostionTxt = value;
                this.OnPropertyChanged("IdbPostionTxt");
            }
        }

        private Visibility _idbSendPriceTypeVisibility;

        public Visibility IdbSendPriceTypeVisibility
        {
            get { return _idbSendPriceTypeVisibility; }
            set
            {
                this._idbSendPriceTypeVisibility = value;
                this.OnPropertyChanged("IdbSendPriceTypeVisibility");
            }
        }

        private Visibility _sendPriceTypeVisibility;

        /// <summary>
        /// GetValetInfo sends the send-price tag while this is Visible and PostionTxt otherwise;
        /// with an empty goods code it stays Visible.
        /// </summary>
        public Visibility SendPriceTypeVisibility
        {
            get { return _sendPriceTypeVisibility; }
            set
            {
                this._sendPriceTypeVisibility = value;
                this.OnPropertyChanged("SendPriceTypeVisibility");
            }
        }

        public void Init(FrameworkElement own, object comboxData, string price, string goodsCode, string tradeDate, string settleType, string amount)
        {
            _myOwn = own;
            // Only an ObservableCollection<ComboxItemData> replaces the list; any other object, or
            // null, leaves the empty default in place.
            var tempComboxDatas = comboxData as ObservableCollection<ComboxItemData>;
            if (tempComboxDatas != null)
            {
                _comboxDatas = tempComboxDatas;
            }
            // The given price seeds both yields, and the trade date and settle type seed both sets
            // of date and settle pickers.
            this.IdbYield = this.Yield = price;

            _tradeDate = tradeDate;
            _settleType = settleType;
            this.SelectDate = this.IdbSelectDate = CommonUtils.ConvertToDateTime2(_tradeDate);
            if (!string.IsNullOrEmpty(_settleType))
            {

                // Uses the same mapping as CalDate, except that an unrecognized type falls back to
                // 0. An empty settle type leaves both indexes at their default of 0.
                int selectSetle = _settleType.Equals("1") || _settleType.Contains("+0") ? 0 : _settleType.Equals("2") || _settleType.Contains("+1") ? 1 : 0;

                this.SelectSetle = selectSetle;
                this.IdbSelectSetle = selectSetle;
            }

            if (!string.IsNullOrEmpty(goodsCode))
            {
                // A code ending in "IB" shows the send-price combos and hides the position fields;
                // any other non-empty code does the reverse. The Idb combo index set here is reset
                // to -1 by the RemarksCheck call at the end, through IdbRemarksCheck becoming
                // false.
                if (goodsCode.EndsWith("IB"))
                {
                    _isBankCode = true;
                    this.SendPriceTypeVisibility = Visibility.Visible;
                    this.IdbSendPriceTypeVisibility = Visibility.Visible;
                    this.PositionVisibility = Visibility.Collapsed;
                    this.IdbPositionVisibility = Visibility.Collapsed;

                    var cbSendPriceType = _myOwn.FindName("cbSendPriceType") as ComboBox;
                    if (cbSendPriceType != null)
                    {
                        cbSendPriceType.SelectedIndex = 0;
                    }

                    var cbIdbSendPriceType = _myOwn.FindName("cbIdbSendPriceType") as ComboBox;
                    if (cbIdbSendPriceType != null)
                    {
                        cbIdbSendPriceType.SelectedIndex = 0;
                    }
                }
                else
                {
                    _isBankCode = false;
                    this.SendPriceTypeVisibility = Visibility.Collapsed;
                    this.PositionVisibility = Visibility.Visible;
                    this.IdbPositionVisibility = Visibility.Visible;
                    this.IdbSendPriceTypeVisibility = Visibility.Collapsed;
                }
            }

            this.IdbClientQty = this.ClientQty = amount;
            // Runs last because its setter reads _myOwn and _isBankCode. It leaves the manual set
            // active and PriceCheck off.
            this.RemarksCheck = true;
        }

        public UpdateOrderReq GetValetInfo()
        {
            // PriceCheck wins if both flags are set. The IDB branch takes the counterparty and
            // trader IDs from the chosen quote, or empty strings without one, and sets Info5 to
            // "IDB". The manual branch sends no IDs and sets Info5 to "MANUAL". With neither flag
            // set, the request is returned with nothing filled in.
            var result = new UpdateOrderReq();
            if (this.PriceCheck)
            {
                result.Info1 = IdbYield;
                result.InstitutionID = this.ComboxSelectedItem != null ? ComboxSelectedItem.NoMDEntry.CounterPartyID : string.Empty;
                result.InstitutionName = IdbClientInstName;
                result.TraderID = this.ComboxSelectedItem != null ? ComboxSelectedItem.NoMDEntry.CounterPartySubID : string.Empty;
                result.TraderName = IdbClientExchanger;
                result.Info2 = IdbClientQty;
                result.Info5 = "IDB";
                if (this.IdbSendPriceTypeVisibility == Visibility.Visible)
                {
                    // TradeMethod is the selected send-price item's Tag when those combos are
                    // shown; otherwise it is the free-text position.
                    result.TradeMethod = this.IdbSendPriceType == null ? string.Empty : this.IdbSendPriceType.Tag as string;
                }
                else
                {
                    result.TradeMethod = IdbPostionTxt;
                }
                result.Info6 = GetSettle(this.IdbSelectDate, this.IdbSelectSetle);
            }
            else if (RemarksCheck)
            {
                result.Info1 = Yield;
                result.InstitutionName = ClientInstName;
                result.TraderName = ClientExchanger;
                result.Info2 = ClientQty;
                result.Info5 = "MANUAL";
                if (this.SendPriceTypeVisibility == Visibility.Visible)
                {
                    result.TradeMethod = this.SendPriceType == null ? string.Empty : this.SendPriceType.Tag as string;
                }
                else
                {
                    result.TradeMethod = PostionTxt;
                }
                result.Info6 = GetSettle(this.SelectDate, this.SelectSetle);
            }
            return result;
        }

        private string GetSettle(DateTime? selectDate, int selectSetle)
        {
            // Returns empty when there is no date. A spot settlement becomes "1", or "2" when
            // IsTomorrow holds. Any other date becomes its month and day as two-digit MM.dd,
            // followed by "+0" for index 0 or "+1" for any other index, including -1.
            string settle = string.Empty;
            if (selectDate.HasValue && selectDate.HasValue)
            {
                if (SettleParseHelper.IsSpotSettle(selectDate, selectSetle))
                {
                    settle = SettleParseHelper.IsTomorrow(selectDate, selectSetle) ? "2" : "1";
                }
                else
                {
                    settle = selectDate.Value.ToString("MM.dd") + (selectSetle == 0 ? "+0" : "+1");
                }
            }
            return settle;
        }

        public bool Check()
        {
            // The Idb set needs institution, yield and quantity. The manual set also needs a date
            // and a settle index of at least 0. Check does not look at trader names. With both
            // flags off, the result is false.
            bool result = true;
            if (PriceCheck)
            {
                result = !string.IsNullOrEmpty(IdbClientInstName) && !string.IsNullOrEmpty(IdbYield) && !string.IsNullOrEmpty(IdbClientQty);
            }
            if (result && RemarksCheck)
            {
                result = !string.IsNullOrEmpty(ClientInstName) && !string.IsNullOrEmpty(Yield) && !string.IsNullOrEmpty(ClientQty) && _selectDate.HasValue && _selectSetle >= 0;
            }
            if (!PriceCheck && !RemarksCheck)
            {
                result = false;
            }
            return result;
        }
    }
}
