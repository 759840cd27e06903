/*
 * Drives a WPF window for sending one quote on a single bond. Init takes the clicked security,
 * side, price, amount, settlement token, net price, source and whole flag. It styles the window
 * for the side, picks normal or X-bond mode, turns the settlement token into box, date and T+0/T+1
 * choices, hands a filter to SendPriceModelAdapter, and loads sales and folder lists in the
 * background. On confirm, the inputs are checked, a NewOrderSingle is built whose SettlType is
 * read back from the same settlement state, and the order is placed on a pool thread. The reply is
 * shown on the UI thread and the window then closes. Init must run first, because sendPriceItem,
 * myWindow and the adapter are only set there.
 */
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Cal;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Cal;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.ViewModel.Adapter;
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Effect = System.Windows.Media.Effects.Effect;
using Style = System.Windows.Style;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// View model bound by the quote window. Its properties raise change notices by name, so each
    /// string passed to OnPropertyChanged must match its property name.
    /// </summary>
    public class SendPointPriceModel : ViewModelBase

    {
        /// <summary>
        /// Module id that GetPermission passes, with one of the action ids below, to
        /// AdminHandler.CheckPermission.
        /// </summary>
        private readonly string MODULEID = "1002";

        /// <summary>
        /// The three action ids are checked in the order all, inner, inner X-bond; the first one
        /// granted picks the CrossVenues code.
        /// </summary>
        private readonly string CHECK_ALL_ACTIONID = "100203";
        private readonly string CHECK_INNER_ACTIONID = "100201";
        private readonly string CHECK_INNER_XBOND_ACTIONID = "100202";



        /// <summary>
        /// Created fresh in each Init call; it receives the filter from SetFilterParam and the item
        /// from Init, and answers the spot and tomorrow questions for GetSetttle.
        /// </summary>
        private SendPriceModelAdapter _sendPriceAdapter;
        /// <summary>
        /// The toggle label names the mode the user would switch to: while _isXBond is true,
        /// SendPriceType shows NORMAL_TYPE, and otherwise XBOND_TYPE.
        /// </summary>
        private readonly string XBOND_TYPE = ">> X-bond报价";
        private readonly string NORMAL_TYPE = ">> 普通报价";
        /// <summary>
        /// Decides which settlement box is shown, and how ParseSettle and GetSetttle read and write
        /// the settlement.
        /// </summary>
        private bool _isXBond = false;
        private bool _isFirm = false;
        private Window myWindow = null;
        private const string YYYYMMDD = "yyyyMMdd";
        /// <summary>
        /// Holds every form field the view binds to; Init creates it, and most members dereference
        /// it without a null check.
        /// </summary>
        SendPriceItem sendPriceItem = null;
        public SendPriceItem SendPriceItem
        {
            get { return sendPriceItem; }
            // A null assignment is ignored, so once Init has set the item it can't be cleared
            // through this property.
            set
            {
                if (value != null)
                {
                    sendPriceItem = value;
                    OnPropertyChanged("SendPriceItem");
                }
            }
        }

        /// <summary>
        /// Seeded by Init from the user setting or "30"; it reaches the order as IocTimeOut only
        /// under the conditions in GetNewOrderSingle.
        /// </summary>
        private string _iocOutTime = string.Empty;
        public string IocOutTime
        {
            get
            {
                return _iocOutTime;
            }

            set
            {
                _iocOutTime = value;
                OnPropertyChanged("IocOutTime");
            }
        }

        /// <summary>
        /// Init sets this to 47; GetNewOrderSingle requires it to be above 0 before it sends
        /// IocTimeOut.
        /// </summary>
        private decimal _lockTimeOutHeight;
        public decimal LockTimeOutHeight
        {
            get {
                return _lockTimeOutHeight;
            }

            set {
                _lockTimeOutHeight = value;

                this.OnPropertyChanged("LockTimeOutHeight");
            }
        }

        /// <summary>
        /// True when the user setting supplies a timeout, but Init forces it false for a firm
        /// quote. That keeps IocTimeOut off such orders unless the view sets it again.
        /// </summary>
        private bool _lockTimeOutCheck;
        public bool LockTimeOutCheck
        {
            get
            {
                return _lockTimeOutCheck;
            }

            set {
                _lockTimeOutCheck = value;

                this.OnPropertyChanged("LockTimeOutCheck");
            }
        }
        /// <summary>
        /// The order side: true sends Side "1", false sends "2". Init stores the inverse of its
        /// argument, and OnBidClick or OnOfrClick sets it again.
        /// </summary>
        private bool isBid = true;
        private bool _isInit = true;
        private bool firmChecked = false;
        /// <summary>
        /// Checking this sends FirmFlag "0" instead of "1", and it swaps the firm button images. It
        /// writes to sendPriceItem, so it can only be set after Init has created the item.
        /// </summary>
        public bool FirmChecked
        {
            get { return firmChecked; }
            set
            {
                firmChecked = value;
                if (firmChecked)
                {
                    // The bid or offer image pair is chosen from isBid at the moment of setting.
                    // OnBidClick and OnOfrClick reset this to false on each side change, so images
                    // from the other side are not left behind.
                    if (isBid)
                    {
                        //悬停非即时买图片
                        this.sendPriceItem.FirmMouseEnterIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_bid_hover.png";
                        //选中非即时买图片
                        this.sendPriceItem.FirmCheckIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_bid_normal.png";
                    }
                    else
                    {
                        //悬停非即时卖图片
                        this.sendPriceItem.FirmMouseEnterIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_ofr_hover.png";
                        //选中非即时卖图片
                        this.sendPriceItem.FirmCheckIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_ofr_normal.png";
                    }
  
                }
                else
                {
                    //非悬停非即时图片
                    this.sendPriceItem.FirmMouseEnterIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_no_hover.png";

                    //非选中非即时图片
                    this.sendPriceItem.FirmCheckIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_no_normal.png";
                }

                OnPropertyChanged("FirmChecked");
            }
        }
        private string salesID = string.Empty;
        private string salesName = string.Empty;
        private string folderName = string.Empty;
        private bool ofrButtonEnable = true;
        private bool bidButtonEnable = true;
        private bool sendPriceEnable = true;
        private string salesIdSelectItem = string.Empty;
        /// <summary>
        /// Filled in place on the UI thread by BindSalesRele; the list object itself is not
        /// replaced, so no ListSales change notice is raised.
        /// </summary>
        private List<string> listSales = new List<string> { };
        /// <summary>
        /// Username to display name, filled on a pool thread by BindSalesRele and read by
        /// SalesIdSelectItem.
        /// </summary>
        private Dictionary<string, string> mapUser = new Dictionary<string, string>();
        private List<string> listFolder = new List<string>();
        private int settleBoxIndex = 0;
        private ListBoxItem selectedItem;
        private string searchText = string.Empty;
        private string customPrice = string.Empty;
        private string netPrice = String.Empty;
        public bool OfrButtonEnable
        {
            get { return ofrButtonEnable; }
            set
            {
                ofrButtonEnable = value;
                OnPropertyChanged("OfrButtonEnable");
            }
        }
        public bool BidButtonEnable
        {
            get { return bidButtonEnable; }
            set
            {
                bidButtonEnable = value;
                OnPropertyChanged("BidButtonEnable");
            }
        }
        public bool SendPriceEnable
        {
            get { return sendPriceEnable; }
            set
            {
                sendPriceEnable = value;
                OnPropertyChanged("SendPriceEnable");
            }
        }

        public List<string> ListSales
        {
            get { return listSales; }
            set
            {
                listSales = value;
                OnPropertyChanged("ListSales");
            }
        }

        public List<string> ListFolder
        {
            get { return listFolder; }
            set
            {
                listFolder = value;
                OnPropertyChanged("ListFolder");
            }
        }

        public string SalesID
        {
            get { return salesID; }
            set
            {
                salesID = value;
                OnPropertyChanged("SalesID");
            }
        }

        public string SalesName
        {
            get { return salesName; }
            set
            {
                salesName = value;
                OnPropertyChanged("SalesName");
            }
        }

        public string FolderName
        {
            get { return folderName; }
            set
            {
                folderName = value;
                OnPropertyChanged("FolderName");
            }
        }

        /// <summary>
        /// Copies the display name into SalesName when the username is known; an unknown username
        /// leaves SalesName as it was, and a null value makes ContainsKey throw.
        /// </summary>
        public string SalesIdSelectItem
        {
            get { return salesIdSelectItem; }
            set
            {
                salesIdSelectItem = value;
                if (this.mapUser.ContainsKey(value))
                {
                    this.SalesName = mapUser[value];
                }
            }
        }
        /// <summary>
        /// Changing the index also runs SetOtherVisibile: index 1 shows the date and settle-type
        /// inputs, and index 0 hides them.
        /// </summary>
        public int SettleBoxIndex
        {
            get
            {
                return settleBoxIndex;
            }
            set
            {
                settleBoxIndex = value;
                OnPropertyChanged("SettleBoxIndex");
                SetOtherVisibile();
            }
        }
        public ListBoxItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Each change also replaces the item's Security and runs RefreshUI, which clears price,
        /// net price, settlement and nonfirm time. This is why Init applies those values only after
        /// setting SearchText.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");
                SendPriceItem.Security = searchText;
                RefreshUI();
            }
        }

        public string CustomPrice
        {
            get { return customPrice; }
            set
            {
                customPrice = value;
                OnPropertyChanged("CustomPrice");
            }
        }

        /// <summary>
        /// Normalises the text to four decimal places, e.g. "99.5" becomes "99.5000". Empty or
        /// unparseable text is stored as an empty string, so the order's NetPrice is either a
        /// 4-decimal number or empty.
        /// </summary>
        public string NetPrice
        {
            get { return netPrice; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    decimal result = 0m;
                    if (decimal.TryParse(value, out result))
                    {
                        netPrice = result.ToString("F4");
                    }
                    else
                    {
                        netPrice = String.Empty;
                    }
                }
                else
                {
                    netPrice = String.Empty;
                }
                OnPropertyChanged("NetPrice");
            }
        }

        /// <summary>
        /// Divides a numeric string by 100, e.g. "250" becomes "2.5". Unparseable text is returned
        /// unchanged.
        /// </summary>
        private string NumChange(string price)
        {
            decimal result = 0m;
            if (decimal.TryParse(price, out result))
            {
                result = result / 100;
                price = result.ToString();
            }
            return price;
        }
        DateTime? selectDate = null;
        /// <summary>
        /// Settlement date chosen in normal mode; GetSetttle turns it into a token only when
        /// SettleBoxIndex is 1.
        /// </summary>
        public DateTime? SelectDate
        {
            get { return selectDate; }
            set
            {
                var oldValue = selectDate.HasValue ? selectDate.Value.Date.ToString(YYYYMMDD) : string.Empty;
                selectDate = value;
                var newValue = selectDate.HasValue ? selectDate.Value.Date.ToString(YYYYMMDD) : string.Empty;
                OnPropertyChanged("SelectDate");
            }
        }
        int comboBoxSelectIndex = 0;
        /// <summary>
        /// Index 0 stands for +0/T+0 and 1 for +1/T+1, as ParseSettle writes it and GetSetttle
        /// reads it.
        /// </summary>
        public int ComboBoxSelectIndex
        {
            get { return comboBoxSelectIndex; }
            set
            {
                var oldValue = comboBoxSelectIndex;
                comboBoxSelectIndex = value;
                OnPropertyChanged("ComboBoxSelectIndex");
            }
        }
        private bool _checkAll = false;
        /// <summary>
        /// CheckAll and CheckInner exclude each other. Setting one to true sets the other to false,
        /// and the nested false assignment touches nothing further, so the two setters stop after
        /// one step.
        /// </summary>
        public bool CheckAll
        {
            get { return _checkAll; }
            set
            {
                _checkAll = value;
                if (value) { CheckInner = false; }
                OnPropertyChanged("CheckAll");
            }
        }

        private bool _checkInner = false;
        public bool CheckInner
        {
            get { return _checkInner; }
            set
            {
                _checkInner = value;
                if (value) { CheckAll = false; }
                OnPropertyChanged("CheckInner");
            }
        }

        private int spotSettleBoxIndex = 0;

        /// <summary>
        /// X-bond settlement box: GetSetttle maps index 0 to "2" and index 1 to "1".
        /// </summary>
        public int SpotSettleBoxIndex
        {
            get
            {
                return spotSettleBoxIndex;
            }
            set
            {
                spotSettleBoxIndex = value;
                OnPropertyChanged("SpotSettleBoxIndex");
            }
        }
        private Visibility spotSettleBoxVisibility = Visibility.Collapsed;
        public Visibility SpotSettleBoxVisibility
        {
            get { return spotSettleBoxVisibility; }
            set
            {
                var oldv = spotSettleBoxVisibility;
                spotSettleBoxVisibility = value;
                OnPropertyChanged("SpotSettleBoxVisibility");
                // The default of 1 is applied only when the box goes from hidden to visible, so
                // setting Visible again keeps the user's choice.
                if (value == Visibility.Visible && oldv != value)
                {
                    SpotSettleBoxIndex = 1;
                }
            }
        }

        /// <summary>
        /// Guard read by CalBond; every exit path of CalBond's work resets it to false.
        /// </summary>
        bool isSendReq = false;
        /// <summary>
        /// Asks CalHandler for the settlement date of a settlement type on a pool thread, then
        /// writes the result on the UI thread. ParseSettle calls it with ("3", true) and ("4",
        /// false); isTomorrow picks combo index 0 and T+0, otherwise index 1 and T+1.
        /// </summary>
        private void CalBond(string settleType, bool isTomorrow)
        {
            if (isSendReq) return;
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    CalWeekDateReq req = new CalWeekDateReq();
                    req.settlementType = settleType;
                    CalWeekDateResult reply = CalHandler.Instance.calSettlementDate(req);
                    if (req != null && reply.Data != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // dealDate is read as yyyyMMdd: characters 0–3 give the year, 4–5
                                // the month and 6–7 the day. A shorter or bad string throws into
                                // the empty catch, which leaves SelectDate as it was.
                                var y = reply.Data.dealDate.Substring(0, 4);
                                var m = reply.Data.dealDate.Substring(4, 2);
                                var d = reply.Data.dealDate.Substring(6, 2);
                                SelectDate = CommonUtils.ConvertToDateTime(y, m, d);
                                SendPriceItem.CustomSettleDate = string.Format("{0}-{1}-{2}", y, m, d);

                            }
                            catch (Exception e)
                            {
                            }
                            // Runs even when the date could not be parsed, so the T+0/T+1 choice
                            // is still applied.
                            ComboBoxSelectIndex = isTomorrow ? 0 : 1;
                            SendPriceItem.SettleType = isTomorrow ? "T+0" : "T+1";
                            // Init built the price filter before this date came; it is built again.
                            this._sendPriceAdapter.SetFilterParam(!this.FirmChecked, this.GetSetttle());
                            this.isSendReq = false;
                        }));
                    }
                    else
                    {
                        this.isSendReq = false;
                    }
                }
                catch (Exception error)
                {
                    // A failed request is logged and the guard released; SelectDate stays at
                    // whatever Init or ParseSettle left.
                    LogHelper.Error(error);
                    this.isSendReq = false;
                }
            });
        }
        /// <summary>
        /// Normal-mode settlement box. Becoming visible resets SettleBoxIndex to 0, which through
        /// its setter also hides the date inputs.
        /// </summary>
        private Visibility settleBoxVisibility = Visibility.Visible;
        public Visibility SettleBoxVisibility
        {
            get { return settleBoxVisibility; }
            set
            {
                var oldv = settleBoxVisibility;
                settleBoxVisibility = value;
                OnPropertyChanged("SettleBoxVisibility");
                if (value == Visibility.Visible && oldv != value)
                {
                    SettleBoxIndex = 0;
                }
            }
        }

        private string _sendPriceType = string.Empty;

        public string SendPriceType
        {
            get { return _sendPriceType; }
            set
            {
                _sendPriceType = value;
                OnPropertyChanged("SendPriceType");
            }
        }

        #region command
        /// <summary>
        /// Each read of a command property builds a new RelayCommand around the handler.
        /// </summary>
        public ICommand BidCommand
        {
            get { return new RelayCommand(OnBidClick); }
        }

        public ICommand OfrCommand
        {
            get { return new RelayCommand(OnOfrClick); }
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand(CloseClick); }
        }

        public ICommand RefreshCommand
        {
            get { return new RelayCommand(OnRefreshClick); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand(OnCancelClick); }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(OnConfirmClick); }
        }

        public ICommand AppointCommand
        {
            get { return new RelayCommand(AppointClick); }
        }

        public ICommand AddCommand
        {
            get { return new RelayCommand(OnAddClick); }
        }

        public ICommand DownCommand
        {
            get { return new RelayCommand(OnDownClick); }
        }

        public ICommand XBondCommand
        {
            get { return new RelayCommand(OnXBondClick); }
        }

        public ICommand OneCommand
        {
            get { return new RelayCommand(OnOneClick); }
        }

        public ICommand ThreeCommand
        {
            get { return new RelayCommand(OnThreeClick); }
        }

        public ICommand FiveCommand
        {
            get { return new RelayCommand(OnFiveClick); }
        }

        /// <summary>
        /// The three presets overwrite the amount outright; CheckParam accepts them, since each is
        /// a nonzero multiple of 100.
        /// </summary>
        private void OnOneClick()
        {
            SendPriceItem.Amount = "1000";
        }
        private void OnThreeClick()
        {
            SendPriceItem.Amount = "3000";

        }
        private void OnFiveClick()
        {
            SendPriceItem.Amount = "5000";
        }
        /// <summary>
        /// Sets the mode outright, where OnXBondClick flips it. Both update the label and the
        /// net-price visibility, then show the matching settlement box.
        /// </summary>
        private void SetXbondUI(bool isXbond)
        {
            this._isXBond = isXbond;
            this.SendPriceType = this._isXBond ? NORMAL_TYPE : XBOND_TYPE;
            this.sendPriceItem.NetPriceVisible = this._isXBond ? Visibility.Visible : Visibility.Collapsed;
            ChangeUI();
        }
        private void OnXBondClick()
        {
            this._isXBond = !this._isXBond;
            this.SendPriceType = this._isXBond ? NORMAL_TYPE : XBOND_TYPE;
            this.sendPriceItem.NetPriceVisible = this._isXBond ? Visibility.Visible : Visibility.Collapsed;
            ChangeUI();
        }

        /// <summary>
        /// Shows exactly one of the two settlement boxes. The visibility setters then apply their
        /// defaults, e.g. switching into X-bond mode sets SpotSettleBoxIndex to 1.
        /// </summary>
        private void ChangeUI()
        {
            if (this._isXBond)
            {
                SpotSettleBoxVisibility = Visibility.Visible;
                SettleBoxVisibility = Visibility.Collapsed;
            }
            else
            {
                SpotSettleBoxVisibility = Visibility.Collapsed;
                SettleBoxVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// An empty nonfirm time starts at "1", a number goes up by one ("5" becomes "6"), and
        /// non-numeric text is left as it is.
        /// </summary>
        private void OnAddClick()
        {

            if (string.IsNullOrEmpty(sendPriceItem.NonfirmTime)) { sendPriceItem.NonfirmTime = "1"; ; return; }
            decimal result = 0;
            if (decimal.TryParse(sendPriceItem.NonfirmTime, out result))
            {
                sendPriceItem.NonfirmTime = (result + 1).ToString();
            }
        }

        /// <summary>
        /// Lowers the nonfirm time by one but not below zero: "1" becomes "0", while "0" and "0.5"
        /// stay, because the result would be negative.
        /// </summary>
        private void OnDownClick()
        {
            decimal result = 0;
            if (decimal.TryParse(sendPriceItem.NonfirmTime, out result) && result - 1 >= 0)
            {
                sendPriceItem.NonfirmTime = (result - 1).ToString();
            }
        }
        /// <summary>
        /// Turns the settlement token from Init into box, date and combo choices; Init calls it
        /// after the mode is set. In normal mode "+1", "2" and "T+1" pick box 0, and every other
        /// token picks box 1 with a date. In X-bond mode only "+1" and "+0" change the box. An
        /// empty token changes nothing.
        /// </summary>
        private void ParseSettle(string settle)
        {
            if (!string.IsNullOrEmpty(settle))
            {
                if (!this._isXBond)
                {
                    if (settle.Equals("+1") || settle.Equals("2") || settle.Equals("T+1"))
                    {
                        this.SettleBoxIndex = 0;
                    }
                    else
                    {
                        this.SettleBoxIndex = 1;
                        if (settle.Equals("1") || settle.Equals("T+0"))
                        {
                            try
                            {
                                this.SelectDate = DateTime.Now;
                                // The settlement date is today, and the combo is set to T+0.
                                this.SendPriceItem.CustomSettleDate = DateTime.Now.ToString("yyy-MM-dd");
                            }
                            catch (Exception e)
                            { }
                            this.ComboBoxSelectIndex = 0;
                            SendPriceItem.SettleType = "T+0";
                        }
                        else if (settle.Equals("明天+0") || settle.Equals("3"))
                        {
                            // Tomorrow tokens need a date from the server, so they go through
                            // CalBond, which also rebuilds the adapter filter when the reply
                            // arrives.
                            CalBond("3", true);
                        }
                        else if (settle.Equals("明天+1") || settle.Equals("4"))
                        {
                            CalBond("4", false);
                        }
                        else
                        {
                            // Other tokens are read as month.day+N: the part before "+" is split
                            // on "." into month and day, used with the current year, and N chooses
                            // the combo. A token without "+" gives one part and changes nothing.
                            var settleParts = settle.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                            var m = 0;
                            var d = 0;
                            if (settleParts != null && settleParts.Length > 1)
                            {
                                var dateParts = settleParts[0].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                if (dateParts != null && dateParts.Length > 1 && int.TryParse(dateParts[0], out m) && int.TryParse(dateParts[1], out d))
                                {
                                    try
                                    {
                                        // A month or day out of range throws here and leaves
                                        // the date as it was.
                                        var selectDate = new DateTime(DateTime.Now.Year, m, d);
                                        this.SelectDate = selectDate;
                                        this.SendPriceItem.CustomSettleDate = selectDate.ToString("yyy-MM-dd");
                                    }
                                    catch (Exception e)
                                    {
                                    }
                                }

                                // Any suffix other than "0" or "1" leaves the combo and SettleType
                                // unchanged.
                                if (settleParts[1].Equals("0"))
                                {
                                    this.ComboBoxSelectIndex = 0;
                                    SendPriceItem.SettleType = "T+0";
                                }
                                else if (settleParts[1].Equals("1"))
                                {
                                    this.ComboBoxSelectIndex = 1;
                                    SendPriceItem.SettleType = "T+1";
                                }
                            }

                        }
                    }
                }
                else
                {
                    // In X-bond mode other tokens keep the index that ChangeUI set when the box
                    // was shown.
                    if (settle.Equals("+1"))
                    {
                        this.SpotSettleBoxIndex = 0;
                    }
                    else if (settle.Equals("+0"))
                    {
                        this.SpotSettleBoxIndex = 1;
                    }

                }
            }

        }
        /// <summary>
        /// Sets up the window for one quote. The steps run in a fixed order: side styling before
        /// mode, mode before ParseSettle, and the filter before the adapter's Init, which reads the
        /// item. Fields set through SearchText are cleared, so the clicked values are applied after
        /// it.
        /// </summary>
        public void Init(Window myWindow, string security, bool isBid, string clickPrice, string clickAmount, string settle, string netPrice, string source, string wholeflag, bool isFrim)
        {

            this._sendPriceAdapter = new SendPriceModelAdapter();

            // The argument is the side of the clicked price, and the order goes to the other side.
            // For example, isBid true stores false here, enables only the offer button and runs
            // OnOfrClick.
            this.isBid = !isBid;
            this.myWindow = myWindow;
            this.myWindow.Unloaded += MyWindow_Unloaded;
            // A fixed window height together with the 47 height for the timeout row;
            // GetNewOrderSingle only sends the timeout while this height is above 0.
            this.myWindow.Height = 436;
            this.LockTimeOutHeight = 47;
            // A user-level timeout switches the IOC timeout on; without one, the field shows "30"
            // and stays off.
            if (SystemParamHandler.Instance.GetUserSetting() != null && !string.IsNullOrEmpty(SystemParamHandler.Instance.GetUserSetting().userNofirmIOCTimeOut))
            {
                IocOutTime = SystemParamHandler.Instance.GetUserSetting().userNofirmIOCTimeOut;

                LockTimeOutCheck = true;
            }
            else
            {
                IocOutTime = "30";
                LockTimeOutCheck = false;
            }

            if(isFrim)
            {
                LockTimeOutCheck = !isFrim;
            }

            _isFirm = isFrim;

            var bondType = string.Empty;
            // Bond type of the first matching bond record, or empty when none is found; it is used
            // below to look up the user's venues.
            var bonds = CommonUtils.GetBondsInfoPo(security, 1);
            if (bonds != null && bonds.Count > 0)
            {
                bondType = bonds[0].SECURITY_TYPE;
            }
            this.SendPriceItem = new SendPriceItem();
            // Starts the border in the bid brush; OnBidClick or OnOfrClick then sets the colours
            // for the real side.
            this.SendPriceItem.BorderBH = this.myWindow.FindResource("ColorBrush.Red17") as Brush;

            this.SendPriceItem.Security = security;
            // Going through SearchText runs RefreshUI on the fresh item, so everything after this
            // line is applied to a cleared form.
            this.SearchText = this.SendPriceItem.Security;

            this.CheckAll = true;
            this.OfrButtonEnable = isBid;
            this.BidButtonEnable = !isBid;
            this.NetPrice = netPrice;
            if (this.isBid)
            {
                OnBidClick();
            }
            else
            {
                OnOfrClick();
            }
            this.SendPriceItem.Amount = clickAmount;
            this.CustomPrice = clickPrice;
            // A source equal to "XBOND" in any letter case flips the mode; _isXBond is false here,
            // so the flip always ends in X-bond mode.
            if (!string.IsNullOrEmpty(source) && source.ToUpper().Equals("XBOND"))
            {
                this.OnXBondClick();
            }
            else
            {
                SetXbondUI(false);
            }
            this.ParseSettle(settle);
            // A whole flag of "1" selects amount box 1, and any other value, null included,
            // selects box 0.
            if (wholeflag == "1")
            {
                sendPriceItem.AmountBoxIndex = 1;
            }
            else
            {
                sendPriceItem.AmountBoxIndex = 0;
            }
            this._isInit = false;


            // Only the first venue entry for the bond type is used, and it seeds the nonfirm hold
            // time.
            var userVenues = SystemParamHandler.Instance.GetUserVenueByCondition(bondType, "1");
            if (userVenues != null && userVenues.Count > 0) {
                //非即时维持时间
                SendPriceItem.NonfirmTime = userVenues[0].firmtonontime;

            }
            // The filter is built from the parsed settlement (a tomorrow token's date comes later,
            // and CalBond builds it again). FirmChecked is still false after OnBidClick or
            // OnOfrClick, so the first argument is true here.
            this._sendPriceAdapter.SetFilterParam(!this.FirmChecked, this.GetSetttle());
            this._sendPriceAdapter.Init(this.SendPriceItem);
            // Loads sales and folders last; the lists fill in later from a pool thread.
            this.BindSalesRele();

        }

        private void MyWindow_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Clears the item's quote fields after a security change. SettleBoxIndex is set through
        /// its property, so the date inputs are hidden again as well.
        /// </summary>
        private void RefreshUI()
        {
            sendPriceItem.AmountBoxIndex = 0;
            sendPriceItem.BestBid = null;
            sendPriceItem.BestBidFloat = sendPriceItem.BestBidInt = string.Empty;
            sendPriceItem.BestOfr = null;
            sendPriceItem.BestOfrFloat = sendPriceItem.BestOfrInt = string.Empty;
            sendPriceItem.AmountBoxIndex = 0;
            sendPriceItem.Appoint = false;
            sendPriceItem.ChannelIndex = -1;
            sendPriceItem.CustomPrice = string.Empty;
            sendPriceItem.CustomSettleDate = string.Empty;
            NetPrice = string.Empty;
            sendPriceItem.NonfirmTime = string.Empty;
            SettleBoxIndex = 0;
            sendPriceItem.SettleType = string.Empty;
            sendPriceItem.SymbolShortname = string.Empty;
            sendPriceItem.WholeQuantitySwitch = false;
        }

        /// <summary>
        /// Also runs after each placed order's reply, whatever the outcome; the null check covers a
        /// call made before Init.
        /// </summary>
        private void OnCancelClick()
        {
            if (this.myWindow != null)
            {
                this.myWindow.Close();
            }

        }

        /// <summary>
        /// Builds the settlement token for the order. Normal mode: box 0 gives "2". With a date,
        /// the adapter decides: spot settlement gives "3" for tomorrow or "1" otherwise, and any
        /// other date gives "MM.dd" plus "+0" or "+1". For example, month 6, day 3 with combo 1
        /// gives "06.03+1". X-bond mode: index 0 gives "2" and 1 gives "1".
        /// </summary>
        private string GetSetttle()
        {
            var result = string.Empty;
            if (!this._isXBond)
            {
                if (SettleBoxIndex == 0)
                {
                    result = "2";
                }
                else if (this.SelectDate.HasValue)
                {
                    if (SelectDate.HasValue)
                    {
                        if (_sendPriceAdapter.IsSpotSettle(SelectDate, ComboBoxSelectIndex))
                        {
                            result = this._sendPriceAdapter.IsTomorrow(SelectDate, ComboBoxSelectIndex) ? "3" : "1";
                        }
                        else
                        {
                            result = (this.SelectDate.Value.ToString("MM.dd") + (ComboBoxSelectIndex == 0 ? "+0" : "+1"));
                        }
                    }
                }
            }
            else
            {
                if (SpotSettleBoxIndex == 0)
                {
                    result = "2";
                }
                else if (SpotSettleBoxIndex == 1)
                {
                    result = "1";
                }

            }

            // Any case left without a token, such as box 1 without a date, falls back to "1".
            if (string.IsNullOrEmpty(result))
            {
                result = "1";
            }
            return result;
        }

        /// <summary>
        /// Wraps the reply's message into a serialised list holding one TPlaceOrderResult with code
        /// "10003", and writes it back into the same reply object.
        /// </summary>
        private BaseReplyPo GetErrorTxt(BaseReplyPo reply)
        {
            var warnlist = new List<TPlaceOrderResult>();
            var result = new TPlaceOrderResult();
            result.Code = "10003";
            result.DoubleWarn = false;
            result.Reason = reply.Msg;
            warnlist.Add(result);
            reply.Msg = Ats.Foundation.Message.MsgHelper.Serializer(warnlist);
            return reply;
        }
        /// <summary>
        /// Runs on a pool thread through ThreadPoolHelper, so the blocking PlaceOrder call stays
        /// off the UI. The reply is handled on the UI thread. Code "10000" opens SendPriceWarnView
        /// owned by the main window, and other failures show a modal message. The finally closes
        /// this window in every outcome of that block. If PlaceOrder throws, the error is only
        /// logged and the window stays open.
        /// </summary>
        private void SendPointPrice(object newOrder)
        {
            PResult reply;
             
            try
            {
                reply = OrdersHandler.Instance.PlaceOrder(newOrder as NewOrderSingle);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (!reply.IsSuccess())
                        {
                            if (reply.Code == "10000")
                            {
                               
                                var view = new SendPriceWarnView(reply, newOrder as NewOrderSingle);
                                view.Owner = Application.Current.MainWindow;
                                view.Show();
                            }
                            else
                            {
                                MessageBoxGUI messageBox = new MessageBoxGUI();
                                messageBox.setWarnMsg(reply.Msg);
                                messageBox.ShowDialog();
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        LogHelper.Error(error);
                    }
                    finally
                    {
                        OnCancelClick();
                    }

                }));
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }
        /// <summary>
        /// Joins the Code of each selected ListBoxItemData with commas, skipping nulls, e.g. codes
        /// A and B give "A,B"; with no selection it returns an empty string.
        /// </summary>
        private string GetSelectItem(ListBox listBox)
        {
            var region = string.Empty;
            foreach (ListBoxItemData item in listBox.SelectedItems)
            {
                if (item != null)
                {
                    region += (item.Code + ",");
                }
            }

            if (!string.IsNullOrEmpty(region))
            {
                return region.Substring(0, region.Length - 1);
            }

            return region;
        }

        /// <summary>
        /// Maps the first granted action to the CrossVenues code: all gives "1", inner gives "2",
        /// and otherwise the code is "3".
        /// </summary>
        private string GetPermission()
        {
            var result = string.Empty;
            if (AdminHandler.Instance.CheckPermission(MODULEID, CHECK_ALL_ACTIONID))
            {
                result = "1";
            }
            else if (AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_ACTIONID))
            {
                result = "2";
            }
            else
            {
                AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_XBOND_ACTIONID);
                result = "3";
            }
            return result;
        }
        /// <summary>
        /// The price must parse and be nonzero, and the amount must parse, be nonzero and divide by
        /// 100. For example, "1050" fails because 1050 % 100 is 50, while "1000" passes.
        /// </summary>
        private bool CheckParam()
        {
            var result = true;
            decimal price = 0;
            //参数非空                        
            if (!decimal.TryParse(CustomPrice, out price) || price == 0)
            {
                result = false;
            }
            else if (!decimal.TryParse(sendPriceItem.Amount, out price) || price == 0)
            {
                result = false;
            }

            if (decimal.TryParse(sendPriceItem.Amount, out price) && price % 100 > 0)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Repeats the CheckParam tests to build a message of code "10001". The multiple-of-100
        /// test runs last, so its reason overwrites an earlier one; the view gets a serialised list
        /// with a single entry.
        /// </summary>
        private BaseReplyPo GetErrorTxt()
        {
            var result = new BaseReplyPo();
            result.Code = "10001";
            var warnlist = new List<TPlaceOrderResult>();
            var item = new TPlaceOrderResult();
            item.Code = "10003";
            item.DoubleWarn = false;
            decimal price = 0;
            if (!decimal.TryParse(CustomPrice, out price) || price == 0)
            {
                item.Reason = "未填写价格或价格为0";
            }
            else if (!decimal.TryParse(sendPriceItem.Amount, out price) || price == 0)
            {
                item.Reason = "未填写量或量为0";
            }

            if (decimal.TryParse(sendPriceItem.Amount, out price) && price % 100 > 0)
            {
                item.Reason = string.Format("量必须是100的整数倍，当前输入值：{0}", sendPriceItem.Amount);
            }
            warnlist.Add(item);
            result.Msg = Ats.Foundation.Message.MsgHelper.Serializer(warnlist);
            return result;
        }

        /// <summary>
        /// Builds the order from the form. Routing fields are fixed, and the side, price, quantity,
        /// settlement and firm flag come from the current state. Client ID comes from
        /// DataTimeSequence, and machine identifiers come from EngineHelper.
        /// </summary>
        private NewOrderSingle GetNewOrderSingle()
        {
            var newOrder = new NewOrderSingle();

            newOrder.SalesID = this.SalesID;
            newOrder.SalesName = this.SalesName;
            newOrder.FolderName = this.FolderName;
            newOrder.AlgoName = "CROSS";
            newOrder.VenueTypeGW = "INNER";
            newOrder.Venues = "MANUAL";
            newOrder.MarketIndicator = "4";

            // With no sales person chosen, the logged-in user's name is sent instead.
            newOrder.UserName = string.IsNullOrEmpty(this.SalesID) ? LocalEnv.UserInfo.UserName : this.SalesID;
            // Uses the field, which the NetPrice setter has already normalised to four decimals or
            // to empty.
            newOrder.NetPrice = this.netPrice;
            newOrder.CrossVenues = this.GetPermission();
            newOrder.ClOrdID = DataTimeSequence.Instance.GetId();
            newOrder.SecurityID = sendPriceItem.Security;
            newOrder.Side = isBid ? "1" : "2";
            newOrder.Price = CustomPrice;
            newOrder.OrdType = "2";
          newOrder.OrderQty = sendPriceItem.Amount;

            newOrder.TimeInForce = "3";
            newOrder.SettlType = GetSetttle();
            newOrder.Terminal = string.Format("GARRIZAClient_v{0}", LocalEnv.ServerInfo.Version);
            newOrder.FirmFlag = FirmChecked ? "0" : "1";
            newOrder.MacID = EngineHelper.GetMacByNetworkInterface();
            newOrder.InsideIP = EngineHelper.GetIp();
            newOrder.HardDiskID = EngineHelper.Getharddiskid2();

            // The timeout is sent only when the row has height, the check is on and a value is
            // present; otherwise IocTimeOut stays unset.
            if(this.LockTimeOutHeight > 0 && this.LockTimeOutCheck && !string.IsNullOrEmpty(this.IocOutTime)) {
                newOrder.IocTimeOut = this.IocOutTime;
            }
            return newOrder;
        }


        /// <summary>
        /// Valid input is sent off the UI thread. Invalid input opens a warning owned by this
        /// window, with the error text and an order built from the same form.
        /// </summary>
        private void OnConfirmClick()
        {
            if (CheckParam())
            {
                var newOrder = GetNewOrderSingle();

                ThreadPoolHelper.InvokeThreadPool(this.SendPointPrice, newOrder);
            }
            else
            {
                var confirmView = new SendPriceWarnView(GetErrorTxt(), GetNewOrderSingle());
                confirmView.Owner = myWindow;
                confirmView.Show();
            }
        }    
        private void CloseClick()
        {
            this.myWindow.Close();
        }
        /// <summary>
        /// Reads Appoint as bound when the command runs: checked selects channel 0, and unchecked
        /// sets -1, meaning no channel.
        /// </summary>
        private void AppointClick()
        {
            if (!this.sendPriceItem.Appoint)
            {
                this.sendPriceItem.ChannelIndex = -1;
                return;
            }

            this.sendPriceItem.ChannelIndex = 0;
        }

        /// <summary>
        /// Only indexes 0 and 1 change the date and settle-type visibility; any other index leaves
        /// them as they were.
        /// </summary>
        private void SetOtherVisibile()
        {
            if (SettleBoxIndex == 0)
            {
                this.SendPriceItem.DateVisible = Visibility.Collapsed;
                this.SendPriceItem.SettleTypeVisible = Visibility.Collapsed;
            }
            else if (SettleBoxIndex == 1)
            {
                this.SendPriceItem.DateVisible = Visibility.Visible;
                this.SendPriceItem.SettleTypeVisible = Visibility.Visible;
            }
        }
        /// <summary>
        /// Switches to the bid side and styles the window with the red brushes. It collapses the
        /// net price, so Init runs it before the mode is set and lets SetXbondUI or OnXBondClick
        /// decide the final net-price visibility.
        /// </summary>
        private void OnBidClick()
        {
            this.isBid = true;
            this.sendPriceItem.RandomNum = string.Empty;
            //重置非即时
            FirmChecked = false;
            this.sendPriceItem.BidBG = this.myWindow.FindResource("BidGridBackground") as Brush;
            this.sendPriceItem.OfrBG = this.myWindow.FindResource("ColorBrush.Transparent") as Brush;
            this.sendPriceItem.ShowBidEffect = this.myWindow.FindResource("BidEffect") as Effect;
            this.sendPriceItem.ShowOfrEffect = null;
            this.sendPriceItem.BorderBH = this.myWindow.FindResource("ColorBrush.Red17") as Brush;
            this.myWindow.BorderBrush = this.myWindow.FindResource("ColorBrush.Red17") as Brush;
            this.sendPriceItem.BorderBG = this.myWindow.FindResource("BidGridBackground") as Brush;
            this.sendPriceItem.NetPriceVisible = Visibility.Collapsed;
            this.sendPriceItem.TextST = this.myWindow.FindResource("BidSendPriceTextBox") as Style;
            this.sendPriceItem.BidText = this.myWindow.FindResource("ColorBrush.Red17") as Brush;
            this.sendPriceItem.BidBorder = this.myWindow.FindResource("ColorBrush.Red17") as Brush;
            this.sendPriceItem.OfrText = this.myWindow.FindResource("ColorBrush.White2") as Brush;
            this.sendPriceItem.OfrBorder = this.myWindow.FindResource("ColorBrush.Transparent") as Brush;
        }

        /// <summary>
        /// Mirror of OnBidClick for the offer side, using the green brushes and offer resources.
        /// </summary>
        private void OnOfrClick()
        {
            this.isBid = false;
            FirmChecked = false;
            this.sendPriceItem.RandomNum = string.Empty;
            this.sendPriceItem.BidBG = this.myWindow.FindResource("ColorBrush.Transparent") as Brush;
            this.sendPriceItem.OfrBG = this.myWindow.FindResource("OfrGridBackground") as Brush;
            this.sendPriceItem.ShowOfrEffect = this.myWindow.FindResource("OfrEffect") as Effect;
            this.sendPriceItem.ShowBidEffect = null;
            this.sendPriceItem.BorderBH = this.myWindow.FindResource("ColorBrush.Green17") as Brush;
            this.myWindow.BorderBrush = this.myWindow.FindResource("ColorBrush.Green17") as Brush;
            this.sendPriceItem.BorderBG = this.myWindow.FindResource("OfrGridBackground") as Brush;
            this.sendPriceItem.NetPriceVisible = Visibility.Collapsed;
            this.sendPriceItem.TextST = this.myWindow.FindResource("OfrSendPriceTextBox") as Style;
            this.sendPriceItem.BidText = this.myWindow.FindResource("ColorBrush.White2") as Brush;
            this.sendPriceItem.BidBorder = this.myWindow.FindResource("ColorBrush.Transparent") as Brush;
            this.sendPriceItem.OfrText = this.myWindow.FindResource("ColorBrush.Green17") as Brush;
            this.sendPriceItem.OfrBorder = this.myWindow.FindResource("ColorBrush.Green17") as Brush;
        }

        private void OnRefreshClick()
        {
        }
        /// <summary>
        /// Clears the name map on the caller's thread, then fills it on a pool thread from the user
        /// query sorted by username; Add throws on a duplicate username. The sales list for the
        /// logged-in user and the folder list are fetched there too, then appended to the bound
        /// lists on the UI thread.
        /// </summary>
        private void BindSalesRele()
        {
            mapUser.Clear();
            ThreadPool.QueueUserWorkItem(x =>
            {
                var userRep = AdminHandler.Instance.stcUserQuery();
                if (userRep != null && userRep.Datas != null)
                {
                    foreach (var u in userRep.Datas.OrderBy(a => a.Username).ToList())
                    {
                        this.mapUser.Add(u.Username, u.Name);
                    }
                }
                var ltSales = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);
                var ltFolder = SalesFolderSourceUtil.Instance.GetFolder();
                Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    foreach (var item in ltSales)
                    {
                        this.ListSales.Add(item);
                    }

                    foreach (var item in ltFolder)
                    {
                        this.ListFolder.Add(item);
                    }
                }));

            });
        }

        #endregion
    }
}
