using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using FENRARA.Frame.UI;
using FENRARA.Common.Utils;
using System.Windows.Input;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.Frame.Utils;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Model.TBook;
using Ats.Foundation.Message;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.ViewModel.Adapter;
using FENRARA.XBond.Plugin.ViewModel.Data;
using FENRARA.Common.Model.Cal;
using FENRARA.Common.Handler.Cal;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Api;
using FENRARA.XBond.Plugin.View;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model;
using System.Collections.Concurrent;
using System.Windows.Media.Effects;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// Bound to the window passed to Init. Several members look up the ListBoxes named lbDirect,
    /// lbFirstLevel and lbSecondLevel through FindName and read brush and style resources through
    /// FindResource, so the window must provide those names and keys, or the casts give null and
    /// the following calls fail.
    /// </summary>
    public class SendPriceViewModel : ViewModelBase
    {
        #region Field
        /// <summary>
        /// MODULEID and the three action ids are the arguments to AdminHandler.CheckPermission. In
        /// SetPermission the first action id unlocks the all-channels checkbox, the second (when
        /// the first is absent) leaves only the inner channel and hides the XBOND mode button, and
        /// the third shows inner together with the XBond checkbox.
        /// </summary>
        private readonly string MODULEID = "1002";
        private readonly string CHECK_ALL_ACTIONID = "100203";
        private readonly string CHECK_INNER_ACTIONID = "100201";
        private readonly string CHECK_INNER_XBOND_ACTIONID = "100202";
        /// <summary>
        /// SendPriceType shows XBOND_TYPE while the window is in normal mode and NORMAL_TYPE while
        /// it is in XBOND mode, so the label always names the mode the toggle would switch to.
        /// </summary>
        private readonly string XBOND_TYPE = ">> X-bond报价";
        private readonly string NORMAL_TYPE = ">> 普通报价";
        /// <summary>
        /// Compared against item.Name.ToUpper(), so a direction item named in any letter case is
        /// treated as the XBOND channel item.
        /// </summary>
        private readonly string XBOND = "XBOND";
        /// <summary>
        /// Set at the start of both Init overloads; every FindName, FindResource, Height and
        /// BorderBrush change in this class goes through it, so nothing else here can run usefully
        /// before Init.
        /// </summary>
        private Window myWindow;
        /// <summary>
        /// Chooses the bid or offer image set in FirmCheckUpdate and becomes Side "1" or "2" in
        /// GetNewOrderSingle; set by InitUI, OnBidClick and OnOfrClick.
        /// </summary>
        private bool isBid = true;
        /// <summary>
        /// Starts true. While true, DefaultCheck and DirectionCheck only store the flag without
        /// touching list boxes, and UpdateBestPrice skips the adapter filter. OnBidClick and
        /// OnOfrClick raise it for their own duration and drop it at their end.
        /// </summary>
        private bool isInit = true;
        /// <summary>
        /// Copied from PriceMatchParam.UpdataPrice; OnConfirmClick uses it to pick UpdatePrice
        /// (modify the order in the parameter) over PlaceOrder.
        /// </summary>
        private bool _isUpdatePrice;
        /// <summary>
        /// True only between the SetPermission call in Init(Window, PriceMatchParam) and the end of
        /// that Init. It stops OnWholeFlag from running SetPermission a second time and stops
        /// SetOtherVisibile from re-deciding the XBond checkbox during setup.
        /// </summary>
        private bool _isSetPermission = false;
        /// <summary>
        /// Goods type computed once by SetGoodsShortname in InitUI and reused by OnBidClick and
        /// OnOfrClick when they reload saved venue preferences.
        /// </summary>
        private string currentGoodsType = string.Empty;
        private PriceMatchParam _priceMatchParam;
        private string firmTxt = "firm";
        /// <summary>
        /// Cleared as soon as a send starts so the send button cannot fire twice; restored by
        /// validation failure, ShowPlaceOrderError and a cancelled warning view.
        /// </summary>
        private bool sendPriceEnable = true;
        private bool _firmCheckedEnabled = true;
        private bool _directionEnable = true;
        /// <summary>
        /// Filled with the number of second-level default venues in InitUI to build RandomTxt.
        /// </summary>
        private const string RANDOMTXT="家渠道 (共{0}家)";
        /// <summary>
        /// FirmChecked true yields FirmTxt NONFIRM and FirmFlag "0" in GetNewOrderSingle;
        /// FirmChecked false yields FIRM and FirmFlag "1".
        /// </summary>
        private const string FIRM="firm";
        private const string NONFIRM = "nonfirm";
        /// <summary>
        /// Used by SelectDate to compare old and new values by calendar day only, so a change in
        /// time of day alone does not count as a change.
        /// </summary>
        private const string YYYYMMDD = "yyyyMMdd";
        /// <summary>
        /// Mode flag flipped only by OnXBondClick; most visibility, height and settlement logic
        /// branches on it.
        /// </summary>
        private bool _isXBond = false;
        private Visibility spotSettleBoxVisibility = Visibility.Collapsed;
        /// <summary>
        /// Created in InitUI. It converts venue lists to list items, answers the
        /// forward/spot/tomorrow settlement questions, supplies the initial best price and the
        /// selected-channel string, and receives filter updates; Clear is called on cancel, close
        /// and finalization.
        /// </summary>
        private SendPriceModelAdapter _sendPriceAdapter;
        /// <summary>
        /// Set to the count of second-level default venues; CheckParam and GetErrorTxt compare the
        /// random channel number against that same count.
        /// </summary>
        private int _randomMax = 0;
        private string searchText = string.Empty;
        private string customPrice = string.Empty;
        private List<string> listSales = new List<string>();
        private List<string> listFolder = new List<string>();
        private bool _checkInnerEnable=true;
        private bool _checkXBondEnable = true;
        /// <summary>
        /// Reset at the top of every CalBond call and filled from reply.Msg when the calculator
        /// answers without success; GetErrorTxt puts it in front of its calculator failure reason.
        /// </summary>
        private string calBondErrMsg = string.Empty;
        /// <summary>
        /// Key of the newest calculator request, built as calType-settle-value. Example:
        /// CalBond("4", "2", "0.0325") stores "4-2-0.0325". A reply stamps the same key into
        /// ReqData so the two can be matched.
        /// </summary>
        private string _lastReqData = string.Empty;
        /// <summary>
        /// Taken around the dispatcher write of _lastCalResult.
        /// </summary>
        private object _calLock = new object();
        private string _sendPriceType = string.Empty;
        /// <summary>
        /// Username-to-display-name map filled in the background by BindSalesRele and read by
        /// SalesIdSelectItem to fill SalesName.
        /// </summary>
        private Dictionary<string, string> mapUser = new Dictionary<string, string>();
        /// <summary>
        /// Turned off while ParseSettle restores a saved settlement so the setters it drives do not
        /// send calculator requests; ParseSettle restores it in finally.
        /// </summary>
        private bool _needCalPrice = true;
        /// <summary>
        /// Releases the adapter on finalization if InitUI created one; it runs on the finalizer
        /// thread.
        /// </summary>
        ~SendPriceViewModel()
        {
            if (_sendPriceAdapter != null)
            {
                _sendPriceAdapter.Clear();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Plain property without change notification; set once in InitUI.
        /// </summary>
        public int RandomMax
        {
            get { return _randomMax; }
            set { _randomMax = value; }
        }
        private Data.SendPriceItem sendPriceItem;

        /// <summary>
        /// A null value is ignored and the old item kept, so the many members that dereference
        /// sendPriceItem keep a valid target once InitUI has set it.
        /// </summary>
        public Data.SendPriceItem SendPriceItem
        {
            get { return sendPriceItem; }
            set
            {
                if (value != null)
                {
                    sendPriceItem = value;
                    OnPropertyChanged("SendPriceItem");
                }
            }
        }
        private bool addEnable;

        public bool AddEnable
        {
            get { return addEnable; }
            set { addEnable = value; OnPropertyChanged("AddEnable"); }
        }
        private bool downEnable;

        public bool DownEnable
        {
            get { return downEnable; }
            set { downEnable = value; OnPropertyChanged("DownEnable"); }
        }

        public string FirmTxt
        {
            get { return firmTxt; }
            set { firmTxt = value; OnPropertyChanged("FirmTxt"); }
        }
        private bool firmTimeLimit;

        /// <summary>
        /// The setter first sets both buttons to the new flag and then clamps them by the current
        /// NonfirmTime, which overrides the flag. Example: NonfirmTime "120" gives AddEnable false
        /// and DownEnable true; "1" gives AddEnable true and DownEnable false; "abc" leaves both
        /// equal to the flag. sendPriceItem must already exist.
        /// </summary>
        public bool FirmTimeLimit
        {
            get { return firmTimeLimit; }
            set
            {
                firmTimeLimit = value;
                AddEnable = DownEnable = firmTimeLimit;
                decimal nonfirmTime = 0.0M;
                if (decimal.TryParse(sendPriceItem.NonfirmTime, out nonfirmTime))
                {
                    if (nonfirmTime >= 120)
                    {
                        AddEnable = false;
                        DownEnable = true;
                    }
                    else if (nonfirmTime <= 1)
                    {
                        AddEnable = true;
                        DownEnable = false;
                    }
                }
                OnPropertyChanged("FirmTimeLimit");
            }
        }
        
        /// <summary>
        /// Picks the hover and normal image pair for the firm button. FirmChecked true uses the bid
        /// or offer image set depending on isBid; FirmChecked false uses the neutral pair. It then
        /// sets FirmTxt and hides the firm panel in XBOND mode, or in normal mode whenever
        /// FirmChecked is true.
        /// </summary>
        private void FirmCheckUpdate()
        {
            if (firmChecked)
            {
                if (isBid)
                {
                    sendPriceItem.FirmMouseEnterIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_bid_hover.png";
                    sendPriceItem.FirmCheckIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_bid_normal.png";
                }
                else
                {
                    sendPriceItem.FirmMouseEnterIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_ofr_hover.png";
                    sendPriceItem.FirmCheckIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_ofr_normal.png";
                }
            }
            else
            {
                sendPriceItem.FirmMouseEnterIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_no_hover.png";
                sendPriceItem.FirmCheckIS = "pack://application:,,,/FENRARA.XBond.Plugin;component/Images/stc_button_nonfirm_no_normal.png";
            }

            FirmTxt = firmChecked?NONFIRM:FIRM;
            if (_isXBond)
            {
                SendPriceItem.FirmVisibility = Visibility.Collapsed;
            }
            else
	        {
                SendPriceItem.FirmVisibility = firmChecked ? Visibility.Collapsed:Visibility.Visible;
	        }
        }
        private bool firmChecked;

        /// <summary>
        /// Order of work: store, refresh images and text, notify, rebuild the channel panel, then
        /// re-filter the best price. ChangeUI is skipped while _isFromXBond is set, because
        /// OnXBondClick raises that flag before running ChangeUI itself and ChangeUI clears it at
        /// its end.
        /// </summary>
        public bool FirmChecked
        {
            get { return firmChecked; }
            set {
                firmChecked = value;
                FirmCheckUpdate();
                OnPropertyChanged("FirmChecked");
                if (!_isFromXBond)
                {
                    ChangeUI();
                }
                // Runs even during the skipped case so the best-price source always follows the
                // new firm choice, except while isInit is true, when UpdateBestPrice does nothing.
                UpdateBestPrice();
            }
        }
        /// <summary>
        /// 非firm是否可编辑
        /// </summary>
        public bool SendPriceEnable
        {
            get { return sendPriceEnable; }
            set
            { sendPriceEnable = value; OnPropertyChanged("SendPriceEnable"); }
        }
        public bool FirmCheckedEnabled
        {
            get { return _firmCheckedEnabled; }
            set { _firmCheckedEnabled =value; OnPropertyChanged("FirmCheckedEnabled"); }
        }

        /// <summary>
        /// Sets SelectedIndex to -1 on the three channel lists, which leaves each with no selected
        /// row before the remainder-channel mode changes.
        /// </summary>
        private void ResetListBoxSelected()
        {
            var sl = myWindow.FindName("lbSecondLevel") as ListBox;
            sl.SelectedIndex = -1;
            var fl = myWindow.FindName("lbFirstLevel") as ListBox;
            fl.SelectedIndex = -1;
            var dl = myWindow.FindName("lbDirect") as ListBox;
            dl.SelectedIndex = -1;
        }
        private bool defaultCheck;

        /// <summary>
        /// CheckNotOut, DefaultCheck and DirectionCheck act as three mutually exclusive
        /// remainder-channel modes; GetNewOrderSingle sends them as VenuesSelectF "1", "2" and "3".
        /// During isInit only the flag is stored and notified.
        /// </summary>
        public bool DefaultCheck
        {
            get { return defaultCheck; }
            set
            {
                defaultCheck = value;
                if (!isInit)
                {
                    ResetListBoxSelected();
                    // Turning default mode on enables random-count entry and clears the other two
                    // modes through their setters, which in turn unchecks and disables the
                    // direction items.
                    if (defaultCheck)
                    {
                        RandomEnable = true;
                        CheckNotOut = DirectionCheck = false;
                        sendPriceItem.DefaultItemEnable = true;
                        sendPriceItem.DirectionItemEnable = false;
                        var d = myWindow.FindName("lbDirect") as System.Windows.Controls.ListBox;
                        SetListBoxItemEnable(d, false);
                        var f = myWindow.FindName("lbFirstLevel") as ListBox;
                        var s = myWindow.FindName("lbSecondLevel") as ListBox;
                    }
                    else
                    {
                        // Turning default mode off repaints and unchecks every first- and
                        // second-level item and disables both level lists, so no stale selection
                        // survives into the next mode.
                        RandomEnable = false;
                        sendPriceItem.DefaultItemEnable = false;
                        ChangeBoxItemBG(DefaultFirstItems);
                        ChangeBoxItemBG(DefaultSecondItems);
                        ChangeBoxItemCheck(DefaultFirstItems, false);
                        ChangeBoxItemCheck(DefaultSecondItems, false);
                        var f = myWindow.FindName("lbFirstLevel") as ListBox;
                        SetListBoxItemEnable(f, false);
                        var s = myWindow.FindName("lbSecondLevel") as ListBox;
                        SetListBoxItemEnable(s, false);
                    }
                }
                OnPropertyChanged("DefaultCheck");
            }
        }
        private bool randomEnable;

        public bool RandomEnable
        {
            get { return randomEnable; }
            set { randomEnable = value; OnPropertyChanged("RandomEnable"); }
        }

        public bool DirectionEnable
        {
            get { return _directionEnable; }
            set { _directionEnable = value; OnPropertyChanged("DirectionEnable"); }
        }
        private bool directionCheck;

        /// <summary>
        /// Turning direction mode on clears the other two modes through their setters, enables the
        /// direct list and disables both level lists. Turning it off repaints, unchecks and
        /// disables the direction items. During isInit only the flag is stored.
        /// </summary>
        public bool DirectionCheck
        {
            get { return directionCheck; }
            set
            {
                directionCheck = value;
                
                if (!isInit)
                {
                    ResetListBoxSelected();
                    if (directionCheck)
                    {
                        CheckNotOut = DefaultCheck = false;
                        sendPriceItem.DirectionItemEnable = true;
                        var d = myWindow.FindName("lbDirect") as ListBox;
                        SetListBoxItemEnable(d, true);
                        var f = myWindow.FindName("lbFirstLevel") as ListBox;
                        SetListBoxItemEnable(f, false);
                        var s = myWindow.FindName("lbSecondLevel") as ListBox;
                        SetListBoxItemEnable(s, false);
                        // The XBOND direction item is disabled when the adapter judges the chosen
                        // date and T+0/T+1 choice to be forward settlement, or when FirmChecked is
                        // true in normal mode.
                        if (_sendPriceAdapter.IsFwdSettle(SelectDate, ComboBoxSelectIndex) || (!_isXBond && firmChecked))
                        {
                            foreach (var item in DirectionItems)
                            {
                                //远期、firm 过滤掉xbond
                                if (item.Name.ToUpper().Equals(XBOND))
                                {
                                    item.ItemEnable = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        sendPriceItem.DirectionItemEnable = false;
                        ChangeBoxItemBG(DirectionItems);
                        ChangeBoxItemCheck(DirectionItems, false);
                        var f = myWindow.FindName("lbDirect") as System.Windows.Controls.ListBox;
                        SetListBoxItemEnable(f, false);
                    }
                }

                OnPropertyChanged("DirectionCheck");
            }
        }

        /// <summary>
        /// 指定选中时更新指定渠道的XBond
        /// </summary>
        private void UpdateDirectionItem()
        {
            // Same XBOND item rule as DirectionCheck, applied only for FirmChecked in normal mode;
            // ChangeUI calls it when FirmChecked is true so a later change of firm state also
            // reaches the items.
            if (!_isXBond && firmChecked && DirectionCheck)
            {
                foreach (var item in DirectionItems)
                {
                    //远期、firm 过滤掉xbond
                    if (item.Name.ToUpper().Equals(XBOND))
                    {
                        item.ItemEnable = false;
                    }
                }
            }
        }
        private int settleBoxIndex = 0;
        /// <summary>
        /// 结算方式选中索引
        /// </summary>
        public int SettleBoxIndex
        {
            get { return settleBoxIndex; }
            set
            {
                // The old index is kept so the calculator call and the best-price refresh happen
                // only on a real change. CalBond runs before SetOtherVisibile, so its settlement
                // code already reflects the new index before SetOtherVisibile resets the date and
                // T+0/T+1 choice.
                var old = settleBoxIndex;
                settleBoxIndex = value;
                if (!isSendReq&&!old.Equals(value))
                {
                    CalBond("4", GetSetttle(), NumChange(customPrice));
                }
                OnPropertyChanged("SettleBoxIndex");
                // Called on every assignment, even an unchanged one; for index 0 or 1 it clears
                // the date and sets the T+0/T+1 index to -1, and for 2 it sets today and T+0.
                SetOtherVisibile();
                if (!old.Equals(value))
                {
                    UpdateBestPrice();
                }
            }
        }
        private int spotSettleBoxIndex = 0;

        /// <summary>
        /// X-Bond结算方式选中索引
        /// </summary>
        public int SpotSettleBoxIndex
        {
            get { return spotSettleBoxIndex; }
            set
            {
                // Same pattern as SettleBoxIndex for XBOND mode settlement: recalculate the net
                // price and refresh the best price only when the index really changes. In XBOND
                // mode GetSetttle maps index 0 to "2" and 1 to "1".
                var old = spotSettleBoxIndex;
                spotSettleBoxIndex = value;
                if (!isSendReq&&!old.Equals(value))
                {
                    CalBond("4", GetSetttle(), NumChange(customPrice));
                }
                OnPropertyChanged("SpotSettleBoxIndex");
                if (!old.Equals(value))
                {
                    UpdateBestPrice();
                }
            }
            }
        private Visibility _xbondVisibility;

        public Visibility XBondVisibility
        {
            get { return _xbondVisibility; }
            set { _xbondVisibility = value; OnPropertyChanged("XBondVisibility"); }
        }


        /// <summary>
        /// Becoming visible from another state moves SpotSettleBoxIndex to 1 through its setter,
        /// which can recalculate and re-filter. ChangeUI writes the backing field instead, so its
        /// switch to XBOND mode sets index 0 without this reset.
        /// </summary>
        public Visibility SpotSettleBoxVisibility
        {
            get { return spotSettleBoxVisibility; }
            set
            {
                var old = spotSettleBoxVisibility;
                spotSettleBoxVisibility = value; OnPropertyChanged("SpotSettleBoxVisibility");
                if (value == Visibility.Visible && old!=value)
                {
                    SpotSettleBoxIndex = 1;
                }
            }
        }
        
        private Visibility settleBoxVisibility = Visibility.Visible;

        /// <summary>
        /// 结算方式可见性
        /// </summary>
        public Visibility SettleBoxVisibility
        {
            get { return settleBoxVisibility; }
            set
            {
                // Becoming visible from another state resets SettleBoxIndex to 0 through its
                // setter. ChangeUI writes the backing field directly, so returning to normal mode
                // there does not reset the index.
                var old = settleBoxVisibility;
                settleBoxVisibility = value; OnPropertyChanged("SettleBoxVisibility");
                if (value == Visibility.Visible && old!=value)
                {
                    SettleBoxIndex = 0;
                }
            }
        }
        private List<ListBoxItemData> defaultFirstItems;

        public List<ListBoxItemData> DefaultFirstItems
        {
            get { return defaultFirstItems; }
            set { defaultFirstItems = value; OnPropertyChanged("DefaultFirstItems"); }
        }
        private List<ListBoxItemData> defaultSecondItems;

        public List<ListBoxItemData> DefaultSecondItems
        {
            get { return defaultSecondItems; }
            set { defaultSecondItems = value; OnPropertyChanged("DefaultSecondItems"); }
        }
        private List<ListBoxItemData> directionItems;

        /// <summary>
        /// Built in InitUI from all venues for the goods type. Many members find the XBOND channel
        /// here by item Name, and several loops dereference the list without a null check once
        /// direction mode is on.
        /// </summary>
        public List<ListBoxItemData> DirectionItems
        {
            get { return directionItems; }
            set { directionItems = value; OnPropertyChanged("DirectionItems"); }
        }

        private ListBoxItem selectedItem;

        public ListBoxItem SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; OnPropertyChanged("SelectedItem"); }
        }

        /// <summary>
        /// Changing the search text changes the security and then resets the whole quote through
        /// RefreshUI, so the price, net price, settlement and whole flag are cleared for the new
        /// bond before the adapter filter is refreshed.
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
                _sendPriceAdapter.SetFilterParam(!firmChecked, GetSetttle());

            }
        }
        /// <summary>
        /// Thousands separators are removed before storing. The comparison uses the raw value
        /// against the stored stripped value. A real change clears NetPrice and asks for a type "4"
        /// calculation with the price scaled by NumChange. Example: "3.25" sends the value
        /// "0.0325".
        /// </summary>
        public string CustomPrice
        {
            get { return customPrice; }
            set
            {
                var old = customPrice;
                customPrice = !string.IsNullOrEmpty(value)? value.Replace(",",""):value;
                if (!isSendReq && !string.IsNullOrEmpty(value)&&!old.Equals(value))
                {
                    netPrice = string.Empty;
                    OnPropertyChanged("NetPrice");
                    CalBond("4", GetSetttle(), NumChange(customPrice));
                }
                OnPropertyChanged("CustomPrice");
            }

        }
        private string netPrice;

        /// <summary>
        /// A change to a parsable value asks for a type "2" calculation with the net price as
        /// typed, unscaled. Clearing a previously non-empty value also clears the customPrice field
        /// without notification. Calculator replies write the backing fields directly, so a reply
        /// does not start another request.
        /// </summary>
        public string NetPrice
        {
            get { return netPrice; }
            set
            {
                var old = netPrice;
                netPrice = value;
                decimal parsed = 0.0M;
                if (!isSendReq && !string.IsNullOrEmpty(value)&&!old.Equals(value) && decimal.TryParse(value, out parsed))
                {
                    CalBond("2", GetSetttle(), netPrice);
                }
                if (old != null && value != null && !old.Equals(value) && string.IsNullOrEmpty(value))
                {
                    customPrice = string.Empty;
                }
                OnPropertyChanged("NetPrice");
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
        private string salesID;
        private string salesName;
        private string folderName;
        private string _randomTxt;
        private Visibility _wholeFlagVisibility;
        private Visibility _darkDiskFlagVisibility;
        private bool _wholeFlagChecked;
        private bool _darkDiskFlagChecked;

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
        /// Divides a parsable number by 100 and returns its string; text that does not parse comes
        /// back unchanged, and CalBond then rejects it. Example: "3.25" gives "0.0325". CalBond's
        /// type "2" reply reverses this by multiplying the yield by 100.
        /// </summary>
        private string NumChange(string price)
        {
            decimal parsed = 0.0M;
            if (decimal.TryParse(price, out parsed))
            {
                parsed = parsed / 100;
                price = parsed.ToString();
            }
            return price;
        }

        public string RandomTxt
        {
            get { return _randomTxt; }
            set { _randomTxt = value; OnPropertyChanged("RandomTxt"); }
        }

        public Visibility WholeFlagVisibility
        {
            get { return _wholeFlagVisibility; }
            set { _wholeFlagVisibility = value; OnPropertyChanged("WholeFlagVisibility"); }
        }
        public Visibility DarkDiskFlagVisibility
        {
            get { return _darkDiskFlagVisibility; }
            set { _darkDiskFlagVisibility = value; OnPropertyChanged("DarkDiskFlagVisibility"); }
        }

        /// <summary>
        /// Every assignment, even an unchanged value, rebuilds the channel panel through ChangeUI
        /// and then applies the whole-flag rules in OnWholeFlag.
        /// </summary>
        public bool WholeFlagChecked
        {
            get { return _wholeFlagChecked; }
            set { _wholeFlagChecked = value; OnPropertyChanged("WholeFlagChecked");
            ChangeUI();
                OnWholeFlag();
            }
        }
        public bool DarkDiskFlagChecked
        {
            get { return _darkDiskFlagChecked; }
            set { _darkDiskFlagChecked = value; OnPropertyChanged("DarkDiskFlagChecked"); }
        }

        /// <summary>
        /// Setting the whole flag forces the XBond checkbox off and hidden through the backing
        /// fields, without running CheckXBond's side effects.
        /// </summary>
        private void OnWholeFlag()
        {
            if (_wholeFlagChecked)
            {
                _checkXBond = false;
                OnPropertyChanged("CheckXBond");
                _checkXBondVisibility = Visibility.Collapsed;
                OnPropertyChanged("CheckXBondVisibility");
            }
            else
            {
                // Clearing the whole flag in normal mode goes through the CheckXBond setter, so
                // its direction-item rules can run, hides the checkbox, and asks SetPermission to
                // restore permission-based visibility unless Init is the caller.
                if (!_isXBond)
                {
                    CheckXBond = _isXBond;
                    CheckXBondVisibility = Visibility.Collapsed;
                    if (!_wholeFlagChecked && !_isSetPermission)
                    {
                        SetPermission();
                    }
                }
            }
        }

        private DateTime? selectDate;

        public DateTime? SelectDate
        {
            get { return selectDate; }
            set {
                // A null date is compared as an empty string, so moving from null to a date counts
                // as a change and moving to null never starts a calculation.
                var old = selectDate.HasValue ? selectDate.Value.Date.ToString(YYYYMMDD) : string.Empty;
                selectDate = value; 
                var newDate = selectDate.HasValue ? selectDate.Value.Date.ToString(YYYYMMDD) : string.Empty;

                if (!isSendReq&&value.HasValue && !old.Equals(newDate))
                {
                    CalBond("4", GetSetttle(), NumChange(customPrice));
                }
                OnPropertyChanged("SelectDate");
                if (value.HasValue&&!old.Equals(newDate))
                {
                    // ChangeUI can force direction mode on through OnlyShowXBond; the user's
                    // previous direction choice is saved and written back to the field afterwards
                    // so a date change does not alter it.
                    var savedDirectionCheck = directionCheck;
                    ChangeUI();
                    directionCheck = savedDirectionCheck;
                    OnPropertyChanged("DirectionCheck");
                    UpdateBestPrice();
                }

            }
        }
        private string salesIdSelectItem;

        /// <summary>
        /// The value is looked up in mapUser, and a match fills SalesName. A null value makes
        /// Dictionary.ContainsKey throw. A name is found only after BindSalesRele has filled the
        /// map. No change notification is raised for this property.
        /// </summary>
        public string SalesIdSelectItem
        {
            get { return salesIdSelectItem; }
            set { salesIdSelectItem = value;
            if (mapUser.ContainsKey(value))
            {
                SalesName = mapUser[value];
            }
            }
        }

        private int comboBoxSelectIndex;

        /// <summary>
        /// Index 0 becomes a "+0" suffix and 1 a "+1" suffix in GetSetttle for custom dates;
        /// SetOtherVisibile sets -1 when the date is hidden. A real change recalculates, rebuilds
        /// the panel while keeping the user's direction choice, and refreshes the best price.
        /// </summary>
        public int ComboBoxSelectIndex
        {
            get { return comboBoxSelectIndex; }
            set
            {
                var old = comboBoxSelectIndex;
                comboBoxSelectIndex = value;

                if (!isSendReq && !old.Equals(value))
                {
                    CalBond("4", GetSetttle(), NumChange(customPrice));
                }
                OnPropertyChanged("ComboBoxSelectIndex");
                if (!old.Equals(value))
                {
                    var savedDirectionCheck = directionCheck;
                    ChangeUI();
                    directionCheck = savedDirectionCheck;
                    OnPropertyChanged("DirectionCheck");
                    UpdateBestPrice();
                }

            }
        }

        private bool _checkAll;

        /// <summary>
        /// DirectionEnable is turned on for both values. Checking all channels resizes the window,
        /// shows the all-channels area and sets CheckInner and CheckXBond to the mode flag through
        /// their setters, so in normal mode both turn off.
        /// </summary>
        public bool CheckAll
        {
            get { return _checkAll; }
            set
            {
                _checkAll = value;
                DirectionEnable =true;
                if (value)
                {
                    myWindow.Height = _isXBond ? 587 : 677;
                    ChanelAllVisibility = Visibility.Visible;
                    CheckInner = _isXBond;
                    CheckXBond = _isXBond;
                    CheckXBondVisibility = Visibility.Collapsed;

                }
                else
                {
                    // Here the flag means the inner-only permission is absent. With it absent,
                    // FirmChecked false, the whole flag off and settlement index 0 or 1 (or 2 in
                    // normal mode with a non-forward date), the XBond checkbox is shown; in XBOND
                    // mode that permission absence alone is enough.
                    var isShowXBond = !AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_ACTIONID);
                    if (isShowXBond && !FirmChecked && !_wholeFlagChecked && ((SettleBoxIndex == 2 && !_isXBond && !_sendPriceAdapter.IsFwdSettle(SelectDate,ComboBoxSelectIndex)) || (SettleBoxIndex == 0 || SettleBoxIndex == 1)))
                    {
                        CheckXBondVisibility = Visibility.Visible;
                    }
                    else if (isShowXBond && _isXBond)
                    {
                        CheckXBondVisibility = Visibility.Visible;
                    }
                    else if(CheckXBondVisibility==Visibility.Visible)
                    {
                        CheckXBondVisibility = Visibility.Collapsed;
                    }
                }
                OnPropertyChanged("CheckAll");
            }
        }
        private Visibility _checkAllVisibility;

        public Visibility CheckAllVisibility
        {
            get { return _checkAllVisibility; }
            set { _checkAllVisibility = value; OnPropertyChanged("CheckAllVisibility"); }
        }
        private Visibility _channelAllVisibility;

        public Visibility ChannelAllVisibility
        {
            get { return _channelAllVisibility; }
            set { _channelAllVisibility = value; OnPropertyChanged("ChannelAllVisibility"); }
        }
        /// <summary>
        /// Applies the consequences of the inner checkbox: XBond checkbox visibility, the layout
        /// height and the allowance section. Checking inner always unchecks CheckAll through its
        /// setter, whose else branch may already change the XBond checkbox visibility before this
        /// method continues.
        /// </summary>
        private void OnCheckInner(bool checkStatus)
        {
            if (checkStatus)
            {
                // Either the all-channels or the inner-plus-XBond permission allows the XBond
                // checkbox here; the settlement test has the same shape as in CheckAll, index 0 or
                // 1, or index 2 in normal mode with a non-forward date.
                var isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_ALL_ACTIONID) || AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_XBOND_ACTIONID);
                ChanelAllVisibility = Visibility.Collapsed;
                CheckAll = false;
                if (isShowXBond && !FirmChecked && !_wholeFlagChecked)
                {
                    if (SettleBoxIndex == 2 && !_isXBond && !_sendPriceAdapter.IsFwdSettle(SelectDate, ComboBoxSelectIndex) || (SettleBoxIndex == 0 || SettleBoxIndex == 1))
                    {
                        CheckXBondVisibility = Visibility.Visible;
                    }
                }
                // When the checkbox ends up visible it is checked through its setter and the
                // XBOND-only layout is applied.
                if (CheckXBondVisibility == Visibility.Visible && isShowXBond)
                {
                    CheckXBond = true;
                    OnlyShowXBond();
                }
                // Height follows the outcome. Example in normal mode: XBond checkbox visible gives
                // 587 with the allowance section shown; hidden gives 533 with the section
                // collapsed.
                if(_isXBond)
                {
                    myWindow.Height = 587;
                    AllowanceChannelVisibility = Visibility.Visible;
                }
                else
                {
                    LogHelper.Info("CheckXBondVisibility:" + CheckXBondVisibility.ToString() + ", isShowXBond:" + isShowXBond.ToString());
                    if (CheckXBondVisibility == Visibility.Visible && isShowXBond)
                    {
                        myWindow.Height = 587;
                        AllowanceChannelVisibility = Visibility.Visible;
                    }
                    else
                    {
                        myWindow.Height = 533;
                        AllowanceChannelVisibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                // Unchecking inner in normal mode shows every direction item again and restores
                // the inner default section at height 677.
                if (!_isXBond)
                {
                    AllowanceChannelVisibility = Visibility.Visible;
                    _innerDefaultVisibility = Visibility.Visible;
                    OnPropertyChanged("InnerDefaultVisibility");
                    if (DirectionItems != null)
                    {
                        foreach (var item in DirectionItems)
                        {
                            item.ItemVisibility = Visibility.Visible;
                            //如果有XBond按钮,控制XBond按钮
                            if (item.Name.ToUpper().Equals(XBOND))
                            {
                                // The XBOND item is enabled only when direction mode is on and
                                // IsShowXBondItem allows it; a disabled XBOND item is also
                                // unchecked so it cannot be sent.
                                item.ItemEnable = IsShowXBondItem()&&DirectionCheck;
                                if (!item.ItemEnable)
                                {
                                    item.Checked = false;
                                }
                            }
                            else
                            {
                                item.ItemEnable = DirectionCheck;
                            }
                            // With direction mode off every item is unchecked, so
                            // GetNewOrderSingle cannot pick up leftover selections.
                            if (!DirectionCheck)
                            {
                                item.Checked = DirectionCheck;
                            }
                        }
                    }
                    myWindow.Height = 677;
                    DirectionEnable = true;
                }
            }
        }
        private bool _checkInner;

        /// <summary>
        /// The field is stored before OnCheckInner runs because that method and the setters it
        /// calls read _checkInner through CheckInner.
        /// </summary>
        public bool CheckInner
        {
            get { return _checkInner; }
            set
            {
                _checkInner = value; 
                OnCheckInner(value);
                OnPropertyChanged("CheckInner");
            }
        }
        private Visibility _checkInnerVisibility;

        public Visibility CheckInnerVisibility
        {
            get { return _checkInnerVisibility; }
            set { _checkInnerVisibility = value; OnPropertyChanged("CheckInnerVisibility"); }
        }
        private Visibility _checkXBondVisibility;

        public Visibility CheckXBondVisibility
        {
            get { return _checkXBondVisibility; }
            set { _checkXBondVisibility = value; OnPropertyChanged("CheckXBondVisibility"); }
        }
        private Visibility _chanelAllVisibility;

        public Visibility ChanelAllVisibility
        {
            get { return _chanelAllVisibility; }
            set { _chanelAllVisibility = value; OnPropertyChanged("ChanelAllVisibility"); }
        }
        private Visibility _allowanceChannelVisibility;

        public Visibility AllowanceChannelVisibility
        {
            get { return _allowanceChannelVisibility; }
            set { _allowanceChannelVisibility = value; OnPropertyChanged("AllowanceChannelVisibility"); }
        }

        private Visibility _innerDefaultVisibility;
        public Visibility InnerDefaultVisibility
        {
            get { return _innerDefaultVisibility; }
            set { _innerDefaultVisibility = value; OnPropertyChanged("InnerDefaultVisibility"); }
        }

        private bool _checkNotOut;

        /// <summary>
        /// Turning this mode on clears the other two remainder modes through their setters and
        /// disables all three channel lists; turning it off only notifies.
        /// </summary>
        public bool CheckNotOut
        {
            get { return _checkNotOut; }
            set { _checkNotOut = value;
            if (value)
            {
                DefaultCheck = DirectionCheck = false;
                var d = myWindow.FindName("lbDirect") as ListBox;
                SetListBoxItemEnable(d, false);
                //defaultFirstItems每次初始化时都是新建的，这里把defaultFirstItems的相关按钮设置为不可点击，是为了后续的业务逻辑中会使用
                var f = myWindow.FindName("lbFirstLevel") as ListBox;
                SetListBoxItemEnable(f, false);
                var s = myWindow.FindName("lbSecondLevel") as ListBox;
                SetListBoxItemEnable(s, false);
            }
            OnPropertyChanged("CheckNotOut");}
        }

        private bool _checkXBond;

        /// <summary>
        /// Side effects apply only in the XBOND-only layout, recognised by the inner default
        /// section being collapsed, the window height being 587 as OnlyShowXBond sets it, and the
        /// checkbox being visible.
        /// </summary>
        public bool CheckXBond
        {
            get { return _checkXBond; }
            set { _checkXBond = value; OnPropertyChanged("CheckXBond");
            if (InnerDefaultVisibility == Visibility.Collapsed && myWindow.Height == 587 && CheckXBondVisibility == Visibility.Visible)
            {
                // Unchecking turns direction mode off and locks it, and disables every non-XBOND
                // direction item.
                if(!_checkXBond)
                {
                    DirectionCheck = false;
                    DirectionEnable = false;
                    if(DirectionItems != null)
                    {
                        foreach (var item in DirectionItems)
                        {
                            if (!item.Name.ToUpper().Equals(XBOND))
                            {
                                item.ItemEnable = false;
                            }
                        }
                    }
                }
                else
                {
                    // Checking turns direction mode on, hides every non-XBOND item, and enables
                    // and checks the XBOND item so it is the only selected channel.
                    DirectionCheck = true;
                    DirectionEnable = true;
                    if(DirectionItems != null)
                    {
                        foreach (var item in DirectionItems)
                        {
                            if (!item.Name.ToUpper().Equals(XBOND))
                            {
                                item.ItemVisibility = Visibility.Collapsed;
                            }
                            else
                            {
                                item.ItemEnable = true;
                                item.Checked = true;
                            }
                        }
                    }
                }
                }
            }
        }

        public bool CheckInnerEnable
        {
            get { return _checkInnerEnable; }
            set { _checkInnerEnable = value; OnPropertyChanged("CheckInnerEnable"); }
        }

        public bool CheckXBondEnable
        {
            get { return _checkXBondEnable; }
            set { _checkXBondEnable = value; OnPropertyChanged("CheckXBondEnable"); }
        }

        /// <summary>
        /// calType "4" asks for the net price from a price value, and "2" asks for the price from a
        /// net price value. The call returns early, before _lastReqData changes, when recalculation
        /// is off or the value or settlement code is empty or the value is not a number.
        /// </summary>
        private void CalBond(string calType, string settleType, string val)
        {
            calBondErrMsg = string.Empty;
            decimal dya;
            if (!_needCalPrice || string.IsNullOrEmpty(val) || string.IsNullOrEmpty(settleType) || !decimal.TryParse(val, out dya))
            {
                return;
            }
            _lastReqData = string.Format("{0}-{1}-{2}", calType, settleType, val);
            // The request runs on the thread pool. sendPriceItem.Security is read when the work
            // item runs, not when CalBond was called.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    CalReq req = new CalReq();
                    req.SecurityID = sendPriceItem.Security;
                    req.CalType = calType;
                    req.SettlType = settleType;
                    req.Value = val;
                    // A configured calculator path is attached only when LocalEnv.ConfInfo.CalType
                    // is non-empty.
                    if (!string.IsNullOrEmpty(LocalEnv.ConfInfo.CalType))
                    {
                        req.CalPath = LocalEnv.ConfInfo.CalType;
                    }
                    CalResult reply = CalHandler.Instance.CalBond(req);
                    // Only a successful reply with data is dispatched to the UI thread; other
                    // replies leave the fields as they are and keep their message for GetErrorTxt.
                    if (req != null && reply.Data != null && reply.IsSuccess())
                    {
                        reply.ReqData = string.Format("{0}-{1}-{2}", req.CalType, req.SettlType, req.Value);
                        // Replies can come back in any order. Each successful one overwrites
                        // _lastCalResult and the shown value, so CheckParam compares its ReqData
                        // with _lastReqData. Example: typing "3.2" and then "3.25" makes
                        // _lastReqData "4-2-0.0325". If the "4-2-0.032" reply lands last, sending
                        // is refused.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (reply.IsSuccess() && sendPriceItem.CalWarnVisibility == Visibility.Visible)
                            {
                                sendPriceItem.CalWarnVisibility = Visibility.Collapsed;
                            }
                            lock (_calLock)
                            {
                                _lastCalResult = reply;
                            }

                            // Type "4" writes the clean price with four decimals, for example
                            // 100.1234 becomes "100.1234". Type "2" writes the yield times 100,
                            // for example 0.0325 becomes "3.2500". Both write backing fields so no
                            // new request starts.
                            if (calType.Equals("4"))
                            {
                                netPrice = reply.Data.CleanPrice.ToString("F4");
                                OnPropertyChanged("NetPrice");
                            }
                            else if (calType.Equals("2"))
                            {
                                if (reply.IsSuccess())
                                {
                                    customPrice = (reply.Data.Yield * 100).ToString("F4");
                                    OnPropertyChanged("CustomPrice");
                                }
                                else if (_isXBond)
                                {
                                    sendPriceItem.CalWarnVisibility = Visibility.Visible;
                                }
                            }
                            // Cleared only on the UI thread here, and directly on the worker
                            // thread in the failure and exception paths.
                            isSendReq = false;
                        }));
                    }
                    else
                    {
                        isSendReq = false;
                        calBondErrMsg = reply.Msg;
                    }
                }
                catch (Exception f)
                {
                    LogHelper.Error(f);
                    isSendReq = false;
                }
            });
        }

        /// <summary>
        /// Rebuilds the channel panel in fixed phases: mode layout, firm/permission check,
        /// whole-flag override, forward-or-firm XBOND filter, then OnCheckInner for height and
        /// allowance, and finally clearing _isFromXBond. Most writes go to backing fields with
        /// manual notification so the setters' cascades do not run mid-rebuild.
        /// </summary>
        private void ChangeUI()
        {
            if (_isXBond)
            {
                _checkInnerEnable = false;
                _checkXBondEnable = false;
                _wholeFlagVisibility = Visibility.Collapsed;
                OnPropertyChanged("WholeFlagVisibility");
                OnPropertyChanged("CheckInnerEnable");
                OnPropertyChanged("CheckXBondEnable");
                // XBOND mode always uses today's date, written to the field so the SelectDate
                // setter's recalculation and ChangeUI call do not run.
                selectDate = DateTime.Now;
                OnPropertyChanged("SelectDate");
                // This goes through the setter. When the index was not already 0 the setter calls
                // ChangeUI again; that nested call finds index 0 already set, does not recurse
                // further, and finishes before this one continues.
                ComboBoxSelectIndex = 0;
                if (CheckAllVisibility == Visibility.Visible)
                {
                    _checkAllVisibility = Visibility.Collapsed;
                    OnPropertyChanged("CheckAllVisibility");
                    _checkAll = false;
                    OnPropertyChanged("CheckAll");
                }
                if (CheckInnerVisibility == Visibility.Visible)
                {
                    // In XBOND mode the inner and XBond flags are forced on whenever their
                    // checkboxes are visible, and the all-channels checkbox is hidden and cleared.
                    _checkInner = true;
                    OnPropertyChanged("CheckInner");
                }
                if (CheckXBondVisibility == Visibility.Visible)
                {
                    _checkXBond = true;
                    OnPropertyChanged("CheckXBond");
                }
                spotSettleBoxVisibility = Visibility.Visible;
                OnPropertyChanged("SpotSettleBoxVisibility");
                spotSettleBoxIndex = 0;
                OnPropertyChanged("SpotSettleBoxIndex");

                // XBOND mode forces FirmChecked false and locks the firm checkbox; FirmCheckUpdate
                // then hides the firm panel.
                firmChecked = false;
                OnPropertyChanged("FirmChecked");
                _firmCheckedEnabled = false;
                OnPropertyChanged("FirmCheckedEnabled");
                FirmCheckUpdate();
                settleBoxVisibility = Visibility.Collapsed;
                OnPropertyChanged("SettleBoxVisibility");
                SendPriceItem.DateVisible = Visibility.Collapsed;
                SendPriceItem.SettleTypeVisible = Visibility.Collapsed;
                OnlyShowXBond();
            }
            else
            {
                // Normal mode re-enables the checkboxes, swaps the XBOND settlement box for the
                // normal one and shows every direction item again; height 677 is set only when
                // CheckAll is on.
                _wholeFlagVisibility = Visibility.Visible;
                OnPropertyChanged("WholeFlagVisibility");
                _checkInnerEnable = true;
                _checkXBondEnable = true;
                OnPropertyChanged("CheckInnerEnable");
                OnPropertyChanged("CheckXBondEnable");
                _firmCheckedEnabled = true;
                OnPropertyChanged("FirmCheckedEnabled");
                spotSettleBoxVisibility = Visibility.Collapsed;
                OnPropertyChanged("SpotSettleBoxVisibility");
                settleBoxVisibility = Visibility.Visible;
                OnPropertyChanged("SettleBoxVisibility");
                _innerDefaultVisibility = Visibility.Visible;
                OnPropertyChanged("InnerDefaultVisibility");
                if (CheckAll)
                {
                    myWindow.Height = 677;
                }
                if (DirectionItems != null)
                {
                    foreach (var item in DirectionItems)
                    {
                        item.ItemVisibility = Visibility.Visible;
                    }
                }
                
            }
            // With FirmChecked true the XBond checkbox is hidden and its flag reset to the mode
            // flag, and the XBOND direction item is disabled through UpdateDirectionItem.
            if (FirmChecked)
            {
                if (CheckXBondVisibility == Visibility.Visible)
                {
                    _checkXBondVisibility = Visibility.Collapsed;
                    OnPropertyChanged("CheckXBondVisibility");
                    _checkXBond = _isXBond;
                    OnPropertyChanged("CheckXBond");
                }
                UpdateDirectionItem();
            }
            else
            {
                // With FirmChecked false the all-channels permission shows the XBond checkbox
                // unless CheckAll is on; without it the inner-plus-XBond permission alone decides
                // visibility, and the flag follows the mode only when visible.
                var isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_ALL_ACTIONID);
                if (isShowXBond)
                {
                    if (!CheckAll)
                    {
                        _checkXBondVisibility = Visibility.Visible;
                        OnPropertyChanged("CheckXBondVisibility");
                        _checkXBond = _isXBond;
                        OnPropertyChanged("CheckXBond");
                    }
                }
                else
                {
                    isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_XBOND_ACTIONID);
                    _checkXBondVisibility = isShowXBond ? Visibility.Visible : Visibility.Collapsed;
                    OnPropertyChanged("CheckXBondVisibility");
                    if (isShowXBond)
                    {
                        _checkXBond = _isXBond;
                    }
                    else
                    {
                        _checkXBond = false;
                    }
                    OnPropertyChanged("CheckXBond");
                }


            }
            // The whole flag with the inner checkbox visible forces inner only: XBond and
            // all-channels checkboxes hidden and inner set, all through fields.
            if (_wholeFlagChecked && CheckInnerVisibility == Visibility.Visible)
            {
                _checkXBondVisibility = Visibility.Collapsed;
                OnPropertyChanged("CheckXBondVisibility");
                _checkAllVisibility = Visibility.Collapsed;
                OnPropertyChanged("CheckAllVisibility");
                _checkInner = true;
                OnPropertyChanged("CheckInner");
            }

            // Forward settlement in normal mode, or FirmChecked true, excludes XBOND: the checkbox
            // is hidden and cleared, and with direction mode on the XBOND direction item is
            // disabled.
            if ((SettleBoxIndex == 2 && !_isXBond && _sendPriceAdapter.IsFwdSettle(SelectDate,ComboBoxSelectIndex)) || firmChecked)
            {
                //远期、firm 过滤掉xbond
                if (CheckXBondVisibility == Visibility.Visible)
                {
                    _checkXBondVisibility = Visibility.Collapsed;
                    OnPropertyChanged("CheckXBondVisibility");
                    _checkXBond = false;
                    OnPropertyChanged("CheckXBond");
                    
                }
                if(DirectionCheck){
                foreach (var item in DirectionItems)
                {
                    if (item.Name.ToUpper().Equals(XBOND))
                    {
                        item.ItemEnable = false;
                    }
                }
                }

            }
            else
            {
                // Otherwise the permission rules are applied again, now also requiring the whole
                // flag to be off, and the XBOND direction item is re-enabled when direction mode
                // is on and FirmChecked is false.
                if (!FirmChecked && !_wholeFlagChecked)
                {
                    var isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_ALL_ACTIONID);
                    if (isShowXBond)
                    {
                        if (!FirmChecked && !CheckAll)
                        {
                            _checkXBondVisibility = Visibility.Visible;
                            OnPropertyChanged("CheckXBondVisibility");
                            _checkXBond = _isXBond;
                            OnPropertyChanged("CheckXBond");
                        }
                    }
                    else
                    {
                        isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_XBOND_ACTIONID) && !FirmChecked;
                        _checkXBondVisibility = isShowXBond ? Visibility.Visible : Visibility.Collapsed;
                        OnPropertyChanged("CheckXBondVisibility");
                        _checkXBond = _isXBond;
                        OnPropertyChanged("CheckXBond");
                    }
                }
                if (DirectionCheck && DirectionItems != null && !FirmChecked)
                {
                    foreach (var item in DirectionItems)
                    {
                        if (item.Name.ToUpper().Equals(XBOND))
                        {
                            item.ItemEnable = true;
                        }
                    }
                }

            }
            // Applies height and allowance visibility for the final state; this can again run the
            // CheckAll and CheckXBond setters and OnlyShowXBond.
            OnCheckInner(_checkInner);
            // Cleared only after the whole rebuild, so a FirmChecked change made during it does
            // not start another ChangeUI.
            _isFromXBond = false;
        }

        /// <summary>
        /// True when the settlement is not forward (index other than 2, XBOND mode, or a date the
        /// adapter does not call forward) and FirmChecked is false. Example: normal mode, index 2,
        /// forward date gives false.
        /// </summary>
        private bool IsShowXBondItem()
        {
            return (SettleBoxIndex != 2 || _isXBond || !_sendPriceAdapter.IsFwdSettle(SelectDate, ComboBoxSelectIndex)) && !firmChecked;
        }
        /// <summary>
        /// Applies the XBOND-only layout: inner default section collapsed, height 587, allowance
        /// section shown. Every non-XBOND direction item is hidden and unchecked and the XBOND item
        /// is checked, so it becomes the only selected channel.
        /// </summary>
        private void OnlyShowXBond()
        {
            _innerDefaultVisibility = Visibility.Collapsed;
            OnPropertyChanged("InnerDefaultVisibility");
            myWindow.Height = 587;
            AllowanceChannelVisibility = Visibility.Visible;
            // In XBOND mode direction mode is forced on and locked through the fields, bypassing
            // the DirectionCheck setter's list-box work.
            if (_isXBond)
            {
                directionCheck = true;
                OnPropertyChanged("DirectionCheck");
                _directionEnable = false;
                OnPropertyChanged("DirectionEnable");

            }
            else
            {
                // In normal mode direction mode is forced on only when inner and XBond are both
                // checked and visible, with the other two remainder modes cleared through their
                // fields.
                if (CheckInner && CheckInnerVisibility == Visibility.Visible && CheckXBond && CheckXBondVisibility == Visibility.Visible)
                {
                    _checkNotOut = false;
                    OnPropertyChanged("CheckNotOut");
                    defaultCheck = false;
                    OnPropertyChanged("DefaultCheck");
                    directionCheck = true;//UI要求要这样做
                    OnPropertyChanged("DirectionCheck");

                }
            }
            if (DirectionItems != null)
            {
                foreach (var item in DirectionItems)
                {
                    if (!item.Name.ToUpper().Equals(XBOND))
                    {
                        item.ItemVisibility = Visibility.Collapsed;
                        item.Checked = false;
                    }
                    else
                    {
                        item.Checked = true;
                        //如果是XBond独有界面，XBond不能点击
                        if (_isXBond)
                        {
                            item.ItemEnable = false;
                        }
                    }
                }
            }
        }
        public string SendPriceType
        {
            get { return _sendPriceType; }
            set { _sendPriceType = value; OnPropertyChanged("SendPriceType"); }
        }
        /// <summary>
        /// Each command property builds a new RelayCommand on every read, wrapping one private
        /// handler below.
        /// </summary>
        public ICommand BidCommand
        {
            get { return new Utils.RelayCommand(() => { OnBidClick(); }); }

        }
        public ICommand OfrCommand
        {
            get { return new Utils.RelayCommand(() => { OnOfrClick(); }); }

        }
        public ICommand CloseCommand
        {
            get { return new Utils.RelayCommand(() => { CloseClick(); }); }

        }
        public ICommand RefreshCommand
        {
            get { return new Utils.RelayCommand(() => { OnRefreshClick(); }); }
        }
        public ICommand CancelCommand
        {
            get { return new Utils.RelayCommand(() => { OnCancelClick(); }); }
        }

        public ICommand OkCommand
        {
            get { return new Utils.RelayCommand(()=> { OnConfirmClick(); }); }
        }
        public ICommand AppointCommand
        {
            get { return new Utils.RelayCommand(() => { AppointClick(); }); }
        }

        public ICommand AddCommand
        {
            get { return new Utils.RelayCommand(() => { OnAddClick(); }); }
        }
        public ICommand DownCommand
        {
            get { return new Utils.RelayCommand(() => { OnDownClick(); }); }
        }
        public ICommand XBondCommand
        {
            get { return new Utils.RelayCommand(() => { OnXBondClick(); }); }
        }
        public ICommand OneCommand
        {
            get { return new Utils.RelayCommand(() => { OnOneClick(); }); }
        }

        public ICommand ThreeCommand
        {
            get { return new Utils.RelayCommand(() => { OnThreeClick(); }); }
        }

        public ICommand FiveCommand
        {
            get { return new Utils.RelayCommand(() => { OnFiveClick(); }); }
        }
        /// <summary>
        /// Preset amounts; each is a multiple of 100, which CheckParam requires.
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
        /// Leaves default mode and enters direction mode through the setters before flipping the
        /// mode, so their list-box effects use the old mode. It then updates the label and net
        /// price visibility and rebuilds the panel with _isFromXBond raised.
        /// </summary>
        private void OnXBondClick()
        {
            DefaultCheck = false;
            DirectionCheck = true;
            _isXBond = !_isXBond;
            SendPriceType = _isXBond ? NORMAL_TYPE : XBOND_TYPE;
            sendPriceItem.NetPriceVisible = _isXBond ? Visibility.Visible : Visibility.Collapsed;
            _isFromXBond = true;
            ChangeUI();
            // Returning to normal mode with the all-channels permission restores height 677 and
            // checks all channels. Settlement goes back to index 0 through the setter, which can
            // recalculate. The firm panel and dark-disk flag show only in normal mode.
            if (!_isXBond)
            {
                var isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_ALL_ACTIONID);
                if (isShowXBond)
                {
                    myWindow.Height = 677;
                    CheckAll = true;
                    _checkAllVisibility = Visibility.Visible;
                    OnPropertyChanged("CheckAllVisibility");
                }
                SettleBoxIndex = 0;
                SendPriceItem.FirmVisibility = firmChecked ? Visibility.Collapsed : Visibility.Visible;
                DarkDiskFlagVisibility = Visibility.Visible;
            }
            else
            {
                SendPriceItem.FirmVisibility = Visibility.Collapsed;
                DarkDiskFlagVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// An empty time becomes "1" and the method stops. Otherwise 120 or more only disables Add,
        /// and smaller values go up by one. DownEnable is computed from the value before the step:
        /// from "1" the time becomes "2" with Down still off, and from "2" it becomes "3" with Down
        /// on.
        /// </summary>
        private void OnAddClick()
        {
            if (string.IsNullOrEmpty(sendPriceItem.NonfirmTime))
            {
                sendPriceItem.NonfirmTime = "1";
                return;
            }
            decimal dey;
            if (decimal.TryParse(sendPriceItem.NonfirmTime, out dey))
            {
                if (dey >= 120)
                {
                    AddEnable = false;
                }
                else
                {
                    sendPriceItem.NonfirmTime = (dey + 1).ToString();
                }
                DownEnable = dey > 1;
            }
        }
        /// <summary>
        /// Acts only on a number of at least 1. A value of 1 or below only disables Down, and
        /// larger values go down by one. AddEnable is then computed from the stepped value.
        /// Example: "2" becomes "1" with Add on; the next click at "1" disables Down.
        /// </summary>
        private void OnDownClick()
        {
            decimal id;
            if (decimal.TryParse(sendPriceItem.NonfirmTime, out id) && id-1>= 0)
            {
                if (id <= 1)
                {
                    DownEnable = false;
                }
                else
                {
                    sendPriceItem.NonfirmTime = (id - 1).ToString();
                }
                AddEnable = (id-1) < 120;
            }
        }
        /// <summary>
        /// 设置渠道的默认选中按钮
        /// </summary>
        /// <param name="priceMatchParam"></param>
        private void SetChannel(PriceMatchParam priceMatchParam)
        {

            //非firm
            if (!string.IsNullOrEmpty(priceMatchParam.CrossVenues))
            {
                // CrossVenues is the same code GetNewOrderSingle sends: "1" checks all channels,
                // "2" inner without XBond, "3" inner with XBond; each goes through the setters, so
                // their layout rules apply.
                if (priceMatchParam.CrossVenues.Equals("1"))//全部
                {
                    CheckAll = true;
                }
                else if (priceMatchParam.CrossVenues.Equals("2"))//站内
                {

                    CheckInner = true;
                    CheckXBond = false;
                }
                else if (priceMatchParam.CrossVenues.Equals("3"))//站内+XBond
                {
                    CheckInner = true;
                    CheckXBond = true;
                }
            }
            // VenuesSelectF restores the remainder mode with GetNewOrderSingle's mapping: "1"
            // not-out, "2" default with the saved random count, "3" direction.
            if (!string.IsNullOrEmpty(priceMatchParam.VenuesSelectF))
            {
                if (priceMatchParam.VenuesSelectF.Equals("1"))
                {
                    CheckNotOut = true;
                }
                else if (priceMatchParam.VenuesSelectF.Equals("2"))
                {
                    DefaultCheck = true;
                    SendPriceItem.RandomNum = priceMatchParam.VenuesRdmNum;
                    RandomEnable = true;
                }
                else if (priceMatchParam.VenuesSelectF.Equals("3"))
                {
                    DirectionCheck = true;
                }
            }
            // Saved venues are a comma list of Venuetypegw-Code pairs matched without regard to
            // case. Every direction item is first enabled, then checked or unchecked by match. The
            // XBOND item is then gated by IsShowXBondItem and unchecked when disabled.
            if (!string.IsNullOrEmpty(priceMatchParam.SelfSelectVenues))
            {
                string[] venuses = priceMatchParam.SelfSelectVenues.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                bool isChecked = false;
                foreach (var item in DirectionItems)
                {
                    isChecked = false;
                    item.ItemEnable = true;
                    var code = string.Format("{0}-{1}", item.Venuetypegw, item.Code);
                    foreach (var venues in venuses)
                    {
                        if (venues.ToUpper().Equals(code.ToUpper()))
                        {
                            item.Checked = true;
                            isChecked = true;
                        }
                    }
                    if (!isChecked)
                    {
                        item.Checked = false;
                    }
                    if (item.Name.ToUpper().Equals(XBOND))
                    {
                        item.ItemEnable = IsShowXBondItem();
                        if (!item.ItemEnable)
                        {
                            item.Checked = false;
                        }

                    }

                }
            }
        }
        /// <summary>
        /// Every element of listBox.Items is cast to ListBoxItemData by the foreach, so the list
        /// must hold only such items; a null listBox or a missing FindName result throws here.
        /// </summary>
        private void SetListBoxItemEnable(System.Windows.Controls.ListBox listBox, bool isEnable)
        {
            foreach (ListBoxItemData item in listBox.Items)
            {
                if (item != null)
                {
                    item.ItemEnable = isEnable;
                }
            }
        }
        /// <summary>
        /// 初始化页面
        /// </summary>
        /// <param name="myWindow"></param>
        /// <param name="priceMatchParam"></param>
        public void Init(Window myWindow, PriceMatchParam priceMatchParam)
        {
            // The window is stored first because InitUI reads resources from it. Side "SELL" or
            // "2" makes the local flag true, so InitUI receives false and opens the offer side;
            // any other side opens the bid side.
            this.myWindow = myWindow;
            _isUpdatePrice = priceMatchParam.UpdataPrice;
            _priceMatchParam = priceMatchParam;
            bool isBid = priceMatchParam.Side.ToUpper().Equals("SELL") || priceMatchParam.Side.Equals("2");

            InitUI(priceMatchParam.Symbol, !isBid);

            // The field is set before SetPermission so permission layout already sees the whole
            // flag; the WholeFlagChecked setter later applies it through ChangeUI and OnWholeFlag.
            if (!string.IsNullOrEmpty(priceMatchParam.WholeFlag) && priceMatchParam.WholeFlag.Equals("1"))
            {
                _wholeFlagChecked = true;
            }
            else
            {
                _wholeFlagChecked = false;
            }

            SendPriceItem.Amount = priceMatchParam.CustomFirmAmount;
            decimal price;
            // A numeric price is formatted with four decimals and group separators removed, for
            // example "1234.5" becomes "1234.5000". The backing field is written, so opening the
            // window starts no calculation.
            if (decimal.TryParse(priceMatchParam.Price, out price))
            {
                customPrice = price.ToString("N4").Replace(",", "");
                OnPropertyChanged("CustomPrice");
            }
            else
            {
                customPrice = priceMatchParam.Price;
                OnPropertyChanged("CustomPrice");
            }
            netPrice = priceMatchParam.NetPrice;
            OnPropertyChanged("NetPrice");
            // FirmChecked is set only for a non-firm parameter; a firm parameter keeps the false
            // value OnBidClick or OnOfrClick already set.
            if (!priceMatchParam.IsFirm)
            {
                FirmChecked = !priceMatchParam.IsFirm;
            }
            if (priceMatchParam.IsFirm)
            {
                if (priceMatchParam.NonfirmTime.Length > 0)
                {
                    FirmTimeLimit = true;
                }
            }
            // The saved non-firm time replaces the system default only when OperationType is empty
            // or neither "1" nor "2"; the limit flag then follows whether a time is present.
            if (string.IsNullOrEmpty(priceMatchParam.OperationType) || (!priceMatchParam.OperationType.Equals("1") && !priceMatchParam.OperationType.Equals("2")))
            {
                SendPriceItem.NonfirmTime = priceMatchParam.NonfirmTime;
                if (!string.IsNullOrEmpty(SendPriceItem.NonfirmTime))
                {
                    FirmTimeLimit = true;
                }
                else
                {
                    FirmTimeLimit = false;
                }
            }
            if (!string.IsNullOrEmpty(priceMatchParam.RandomNum))
            {
                SendPriceItem.RandomNum = priceMatchParam.RandomNum;
                DefaultCheck = true;

            }
            // _isSetPermission is raised right after, so the WholeFlagChecked assignment below
            // cannot run SetPermission again through OnWholeFlag.
            SetPermission();
            _isSetPermission = true;
            
            if (!string.IsNullOrEmpty(priceMatchParam.WholeFlag) && priceMatchParam.WholeFlag.Equals("1"))
            {
                WholeFlagChecked = true;
            }
            else
            {
                WholeFlagChecked = false;
            }
            // Settlement is restored before channels and while the window is still in normal mode,
            // because the mode switch below runs only afterwards.
            ParseSettle(_priceMatchParam.SettlType);
            SetChannel(priceMatchParam);
            // A terminal tag ending in "xbond", as GetNewOrderSingle writes it for XBOND mode,
            // reopens the window in XBOND mode. Settlement "1" or "T+0" then selects spot index 1,
            // and anything else index 0, written to the field.
            if (!string.IsNullOrEmpty(priceMatchParam.Terminal) && priceMatchParam.Terminal.EndsWith("xbond"))
            {
                OnXBondClick();
                if (!string.IsNullOrEmpty(_priceMatchParam.SettlType))
                {
                    if (_priceMatchParam.SettlType.Equals("1") || priceMatchParam.SettlType.Equals("T+0"))
                    {
                        spotSettleBoxIndex = 1;
                        OnPropertyChanged("SpotSettleBoxIndex");
                    }
                    else
                    {
                        spotSettleBoxIndex = 0;
                        OnPropertyChanged("SpotSettleBoxIndex");
                    }
                }
            }
            SalesID = priceMatchParam.SalesID;
            SalesName = priceMatchParam.SalesName;
            FolderName = priceMatchParam.FolderName;
            BindSalesRele();
            // Both setup flags drop only after sales data loading has been queued, so setters run
            // later by the user get their full side effects.
            isInit = false; _isSetPermission = false;
        }

        private void BindSalesRele()
        {
            // The map is cleared on the calling thread, while the refill happens on the worker.
            mapUser.Clear();

            ThreadPool.QueueUserWorkItem((x) =>
            {
                STCUserReplyPo operules = AdminHandler.Instance.stcUserQuery();
                if (operules != null && operules.Datas != null)
                {
                    // Users are added in Username order.
                    foreach (var item in operules.Datas.OrderBy(a=>a.Username).ToList())
                    {
                        mapUser.Add(item.Username, item.Name);
                    }
                }
                var ltSales = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);
                var ltFolder = SalesFolderSourceUtil.Instance.GetFolder();
                // The sales list for the current user and the folder list are appended on the UI
                // thread; ListSales and ListFolder are plain lists, so the additions raise no
                // change notification of their own.
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    foreach (var skey in ltSales)
                    {
                        ListSales.Add(skey);
                    }
                    foreach (var fkey in ltFolder)
                    {
                        ListFolder.Add(fkey);
                    }
                }));


            }, null);
        }

        private void CalDate(string settleType, bool isTomorrow)
        {
            // Only one settlement-date request runs at a time; a second call while isSendCalDate
            // is set returns without queuing.
            if (isSendCalDate)
            {
                return;
            }
            isSendCalDate = true;
            ThreadPool.QueueUserWorkItem((o) =>
            {
               
                    try
                    {
                        CalWeekDateReq req = new CalWeekDateReq();
                        req.settlementType = settleType;
                        CalWeekDateResult reply = CalHandler.Instance.calSettlementDate(req);
                        if (req != null && reply.Data != null)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    // dealDate is split as four, two and two characters into year,
                                    // month and day. A failure in that parse or conversion is
                                    // swallowed, and the T+0/T+1 choice below is still applied.
                                    string year = reply.Data.dealDate.Substring(0, 4);
                                    string month = reply.Data.dealDate.Substring(4, 2);
                                    string day = reply.Data.dealDate.Substring(6, 2);
                                    SelectDate = CommonUtils.ConvertToDateTime(year, month, day);
                                    SendPriceItem.CustomSettleDate = string.Format("{0}-{1}-{2}", year, month, day);
                                }
                                catch (Exception)
                                {}
                                    
                                    // Tomorrow selects index 0 and "T+0", otherwise index 1 and
                                    // "T+1". Both setters here can recalculate and rebuild the
                                    // panel, and because this runs after ParseSettle has restored
                                    // _needCalPrice, the date set above can send a calculator
                                    // request.
                                    ComboBoxSelectIndex = isTomorrow ? 0 : 1;
                                    SendPriceItem.SettleType = isTomorrow ? "T+0" : "T+1";
                                    isSendCalDate = false;
                                }));
                        }
                        else
                        {
                            isSendCalDate = false;
                        }
                    }
                    catch (Exception f)
                    {
                        LogHelper.Error(f);
                        isSendCalDate = false;
                    }
           
            });
        }

        /// <summary>
        /// 解析结算方式
        /// </summary>
        private void ParseSettle(string settle)
        {
            // Recalculation stays off for the whole parse; a throw anywhere, such as an invalid
            // month or day, skips the rest and is swallowed, and finally turns recalculation back
            // on.
            _needCalPrice = false;
            try
            {
                if (!string.IsNullOrEmpty(settle))
                {
                    if (!_isXBond)
                    {
                        // "+1", "2" and "T+1" select box index 0, the same index GetSetttle turns
                        // back into "2".
                        if (settle.Equals("+1") || settle.Equals("2")||settle.Equals("T+1"))
                        {
                            SettleBoxIndex = 0;
                        }
                        else
                        {
                            // Every other code starts at index 2 (custom date); the checks below
                            // refine it.
                            SettleBoxIndex = 2;
                            // "1" or "T+0" means today with T+0. The "yyy" year pattern prints a
                            // four-digit year unchanged.
                            if (settle.Equals("1") || settle.Equals("T+0"))
                            {
                                try
                                {
                                    SelectDate = DateTime.Now;
                                    SendPriceItem.CustomSettleDate = DateTime.Now.ToString("yyy-MM-dd");
                                }
                                catch (Exception)
                                {
                                    
                                }
                                
                                ComboBoxSelectIndex = 0;
                                SendPriceItem.SettleType = "T+0";
                            }
                            else if (settle.Equals("明天+0") || settle.Equals("3"))
                            {
                                // This code moves the box to index 1, which GetSetttle turns back
                                // into "3".
                                SettleBoxIndex = 1;
                            }
                            else if (settle.Equals("明天+1") || settle.Equals("4"))
                            {
                                // Resolved by the calculator's settlement-date service in the
                                // background, landing on index 1 and "T+1" when the reply comes.
                                CalDate("4", false);
                            }
                            else
                            {
                                // Remaining codes follow GetSetttle's custom form: month and day
                                // as MM.dd, then "+0" or "+1". The year is the current one, and
                                // the suffix sets the T+0/T+1 index.
                                var s = settle.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                                int month = 0;
                                int day = 0;
                                if (s != null && s.Length > 1)
                                {
                                    var ds = s[0].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                    if (ds != null && ds.Length > 1 && int.TryParse(ds[0], out month) && int.TryParse(ds[1], out day))
                                    {
                                        DateTime date = new DateTime(DateTime.Now.Year, month, day);
                                        try
                                        {
                                             SelectDate = date;
                                            SendPriceItem.CustomSettleDate = date.ToString("yyy-MM-dd");
                                        }
                                        catch (Exception)
                                        {
                                            
                                        }
                                    }
                                    if (s[1].Equals("0"))
                                    {
                                        ComboBoxSelectIndex = 0;
                                        SendPriceItem.SettleType = "T+0";
                                    }
                                    else if (s[1].Equals("1"))
                                    {
                                        ComboBoxSelectIndex = 1;
                                        SendPriceItem.SettleType = "T+1";
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // In XBOND mode "+1" maps to spot index 0 and "+0" to index 1; other codes
                        // leave the index unchanged.
                        if (settle.Equals("+1"))
                        {
                            SpotSettleBoxIndex = 0;
                        }
                        else if (settle.Equals("+0"))
                        {
                            SpotSettleBoxIndex = 1;
                        }

                    }
                }

            }
            catch (Exception)
            {}
            finally
            {
                _needCalPrice = true;
            }
        }
        /// <summary>
        /// 设置交易品种
        /// </summary>
        /// <param name="goodcode"></param>
        /// <returns></returns>
        private string SetGoodsShortname(string goodcode)
        {
            // Uses the security type of the first bond info found. ABS and NCD, in any letter
            // case, map to "BCO". An empty code gives "BNC", and an unknown code gives an empty
            // string.
            string goodsshortname = string.Empty;
            if (!string.IsNullOrEmpty(goodcode))
            {
                var bondinfos = CommonUtils.GetBondsInfoPo(goodcode, 1);
                if (bondinfos != null && bondinfos.Count > 0)
                {
                    goodsshortname = bondinfos[0].SECURITY_TYPE;
                    if (!string.IsNullOrEmpty(goodsshortname) && (goodsshortname.ToUpper().Equals("ABS") || goodsshortname.ToUpper().Equals("NCD")))
                    {
                        goodsshortname = "BCO";
                    }
                }

            }
            else
            {
                goodsshortname = "BNC";
            }
            return goodsshortname;
        }

        /// <summary>
        /// 初始化页面显示
        /// </summary>
        /// <param name="security"></param>
        /// <param name="bidOrOfr"></param>
        private void InitUI(string security, bool bidOrOfr)
        {
            // The adapter is created before SearchText is set, because the SearchText setter
            // resets the quote through RefreshUI and updates the adapter filter.
            isBid = bidOrOfr;
            _sendPriceAdapter = new Adapter.SendPriceModelAdapter();
            SendPriceType = XBOND_TYPE;
            currentGoodsType = SetGoodsShortname(security);
            SendPriceItem = new Data.SendPriceItem();
            SendPriceItem.Security = security;
            SearchText = SendPriceItem.Security;
            if (isBid)
            {
                OnBidClick();
                SendPriceItem.BorderBH = (Brush)myWindow.FindResource("ColorBrush.Red17");
                myWindow.BorderBrush = (Brush)myWindow.FindResource("ColorBrush.Red17");
            }
            else
            {
                OnOfrClick();
                SendPriceItem.BorderBH = (Brush)myWindow.FindResource("ColorBrush.Green17");
                myWindow.BorderBrush = (Brush)myWindow.FindResource("ColorBrush.Green17");

            }
            // Every window starts with all channels checked; SetPermission later narrows this by
            // permission.
            CheckAll = true;

            string goodsType = currentGoodsType;
            var operSingleUserVenue = SystemParamHandler.Instance.GetUserVenueByCondition(goodsType, "1"); ;
            // The system default non-firm time switches the time limit on when it is non-empty.
            SendPriceItem.NonfirmTime = SystemParamHandler.Instance.GetFirmtonontime();
            if (!string.IsNullOrEmpty(SendPriceItem.NonfirmTime))
            {
                FirmTimeLimit = true;
            }
            // First-level and second-level default venues come from conditions "1" and "2"; the
            // direction list uses an empty condition.
            DefaultFirstItems = _sendPriceAdapter.VenueToListBoxItemData(SystemParamHandler.Instance.GetListVenueByCondition(goodsType, "1"));
            DefaultSecondItems = _sendPriceAdapter.VenueToListBoxItemData(SystemParamHandler.Instance.GetListVenueByCondition(goodsType, "2"));
            if (DefaultSecondItems != null)
            {
                RandomMax = DefaultSecondItems.Count;
            }

            DirectionItems = _sendPriceAdapter.VenueToListBoxItemData(SystemParamHandler.Instance.GetListVenueByCondition(goodsType, string.Empty));
            // Saved direction preferences may switch direction mode on here; only if they do not
            // are second-level default preferences applied.
            SetItemParam(DirectionItems, goodsType, "3");
            if (!DirectionCheck)
            {
                SetItemParam(DefaultSecondItems, goodsType, "2");
            }

            if (SystemParamHandler.Instance.GetUserSetting() != null)
            {
                sendPriceItem.Amount = SystemParamHandler.Instance.GetUserSetting().userQty;
            }

            // With neither mode chosen, a saved level-1 preference with venuesselectf "1" turns on
            // not-out mode.
            if (!DirectionCheck && !DefaultCheck)
            {
                if (operSingleUserVenue != null && operSingleUserVenue.Count > 0)
                {
                    foreach (var item in operSingleUserVenue)
                    {
                        if (!string.IsNullOrEmpty(item.venuesselectf) && item.venuesselectf.Equals("1"))
                        {
                            CheckNotOut = true;
                            break;
                        }
                    }
                }
            }
            // Level items start disabled; DefaultCheck and the other mode setters re-enable lists
            // as modes change.
            if (DefaultFirstItems != null)
            {
                foreach (var item in DefaultFirstItems)
                {
                    item.ItemEnable = false;
                }
            }
            if (DefaultSecondItems != null)
            {
                foreach (var item in DefaultSecondItems)
                {
                    item.ItemEnable = false;
                }
            }

            var secondLevelCount = 0;
            
            if (DefaultSecondItems != null)
            {
                secondLevelCount += DefaultSecondItems.Count;
            }
            RandomTxt = string.Format(RANDOMTXT, secondLevelCount);
            // The adapter filter is set before the adapter is initialised with the item, so its
            // first best price already uses the current firm and settlement choice.
            _sendPriceAdapter.SetFilterParam(!firmChecked, GetSetttle());
            _sendPriceAdapter.Init(SendPriceItem);


        }

        /// <summary>
        /// Does nothing until isInit drops and the adapter exists, so setup steps do not re-filter
        /// repeatedly.
        /// </summary>
        private void UpdateBestPrice()
        {
            //picking the price source based on the settlType and isFirm.
            if (!isInit && _sendPriceAdapter != null)
            {
                _sendPriceAdapter.SetFilterParam(!firmChecked, GetSetttle());
            }
        }

        /// <summary>
        /// Unlike the PriceMatchParam overload, this one attaches the Unloaded handler and takes
        /// its price from the adapter's initial best price through the CustomPrice setter, which
        /// can start a net price calculation.
        /// </summary>
        public void Init(Window myWindow, string security, bool bidOrOfr)
        {
            isBid = bidOrOfr;
            this.myWindow = myWindow;
            myWindow.Unloaded += MyWindow_Unloaded;
            InitUI(security, bidOrOfr);
            //获取默认报价
            SetPermission();
            CustomPrice = _sendPriceAdapter.GetInitBestPrice(isBid);
            BindSalesRele();
            isInit = false;
        }
        private void SetPermission()
        {
            // Three permission tiers are checked in order: all channels, then inner only, then
            // inner plus XBond; the result sets checkbox visibility, preselection and height.
            var isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_ALL_ACTIONID);
            if (isShowXBond)
            {

                _checkInnerVisibility = Visibility.Visible;
                OnPropertyChanged("CheckInnerVisibility");
                _checkXBondVisibility = Visibility.Visible;
                OnPropertyChanged("CheckXBondVisibility");

                // With the all-channels permission, XBOND mode preselects inner and XBond at
                // height 587; normal mode preselects all channels, or inner when the whole flag is
                // on, at 677, and hides the XBond checkbox.
                myWindow.Height = _isXBond ? 587 : 677;
                _checkAllVisibility = _isXBond ? Visibility.Collapsed : Visibility.Visible;
                OnPropertyChanged("CheckAllVisibility");
                if (_isXBond)
                {
                    _checkAll = false;
                    _checkInner = true;
                    _checkXBond = true;
                }
                else
                {
                    if (!_wholeFlagChecked)
                    {
                        _checkAll = true;
                        _checkInner = false;
                        _checkXBond = false;

                    }
                    else
                    {
                        _checkAll = false;
                        _checkInner = true;
                        _checkXBond = false;

                    }
                    _checkXBondVisibility = Visibility.Collapsed;
                    OnPropertyChanged("CheckXBondVisibility");

                }
                OnPropertyChanged("CheckAll");
                OnPropertyChanged("CheckInner");
                OnPropertyChanged("CheckXBond");
            }
            else
            {
                // Without that permission the all-channels area is hidden and the normal-mode
                // height starts at 374; OnCheckInner at the end usually replaces it.
                _checkAllVisibility = Visibility.Collapsed;
                OnPropertyChanged("CheckAllVisibility");
                myWindow.Height = _isXBond ? 587 : 374;
                _chanelAllVisibility = Visibility.Collapsed;
                OnPropertyChanged("ChanelAllVisibility");
                // Inner-only permission checks inner and hides both the XBond checkbox and the
                // XBOND mode button.
                isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_ACTIONID);
                if (isShowXBond)
                {
                    _checkInnerVisibility = Visibility.Visible;
                    OnPropertyChanged("CheckInnerVisibility");
                    _checkInner = true;
                    OnPropertyChanged("CheckInner");

                    _checkXBondVisibility = Visibility.Collapsed;
                    OnPropertyChanged("CheckXBondVisibility");
                    _xbondVisibility = Visibility.Collapsed;//权限个数确定 XBond按钮就消失
                    OnPropertyChanged("XBondVisibility");
                }
                else
                {

                    // The inner-plus-XBond permission shows and checks both, XBond through its
                    // setter; with none of the three permissions both checkboxes are hidden.
                    isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_XBOND_ACTIONID);
                    _checkXBondVisibility = isShowXBond ? Visibility.Visible : Visibility.Collapsed;
                    OnPropertyChanged("CheckXBondVisibility");
                    _checkInnerVisibility = isShowXBond ? Visibility.Visible : Visibility.Collapsed;
                    OnPropertyChanged("CheckInnerVisibility");
                    if (isShowXBond)
                    {
                        _checkInner = true;
                        OnPropertyChanged("CheckInner");
                        CheckXBond = true;
                    }


                }
            }
           
            // Final height comes from here. Example: normal mode with inner-only permission sets
            // 374 above, then OnCheckInner(true) finds the XBond checkbox hidden and sets 533 with
            // the allowance section collapsed.
            OnCheckInner(_checkInner);
        }
        private void SetItemParam(List<ListBoxItemData> itemDatas, string goodsType, string operationType)
        {
          
            if (itemDatas != null && itemDatas.Count > 0)
            {
                // Loads the user's saved venue preferences for this goods type and operation type;
                // for "3" any saved row turns direction mode on.
                var operSingleUserVenue = SystemParamHandler.Instance.GetUserVenueByCondition(goodsType, operationType);
                if (operationType.Equals("3"))
                {
                    if (operSingleUserVenue != null && operSingleUserVenue.Count > 0)
                    {
                        DirectionCheck = true;
                    }
                }
                foreach (var item in itemDatas)
                {
                    item.BgColor = sendPriceItem.BorderBH;
                    if (operSingleUserVenue != null)
                    foreach (var key in operSingleUserVenue)
                    {
                        // An item is checked when its Code occurs inside a saved selfselectvenues
                        // string. This is a substring test, so a code contained in a longer code
                        // also matches.
                        if (!string.IsNullOrEmpty(key.selfselectvenues) && key.selfselectvenues.Contains(item.Code))
                        {
                            item.Checked = true;
                            DirectionCheck = true;
                            break;
                        }
                        else if (!string.IsNullOrEmpty(key.venuesselectf) && key.venuesselectf.Equals("2"))
                        {

                            DefaultCheck = true;
                            SendPriceItem.RandomNum = key.venuesrdmnum;

                        }
                    }
                }
                // Once direction mode is on, every item in the list is enabled.
                if (DirectionCheck)
                {

                    foreach (var item in itemDatas)
                    {
                        item.ItemEnable = true;
                    }
                }
            }
        }

        private void MyWindow_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Resets the quote for a new security. WholeFlagChecked goes first, so the panel rebuild
        /// runs before the fields are cleared.
        /// </summary>
        private void RefreshUI()
        {
            WholeFlagChecked = false;
            sendPriceItem.BestBid = null;
            sendPriceItem.BestBidFloat
                = sendPriceItem.BestBidInt = string.Empty;
            sendPriceItem.BestOfr = null;
            sendPriceItem.BestOfrFloat
                = sendPriceItem.BestOfrInt = string.Empty;
            sendPriceItem.Appoint = false;
            sendPriceItem.ChannelIndex = -1;
            sendPriceItem.CustomPrice = string.Empty;
            // Today is set first, and then SettleBoxIndex 0 runs SetOtherVisibile, which clears
            // the date and sets the T+0/T+1 index to -1. The last line puts that index back to 0,
            // so the end state is no date and index 0.
            SelectDate = DateTime.Now;
            NetPrice = string.Empty;
            sendPriceItem.NonfirmTime = string.Empty;
            SettleBoxIndex = 0;
            ComboBoxSelectIndex = 0;
            sendPriceItem.SymbolShortname = string.Empty;
            sendPriceItem.WholeQuantitySwitch = false;
        }
        /// <summary>
        /// 点击取消按钮
        /// </summary>
        private void OnCancelClick()
        {
            // The adapter is released before the window closes; both are null-checked. The send
            // paths also call this as their final step.
            if (_sendPriceAdapter != null)
            {
                _sendPriceAdapter.Clear();
            }
            if (myWindow != null)
            {
                myWindow.Close();
            }
        }
        /// <summary>
        /// 获取结算方式
        /// </summary>
        /// <returns></returns>
        private string GetSetttle()
        {
            // Normal mode: index 0 gives "2" and 1 gives "3". Index 2 with a date gives "1" or "2"
            // for spot dates, or MM.dd with "+0"/"+1" from the T+0/T+1 index. XBOND mode: 0 gives
            // "2" and 1 gives "1".
            var settle = string.Empty;
            if (!_isXBond)
            {
                if (SettleBoxIndex == 0)
                {
                    settle = "2";
                }
                else if (SettleBoxIndex == 1)
                {
                    settle = "3";
                }
                else if (SelectDate.HasValue)
                {
                    if (SelectDate.HasValue)
                    {
                        if (_sendPriceAdapter.IsSpotSettle(SelectDate, ComboBoxSelectIndex))
                        {
                            settle = _sendPriceAdapter.IsTomorrow(SelectDate, ComboBoxSelectIndex) ? "2" : "1";
                        }
                        else
                        {
                            settle = SelectDate.Value.ToString("MM.dd") + (ComboBoxSelectIndex == 0 ? "+0" : "+1");
                        }
                    }

                }
            }
            else
            {
                if (SpotSettleBoxIndex == 0)
                {
                    settle = "2";
                }
                else if (SpotSettleBoxIndex == 1)
                {
                    settle = "1";
                }

            }
            // Any case that produced no code, such as index 2 without a date, falls back to "1".
            if (string.IsNullOrEmpty(settle))
            {
                settle = "1";
            }
            return settle;
        }

        private void UpdatePrice()
        {
            // Builds the modified order from current state and marks it in Info5 before sending it
            // against the original OrderId.
            var req = GetNewOrderSingle();
            req.Info5 = "转firm订单";
            OrdersHandler.Instance.ModifyOrders(req, _priceMatchParam.OrderId,
                new Action<ModifyOrdersReply>(UpdatePriceCallBack), null);

        }

        private void UpdatePriceCallBack(ModifyOrdersReply reply)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Code "10000" or success opens the result view with a newly built order; any
                // other reply shows its message modally. The window closes in both cases.
                if (reply.Code == "10000" || reply.IsSuccess())
                {
                    SendPriceWarnView view = new SendPriceWarnView(reply, GetNewOrderSingle());
                    view.Owner = Application.Current.MainWindow;
                    view.Show();

                }
                else
                {
                    MessageBoxGUI message = new MessageBoxGUI();
                    message.setWarnMsg(reply.Msg);
                    message.ShowDialog();
                }
                OnCancelClick();
            }));
        }
        private NewOrderSingle GetNewOrderSingle()
        {
            // Fixed routing defaults come first; when an old order is present, its fields
            // overwrite them at the end.
            var sendPricePo = new NewOrderSingle();
            sendPricePo.SalesID = salesID;
            sendPricePo.SalesName = salesName;
            sendPricePo.FolderName = folderName;
            sendPricePo.AlgoName = "CROSS";
            sendPricePo.VenueTypeGW = "INNER";
            sendPricePo.Venues = "MANUAL";
            // Each call takes a new client order id from DataTimeSequence.
            sendPricePo.ClOrdID = DataTimeSequence.Instance.GetId();
            sendPricePo.MarketIndicator = "4";
            sendPricePo.OrdType = "2";

            sendPricePo.OrderQty = sendPriceItem.Amount;
            sendPricePo.Price = CustomPrice;
            sendPricePo.NetPrice = NetPrice;
            sendPricePo.SecurityID = sendPriceItem.Security;
            sendPricePo.RiskManualCk = string.Empty;
            sendPricePo.SettlType = GetSetttle();
            sendPricePo.Side = isBid ? "1" : "2";
            // The terminal tag ends in "_xbond" in XBOND mode, which Init(Window, PriceMatchParam)
            // checks to reopen in that mode.
            sendPricePo.Terminal = string.Format(_isXBond ? "GARRIZAClient_v{0}_xbond" : "GARRIZAClient_v{0}", LocalEnv.ServerInfo.Version);
            sendPricePo.TimeInForce = "0";
            sendPricePo.UserName = string.IsNullOrEmpty(salesID) ? LocalEnv.UserInfo.UserName : salesID;
            sendPricePo.FirmFlag = firmChecked ? "0" : "1";
            // Checked all gives "1", inner "2", otherwise empty; a checked and visible XBond
            // overrides this with "3". Example: inner and visible XBond checked gives "3".
            sendPricePo.CrossVenues = _checkAll ? "1" : _checkInner ? "2" : string.Empty;
            if (_checkXBond && CheckXBondVisibility == Visibility.Visible)
            {
                sendPricePo.CrossVenues = "3";
            }
            if (!_wholeFlagChecked)
            {
                sendPricePo.WholeFlag = "0";
            }
            else
            {
                sendPricePo.WholeFlag = "1";
            }
            // The dark-disk flag maps to HandlInst "2", otherwise "1".
            sendPricePo.HandlInst = _darkDiskFlagChecked ? "2" : "1";
            sendPricePo.QuantID = "";

            decimal decimalFirmToNonTime;
            // FirmToNonTime is sent only when FirmChecked is false, the time limit is on and the
            // time is a positive number.
            if (!firmChecked && firmTimeLimit && decimal.TryParse(sendPriceItem.NonfirmTime, out decimalFirmToNonTime) && decimalFirmToNonTime > 0)
            {
                sendPricePo.FirmToNonTime = sendPriceItem.NonfirmTime.ToString();
            }
            // The random channel count is sent only with random entry enabled and all channels
            // checked.
            if (RandomEnable && CheckAll)
            {
                sendPricePo.VenuesRdmNum = sendPriceItem.RandomNum;
            }
            // The remainder mode is sent unless inner is checked with the XBond checkbox
            // collapsed. Not-out takes priority over default, and default over direction.
            if (!_checkInner || CheckXBondVisibility != Visibility.Collapsed)
            {
                sendPricePo.VenuesSelectF = _checkNotOut ? "1" :
                    defaultCheck ? "2" :
                    directionCheck ? "3" : string.Empty;
            }
            // Default mode sends an empty venue list, and direction mode sends the adapter's
            // string for the selected direct items; otherwise the field is left unset.
            if (defaultCheck)
            {
                sendPricePo.SelfSelectVenues = string.Empty;
            }
            else if (directionCheck)
            {
                sendPricePo.SelfSelectVenues = _sendPriceAdapter.GetSelectItem(myWindow.FindName("lbDirect") as ListBox);
            }
            // The machine's MAC, IP and disk identifiers are attached to every order.
            sendPricePo.MacID = EngineHelper.GetMacByNetworkInterface();
            sendPricePo.InsideIP = EngineHelper.GetIp();
            sendPricePo.HardDiskID = EngineHelper.Getharddiskid2();
            if (_priceMatchParam != null)
            {
                sendPricePo.Info3 = _priceMatchParam.Info3;
            }
            if (_priceMatchParam != null && _priceMatchParam.OldOrder != null)
            {
                sendPricePo.AlgoName = _priceMatchParam.OldOrder.AlgoName;
                sendPricePo.VenueTypeGW = _priceMatchParam.OldOrder.VenueTypeGW;
                // The old order's venues are copied unless they are "IDB" (in any case) and
                // FirmChecked is false; in that case "MANUAL" is kept. Empty old venues are copied
                // as empty.
                if (firmChecked || string.IsNullOrEmpty(_priceMatchParam.OldOrder.Venues) || !_priceMatchParam.OldOrder.Venues.ToUpper().Equals("IDB"))
                {
                    sendPricePo.Venues = _priceMatchParam.OldOrder.Venues;
                }
                sendPricePo.UserID = _priceMatchParam.OldOrder.UserID;
                sendPricePo.UserName = _priceMatchParam.OldOrder.UserName;
                sendPricePo.BizType = _priceMatchParam.OldOrder.BizType;
                sendPricePo.BizTypeID = _priceMatchParam.OldOrder.BizTypeID;
                sendPricePo.RoleID = _priceMatchParam.OldOrder.RoleID;
                sendPricePo.RoleName = _priceMatchParam.OldOrder.RoleName;
                sendPricePo.QuantID = _priceMatchParam.OldOrder.QuantID;
                sendPricePo.StrategyOrderId = _priceMatchParam.OldOrder.StrategyOrderId;
                sendPricePo.InstitutionID = _priceMatchParam.OldOrder.InstitutionID;
                sendPricePo.InstitutionName = _priceMatchParam.OldOrder.InstitutionName;
                sendPricePo.TraderID = _priceMatchParam.OldOrder.TraderID;
                sendPricePo.TraderName = _priceMatchParam.OldOrder.TraderName;
            }


            return sendPricePo;
        }
        private void PlaceOrder()
        {
            // The order is built on the UI thread before the background send, so later edits in
            // the window do not change what is sent.
            var sendPricePo = GetNewOrderSingle();

            SendPriceEnable = false;
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    PResult reply =
                    OrdersHandler.Instance.PlaceOrder(sendPricePo);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            if (reply != null)
                            {
                                // Code "10000" or success opens the result view. A non-success
                                // "10000" reply shows it modally, and a success shows it
                                // modelessly, owned by the main window. Its action event decides
                                // whether the window closes.
                                if (reply.Code == "10000" || reply.IsSuccess())
                                {
                                    SendPriceWarnView view = new SendPriceWarnView(reply, sendPricePo);
                                    view.OnAction += new Action<object, bool, bool>(WarnView_OnAction);
                                    if (!reply.IsSuccess())
                                    {
                                        view.ShowDialog();
                                    }
                                    else
                                    {
                                        view.Owner = Application.Current.MainWindow;
                                        view.Show();
                                    }
                                }
                                else
                                {
                                    MessageBoxGUI message = new MessageBoxGUI();
                                    message.setWarnMsg(reply.Msg);
                                    message.Owner = Application.Current.MainWindow;
                                    message.ShowDialog();
                                    // Any other reply code shows its message and closes the
                                    // window; a null reply re-enables sending instead.
                                    OnCancelClick();
                                }
                            }
                            else
                            {
                                ShowPlaceOrderError("下单失败");
                            }
                        }
                        catch (Exception f)
                        {
                            LogHelper.Error(f);
                            OnCancelClick();
                        }
                    }));
                }
                catch (Exception f)
                {
                    LogHelper.Error(f);
                    // A failure in the background send is reported on the UI thread and re-enables
                    // sending; a failure while showing the result logs and closes.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowPlaceOrderError(f.Message);
                    }));
                }
            });
        }

        /// <summary>
        /// Sending is re-enabled before the modal message opens, so the button works again once the
        /// message is closed.
        /// </summary>
        private void ShowPlaceOrderError(string msg)
        {
            SendPriceEnable = true;
            MessageBoxGUI message = new MessageBoxGUI();
            message.setWarnMsg(msg);
            message.Owner = Application.Current.MainWindow;
            message.ShowDialog();
        }
        /// <summary>
        /// The handler unsubscribes itself first, so each result view triggers it once. A
        /// non-cancel action closes the window. Cancel re-enables sending unless the view asked for
        /// a double check.
        /// </summary>
        private void WarnView_OnAction(object sender, bool isCancel, bool isDoubleCheck)
        {
            ((SendPriceWarnView)sender).OnAction -= WarnView_OnAction;

            if (!isCancel)
            {
                OnCancelClick();
            }
            else
            {
                SendPriceEnable = !isDoubleCheck;
            }
        }
        private void OnConfirmClick()
        {
            if (ClientApi.Instance.EnabledMsgLog == "1")
            {
                LogHandler.Info("点击报价按钮");
            }
            // Sending is disabled before validation and restored only on validation failure or by
            // the send paths.
            SendPriceEnable = false;

            if (CheckParam())
            {
                if (_isUpdatePrice)
                {
                    UpdatePrice();
                }
                else
                {
                    PlaceOrder();
                }

            }
            else
            {
                // On validation failure the same order that would have been sent is shown with the
                // reason from GetErrorTxt, owned by this window.
                SendPriceEnable = true;
                SendPriceWarnView view = new SendPriceWarnView(GetErrorTxt(), GetNewOrderSingle());
                view.Owner = myWindow;
                view.Show();
            }

        }

        /// <summary>
        /// Follows CheckParam's checks to name a single reason. The first failing else-if branch
        /// sets it, then the calculator-mismatch and multiple-of-100 checks can overwrite it.
        /// Example: amount "150" with no price still reports the multiple-of-100 reason, because
        /// 150 % 100 is 50.
        /// </summary>
        private BaseReplyPo GetErrorTxt()
        {
            BaseReplyPo reply = new BaseReplyPo();
            reply.Code = "10001";
            List<TPlaceOrderResult> results = new List<TPlaceOrderResult>();
            TPlaceOrderResult checkResult = new TPlaceOrderResult();
            checkResult.Code = "10003";
            checkResult.DoubleWarn = false;
            decimal qd;//取值
            if (CheckAllVisibility == Visibility.Collapsed && CheckInnerVisibility == Visibility.Collapsed && CheckXBondVisibility == Visibility.Collapsed)
            {
                checkResult.Reason = "没有撮合渠道权限";
            }
            else if (string.IsNullOrEmpty(sendPriceItem.Security))
            {
                checkResult.Reason = "未选择债券";
            }
            else if (!decimal.TryParse(CustomPrice, out qd) || qd == 0)
            {
                checkResult.Reason = "未填写价格或价格为0";
            }
            else if (!decimal.TryParse(sendPriceItem.Amount, out qd) || qd == 0)
            {
                checkResult.Reason = "未填写量或量为0";
            }
            else if (string.IsNullOrEmpty(NetPrice))
            {
                if (calBondErrMsg.Length > 0)
                {
                    checkResult.Reason = calBondErrMsg + ", 调用计算器服务失败,请重新打开窗口或修改报价参数";
                }
                else
                {
                    checkResult.Reason = "调用计算器服务失败,请重新打开窗口或修改报价参数";
                }

            }
            else if (!CheckAll && !CheckInner && !CheckXBond)
            {
                checkResult.Reason = "必须选择一个撮合渠道";
            }
            else if (!CheckAll && !CheckInner && CheckXBond)
            {
                checkResult.Reason = "撮合渠道不能单选X-bond";
            }
            else if ((DirectionCheck && CheckAll) || (_isXBond && DirectionCheck))
            {
                if (string.IsNullOrEmpty(_sendPriceAdapter.GetSelectItem(myWindow.FindName("lbDirect") as ListBox)))
                {
                    checkResult.Reason = "余量发送渠道-指定，必须选择一个渠道";
                }
            }
            else if (CheckAll && !CheckNotOut && !DirectionCheck && !DefaultCheck)
            {
                checkResult.Reason = "余量发送渠道必须选择一个";
            }
            else if (DefaultCheck && AllowanceChannelVisibility == Visibility.Visible)
            {
                decimal rad = 0.0M;
                if (decimal.TryParse(SendPriceItem.RandomNum, out rad))
                {
                    if (rad > defaultSecondItems.Count)
                    {
                        checkResult.Reason = "随机渠道数不能大于二级渠道数";
                    }

                }
            }
            // The last successful calculator reply belongs to an older request than _lastReqData,
            // so the shown net price or price may be stale.
            if (_lastCalResult != null && _lastCalResult.Data != null && !string.IsNullOrEmpty(_lastCalResult.ReqData) &&
                            _lastCalResult.IsSuccess() && !string.IsNullOrEmpty(_lastReqData) &&
                            !_lastCalResult.ReqData.Equals(_lastReqData))
            {
                checkResult.Reason = "调用计算器服务太频繁,请稍等一会再修改报价参数";
            }
            decimal amount = 0.0M;
            if (decimal.TryParse(sendPriceItem.Amount, out amount) && amount % 100 > 0)
            {
                checkResult.Reason = string.Format("量必须是100的整数倍，当前输入值：{0}", sendPriceItem.Amount);
            }
            results.Add(checkResult);
            reply.Msg = MsgHelper.Serializer(results);
            return reply;
        }

        /// <summary>
        /// Wraps an existing reply's message as the reason of a single serialized result and writes
        /// it back into the same reply object.
        /// </summary>
        private BaseReplyPo GetErrorTxt(BaseReplyPo reply)
        {
            List<TPlaceOrderResult> results = new List<TPlaceOrderResult>();
            TPlaceOrderResult checkResult = new TPlaceOrderResult();
            checkResult.Code = "10003";
            checkResult.DoubleWarn = false;
            checkResult.Reason = reply.Msg;
            results.Add(checkResult);
            reply.Msg = MsgHelper.Serializer(results);
            return reply;
        }
        private bool CheckParam()
        {
            bool isRight = true;
            decimal qd;//取值
            // The first failing else-if branch decides; a direction-mode branch with a selected
            // channel passes and skips the later remainder and random-count checks. Example:
            // random count "5" with three second-level venues fails, while an unparsable count
            // passes.
            if (CheckAllVisibility == Visibility.Collapsed && CheckInnerVisibility == Visibility.Collapsed && CheckXBondVisibility == Visibility.Collapsed)
            {
                isRight = false;
            }
            else if (string.IsNullOrEmpty(sendPriceItem.Security))
            {
                isRight = false;
            }
            else if (!decimal.TryParse(CustomPrice, out qd) || qd == 0)
            {
                isRight = false;
            }

            else if (string.IsNullOrEmpty(NetPrice))
            {
                isRight = false;
            }
            else if (!decimal.TryParse(sendPriceItem.Amount, out qd) || qd == 0)
            {
                isRight = false;
            }
            else if (!CheckAll && !CheckInner && !CheckXBond)
            {
                isRight = false;
            }
            else if (!CheckAll && !CheckInner && CheckXBond)
            {
                isRight = false;
            }
            else if ((DirectionCheck && CheckAll) || (_isXBond && DirectionCheck))
            {
                if (string.IsNullOrEmpty(_sendPriceAdapter.GetSelectItem(myWindow.FindName("lbDirect") as ListBox)))
                {
                    isRight = false;
                }
            }
            else if (CheckAll && !CheckNotOut && !DirectionCheck && !DefaultCheck)
            {
                isRight = false;
            }
            else if (DefaultCheck && AllowanceChannelVisibility == Visibility.Visible)
            {
                decimal rad = 0.0M;
                if (decimal.TryParse(SendPriceItem.RandomNum, out rad))
                {
                    if (rad > defaultSecondItems.Count)
                    {
                        isRight = false;
                    }

                }
            }
            // These two checks run after the chain regardless of its outcome, so they can fail an
            // otherwise valid quote.
            if (_lastCalResult != null && _lastCalResult.Data != null && !string.IsNullOrEmpty(_lastCalResult.ReqData) &&
                _lastCalResult.IsSuccess() && !string.IsNullOrEmpty(_lastReqData) &&
                !_lastCalResult.ReqData.Equals(_lastReqData))
            {
                isRight = false;
            }
            decimal amount = 0.0M;
            if (decimal.TryParse(sendPriceItem.Amount, out amount) && amount % 100 > 0)
            {
                isRight = false;
            }
            return isRight;
        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void CloseClick()
        {
            // Same as cancel, but the window is closed without a null check.
            if (_sendPriceAdapter != null)
            {
                _sendPriceAdapter.Clear();
            }
            myWindow.Close();
        }
        /// <summary>
        /// 指定选中
        /// </summary>
        private void AppointClick()
        {
            // ChannelIndex 0 when Appoint is set, otherwise -1.
            if (sendPriceItem.Appoint)
            {
                sendPriceItem.ChannelIndex = 0;
            }
            else
            {
                sendPriceItem.ChannelIndex = -1;
            }
        }
        private void SetOtherVisibile()
        {
            // Index 0 or 1, or XBOND mode, hides the date and T+0/T+1 controls and clears them
            // through the setters. Clearing the date starts no calculation, while moving the
            // T+0/T+1 index to -1 can recalculate and rebuild the panel.
            if (SettleBoxIndex == 0 || SettleBoxIndex == 1 || _isXBond)
            {
                SendPriceItem.DateVisible = Visibility.Collapsed;
                SendPriceItem.SettleTypeVisible = Visibility.Collapsed;
                SelectDate = null;
                ComboBoxSelectIndex = -1;
                if (DirectionItems != null && DirectionCheck)
                {
                    foreach (var item in DirectionItems)
                    {
                        if (item.Name.ToUpper().Equals(XBOND))
                        {
                            item.ItemEnable = IsShowXBondItem();
                        }
                        else
                        {
                            item.ItemEnable = true;
                        }
                    }
                }
                // With inner checked outside Init, the XBond checkbox is shown when permitted,
                // FirmChecked is false, the whole flag is off and all channels are unchecked. Its
                // flag is set true in every case, through the field.
                if (CheckInner && !_isSetPermission)
                {
                    var isShowXBond = AdminHandler.Instance.CheckPermission(MODULEID, CHECK_INNER_XBOND_ACTIONID) || AdminHandler.Instance.CheckPermission(MODULEID, CHECK_ALL_ACTIONID);
                    if (isShowXBond)
                    {
                        isShowXBond = !FirmChecked && !_wholeFlagChecked && !CheckAll;
                    }
                    if (isShowXBond)
                    {
                        _checkXBondVisibility = Visibility.Visible;
                        OnPropertyChanged("CheckXBondVisibility");
                    }
                    _checkXBond = true;
                    OnPropertyChanged("CheckXBond");
                }

            }
            else if (SettleBoxIndex == 2)
            {
                // Index 2 shows the date controls and starts from today with T+0.
                SendPriceItem.DateVisible = Visibility.Visible;
                SendPriceItem.SettleTypeVisible = Visibility.Visible;
                try
                {
                    SelectDate = DateTime.Now;
                    SendPriceItem.CustomSettleDate = DateTime.Now.ToString("yyy-MM-dd");
                }
                catch (Exception)
                {

                }
                ComboBoxSelectIndex = 0;
                SendPriceItem.SettleType = "T+0";
            }

        }

        private void OnBidClick()
        {
            isBid = true;
            // isInit is raised so the DefaultCheck and DirectionCheck assignments made by
            // SetItemParam and below store only flags, and FirmChecked's best-price refresh is
            // skipped.
            isInit = true;
            FirmChecked = false;
            CheckNotOut = false;
            sendPriceItem.BidBG =
                (Brush)myWindow.FindResource("BidGridBackground");
            sendPriceItem.OfrBG = (Brush)myWindow.FindResource("ColorBrush.Transparent");
            sendPriceItem.ShowBidEffect = (Effect)myWindow.FindResource("BidEffect");
            sendPriceItem.ShowOfrEffect = null;
            sendPriceItem.BorderBH = (Brush)myWindow.FindResource("ColorBrush.Red17");
            myWindow.BorderBrush = (Brush)myWindow.FindResource("ColorBrush.Red17");
            sendPriceItem.BorderBG = (Brush)myWindow.FindResource("BidGridBackground");
            sendPriceItem.NetPriceVisible = Visibility.Collapsed;
            sendPriceItem.TextST = (Style)myWindow.FindResource("BidSendPriceTextBox");
            sendPriceItem.BidText = (Brush)myWindow.FindResource("ColorBrush.Red17");
            sendPriceItem.BidBorder = (Brush)myWindow.FindResource("ColorBrush.Red17");
            sendPriceItem.OfrText = (Brush)myWindow.FindResource("ColorBrush.White2");
            sendPriceItem.OfrBorder = (Brush)myWindow.FindResource("ColorBrush.Transparent");
            // Item backgrounds copy BorderBH, so they are repainted only after the side's border
            // brush is set above.
            ChangeBoxItemBG(DefaultFirstItems);
            ChangeBoxItemBG(DefaultSecondItems);
            ChangeBoxItemBG(DirectionItems);
            SetItemParam(DirectionItems, currentGoodsType, "3");
            ChangeBoxItemCheck(DefaultFirstItems, false);
            ChangeBoxItemCheck(DefaultSecondItems, false);
            if (DirectionCheck)
            {
                DefaultCheck = false;
            }
            //方向切换时，重新用权限判断页面显示按钮
            SetPermission();
            // Visibility is rebuilt from permissions and the whole flag after the side switch; net
            // price stays visible in XBOND mode.
            OnWholeFlag();
            if (_isXBond)
            {
                SendPriceItem.NetPriceVisible = Visibility.Visible;
            }
            isInit = false;
        }

        private void ChangeBoxItemBG(List<ListBoxItemData> itemDatas)
        {
            // Null or empty lists are skipped; the background follows the current side's border
            // brush.
            if (itemDatas != null && itemDatas.Count > 0)
            {
                foreach (var item in itemDatas)
                {
                    item.BgColor = sendPriceItem.BorderBH;
                }
            }
        }

        private void ChangeBoxItemCheck(List<ListBoxItemData> itemDatas, bool checkStatus)
        {
            if (itemDatas != null && itemDatas.Count > 0)
            {
                foreach (var item in itemDatas)
                {
                    item.Checked = checkStatus;
                }
            }
        }

        private void OnOfrClick()
        {
            isBid = false;
            isInit = true;
            FirmChecked = false;
            CheckNotOut = false;
            sendPriceItem.BidBG = (Brush)myWindow.FindResource("ColorBrush.Transparent");
            sendPriceItem.OfrBG = (Brush)myWindow.FindResource("OfrGridBackground");
            sendPriceItem.ShowOfrEffect = (Effect)myWindow.FindResource("OfrEffect");
            sendPriceItem.ShowBidEffect = null;
            sendPriceItem.BorderBH = (Brush)myWindow.FindResource("ColorBrush.Green17");
            myWindow.BorderBrush = (Brush)myWindow.FindResource("ColorBrush.Green17");
            sendPriceItem.BorderBG = (Brush)myWindow.FindResource("OfrGridBackground");
            sendPriceItem.NetPriceVisible = Visibility.Collapsed;
            sendPriceItem.TextST = (Style)myWindow.FindResource("OfrSendPriceTextBox");

            sendPriceItem.BidText = (Brush)myWindow.FindResource("ColorBrush.White2");
            sendPriceItem.BidBorder = (Brush)myWindow.FindResource("ColorBrush.Transparent");
            sendPriceItem.OfrText = (Brush)myWindow.FindResource("ColorBrush.Green17");
            sendPriceItem.OfrBorder = (Brush)myWindow.FindResource("ColorBrush.Green17");
            ChangeBoxItemBG(DefaultFirstItems);
            ChangeBoxItemBG(DefaultSecondItems);
            ChangeBoxItemBG(DirectionItems);
            ChangeBoxItemCheck(DefaultFirstItems, false);
            ChangeBoxItemCheck(DefaultSecondItems, false);
            // SetItemParam comes after the unchecking here but before it in OnBidClick; it only
            // touches direction items and the unchecking only touches the level lists, so the
            // order makes no difference.
            SetItemParam(DirectionItems, currentGoodsType, "3");
            if (DirectionCheck)
            {
                DefaultCheck = false;
            }

            //方向切换时，重新用权限判断页面显示按钮
            SetPermission();
            OnWholeFlag();
            if (_isXBond)
            {
                SendPriceItem.NetPriceVisible = Visibility.Visible;
            }
            isInit = false;
        }
        private void OnRefreshClick()
        {
        }


        /// <summary>
        /// Every recalculating setter skips CalBond while this is true; calculator replies and
        /// failures clear it.
        /// </summary>
        private bool isSendReq = false;

 

        /// <summary>
        /// Set by CalDate while a settlement-date request is pending and cleared on every
        /// completion or error path.
        /// </summary>
        private bool isSendCalDate = false;

        /// <summary>
        /// Last successful calculator reply, stamped with its request key; CheckParam and
        /// GetErrorTxt compare that key with _lastReqData.
        /// </summary>
        private CalResult _lastCalResult;
        /// <summary>
        /// Raised by OnXBondClick before its ChangeUI call and cleared at the end of ChangeUI;
        /// FirmChecked skips its own ChangeUI while it is set.
        /// </summary>
        private bool _isFromXBond=false;
        #endregion
    }
}
