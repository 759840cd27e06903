/*
 * Loads, edits and resubmits one block of execution reports for a WPF dialog. The constructor
 * picks one of three modes from the underline flag and the block number: a new offline entry, an
 * offline edit or an online edit. For the two edit modes, LoadingDatas queries the block off the
 * UI thread and then, on the dispatcher, makes three passes over the records. These build one
 * own-side panel (SelfList) and the counterparty panels (CounterPartList), with a shared DealsIds
 * list so that no ExecID is placed twice. The quantity setters keep QtyLong, SelfQty and
 * CounterPartQty compared and recolour their brushes. Submit validates in a fixed order, calls
 * Submit_Underline to rebuild _editDatas, calls Submit_Online in online mode to merge in the
 * loaded records by ExecID, and sends the result with ClientApi.BlockUpdate.
 */
using FENRARA.Common.Handler.BookManagement;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.BookManagement;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Book;
using FENRARA.XBond.Plugin.View.Component;
using Ats.Foundation.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FENRARA.Common.Api;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// View model for one block edit dialog. Header properties (side, bond, yield, price, quantity,
    /// dates) describe the block as a whole. SelfList and CounterPartList hold
    /// BookEditItemViewModel panels, and each panel may carry extra rows in its Datas table. The
    /// constructor loads the data, and the commands reshape the panel lists afterwards. Submit
    /// turns everything back into a list of ExecutionReport objects.
    /// </summary>
    public class BookEditViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so one lock object guards the static UpdateSecurityID delegate for all instances
        /// at once.
        /// </summary>
        private static readonly object updateEventLock = new object();
        /// <summary>
        /// Shared by every instance. A SecurityID change in any dialog invokes all handlers added
        /// through UpdateSecurityID.
        /// </summary>
        private static Action<string> _updateSecurityID;

        /// <summary>
        /// Fixed brush sets for the two sides. The Side setter copies one whole set (border,
        /// gradient background and inner border) into the bound BorderBrush, BGBrush and
        /// InnerBorderBrush properties.
        /// </summary>
        private SolidColorBrush _sellBorderBrush = new SolidColorBrush(Color.FromArgb(255, 237, 109, 0));
        private LinearGradientBrush _sellBGBrush = new LinearGradientBrush(Color.FromArgb(255, 237, 109, 0), Color.FromArgb(255, 20, 20, 20), new Point(0.5, 0d), new Point(0.5, 1d));
        private SolidColorBrush _sellInnerBorderBrush = new SolidColorBrush(Color.FromArgb(255, 237, 109, 0));
        private SolidColorBrush _buyBorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 154, 255));
        private LinearGradientBrush _buyBGBrush = new LinearGradientBrush(Color.FromArgb(255, 9, 87, 137), Color.FromArgb(255, 20, 20, 20), new Point(0.5, 0d), new Point(0.5, 1d));
        private SolidColorBrush _buyInnerBorderBrush = new SolidColorBrush(Color.FromArgb(255, 137, 201, 255));
        /// <summary>
        /// Quantity brushes. _errorQtyBrush marks a SelfQty or CounterPartQty that differs from
        /// QtyLong, and _nornalQtyBrush marks one that matches. QtyLong, SelfQty and CounterPartQty
        /// all choose between these two.
        /// </summary>
        private SolidColorBrush _errorQtyBrush = new SolidColorBrush(Color.FromArgb(255, 230, 48, 52));
        private SolidColorBrush _nornalQtyBrush = new SolidColorBrush(Color.FromArgb(255, 81, 81, 81));

        private string _blockNum = string.Empty;
        /// <summary>
        /// Starts true to match the Side "1" that the constructor sets first, so the buy option and
        /// the buy brushes agree when the dialog opens.
        /// </summary>
        private bool _buyIsCheck = true;
        private bool _sellIsCheck;
        private string _side = string.Empty;
        private string _sideDisplay = string.Empty;
        private SolidColorBrush _borderBrush;
        private LinearGradientBrush _bgBrush;
        private SolidColorBrush _innerBorderBrush;
        private string _securityID = string.Empty;
        private string _symbol = string.Empty;
        private string _yield;
        private string _price;
        private string _qty = string.Empty;
        /// <summary>
        /// Numeric mirror of _qty, kept by the Qty setter through CommonUtils.ConvertToLong. All
        /// total comparisons and the Submit checks use this value, not the string.
        /// </summary>
        private long _Qty_Long;
        private string _tradedate;
        private string _settldate;
        private string _settlType = string.Empty;
        /// <summary>
        /// Read from DateTimeEx.ServerTime when the instance is created. It changes only when a
        /// setter or the loading code assigns a new date.
        /// </summary>
        private DateTime _settltypeDateTime = DateTimeEx.ServerTime;
        private int _comboBoxSelectIndex;
        private string _Remark;
        private string _lstSendTime = string.Empty;
        private string _updateTime = string.Empty;
        /// <summary>
        /// Running own-side total. LoadingDatas adds to it, ChangePanelType resets it, and Submit
        /// requires it to equal QtyLong.
        /// </summary>
        private long _selfQty;
        /// <summary>
        /// Running counterparty total. LoadingDatas adds to it, DelCounterPart and ChangePanelType
        /// subtract from it, and Submit requires it to equal QtyLong.
        /// </summary>
        private long _CounterPartyQty;
        private Visibility isTipVis = Visibility.Collapsed;
        private string info7 = "";
        private SolidColorBrush _selfQtyBrush;
        private SolidColorBrush _counterPartyQtyBrush;
        private ObservableCollection<BookEditItemViewModel> _SelfList = new ObservableCollection<BookEditItemViewModel>();
        private ObservableCollection<BookEditItemViewModel> _CounterPartList = new ObservableCollection<BookEditItemViewModel>();
        private Visibility _OnlineVisibility = Visibility.Collapsed;
        private Visibility _UnderlineVisiblity = Visibility.Collapsed;
        private Visibility _CounterPartyAddVisibility = Visibility.Collapsed;
        private BookEditItemViewModel _selfSelectedItem;
        private BookEditItemViewModel _counterPartySelectedItem;
        /// <summary>
        /// Set by ChangePanelType to the panel type just chosen, and readable through the PanelType
        /// property.
        /// </summary>
        private string panelType;
        /// <summary>
        /// Mode flag from the constructor. True for offline ("underline") editing, where panel
        /// types carry the _underline suffix and the add, delete and broker-change commands exist.
        /// </summary>
        private bool IsUnderline;
        /// <summary>
        /// Terminal value stamped on every report that Submit_Underline builds. LoadingDatas
        /// replaces this default with the Terminal of the first loaded record.
        /// </summary>
        private string terminal = "2";
        /// <summary>
        /// Records returned by the block query, in server order. The three loading passes read
        /// them, and Submit_Online uses them to find the original of each edited report by ExecID.
        /// </summary>
        private List<ExecutionReport> _originalDatas;
        /// <summary>
        /// Output of Submit_Underline. Submit_Online mutates it in place, and Submit numbers and
        /// sends it. It is rebuilt on every Submit call.
        /// </summary>
        private List<ExecutionReport> _editDatas;

        /// <summary>
        /// Property names that CopyExecutionReport leaves untouched. Any ExecutionReport property
        /// named here keeps the value built from the dialog, and every public property not named
        /// here is overwritten from the loaded record. The match is exact and case-sensitive on the
        /// property name.
        /// </summary>
        public string[] IgnoreArr = new string[] { "Comparer", "Count", "Keys", "Values", "Item", "Venues", "Terminal", "SecurityID", "Symbol", "Side", "Price", "Yield", "LastQty", "ExecID", "PartyID", "PartyName", "PartySubID", "PartySubName", "CounterPartyID", "CounterPartyName", "CounterPartySubID", "CounterPartySubName", "UpdateTime", "UpdateUser", "SalesAgentFlag", "CounterpartySalesAgentFlag", "RecordNum", "SendingTime", "CounterPartyVenues", "ParentFlag", "SettlType", "Info3", "VenueTypeGW", "BrokerExecID", "TradeDate", "SettlDate", "ParentFlagQty", "DcsexecID", "UserID", "UserName", "BizTypeID", "TradeMethod" };

        /// <summary>
        /// Static event with explicit accessors so that subscribing and unsubscribing go through
        /// updateEventLock. Handlers stay attached until removed, across all instances.
        /// </summary>
        public static event Action<string> UpdateSecurityID
        {
            // Delegate combination is not atomic, so the lock keeps two concurrent subscriptions
            // from losing one another.
            add
            {
                lock (updateEventLock)
                {
                    _updateSecurityID += value;
                }
            }
            remove
            {
                lock (updateEventLock)
                {
                    _updateSecurityID -= value;
                }
            }
        }

        /// <summary>
        /// An empty block number in the constructor means a new offline entry, and in that case no
        /// query is made.
        /// </summary>
        public string BlockNum
        {
            get { return _blockNum; }
            set
            {
                if (_blockNum != value)
                {
                    _blockNum = value;
                    OnPropertyChanged("BlockNum");
                }
            }
        }

        /// <summary>
        /// Only the true transition acts: it sets Side to "1". Turning this off leaves Side alone,
        /// so SellIsCheck has to be set to move Side to "2".
        /// </summary>
        public bool BuyIsCheck
        {
            get { return _buyIsCheck; }
            set
            {
                if (_buyIsCheck != value)
                {
                    _buyIsCheck = value;
                    if (_buyIsCheck)
                    {
                        this.Side = "1";
                    }
                    OnPropertyChanged("BuyIsCheck");
                }
            }
        }

        /// <summary>
        /// Mirror of BuyIsCheck. Becoming true sets Side to "2", and becoming false does not change
        /// Side.
        /// </summary>
        public bool SellIsCheck
        {
            get { return _sellIsCheck; }
            set
            {
                if (_sellIsCheck != value)
                {
                    _sellIsCheck = value;
                    if (_sellIsCheck)
                    {
                        this.Side = "2";
                    }
                }
                OnPropertyChanged("SellIsCheck");
            }
        }

        /// <summary>
        /// Drives the visual side. "2" selects the sell text and brushes, and any other value,
        /// including "1", empty or null, selects the buy set. It raises no change notice of its
        /// own; the UI follows SideDisplay and the brushes.
        /// </summary>
        public string Side
        {
            get { return _side; }
            set
            {
                if (_side != value)
                {
                    _side = value;
                    // The early return keeps the buy assignments below from overwriting the sell
                    // set. Everything after this block is the fallback for every value other than
                    // "2".
                    if (_side == "2")
                    {
                        this.SideDisplay = "卖出";
                        this.BorderBrush = _sellBorderBrush;
                        this.BGBrush = _sellBGBrush;
                        this.InnerBorderBrush = _sellInnerBorderBrush;
                        return;
                    }
                    this.SideDisplay = "买入";
                    this.BorderBrush = _buyBorderBrush;
                    this.BGBrush = _buyBGBrush;
                    this.InnerBorderBrush = _buyInnerBorderBrush;
                }
            }
        }

        public string SideDisplay
        {
            get { return _sideDisplay; }
            set
            {
                if (_sideDisplay != value)
                {
                    _sideDisplay = value;
                    OnPropertyChanged("SideDisplay");
                }
            }
        }

        public SolidColorBrush BorderBrush
        {
            get { return _borderBrush; }
            set
            {
                if (_borderBrush != value)
                {
                    _borderBrush = value;
                    OnPropertyChanged("BorderBrush");
                }
            }
        }

        public LinearGradientBrush BGBrush
        {
            get { return _bgBrush; }
            set
            {
                if (_bgBrush != value)
                {
                    _bgBrush = value;
                    OnPropertyChanged("BGBrush");
                }
            }
        }

        public SolidColorBrush InnerBorderBrush
        {
            get { return _innerBorderBrush; }
            set
            {
                if (_innerBorderBrush != value)
                {
                    _innerBorderBrush = value;
                    OnPropertyChanged("InnerBorderBrush");
                }
            }
        }

        /// <summary>
        /// Besides notifying bindings, a change here invokes the static UpdateSecurityID delegate
        /// with the new value. The handlers run before PropertyChanged is raised.
        /// </summary>
        public string SecurityID
        {
            get { return _securityID; }
            set
            {
                if (_securityID != value)
                {
                    _securityID = value;
                    // The null-conditional call makes this a no-op when nobody has subscribed.
                    _updateSecurityID?.Invoke(_securityID);
                    OnPropertyChanged("SecurityID");
                }
            }
        }

        public string Symbol
        {
            get { return _symbol; }
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        public string Yield
        {
            get { return _yield; }
            set
            {
                if (_yield != value)
                {
                    _yield = value;
                    OnPropertyChanged("Yield");
                }
            }
        }

        public string Price
        {
            get { return _price; }
            set
            {
                if (_price != value)
                {
                    _price = value;
                    OnPropertyChanged("Price");
                }
            }
        }

        /// <summary>
        /// The string quantity typed or loaded for the block. Changing it updates QtyLong, and in
        /// offline mode it may also push the value into SelfQty.
        /// </summary>
        public string Qty
        {
            get { return _qty; }
            set
            {
                if (_qty != value)
                {
                    _qty = value;
                    OnPropertyChanged("Qty");
                    // For example, "1000" gives QtyLong 1000. Through the QtyLong setter, both
                    // quantity brushes are then recomputed against the current SelfQty and
                    // CounterPartQty.
                    this.QtyLong = CommonUtils.ConvertToLong(_qty);
                    // In offline mode, a first own-side panel of a self type has its quantity
                    // follow the block total. Setting Qty to "800" sets SelfQty to 800 as well, so
                    // the own-side brush ends up normal.
                    if (this.IsUnderline && this.SelfList != null && this.SelfList.Count > 0)
                    {
                        BookEditItemViewModel selfItem = this.SelfList[0];
                        if (!string.IsNullOrEmpty(selfItem.PanelType) && selfItem.PanelType.Contains("self"))
                        {
                            this.SelfQty = this.QtyLong;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Comparison hub for the three totals. Whenever it changes, each side's brush is
        /// recomputed against it.
        /// </summary>
        public long QtyLong
        {
            get { return _Qty_Long; }
            set
            {
                if (_Qty_Long != value)
                {
                    _Qty_Long = value;
                    // With QtyLong 1000 and CounterPartQty 600, the counterparty brush turns to
                    // the error colour. Adding 400 more counterparty quantity makes the
                    // CounterPartQty setter switch it back to normal.
                    if (_Qty_Long == this.CounterPartQty)
                    {
                        this.CounterPartyQtyBrush = _nornalQtyBrush;
                    }
                    else
                    {
                        this.CounterPartyQtyBrush = _errorQtyBrush;
                    }
                    if (_Qty_Long == this.SelfQty)
                    {
                        this.SelfQtyBrush = _nornalQtyBrush;
                    }
                    else
                    {
                        this.SelfQtyBrush = _errorQtyBrush;
                    }
                    OnPropertyChanged("QtyLong");
                }
            }
        }

        public string TradeDate
        {
            get { return _tradedate; }
            set
            {
                if (_tradedate != value)
                {
                    _tradedate = value;
                    OnPropertyChanged("TradeDate");
                }
            }
        }

        public string SettleDate
        {
            get { return _settldate; }
            set
            {
                if (_settldate != value)
                {
                    _settldate = value;
                    OnPropertyChanged("SettleDate");
                }
            }
        }

        public string SettlType
        {
            get { return _settlType; }
            set
            {
                if (_settlType != value)
                {
                    _settlType = value;
                    OnPropertyChanged("SettlType");
                }
            }
        }

        /// <summary>
        /// Settlement date paired with ComboBoxSelectIndex. LoadingDatas fills both through
        /// CommonUtils.SetSettleType when the underline view is visible.
        /// </summary>
        public DateTime SettlTypeDateTime
        {
            get { return _settltypeDateTime; }
            set
            {
                if (_settltypeDateTime != value)
                {
                    _settltypeDateTime = value;
                    OnPropertyChanged("SettlTypeDateTime");
                }
            }
        }

        public int ComboBoxSelectIndex
        {
            get { return _comboBoxSelectIndex; }
            set
            {
                if (_comboBoxSelectIndex != value)
                {
                    _comboBoxSelectIndex = value;
                    OnPropertyChanged("ComboBoxSelectIndex");
                }
            }
        }

        public string Remark
        {
            get { return _Remark; }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        public string LstSendTime
        {
            get { return _lstSendTime; }
            set
            {
                if (_lstSendTime != value)
                {
                    _lstSendTime = value;
                    OnPropertyChanged("LstSendTime");
                }
            }
        }

        public string UpdateTime
        {
            get { return _updateTime; }
            set
            {
                if (_updateTime != value)
                {
                    _updateTime = value;
                    OnPropertyChanged("UpdateTime");
                }
            }
        }

        /// <summary>
        /// Own-side total. Besides recolouring, it writes the value into the first own-side panel
        /// in some cases, so that panel's quantity field tracks the total.
        /// </summary>
        public long SelfQty
        {
            get { return _selfQty; }
            set
            {
                if (_selfQty != value)
                {
                    _selfQty = value;
                    // Only while the underline view is collapsed and the first own-side panel has
                    // a self type. That panel's Qty string is overwritten with this total, for
                    // example 1000 becomes "1000".
                    if (this.UnderlineVisibility == Visibility.Collapsed && this.SelfList.Count > 0 && this.SelfList[0].PanelType.Contains("self"))
                    {
                        this.SelfList[0].Qty = value.ToString();
                    }
                    // Same rule as in QtyLong, but evaluated from this side. Changing either value
                    // is enough to refresh the brush.
                    if (_selfQty == this.QtyLong)
                    {
                        this.SelfQtyBrush = _nornalQtyBrush;
                    }
                    else
                    {
                        this.SelfQtyBrush = _errorQtyBrush;
                    }
                    OnPropertyChanged("SelfQty");
                }
            }
        }

        /// <summary>
        /// Counterparty total. Recolouring only; unlike SelfQty, it pushes nothing into the panels.
        /// </summary>
        public long CounterPartQty
        {
            get { return _CounterPartyQty; }
            set
            {
                if (_CounterPartyQty != value)
                {
                    _CounterPartyQty = value;
                    if (_CounterPartyQty == this.QtyLong)
                    {
                        this.CounterPartyQtyBrush = _nornalQtyBrush;
                    }
                    else
                    {
                        this.CounterPartyQtyBrush = _errorQtyBrush;
                    }
                    OnPropertyChanged("CounterPartQty");
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public Visibility IsTipVis
        {
            get { return isTipVis; }
            set
            {
                isTipVis = value;
                OnPropertyChanged("IsTipVis");
            }
        }

        public string Info7
        {
            get { return info7; }
            set
            {
                info7 = value;
                OnPropertyChanged("Info7");
            }
        }

        public SolidColorBrush SelfQtyBrush
        {
            get { return _selfQtyBrush; }
            set
            {
                if (_selfQtyBrush != value)
                {
                    _selfQtyBrush = value;
                    OnPropertyChanged("SelfQtyBrush");
                }
            }
        }

        public SolidColorBrush CounterPartyQtyBrush
        {
            get { return _counterPartyQtyBrush; }
            set
            {
                if (_counterPartyQtyBrush != value)
                {
                    _counterPartyQtyBrush = value;
                    OnPropertyChanged("CounterPartyQtyBrush");
                }
            }
        }

        /// <summary>
        /// Own-side panels. The rest of the class reads SelfList[0] as the block's own trader
        /// (SaleItem, panel type), so most paths expect at least one entry.
        /// </summary>
        public ObservableCollection<BookEditItemViewModel> SelfList
        {
            get { return _SelfList; }
            set
            {
                if (_SelfList != value)
                {
                    _SelfList = value;
                    OnPropertyChanged("SelfList");
                }
            }
        }

        /// <summary>
        /// Counterparty panels in display order. The panel at index 0 becomes the main record
        /// (ParentFlag "1") when Submit_Underline builds the reports.
        /// </summary>
        public ObservableCollection<BookEditItemViewModel> CounterPartList
        {
            get { return _CounterPartList; }
            set
            {
                if (_CounterPartList != value)
                {
                    _CounterPartList = value;
                    OnPropertyChanged("CounterPartList");
                }
            }
        }

        public Visibility OnlineVisibility
        {
            get { return _OnlineVisibility; }
            set
            {
                if (_OnlineVisibility != value)
                {
                    _OnlineVisibility = value;
                    OnPropertyChanged("OnlineVisibility");
                }
            }
        }

        /// <summary>
        /// Visible only for a new offline entry, that is, with the underline flag set and an empty
        /// block number. Both edit modes leave it collapsed. Submit_Underline uses it to choose
        /// between SaleItem data and stored identity fields.
        /// </summary>
        public Visibility UnderlineVisibility
        {
            get { return _UnderlineVisiblity; }
            set
            {
                if (_UnderlineVisiblity != value)
                {
                    _UnderlineVisiblity = value;
                    OnPropertyChanged("UnderlineVisibility");
                }
            }
        }

        public Visibility CounterPartyAddVisibility
        {
            get { return _CounterPartyAddVisibility; }
            set
            {
                if (_CounterPartyAddVisibility != value)
                {
                    _CounterPartyAddVisibility = value;
                    OnPropertyChanged("CounterPartyAddVisibility");
                }
            }
        }

        public BookEditItemViewModel SelfSelectedItem
        {
            get { return _selfSelectedItem; }
            set
            {
                if (_selfSelectedItem != value)
                {
                    _selfSelectedItem = value;
                    OnPropertyChanged("SelfSelectedItem");
                }
            }
        }

        public BookEditItemViewModel CounterPartySelectedItem
        {
            get { return _counterPartySelectedItem; }
            set
            {
                if (_counterPartySelectedItem != value)
                {
                    _counterPartySelectedItem = value;
                    OnPropertyChanged("CounterPartySelectedItem");
                }
            }
        }

        /// <summary>
        /// Created only in the underline branch of the constructor, so in online mode this and the
        /// delete and broker-change commands stay null.
        /// </summary>
        public ICommand AddCounterPartCommand { get; set; }

        public ICommand DelCounterPartCommand { get; set; }

        public ICommand ChangePanelTypeCommand { get; set; }

        public ICommand BrokerChangeCommand { get; set; }

        /// <summary>
        /// Last panel type chosen through ChangePanelType. The setter does not notify bindings.
        /// </summary>
        public string PanelType
        {
            get { return panelType; }
            set { panelType = value; }
        }

        /// <summary>
        /// Chooses the mode. Underline with an empty block number starts a blank offline entry
        /// through InitUnderline. Underline with a block number, or any online edit, loads the
        /// block through LoadingDatas.
        /// </summary>
        public BookEditViewModel(string blocknum, bool isUnderline = false)
        {
            // Set first so the side brushes and SideDisplay are populated even before any data
            // loads. The field starts empty, so "1" counts as a change.
            this.Side = "1";
            this.BlockNum = blocknum;
            this.IsUnderline = isUnderline;
            // Created in every mode, because the panel type combo box is shown both offline and
            // online.
            this.ChangePanelTypeCommand = new Utils.RelayCommand<ComboBox>(ChangePanelType);
            if (this.IsUnderline)
            {
                this.AddCounterPartCommand = new Utils.RelayCommand(AddCounterPart);
                this.DelCounterPartCommand = new Utils.RelayCommand<Button>(DelCounterPart);
                this.BrokerChangeCommand = new Utils.RelayCommand<ComboBox>(BrokerChangePart);
                this.CounterPartyAddVisibility = Visibility.Visible;

                // An empty block number means there is nothing to query. A blank own-side panel
                // and one blank counterparty panel are created instead.
                if (string.IsNullOrEmpty(this.BlockNum))
                {
                    this.OnlineVisibility = Visibility.Collapsed;
                    this.UnderlineVisibility = Visibility.Visible;
                    this.terminal = "2";
                    InitUnderline();
                }
                else
                {
                    this.OnlineVisibility = Visibility.Visible;
                    this.UnderlineVisibility = Visibility.Collapsed;
                    // LoadingDatas is async void and not awaited, so the constructor returns
                    // before any data arrives. The properties fill in later on the UI thread.
                    LoadingDatas();
                }
            }
            else
            {
                this.CounterPartyAddVisibility = Visibility.Collapsed;
                this.OnlineVisibility = Visibility.Visible;
                this.UnderlineVisibility = Visibility.Collapsed;
                LoadingDatas();
            }
        }

        /// <summary>
        /// Handles a broker selection change on a panel. After the user confirms, the panel's
        /// existing data is handed to its RemoveDatas method.
        /// </summary>
        private void BrokerChangePart(ComboBox obj)
        {
            if(obj != null && obj.DataContext != null && obj.DataContext is BookEditItemViewModel)
            {
                var item = obj.DataContext as BookEditItemViewModel;
                // Set when a previous call reverted the choice. This call consumes the flag and
                // returns without asking again.
                if (item.IsBrokerChangePanelType)
                {
                    item.IsBrokerChangePanelType = false;
                    return;
                }
                BookEditView editView = CommonUtils.GetParentObject<BookEditView>(obj);
                // On refusal, the panel's Broker and BrokerItem go back to the last values, and
                // the flag is raised so the next call returns at once.
                if (!CustomMessageBox.Question("是否要切换当前经纪商?", "切换", editView))
                {
                    item.IsBrokerChangePanelType = true;
                    item.Broker = item.LastBroker;
                    item.BrokerItem = item.LastBrokerItem;
                    return;
                }
                ObservableCollection<BookEditItemViewModel> datas;
                // The panel knows only whether it is own-side, so the matching list is picked here
                // for the IndexOf check below.
                if (item.IsSelf)
                {
                    datas = SelfList;
                }
                else
                {
                    datas = CounterPartList;
                }
                // Acts only when a previous broker existed and the panel is an offline (underline)
                // type. A first selection on an empty panel therefore keeps its data.
                if(datas != null && !string.IsNullOrEmpty(item.LastBroker) && item.PanelType.Contains("underline"))
                {
                    int index = datas.IndexOf(item);
                    if(index != -1)
                    {
                        // Passes this view model so the panel can reach the dialog state. What is
                        // removed is decided inside BookEditItemViewModel.
                        item.RemoveDatas(this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the block and builds the panels in three passes. Pass one takes the first main
        /// record as the header and own-side panel. Pass two creates counterparty panels. Pass
        /// three attaches leftover records as extra rows to panels that already exist.
        /// </summary>
        private async void LoadingDatas()
        {
            if (!string.IsNullOrEmpty(this.BlockNum))
            {
                // The query runs on a worker thread. Only the panel building below is marshalled
                // back to the dispatcher.
                await Task.Run(() => {
                    try
                    {
                        BlockNumQueryReq req = new BlockNumQueryReq();
                        req.blocknum = this.BlockNum;
                        // Asks for a single page of up to 5000 records, page 0. No further pages
                        // are requested.
                        req.pageSize = 5000;
                        req.pageNum = 0;
                        BlockNumQueryPo result = BookMgtHandler.Instance.BlockNumQuery(req);
                        if (result != null && result.datas != null && result.datas.Count > 0)
                        {
                            // Stored here, on the worker thread, before the dispatcher work is
                            // queued. Submit_Online later reads these same objects.
                            this._originalDatas = result.datas;
                            foreach (ExecutionReport exer in result.datas)
                            {
                                // The loop breaks after one iteration, so terminal comes from the
                                // first record only.
                                terminal = exer.Terminal;
                                break;
                            }
                            // BeginInvoke only queues the work. The surrounding catch covers the
                            // query, not exceptions thrown inside this UI-thread lambda.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                // PartySubID of the main record. Pass two uses it to decide which
                                // records belong to this block's counterparties.
                                string selfPartySubID = string.Empty;
                                // ExecIDs already placed as a panel or row. Passes two and three
                                // skip these, so no record is shown twice.
                                List<string> DealsIds = new List<string>();
                                //先添加主记录
                                foreach (ExecutionReport item in _originalDatas)
                                {
                                    // Only the first record with ParentFlag "1" is used, because
                                    // the loop breaks at the end of this block. Later main
                                    // records, if any, fall through to passes two and three.
                                    if (item.ParentFlag == "1")
                                    {
                                        selfPartySubID = item.PartySubID;
                                        this.Side = item.Side;
                                        this.SecurityID = item.SecurityID;
                                        this.Symbol = item.Symbol;
                                        // N4 formats with four decimals and culture group
                                        // separators. For example, 1234.5 becomes "1,234.5000",
                                        // which is why the submit code strips commas before
                                        // sending.
                                        this.Yield = CommonUtils.ConvertToDecimal(item.Yield).ToString("N4");
                                        this.Price = CommonUtils.ConvertToDecimal(item.Price).ToString("N4");
                                        this.TradeDate = item.TradeDate;
                                        this.SettleDate = item.SettlDate;
                                        this.SettlType = item.SettlType;
                                        // In offline mode, the header yield and settle type hold a
                                        // fixed placeholder text instead of values. The per-row
                                        // warning checks below are skipped in this mode, so they
                                        // never compare against it.
                                        if (this.IsUnderline)
                                        {
                                            this.Yield = "(参见对手方)";
                                            this.SettlType = "(参见对手方)";
                                        }
                                        if (this.UnderlineVisibility == Visibility.Visible)
                                        {
                                            DateTime selectDate;
                                            int seletedIndex;
                                            // SetSettleType translates the stored settle type and
                                            // trade date into the date picker value and the combo
                                            // index shown in the header.
                                            CommonUtils.SetSettleType(item.SettlType, item.TradeDate, out selectDate, out seletedIndex);

                                            this.SettlTypeDateTime = selectDate;
                                            this.ComboBoxSelectIndex = seletedIndex;
                                        }
                                        this.LstSendTime = item.SendingTime;
                                        this.UpdateTime = item.UpdateTime;

                                        // The own-side panel is built from the main record's party
                                        // fields. Its counterparty fields are used in pass two
                                        // instead.
                                        BookEditItemViewModel viewModel = new BookEditItemViewModel();
                                        viewModel.VenuesTypeGW = item.VenueTypeGW;
                                        viewModel.Venues = item.Venues;
                                        viewModel.ExecID = item.ExecID;
                                        viewModel.IsSelf = true;
                                        viewModel.IsUnderline = IsUnderline;
                                        // Own-side panels offer the self panel type list, while
                                        // counterparty panels get CounterPanelTypeDic.
                                        viewModel.PanelTypeDic = viewModel.SelfPanelTypeDic;
                                        // SalesAgentFlag "1" maps to an idb panel and anything
                                        // else to a self panel. The _underline suffix follows the
                                        // underline view, not the IsUnderline flag.
                                        if (this.UnderlineVisibility == Visibility.Visible)
                                        {
                                            if (item.SalesAgentFlag == "1")
                                            {
                                                viewModel.PanelType = "idb_underline";
                                            }
                                            else
                                            {
                                                viewModel.PanelType = "self_underline";
                                            }
                                        }
                                        else
                                        {
                                            if (item.SalesAgentFlag == "1")
                                            {
                                                viewModel.PanelType = "idb";
                                            }
                                            else 
                                            {
                                                viewModel.PanelType = "self";
                                            }
                                        }
                                        if (viewModel.PanelType.Contains("self"))
                                        {
                                            // Own-side self traders are matched by display Name
                                            // against BookHandler.SelfList. Counterparty panels in
                                            // pass two match by Userid instead.
                                            var seachBookUser = BookHandler.SelfList.Where(entry => entry.Name == item.PartySubName);
                                            if (seachBookUser != null && seachBookUser.Count() > 0)
                                            {
                                                StcTbookUsers users = seachBookUser.First();
                                                viewModel.SaleItem = users;
                                            }
                                            else
                                            {
                                                // An unknown trader is created from the record,
                                                // marked IsHistory and appended to the shared
                                                // BookHandler list. Later dialogs will find it
                                                // there.
                                                StcTbookUsers users = new StcTbookUsers();
                                                users.Biztypeid = item.BizTypeID;
                                                users.Name = item.PartySubName;
                                                users.Userid = item.PartySubID;
                                                viewModel.SaleItem = users;
                                                users.IsHistory = true;
                                                BookHandler.SelfList.Add(users);
                                            }
                                        }
                                        else if (viewModel.PanelType.Contains("idb"))
                                        {
                                            // Same lookup for idb panels, against
                                            // BookHandler.SalesList, also matched by Name.
                                            var seachBookUser = BookHandler.SalesList.Where(entry => entry.Name == item.PartySubName);
                                            if (seachBookUser != null && seachBookUser.Count() > 0)
                                            {
                                                StcTbookUsers users = seachBookUser.First();
                                                viewModel.SaleItem = users;
                                            }
                                            else
                                            {
                                                StcTbookUsers users = new StcTbookUsers();
                                                users.Biztypeid = item.BizTypeID;
                                                users.Name = item.PartySubName;
                                                users.Userid = item.PartySubID;
                                                viewModel.SaleItem = users;
                                                users.IsHistory = true;
                                                BookHandler.SalesList.Add(users);
                                            }
                                        }
                                        
                                        viewModel.InstitutionID = item.PartyID;
                                        viewModel.Name = item.PartyName;
                                        viewModel.SubID = item.PartySubID;
                                        viewModel.SubName = item.PartySubName;
                                        // For security IDs ending in IB, the stored trade method
                                        // goes through ComboSourceUtil.FindEnum with the
                                        // trademethod key, and the two visibility flags are set to
                                        // "0" and "2". Other securities keep the raw value.
                                        if (!string.IsNullOrEmpty(item.TradeMethod))
                                        {
                                            if (this.SecurityID.EndsWith("IB"))
                                            {
                                                viewModel.TradeMethod = ComboSourceUtil.Instance.FindEnum(item.TradeMethod, "trademethod");
                                                viewModel.SendPriceTypeVisibility = "0";
                                                viewModel.PositionVisibility = "2";

                                            }
                                            else
                                            { 
                                                viewModel.TradeMethod = item.TradeMethod;
                                            }
                                        }
                                        else
                                        {
                                            // Without a trade method, the visibility flags are
                                            // still set by the same IB suffix rule, so the panel
                                            // layout does not depend on whether a method was
                                            // stored.
                                            if (this.SecurityID.EndsWith("IB"))
                                            {
                                                viewModel.SendPriceTypeVisibility = "0";
                                                viewModel.PositionVisibility = "2";

                                            }
                                            else
                                            {
                                                viewModel.SendPriceTypeVisibility = "2";
                                                viewModel.PositionVisibility = "0";
                                            }
                                        }
                                        // Precedence is OrigOrdPrice (formatted N4), then the raw
                                        // Yield, then "--". For example, OrigOrdPrice "3.5" shows
                                        // "3.5000" even if Yield is filled.
                                        viewModel.Yield = string.IsNullOrEmpty(item.OrigOrdPrice) ? (string.IsNullOrEmpty(item.Yield) ? "--" : item.Yield) : (CommonUtils.ConvertToDecimal(item.OrigOrdPrice).ToString("N4"));
                                        // Empty or "0" is shown as "--". Other values pass through
                                        // ConvertToLong, so "500" stays "500".
                                        viewModel.Qty = (string.IsNullOrEmpty(item.LastQty) || item.LastQty =="0") ? "--" : CommonUtils.ConvertToLong(item.LastQty).ToString();
                                        viewModel.SettlType = item.SettlType;
                                        viewModel.TradeDate = item.TradeDate;
                                        viewModel.SettlDate = item.SettlDate;
                                        viewModel.CreateTime = item.TransactTime;
                                        // Info7 of the main record drives the tip icon. Any
                                        // non-empty text makes it visible. Pass two copies the
                                        // same text onto broker panels.
                                        this.Info7 = item.Info7;
                                        if (!string.IsNullOrEmpty(item.Info7))
                                        {
                                            this.IsTipVis = Visibility.Visible;
                                        }
                                        else
                                        {
                                            this.IsTipVis = Visibility.Collapsed;
                                        }
                                        // LastPx holds the main record's Price formatted N4, or
                                        // stays empty when Price is missing.
                                        viewModel.LastPx = string.IsNullOrEmpty(item.Price) ? string.Empty : CommonUtils.ConvertToDecimal(item.Price).ToString("N4");
                                        // An idb own side collects its matching deals as rows
                                        // here, and its SelfQty is the sum of those rows. Any
                                        // other own side takes ParentFlagQty directly in the else
                                        // branch.
                                        if(item.SalesAgentFlag== "1")
                                        { 
                                            // Walks the records from last to first. The rows are
                                            // therefore added to the table in reverse server
                                            // order.
                                            for (int j = this._originalDatas.Count - 1; j >= 0; j--)
                                            {
                                                var d = this._originalDatas[j];
                                                if (!DealsIds.Contains(d.ExecID))
                                                {
                                                    // A record belongs to this trader when it has the
                                                    // main record's PartySubID. Online, a record whose
                                                    // PartySubID equals its own UserID also qualifies.
                                                    if (d.PartySubID == item.PartySubID || (!IsUnderline && d.PartySubID == d.UserID))
                                                    {
                                                        DataRow row;
                                                        // Rows must be on the opposite side from the main
                                                        // record, flagged as agent deals and not themselves
                                                        // main records. The main record therefore never
                                                        // becomes a row of its own panel.
                                                        if (d.Side != item.Side && d.SalesAgentFlag == "1" && d.ParentFlag != "1")
                                                        {
                                                            // Recorded so that pass two does not also turn this
                                                            // deal into a counterparty panel.
                                                            DealsIds.Add(d.ExecID);
                                                            row = viewModel.Datas.NewRow();
                                                            row["execID"] = d.ExecID;
                                                            row["SourceTrader"] = d.CounterPartyVenues;
                                                            row["counterpartyid"] = d.CounterPartyID;
                                                            row["counterpartyname"] = d.CounterPartyName;
                                                            row["counterpartysubid"] = d.CounterPartySubID;
                                                            row["counterpartysubname"] = d.CounterPartySubName;
                                                            row["yield"] = CommonUtils.ConvertToDecimal(d.Yield).ToString("N4");
                                                            long qty = CommonUtils.ConvertToLong(d.LastQty);
                                                            // Each row's LastQty adds to SelfQty. For example,
                                                            // rows of 300 and 700 give SelfQty 1000, which
                                                            // matches a block Qty of 1000.
                                                            this.SelfQty += qty;
                                                            row["qty"] = qty;
                                                            row["settltype"] = d.SettlType;
                                                            row["tradedate"] = d.TradeDate;
                                                            row["settldate"] = d.SettlDate;
                                                            row["createdate"] = d.TransactTime;
                                                            // Dates are compared as yyyy-MM-dd text against the
                                                            // local clock. createdateVis is "0" for rows created
                                                            // today and "1" otherwise.
                                                            string createdate = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(row["createdate"])).ToString("yyyy-MM-dd");
                                                            string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
                                                            if (createdate.Equals(nowDate))
                                                            {
                                                                row["createdateVis"] = "0";
                                                            }
                                                            else
                                                            {
                                                                row["createdateVis"] = "1";
                                                            }
                                                            string yield = CommonUtils.ConvertToString(row["yield"]);
                                                            // Online only, a row whose N4 yield text differs
                                                            // from the header yield is flagged. For example,
                                                            // header "3.5000" and row "3.5100" set PriceWarnBg
                                                            // to "1".
                                                            if (!this.IsUnderline && !string.IsNullOrEmpty(yield) && !this.Yield.Equals(yield))
                                                            {
                                                                row["PriceWarnBg"] = "1";
                                                            }
                                                            else
                                                            {
                                                                row["PriceWarnBg"] = string.Empty;
                                                            }
                                                            string settltype = CommonUtils.ConvertToString(row["settltype"]);
                                                            // Same flag for settle type: the row's text is
                                                            // compared with the header SettlType.
                                                            if (!this.IsUnderline && !string.IsNullOrEmpty(settltype) && !this.SettlType.Equals(settltype))
                                                            {
                                                                row["SettleWarnBg"] = "1";
                                                            }
                                                            else
                                                            {
                                                                row["SettleWarnBg"] = string.Empty;
                                                            }
                                                            if (!string.IsNullOrEmpty(d.TradeMethod) && !string.IsNullOrEmpty(SecurityID))
                                                            {
                                                                if (this.SecurityID.EndsWith("IB"))
                                                                {
                                                                    row["TradeMethod"] = ComboSourceUtil.Instance.FindEnum(d.TradeMethod, "trademethod");
                                                                }
                                                                else
                                                                {
                                                                    row["TradeMethod"] = d.TradeMethod;
                                                                }
                                                            }
                                                            row["PartySubID"] = d.PartySubID;
                                                            row["PartySubName"] = d.PartySubName;

                                                            viewModel.Datas.Rows.Add(row);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else 
                                        {
                                            // For a non-agent own side, the whole block quantity
                                            // counts as own-side quantity. ParentFlagQty "1000"
                                            // adds 1000.
                                            SelfQty += CommonUtils.ConvertToLong(item.ParentFlagQty);
                                        }
                                        // Set after SelfQty has been accumulated, so the QtyLong
                                        // comparison sees the final own-side total. SelfList is
                                        // still empty at this point, so the offline sync in the
                                        // Qty setter does not apply.
                                        this.Qty = CommonUtils.ConvertToLong(item.ParentFlagQty).ToString();
                                        // Added once, and the break ends pass one after the first
                                        // main record.
                                        this.SelfList.Add(viewModel);
                                        break;
                                    }
                                }
                                //把剩余记录添加到对方中
                                for (int i = this._originalDatas.Count - 1; i >= 0; i--)
                                {
                                    // Pass two, again from last record to first, turns unused
                                    // records into counterparty panels. The main record was not
                                    // added to DealsIds, so it passes here as well. It becomes the
                                    // top counterparty panel from its own counterparty fields.
                                    var item = this._originalDatas[i];
                                    // Skips deals already used as own-side rows in pass one.
                                    if (!DealsIds.Contains(item.ExecID))
                                    {
                                        // Accepts records of the main record's trader, plus
                                        // records with no PartySubID whose counterparty venue is
                                        // one of the five broker venue codes.
                                        if (item.PartySubID == selfPartySubID || (string.IsNullOrEmpty(item.PartySubID)
                                            && (item.CounterPartyVenues == "CNEX" || item.CounterPartyVenues == "TPSC"
                                            || item.CounterPartyVenues == "CCTB" || item.CounterPartyVenues == "CTTJ"
                                            || item.CounterPartyVenues == "PTCN")))
                                        {
                                            // Excludes ParentFlag "0" records, and refuses a
                                            // second panel for the same key. Broker venues are
                                            // keyed by panel type and Broker, and others by panel
                                            // type and SubName, so repeats fall through to pass
                                            // three.
                                            if (!item.ParentFlag.Equals("0") && !CounterPartList.Any(vm => (item.CounterPartyVenues == "CNEX" || item.CounterPartyVenues == "TPSC"
                                            || item.CounterPartyVenues == "CCTB" || item.CounterPartyVenues == "CTTJ"
                                            || item.CounterPartyVenues == "PTCN")
                                            ? (vm.PanelType == GetPanelType(item.CounterpartySalesAgentFlag, item.CounterPartyVenues) && vm.Broker == item.CounterPartyVenues)
                                            : (vm.PanelType == GetPanelType(item.CounterpartySalesAgentFlag, item.CounterPartyVenues) && vm.SubName == item.CounterPartySubName)))
                                            {
                                                // Marks the record used before the panel is filled,
                                                // so pass three will not attach it again as a row.
                                                DealsIds.Add(item.ExecID);
                                                BookEditItemViewModel viewModel = new BookEditItemViewModel();
                                                viewModel.IsUnderline = IsUnderline;
                                                viewModel.VenuesTypeGW = item.VenueTypeGW;
                                                viewModel.Venues = item.Venues;
                                                // Offline counterparty panels can be deleted and
                                                // switch among the counterparty panel types.
                                                if (this.IsUnderline)
                                                {
                                                    viewModel.DelBtnVisibility = Visibility.Visible;
                                                    viewModel.PanelTypeDic = viewModel.CounterPanelTypeDic;
                                                }
                                                viewModel.ExecID = item.ExecID;
                                                // Panel type comes from the counterparty's agent
                                                // flag and venue. For example, flag "0" with a
                                                // broker venue code gives "broker", or
                                                // "broker_underline" offline.
                                                viewModel.PanelType = GetPanelType(item.CounterpartySalesAgentFlag, item.CounterPartyVenues);
                                                viewModel.Broker = item.CounterPartyVenues;
                                                // For broker venues, the BrokerItem selection is
                                                // looked up in the panel's VenuesSource by key. If
                                                // nothing matches, BrokerItem stays unset.
                                                if(item.CounterPartyVenues == "CNEX" || item.CounterPartyVenues == "TPSC"
                                                    || item.CounterPartyVenues == "CCTB" || item.CounterPartyVenues == "CTTJ"
                                                    || item.CounterPartyVenues == "PTCN")
                                                {
                                                    var filter = viewModel.VenuesSource.Where(pair => pair.Key == item.CounterPartyVenues);
                                                    if(filter != null && filter.Count() > 0)
                                                    {
                                                        viewModel.BrokerItem = filter.First();
                                                    }
                                                    // Records with Terminal "1" hide the price field on
                                                    // broker panels.
                                                    if (item.Terminal == "1")
                                                    {
                                                        viewModel.PriceVisibility = Visibility.Collapsed;
                                                    }
                                                }
                                                viewModel.InstitutionID = item.CounterPartyID;
                                                viewModel.Name = item.CounterPartyName;
                                                // Counterparty traders are matched by Userid against
                                                // CounterPartySubID. A miss creates an IsHistory
                                                // entry in the shared list, just as in pass one.
                                                if (viewModel.PanelType.Contains("self"))
                                                {
                                                    var seachBookUser = BookHandler.SelfList.Where(entry => entry.Userid == item.CounterPartySubID);
                                                    if (seachBookUser != null && seachBookUser.Count() > 0)
                                                    {
                                                        StcTbookUsers users = seachBookUser.First();
                                                        viewModel.SaleItem = users;
                                                    }
                                                    else
                                                    {
                                                        StcTbookUsers users = new StcTbookUsers();
                                                        users.Biztypeid = item.BizTypeID;
                                                        users.Name = item.CounterPartySubName;
                                                        users.Userid = item.CounterPartySubID;
                                                        users.IsHistory = true;
                                                        BookHandler.SelfList.Add(users);
                                                        viewModel.SaleItem = users;
                                                    }
                                                }
                                                else if (viewModel.PanelType.Contains("idb"))
                                                {
                                                    var seachBookUser = BookHandler.SalesList.Where(entry => entry.Userid == item.CounterPartySubID);
                                                    if (seachBookUser != null && seachBookUser.Count() > 0)
                                                    {
                                                        StcTbookUsers users = seachBookUser.First();
                                                        viewModel.SaleItem = users;
                                                    }
                                                    else
                                                    {
                                                        StcTbookUsers users = new StcTbookUsers();
                                                        users.Biztypeid = string.IsNullOrEmpty(item.BizTypeID) ? string.Empty : item.BizTypeID;
                                                        users.Name = item.CounterPartySubName;
                                                        users.Userid = item.CounterPartySubID;
                                                        users.IsHistory = true;
                                                        BookHandler.SalesList.Add(users);
                                                        viewModel.SaleItem = users;
                                                    }
                                                }
                                                // Info3 of the record is shown as the panel remark.
                                                // Submit_Underline writes it back as Info3 for
                                                // market panels.
                                                viewModel.Remark = item.Info3;
                                                viewModel.SubID = item.CounterPartySubID;
                                                viewModel.SubName = item.CounterPartySubName;
                                                if (!string.IsNullOrEmpty(item.TradeMethod))
                                                {
                                                    if (this.SecurityID.EndsWith("IB"))
                                                    {
                                                        viewModel.TradeMethod = ComboSourceUtil.Instance.FindEnum(item.TradeMethod, "trademethod");
                                                        viewModel.PositionVisibility = "2";
                                                        viewModel.SendPriceTypeVisibility = "0";
                                                        // For IB-suffixed securities, trade methods "4" and
                                                        // "50" hide the sub name field, and any other method
                                                        // shows it.
                                                        if (item.TradeMethod.Equals("4") || item.TradeMethod.Equals("50"))
                                                        {
                                                            viewModel.SubNameVisibility = false;
                                                        }
                                                        else {
                                                            viewModel.SubNameVisibility = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        viewModel.TradeMethod = item.TradeMethod;
                                                        viewModel.PositionVisibility = "0";
                                                        viewModel.SendPriceTypeVisibility = "2";
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.SecurityID.EndsWith("IB"))
                                                    {
                                                        viewModel.SendPriceTypeVisibility = "0";
                                                        viewModel.PositionVisibility = "2";

                                                    }
                                                    else
                                                    {
                                                        viewModel.SendPriceTypeVisibility = "2";
                                                        viewModel.PositionVisibility = "0";
                                                    }
                                                }
                                                // Starts from the header yield re-formatted N4. In
                                                // offline mode the header holds the placeholder
                                                // text, and the record's own yield then replaces
                                                // this value in the block below.
                                                viewModel.Yield = string.IsNullOrEmpty(this.Yield) ? string.Empty : CommonUtils.ConvertToDecimal(this.Yield).ToString("N4");
                                                viewModel.LastPx = string.IsNullOrEmpty(item.Price) ? string.Empty : CommonUtils.ConvertToDecimal(item.Price).ToString("N4");
                                                viewModel.Qty = (string.IsNullOrEmpty(item.LastQty) || item.LastQty == "0") ? string.Empty : CommonUtils.ConvertToLong(item.LastQty).ToString();
                                                viewModel.SettlType = item.SettlType;
                                                viewModel.TradeDate = item.TradeDate;
                                                viewModel.SettlDate = item.SettlDate;
                                                viewModel.CreateTime = item.TransactTime;
                                                // Offline panels carry their own yield and their own
                                                // settle date and index from SetSettleType. This
                                                // lets each counterparty be edited separately.
                                                if (this.IsUnderline)
                                                {
                                                    viewModel.Yield = string.IsNullOrEmpty(item.Yield) ? string.Empty : CommonUtils.ConvertToDecimal(item.Yield).ToString("N4");
                                                    DateTime selectDate;
                                                    int seletedIndex;
                                                    CommonUtils.SetSettleType(item.SettlType, item.TradeDate, out selectDate, out seletedIndex);

                                                    viewModel.SelectDate = selectDate;
                                                    viewModel.ComboBoxSelectIndex = seletedIndex;
                                                }
                                                // Only self and market panels count their Qty here.
                                                // Broker and idb panels count through their rows,
                                                // for example a row of 500 at the block below.
                                                if (viewModel.PanelType.Contains("self") || viewModel.PanelType.Contains("market"))
                                                {
                                                    CounterPartQty += CommonUtils.ConvertToLong(viewModel.Qty);
                                                }
                                                // The main record's panel goes to index 0, which
                                                // Submit_Underline later treats as the main
                                                // counterparty. Others are appended.
                                                if (item.ParentFlag == "1")
                                                {
                                                    CounterPartList.Insert(0, viewModel);
                                                }
                                                else
                                                {
                                                    CounterPartList.Add(viewModel);
                                                }
                                                // A broker panel also gets the record as its first
                                                // table row, with the same fields that pass three
                                                // adds for further deals.
                                                if (item.CounterPartyVenues == "CNEX" || item.CounterPartyVenues == "TPSC"
                                                    || item.CounterPartyVenues == "CCTB" || item.CounterPartyVenues == "CTTJ"
                                                    || item.CounterPartyVenues == "PTCN")
                                                {
                                                    DataRow row = viewModel.Datas.NewRow();
                                                    row["execID"] = item.ExecID;
                                                    row["SourceTrader"] = item.CounterPartyVenues;
                                                    row["counterpartyid"] = item.CounterPartyID;
                                                    row["counterpartysubid"] = item.CounterPartySubID;
                                                    row["counterpartyname"] = item.CounterPartyName;
                                                    row["counterpartysubname"] = item.CounterPartySubName;
                                                    row["yield"] = CommonUtils.ConvertToDecimal(item.Yield).ToString("N4");
                                                    long qty = CommonUtils.ConvertToLong(item.LastQty);
                                                    row["qty"] = qty;
                                                    // edit_qty starts equal to qty for each loaded
                                                    // broker row.
                                                    row["edit_qty"] = qty;
                                                    // Counts broker quantity exactly once, because
                                                    // broker panels are excluded from the Qty addition
                                                    // above.
                                                    CounterPartQty += qty;
                                                    row["settltype"] = item.SettlType;
                                                    row["tradedate"] = item.TradeDate;
                                                    row["settldate"] = item.SettlDate;
                                                    row["createdate"] = item.TransactTime;
                                                    string createdate = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(row["createdate"])).ToString("yyyy-MM-dd");
                                                    string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
                                                    if (createdate.Equals(nowDate))
                                                    {
                                                        row["createdateVis"] = "0";
                                                    }
                                                    else
                                                    {
                                                        row["createdateVis"] = "1";
                                                    }
                                                    row["dcsexeid"] = item.DcsexecID;
                                                    row["BrokerExecId"] = item.BrokerExecID;
                                                    string yield = CommonUtils.ConvertToString(row["yield"]);
                                                    if (!this.IsUnderline && !string.IsNullOrEmpty(yield) && !this.Yield.Equals(yield))
                                                    {
                                                        row["PriceWarnBg"] = "1";
                                                    }
                                                    else
                                                    {
                                                        row["PriceWarnBg"] = string.Empty;
                                                    }
                                                    string settltype = CommonUtils.ConvertToString(row["settltype"]);
                                                    if (!this.IsUnderline && !string.IsNullOrEmpty(settltype) && !this.SettlType.Equals(settltype))
                                                    {
                                                        row["SettleWarnBg"] = "1";
                                                    }
                                                    else
                                                    {
                                                        row["SettleWarnBg"] = string.Empty;
                                                    }
                                                    // The broker remark is copied only for venues that
                                                    // are not keys of LocalEnv.ConfInfo.IsDcsBroker.
                                                    if (!LocalEnv.ConfInfo.IsDcsBroker.ContainsKey(item.CounterPartyVenues))
                                                    {
                                                        row["BrokerRemark"] = item.Info3;
                                                    }
                                                    if (!string.IsNullOrEmpty(item.TradeMethod) && !string.IsNullOrEmpty(SecurityID))
                                                    {
                                                        if (this.SecurityID.EndsWith("IB"))
                                                        {
                                                            row["TradeMethod"] = ComboSourceUtil.Instance.FindEnum(item.TradeMethod, "trademethod");
                                                        }
                                                        else
                                                        {
                                                            row["TradeMethod"] = item.TradeMethod;
                                                        }
                                                    }
                                                    viewModel.Datas.Rows.Add(row);
                                                    // Broker panels mirror the header's Info7 text and
                                                    // tip visibility.
                                                    viewModel.Info7 = Info7;
                                                    viewModel.IsTipVis = IsTipVis;
                                                }
                                            }
                                        }
                                    }
                                }

                                //老版本的代理成交查询有可能会出现多余的记录
                                for (int i = this._originalDatas.Count - 1; i >= 0; i--)
                                {
                                    // Pass three attaches leftover broker or agent deals as extra
                                    // rows to panels created in pass two. Deals that match no
                                    // existing panel are not shown.
                                    var item = this._originalDatas[i];
                                    if (!DealsIds.Contains(item.ExecID))
                                    {
                                        // Only broker-venue records or agent-flagged records
                                        // qualify for attachment. Anything else left over is
                                        // ignored.
                                        if (item.CounterPartyVenues == "CNEX" || item.CounterPartyVenues == "TPSC"
                                                    || item.CounterPartyVenues == "CCTB" || item.CounterPartyVenues == "CTTJ"
                                                    || item.CounterPartyVenues == "PTCN" || item.SalesAgentFlag == "1")
                                        {
                                            // Broker venues match a panel by panel type and
                                            // Broker. Agent deals match by the panel type from
                                            // their own SalesAgentFlag and Venues, and by SubName
                                            // against the record's PartySubName.
                                            var filter = CounterPartList.Where(vm => (item.CounterPartyVenues == "CNEX" || item.CounterPartyVenues == "TPSC"
                                            || item.CounterPartyVenues == "CCTB" || item.CounterPartyVenues == "CTTJ"
                                            || item.CounterPartyVenues == "PTCN")
                                            ? (vm.PanelType == GetPanelType(item.CounterpartySalesAgentFlag, item.CounterPartyVenues) && vm.Broker == item.CounterPartyVenues)
                                            : (vm.PanelType == GetPanelType(item.SalesAgentFlag, item.Venues) && vm.SubName == item.PartySubName));
                                            // With several matches, the first panel in list order
                                            // gets the row.
                                            if (filter != null && filter.Count() > 0)
                                            {
                                                var viewModel = filter.First();
                                                DataRow row = viewModel.Datas.NewRow();
                                                row["execID"] = item.ExecID;
                                                row["SourceTrader"] = item.CounterPartyVenues;
                                                row["counterpartyid"] = item.CounterPartyID;
                                                row["counterpartyname"] = item.CounterPartyName;
                                                row["counterpartysubid"] = item.CounterPartySubID;
                                                row["counterpartysubname"] = item.CounterPartySubName;
                                                row["yield"] = CommonUtils.ConvertToDecimal(item.Yield).ToString("N4");
                                                long qty = CommonUtils.ConvertToLong(item.LastQty);
                                                row["qty"] = qty;
                                                row["edit_qty"] = qty;
                                                // Attached rows add to the counterparty total as
                                                // well. DealsIds is not updated here, since no later
                                                // pass reads it.
                                                CounterPartQty += qty;
                                                row["settltype"] = item.SettlType;
                                                row["tradedate"] = item.TradeDate;
                                                row["settldate"] = item.SettlDate;
                                                row["createdate"] = item.TransactTime;
                                                string createdate = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(row["createdate"])).ToString("yyyy-MM-dd");
                                                string nowDate = DateTime.Now.ToString("yyyy-MM-dd");
                                                if (createdate.Equals(nowDate))
                                                {
                                                    row["createdateVis"] = "0";
                                                }
                                                else
                                                {
                                                    row["createdateVis"] = "1";
                                                }
                                                row["dcsexeid"] = item.DcsexecID;
                                                row["BrokerExecId"] = item.BrokerExecID;
                                                string yield = CommonUtils.ConvertToString(row["yield"]);
                                                if (!this.IsUnderline && !string.IsNullOrEmpty(yield) && !this.Yield.Equals(yield))
                                                {
                                                    row["PriceWarnBg"] = "1";
                                                }
                                                else
                                                {
                                                    row["PriceWarnBg"] = string.Empty;
                                                }
                                                string settltype = CommonUtils.ConvertToString(row["settltype"]);
                                                if (!this.IsUnderline && !string.IsNullOrEmpty(settltype) && !this.SettlType.Equals(settltype))
                                                {
                                                    row["SettleWarnBg"] = "1";
                                                }
                                                else
                                                {
                                                    row["SettleWarnBg"] = string.Empty;
                                                }
                                                if (!LocalEnv.ConfInfo.IsDcsBroker.ContainsKey(item.CounterPartyVenues))
                                                {
                                                    row["BrokerRemark"] = item.Info3;
                                                }
                                                if (!string.IsNullOrEmpty(item.TradeMethod) && !string.IsNullOrEmpty(SecurityID))
                                                {
                                                    if (this.SecurityID.EndsWith("IB"))
                                                    {
                                                        row["TradeMethod"] = ComboSourceUtil.Instance.FindEnum(item.TradeMethod, "trademethod");
                                                    }
                                                    else
                                                    {
                                                        row["TradeMethod"] = item.TradeMethod;
                                                    }
                                                }
                                                viewModel.Info7 = Info7;
                                                viewModel.IsTipVis = IsTipVis;
                                                // A record with OrigOrdPrice overrides the panel's
                                                // displayed yield. When several rows do this, the
                                                // last one attached wins.
                                                if (!string.IsNullOrEmpty(item.OrigOrdPrice))
                                                {
                                                    viewModel.Yield = CommonUtils.ConvertToDecimal(item.OrigOrdPrice).ToString("N4");
                                                }
                                                viewModel.Datas.Rows.Add(row);
                                            }
                                        }
                                    }
                                }
                            }));
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.Error(nameof(LoadingDatas), e);
                    }
                });
            }
        }

        /// <summary>
        /// Maps a deal's agent flag and venue to a panel type. Flag "1" always gives idb. Otherwise
        /// the two market venue codes give market, the five broker codes give broker and the three
        /// self codes give self. Offline mode adds the _underline suffix to each. Any other venue
        /// gives an empty string, which matches none of the self, idb, market or broker checks
        /// elsewhere.
        /// </summary>
        private string GetPanelType(string salesAgentFlag, string venues)
        {
            if (salesAgentFlag == "1")
            {
                if (IsUnderline)
                {
                    return "idb_underline";
                }
                else
                {
                    return "idb";
                }
            }
            else
            {
                if (venues == "ODM" || venues== "MARKET")
                {
                    if (IsUnderline)
                    {
                        return "market_underline";
                    }
                    else
                    {
                        return "market";
                    }
                }
                else if (venues == "TPSC" || venues == "CTTJ" || venues == "CNEX"
                    || venues == "CCTB" || venues == "PTCN")
                {
                    if (IsUnderline)
                    {
                        return "broker_underline";
                    }
                    else
                    {
                        return "broker";
                    }
                }
                else if (venues == "TBOOK" || venues == "MANUAL" || venues=="QUANT")
                {
                    if (IsUnderline)
                    {
                        return "self_underline";
                    }
                    else
                    {
                        return "self";
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Offline new entry: one blank own-side idb_underline panel with an offline gateway type,
        /// plus one blank counterparty panel from AddCounterPart.
        /// </summary>
        private void InitUnderline()
        {
            BookEditItemViewModel viewModel = new BookEditItemViewModel();
            viewModel.IsUnderline = IsUnderline;
            viewModel.VenuesTypeGW = "OFFLINE";
            viewModel.Venues = "TBOOK";
            viewModel.IsSelf = true;
            viewModel.PanelType = "idb_underline";
            viewModel.PanelTypeDic = viewModel.SelfPanelTypeDic;
            SelfList.Add(viewModel);
            AddCounterPart();
        }

        /// <summary>
        /// Appends a blank offline idb panel that can be deleted.
        /// </summary>
        private void AddCounterPart()
        {
            // The check runs before the add. With ten panels present, one more is still added, and
            // from eleven on nothing is added.
            if(CounterPartList.Count <= 10)
            {
                BookEditItemViewModel viewModel = new BookEditItemViewModel();
                viewModel.IsUnderline = this.IsUnderline;
                viewModel.VenuesTypeGW = "OFFLINE";
                viewModel.Venues = "TBOOK";
                viewModel.PanelType = "idb_underline";
                viewModel.DelBtnVisibility = Visibility.Visible;
                viewModel.PanelTypeDic = viewModel.CounterPanelTypeDic;
                CounterPartList.Add(viewModel);
            }
        }

        /// <summary>
        /// Removes a counterparty panel after confirmation and takes its quantity out of
        /// CounterPartQty first, so the totals stay consistent.
        /// </summary>
        private void DelCounterPart(Button delBtn)
        {
            if(delBtn != null)
            {
                BookEditView editView = CommonUtils.GetParentObject<BookEditView>(delBtn);
                if (CustomMessageBox.Question("是否要删除当前记录?", "删除",editView))
                {
                    var item = delBtn.DataContext as BookEditItemViewModel;
                    // Idb and broker panels are counted by their rows. For example, rows of 300
                    // and 200 lower CounterPartQty by 500. Other panels are counted by their Qty
                    // field.
                    if(item.PanelType.Contains("idb") || item.PanelType.Contains("broker"))
                    {
                        foreach(DataRow row in item.Datas.Rows)
                        {
                            CounterPartQty -= CommonUtils.ConvertToLong(row["qty"] == null ? "0" : row["qty"].ToString());
                        }
                    }
                    else
                    { 
                        this.CounterPartQty -= CommonUtils.ConvertToLong(item.Qty);

                    }
                    // Removed only after the subtraction, while the panel's rows and Qty are still
                    // readable.
                    CounterPartList.Remove(item);
                }
            }
            
        }

        /// <summary>
        /// Handles a panel type change. After confirmation, the panel is replaced by a fresh one of
        /// the new type in the same position, and its old quantity contribution is taken out of the
        /// totals.
        /// </summary>
        private void ChangePanelType(ComboBox panelTypeCbc)
        {
            if(panelTypeCbc != null && panelTypeCbc.DataContext != null && panelTypeCbc.DataContext is BookEditItemViewModel)
            {
                var item = panelTypeCbc.DataContext as BookEditItemViewModel;
                // Consumes the flag set by a previous refusal, so that call returns without a
                // second question.
                if (item.IsCancelChangePanelType)
                {
                    item.IsCancelChangePanelType = false;
                    return;
                }
                BookEditView editView = CommonUtils.GetParentObject<BookEditView>(panelTypeCbc);
                // On refusal, PanelType goes back to LastPanelType and the flag is raised for the
                // next call.
                if (!CustomMessageBox.Question("是否要切换当前类型?", "切换", editView))
                {
                    item.IsCancelChangePanelType = true;
                    item.PanelType = item.LastPanelType;
                    return;
                }

                ObservableCollection<BookEditItemViewModel> datas;
                if (item.IsSelf)
                {
                    datas = SelfList;
                }
                else
                {
                    datas = CounterPartList;
                }
                // Acts only when there was a previous type and the new type is an offline
                // (underline) type. The item must also still be in its list.
                if (datas != null && !string.IsNullOrEmpty(item.LastPanelType) && (item.PanelType.Contains("underline")))
                { 
                    int index = datas.IndexOf(item);
                    if (index != -1)
                    {
                        // Own side: an idb type takes its quantity from rows, so SelfQty restarts
                        // at 0. A self type takes the whole block, so SelfQty becomes QtyLong.
                        if (item.IsSelf)
                        {
                            if (item.PanelType.Contains("idb"))
                            {
                                SelfQty = 0;
                            }
                            else if (item.PanelType.Contains("self"))
                            {
                                SelfQty = this.QtyLong;
                            }
                        }
                        else
                        {
                            // Counterparty: the subtraction follows the old type, because the old
                            // panel's rows or Qty are being discarded. This mirrors
                            // DelCounterPart.
                            if (item.LastPanelType.Contains("idb") || item.LastPanelType.Contains("broker"))
                            {
                                foreach (DataRow row in item.Datas.Rows)
                                {
                                    CounterPartQty -= CommonUtils.ConvertToLong(row["qty"] == null ? "0" : row["qty"].ToString());
                                }
                            }
                            else
                            {
                                this.CounterPartQty -= CommonUtils.ConvertToLong(item.Qty);
                            }
                        }
                        
                        // The replacement copies only mode, side flag, type, type list and
                        // delete-button visibility. Rows, trader and amounts start empty.
                        BookEditItemViewModel viewModel = new BookEditItemViewModel();
                        viewModel.IsUnderline = IsUnderline;
                        viewModel.VenuesTypeGW = "OFFLINE";
                        viewModel.Venues = GetVenues(item.PanelType);
                        viewModel.IsSelf = item.IsSelf;
                        viewModel.PanelType = item.PanelType;
                        this.PanelType = item.PanelType;
                        viewModel.PanelTypeDic = item.PanelTypeDic;
                        viewModel.DelBtnVisibility = item.DelBtnVisibility;
                        // IB-suffixed securities get the IB visibility pair and a fixed
                        // placeholder trade method, and other securities get the opposite pair.
                        if (this.SecurityID.EndsWith("IB"))
                        {
                            viewModel.PositionVisibility = "2";
                            viewModel.SendPriceTypeVisibility = "0";
                            viewModel.TradeMethod = "待定";

                        }
                        else
                        {
                            viewModel.PositionVisibility = "0";
                            viewModel.SendPriceTypeVisibility = "2";
                        }
                        // Assigning by index raises a replace notification, so the bound list
                        // swaps the panel in place.
                        datas[index] = viewModel;
                    }
                
                }
            }
        }

        /// <summary>
        /// Scans every row of every panel and returns the first missing-field message, or an empty
        /// string when all rows pass.
        /// </summary>
        private string CheckData(ObservableCollection<BookEditItemViewModel> datas)
        {
            string msg = string.Empty;
            foreach (BookEditItemViewModel childVM in datas)
            {
                foreach (DataRow row in childVM.Datas.Rows)
                { 
                    string yield = CommonUtils.ConvertToString(row["yield"]);
                    // An unset DataRow cell holds DBNull, whose ToString is empty, so an unfilled
                    // quantity fails below.
                    string qty = row["qty"].ToString();
                    // Rows whose counterparty name lacks the 公账 marker, on non-broker panels, need
                    // both yield and quantity. Marker rows and broker rows need only quantity.
                    if(!CommonUtils.ConvertToString(row["counterpartyname"]).Contains("公账") && !childVM.PanelType.Contains("broker"))
                    {
                        if (string.IsNullOrEmpty(yield) || string.IsNullOrEmpty(qty))
                        {
                            return "收益率或成交量没有填写";
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(qty))
                        {
                            return "收益率或成交量没有填写";
                        }
                    }
                    
                }
            }
            // Still empty here, because every failing path has already returned.
            return msg;
        }

        /// <summary>
        /// Runs the checks in order and returns the first failure text. Only when all pass are the
        /// reports built and sent. An empty return means the server answered with code "0000".
        /// </summary>
        public string Submit()
        {
            // Row-level checks come first, own side and then counterparties, before any totals are
            // compared.
            string checkMsg = CheckData(SelfList);
            if (!string.IsNullOrEmpty(checkMsg))
            {
                return checkMsg;
            }
            checkMsg = CheckData(CounterPartList);
            if (!string.IsNullOrEmpty(checkMsg))
            {
                return checkMsg;
            }
            if (string.IsNullOrEmpty(Symbol))
            {
                return "债券代码不可为空";
            }
            // All three totals must agree with a positive block quantity. For example, Qty 1000,
            // SelfQty 1000 and CounterPartQty 900 fail at the counterparty check.
            if (this.QtyLong <= 0)
            {
                return "总量不符";
            }
            if (this.SelfQty != QtyLong)
            {
                return "本方总量不符";
            }
            if (this.CounterPartQty != QtyLong)
            {
                return "对手方总量不符";
            }
            // Reads SelfList[0], so at least one own-side panel must exist here. Submit_Underline
            // also reads SaleItem.Userid of the own-side panels.
            if (this.SelfList[0].SaleItem == null)
            {
                return "请选择本方交易员";
            }
            // Idb own-side rows each need a counterparty name. DBNull cast with 'as string' gives
            // null, which counts as empty.
            foreach (var item in this.SelfList)
            {
                if (item.PanelType.Contains("idb"))
                {
                    foreach (DataRow row in item.Datas.Rows)
                    {
                        if (string.IsNullOrEmpty(row["counterpartyname"] as string))
                        {
                            return "本方销售未填机构名";
                        }
                    }
                }
            }
            //验证
            List<string> salesIds = new List<string>();
            // Three duplicate guards: trader IDs across idb and self panels together, SubNames
            // across market panels, and broker codes across broker panels.
            List<string> selfs= new List<string>();
            List<string> brokers = new List<string>();
            foreach (var item in this.CounterPartList)
            {
                // Idb and self counterparties share salesIds. The same Userid in an idb panel and
                // a self panel is rejected as a duplicate.
                if (item.PanelType.Contains("idb") || item.PanelType.Contains("self"))
                {
                    if (item.SaleItem == null)
                    {
                        return "请选择对手方交易员";
                    }
                    string userID = item.SaleItem.Userid;
                    // The ID is added only after all of this panel's checks pass, at the end of
                    // the block.
                    if (salesIds.Contains(userID))
                    {
                        return "对手方销售或自营中存在重复交易员";
                    }
                    if (item.PanelType.Contains("idb"))
                    {
                        if (item.Datas.Rows.Count == 0)
                        {
                            return "对手方销售未填机构名、成交价、成交量、交易日期";
                        }
                        // Existence check through BookHandler.CheckUserIsExit, called with true
                        // for idb panels and false for self panels.
                        if (!FENRARA.XBond.Plugin.Utils.BookHandler.Instance.CheckUserIsExit(item.SaleItem, true))
                        {
                            return string.Format("对手方销售不存在交易员({0})", item.SaleItem.Name);
                        }
                        foreach (DataRow row in item.Datas.Rows)
                        {
                            if (string.IsNullOrEmpty(row["counterpartyname"] as string))
                            {
                                return "对手方销售未填机构名";
                            }
                        }
                    }
                    else if (item.PanelType.Contains("self"))
                    {
                        if (string.IsNullOrEmpty(item.Qty))
                        {
                            return "对手方自营未填成交量";
                        }
                        if (!FENRARA.XBond.Plugin.Utils.BookHandler.Instance.CheckUserIsExit(item.SaleItem, false))
                        {
                            return string.Format("对手方自营中不存在交易员({0})", item.SaleItem.Name);
                        }
                    }
                    salesIds.Add(userID);
                }
                else if (item.PanelType.Contains("market"))
                {
                    // Market panels need an institution name, a unique SubName, a yield and a
                    // quantity, checked in that order.
                    if (string.IsNullOrEmpty(item.Name))
                    {
                        return "对手方市场未填机构名";
                    }
                    if (selfs.Contains(item.SubName))
                    {
                        return "对手方市场中存在重复交易员";
                    }
                    if (string.IsNullOrEmpty(item.Yield))
                    {
                        return "对手方市场未填成交价";
                    }
                    if (string.IsNullOrEmpty(item.Qty))
                    {
                        return "对手方市场未填成交量";
                    }
                    selfs.Add(item.SubName);
                }
                else if(item.PanelType.Contains("broker"))
                {
                    // One panel per broker code. Each of its rows needs a counterparty name and a
                    // quantity above zero.
                    if (brokers.Contains(item.Broker))
                    {
                        return "对手方存在重复经纪商类型";
                    }
                    if (item.Datas.Rows.Count == 0)
                    {
                        return "对手方经纪商未填报价机构、成交价、成交量、交易日期";
                    }
                    foreach (DataRow row in item.Datas.Rows)
                    {
                        if(string.IsNullOrEmpty(row["counterpartyname"] as string))
                        {
                            return "对手方经纪商未填机构名";
                        }
                        if (CommonUtils.ConvertToLong(row["qty"].ToString()) <= 0)
                        {
                            return "对手方经纪商未填成交量";
                        }
                    }
                    brokers.Add(item.Broker);
                }
            }
            // Builds _editDatas from the panels. Its return value is not used here.
            this.Submit_Underline();
            if (!this.IsUnderline)
            {
                this.Submit_Online();
            }
            // Every report carries the total count. For example, three reports each get RecordNum
            // "3".
            int num = this._editDatas.Count;
            foreach (var item in this._editDatas)
            {
                item.RecordNum = num.ToString();
            }
            // One call sends the whole rebuilt list. A null result counts as a send failure.
            FENRARA.Common.Model.Fix.Message.PResult result = ClientApi.Instance.BlockUpdate(this._editDatas);
            if (result == null)
            {
                return "发送失败";
            }
            // "0000" is success. Otherwise the server message is returned, or the code with a
            // fixed suffix when the message is empty.
            if (result.Code == "0000")
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(result.Msg))
            {
                return result.Code + "错误";
            }
            return result.Msg;
        }

        /// <summary>
        /// Rebuilds the whole block as ExecutionReport objects. It emits own-side rows first, then
        /// the counterparty panels in list order, and moves each main report (ParentFlag "1") to
        /// the front of the list. Identity and flag variables are set in the own-side loop and then
        /// reused by the counterparty loop.
        /// </summary>
        private string Submit_Underline()
        {
            List<ExecutionReport> list = new List<ExecutionReport>();
            string blockNum = BlockNum;
            string institutionID = string.Empty;
            string institutionName = "示例证券";
            string salesAgentFlag = string.Empty;
            string subID = string.Empty;
            string subName = string.Empty;
            string venues = string.Empty;
            // With several own-side panels, the variables end with the last panel's values, and
            // those are what the counterparty reports receive.
            foreach (BookEditItemViewModel selfChild in this.SelfList)
            {
                salesAgentFlag = GetSalesAgentFlag(selfChild.PanelType);
                venues = GetVenues(selfChild.PanelType);
                // A new offline entry takes IDs from the chosen SaleItem and keeps institutionName
                // at its initial literal. Edits reuse the loaded identity fields and turn "--"
                // into null.
                if (this.UnderlineVisibility == Visibility.Visible)
                {
                    institutionID = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Biztypeid;
                    subID = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Userid;
                    subName = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Name;
                }
                else
                {
                    institutionID = selfChild.InstitutionID;
                    institutionName = selfChild.Name;
                    subID = selfChild.SubID == "--" ? null : selfChild.SubID;
                    subName = selfChild.SubName == "--" ? null : selfChild.SubName;
                }
                foreach (DataRow childRow in selfChild.Datas.Rows)
                {
                    // Rows not marked edited and with zero quantity are skipped. An edited row
                    // with zero quantity is still sent.
                    if (CommonUtils.ConvertToString(childRow["isEdit"]) == "0")
                    {
                        if (CommonUtils.ConvertToLong(childRow["qty"] == null ? "0" : childRow["qty"].ToString()) == 0)
                        {
                            //未编辑的不保存
                            continue;
                        }
                    }
                    // Own-side rows are always sent as non-main agent deals (ParentFlag "0",
                    // SalesAgentFlag "1"), with the row's source as the venue.
                    ExecutionReport report = new ExecutionReport
                    {
                        ParentFlagQty = Qty.ToString(),
                        ParentFlag = "0",
                        Terminal = terminal,
                        ExecID = CommonUtils.ConvertToString(childRow["execID"]),
                        SalesAgentFlag = "1",
                        BlockNum = blockNum,
                        Venues = CommonUtils.ConvertToString(childRow["SourceTrader"]),
                        SecurityID = SecurityID,
                        Symbol = Symbol,
                    };
                    string yield = CommonUtils.ConvertToString(childRow["yield"]);
                    // "--" becomes null and group separators are removed. For example,
                    // "1,234.5000" becomes "1234.5000", used for both Price and Yield.
                    report.Price = report.Yield = yield == "--" ? null : yield.Replace(",", "");
                    report.LastQty = CommonUtils.ConvertToString(childRow["qty"]);
                    string settltype = CommonUtils.ConvertToString(childRow["settltype"]);
                    report.TradeDate = CommonUtils.ConvertToString(childRow["tradedate"]);
                    DateTime transactTime = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(childRow["createdate"]));
                    // CalSettlDate derives the settlement date from the row's creation date and
                    // settle type, and returns the normalised settle type through the out
                    // parameter.
                    report.SettlDate = CommonUtils.CalSettlDate(transactTime.ToString("yyyyMMdd"), settltype, out settltype);
                    report.SettlType = settltype == "--" ? null : settltype;
                    // Own-side rows take the opposite of the block side, so Side "1" gives "2" for
                    // these reports.
                    report.Side = GetReserveSide(this.Side);
                    report.PartyID = institutionID;
                    report.PartyName =  institutionName;
                    report.CounterPartyID = CommonUtils.ConvertToString(childRow["counterpartyid"]);
                    report.CounterpartySalesAgentFlag = "1";
                    string submitSubID = CommonUtils.ConvertToString(childRow["counterpartysubid"]);
                    report.CounterPartySubID = submitSubID == "--" ? null : submitSubID;
                    report.CounterPartyName = CommonUtils.ConvertToString(childRow["counterpartyname"]);
                    string subSubName = CommonUtils.ConvertToString(childRow["counterpartysubname"]);
                    report.CounterPartySubName = subSubName == "--" ? null : subSubName;
                    report.CounterPartyVenues = CommonUtils.ConvertToString(childRow["SourceTrader"]);
                    report.UpdateUser = LocalEnv.UserInfo.UserName;
                    report.SendingTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    report.UpdateTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    report.VenueTypeGW = selfChild.VenuesTypeGW;
                    report.UserID = selfChild.SaleItem.Userid;
                    report.UserName = selfChild.SaleItem.Username;
                    report.BizTypeID = institutionID;
                  
                    // Rows whose counterparty name contains the 公账 marker get DealType "1". The
                    // name is also used as the sub name, the sub ID comes from
                    // BookHandler.publicUser, and the counterparty ID is cleared.
                    if (report.CounterPartyName.Contains("公账"))
                    {
                        report.DealType = "1";
                        report.CounterPartySubName = report.CounterPartyName;
                        report.CounterPartySubID = BookHandler.publicUser == null ? string.Empty : BookHandler.publicUser.Userid;
                        report.CounterPartyName = report.CounterPartyName;
                        report.CounterPartyID = string.Empty;
                        // Offline, these rows take date, settlement, yield and price from the
                        // first counterparty panel, not from the row itself.
                        if (this.IsUnderline)
                        {
                            // Reads CounterPartList[0], so at least one counterparty panel must
                            // exist when such a row is present.
                            report.TradeDate = CounterPartList[0].SelectDate.ToString("yyyyMMdd");
                            transactTime = CounterPartList[0].CreateTime == null ? DateTimeEx.ServerTime : CommonUtils.ConvertToDateTime(CounterPartList[0].CreateTime);
                            settltype = CommonUtils.IsSpotSettle(transactTime, CounterPartList[0].SelectDate, CounterPartList[0].ComboBoxSelectIndex);
                            //如果不满足现券结算，则天数关系计算结算日
                            if (string.IsNullOrEmpty(settltype))
                            {
                                // Fallback when IsSpotSettle returns nothing. A date of 03-05 with
                                // combo index 0 gives "03.05+0", and any other index gives
                                // "03.05+1".
                                settltype = CounterPartList[0].SelectDate.ToString("MM.dd") + (CounterPartList[0].ComboBoxSelectIndex == 0 ? "+0" : "+1");
                            }
                            report.SettlDate = CommonUtils.CalSettlDate(transactTime.ToString("yyyyMMdd"), settltype, out settltype);
                            report.SettlType = settltype;
                            report.Yield = CounterPartList[0].Yield == "--" ? null: CounterPartList[0].Yield.Replace(",","");
                            report.Price = CounterPartList[0].LastPx == "--" ? null : CounterPartList[0].LastPx.Replace(",", "");
                            report.PartySubID = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Userid;
                            report.PartySubName = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Name;
                        }
                        else
                        {
                            // Online, marker rows use the header trade date, settlement and yield,
                            // with commas stripped from the yield.
                            report.TradeDate = this.TradeDate;
                            report.SettlDate = this.SettleDate;
                            report.SettlType = this.SettlType;
                            report.Yield = this.Yield.Replace(",", "");
                            //存在对手方中有代客或主动行时，授权交易员取自本方交易员
                            bool hasPartySub = false;
                            for(int i = 0; i < CounterPartList.Count; i++)
                            {
                                var child = CounterPartList[i];
                                if (child.PanelType.Contains("broker") || child.PanelType.Contains("market") || child.PanelType.Contains("idb"))
                                {
                                    hasPartySub = true;
                                    break;
                                }
                            }
                            // The own-side trader is filled in only when some counterparty panel
                            // is broker, market or idb. Otherwise PartySubID stays unset.
                            if (hasPartySub)
                            {
                                report.PartySubID = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Userid;
                                report.PartySubName = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Name;
                            }
                        }
                    }
                    else
                    {
                        // Non-marker rows get DealType "2". Offline they always carry the selected
                        // own-side trader.
                        if (this.IsUnderline)
                        {
                            report.DealType = "2";
                            report.PartySubID = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Userid;
                            report.PartySubName = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Name;
                        }
                        else {
                            report.DealType = "2";
                            // Online, a new row without an execID carries the selected trader, and
                            // a loaded row keeps the party sub fields stored in the row.
                            if (string.IsNullOrEmpty(CommonUtils.ConvertToString(childRow["execID"])))
                            {
                                report.PartySubID = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Userid;
                                report.PartySubName = selfChild.SaleItem == null ? string.Empty : selfChild.SaleItem.Name;
                            }
                            else
                            {
                                report.PartySubID = CommonUtils.ConvertToString(childRow["PartySubID"]);
                                report.PartySubName = CommonUtils.ConvertToString(childRow["PartySubName"]);
                            }
                        }
                    }
                    string tradeMethod = CommonUtils.ConvertToString(childRow["TradeMethod"]);
                    // When the panel's SendPriceTypeVisibility is "0", the row's trade method goes
                    // through FindEnum with the trademethod1 key. Otherwise IB-suffixed securities
                    // map a non-empty method the same way, and other securities send the text as
                    // is.
                    if(CommonUtils.ConvertToString(selfChild.SendPriceTypeVisibility).Equals("0"))
                    {
                        report.TradeMethod = ComboSourceUtil.Instance.FindEnum(tradeMethod, "trademethod1");
                    }
                    else if (!string.IsNullOrEmpty(SecurityID))
                    {
                        if (this.SecurityID.EndsWith("IB"))
                        {
                            if (!string.IsNullOrEmpty(tradeMethod))
                            {
                                report.TradeMethod = ComboSourceUtil.Instance.FindEnum(tradeMethod, "trademethod1");
                            }
                        }
                        else 
                        {
                            report.TradeMethod = tradeMethod;
                        }
                    }
                   list.Add(report);
                }
            }
            // Counterparties are walked by index, because index 0 decides which report becomes the
            // main record.
            for (int i = 0; i < this.CounterPartList.Count; i++)
            {
                BookEditItemViewModel child = this.CounterPartList[i];
                // Broker panels produce one report per row and no separate panel summary.
                if (child.PanelType.Contains("broker"))
                {
                    //有多条文本
                    for (int k = 0; k < child.Datas.Rows.Count; k++)
                    {
                        DataRow childRow = child.Datas.Rows[k];
                        // ParentFlag "1" only for the first row of the first panel, and an empty
                        // string for every other broker row. The venue and agent flag come from
                        // the own-side panel.
                        ExecutionReport report = new ExecutionReport
                        {
                            ParentFlagQty = Qty.ToString(),
                            Terminal = terminal,
                            ExecID = CommonUtils.ConvertToString(childRow["execID"]),
                            ParentFlag = i == 0 && k == 0 ? "1" : string.Empty,
                            SalesAgentFlag = salesAgentFlag,
                            BlockNum = blockNum,
                            Venues = venues,
                            DcsexecID = CommonUtils.ConvertToString(childRow["dcsexeid"]),
                            SecurityID = SecurityID,
                            Symbol = Symbol
                        };
                        string yield = CommonUtils.ConvertToString(childRow["yield"]);
                        // Offline: DealType "2", with Price and Yield both taken from the row.
                        if (this.IsUnderline)
                        {
                            report.DealType = "2";
                            report.Price = report.Yield = yield == "--" ? null : yield.Replace(",", "");
                        }
                        else
                        {
                            // Online: LastPx and Yield take the row's yield, then Price is
                            // overwritten with the header Price.
                            report.LastPx = report.Price = report.Yield = yield == "--" ? null : yield.Replace(",", "");
                            report.Price = this.Price;
                        }
                        
                        report.LastQty = CommonUtils.ConvertToString(childRow["qty"]);
                        string settltype = CommonUtils.ConvertToString(childRow["settltype"]);
                        report.TradeDate = CommonUtils.ConvertToString(childRow["tradedate"]);
                        DateTime transactTime = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(childRow["createdate"]));
                        report.SettlDate = CommonUtils.CalSettlDate(transactTime.ToString("yyyyMMdd"), settltype, out settltype);
                        report.SettlType = settltype == "--" ? null : settltype;
                        report.Side = this.Side;
                        report.PartyID = institutionID;
                        string rowSubId = CommonUtils.ConvertToString(childRow["counterpartysubid"]);
                        string rowSubName = CommonUtils.ConvertToString(childRow["counterpartysubname"]);
                        // A new offline entry records each row's counterparty sub fields as the
                        // party. Edits use the own-side subID and subName.
                        report.PartySubID = this.UnderlineVisibility == Visibility.Visible ? rowSubId : subID;
                        report.PartyName = institutionName;
                        report.PartySubName = this.UnderlineVisibility == Visibility.Visible ? rowSubName : subName;
                        //可转债 对手方是插件中的主记录，机构账户为本方机构账户
                        if (report.ParentFlag == "1" && string.IsNullOrEmpty(report.PartySubID) && this.UnderlineVisibility == Visibility.Visible)
                        {
                            // Applies only to the main report of a new offline entry whose row has
                            // no sub ID: the own-side trader is used instead.
                            report.PartySubID = subID;
                            report.PartySubName = subName;
                        }
                        report.CounterPartyID = CommonUtils.ConvertToString(childRow["counterpartyid"]);
                        string counterPartySubId = CommonUtils.ConvertToString(childRow["counterpartysubid"]);
                        report.CounterPartySubID = counterPartySubId == "--" ? null : counterPartySubId;
                        report.CounterPartyName = CommonUtils.ConvertToString(childRow["counterpartyname"]);
                        string counterPartySubName = CommonUtils.ConvertToString(childRow["counterpartysubname"]);
                        report.CounterPartySubName = counterPartySubName == "--" ? null : counterPartySubName;
                        report.CounterpartySalesAgentFlag = "0";
                        report.CounterPartyVenues = CommonUtils.ConvertToString(childRow["SourceTrader"]);

                        // The main report is inserted at index 0, so it leads the list even though
                        // own-side rows were added earlier.
                        if (report.ParentFlag == "1")
                        {
                            report.Info7 = !string.IsNullOrEmpty(report.Info7) ? report.Info7.Replace("、", "").Replace("、", "").Replace("量不平", "") : "";
                            list.Insert(0, report);
                        }
                        else
                        {
                            list.Add(report);
                        }
                        // Set after insertion, which still takes effect because the list holds the
                        // same report object.
                        report.UpdateUser = LocalEnv.UserInfo.UserName;
                        report.SendingTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        report.UpdateTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        report.VenueTypeGW = child.VenuesTypeGW;
                        // UserID and UserName come from the first own-side panel's SaleItem, which
                        // Submit has already required to be set.
                        report.UserID = SelfList.Count > 0 ? SelfList[0].SaleItem.Userid : string.Empty;
                        report.UserName = SelfList.Count > 0 ? SelfList[0].SaleItem.Username : string.Empty;
                        report.BizTypeID = institutionID;
                        report.DcsexecID = CommonUtils.ConvertToString(childRow["dcsexeid"]);
                        report.BrokerExecID = CommonUtils.ConvertToString(childRow["BrokerExecId"]);
                        report.Info3 = CommonUtils.ConvertToString(childRow["BrokerRemark"]);
                        string tradeMethod = CommonUtils.ConvertToString(childRow["TradeMethod"]);
                        if (CommonUtils.ConvertToString(child.SendPriceTypeVisibility).Equals("0"))
                        {
                            report.TradeMethod = ComboSourceUtil.Instance.FindEnum(tradeMethod, "trademethod1");
                        }
                        else if (!string.IsNullOrEmpty(SecurityID))
                        {
                            if (this.SecurityID.EndsWith("IB"))
                            {
                                if (!string.IsNullOrEmpty(tradeMethod))
                                {
                                    report.TradeMethod = ComboSourceUtil.Instance.FindEnum(tradeMethod, "trademethod1");
                                }
                            }
                            else
                            {
                                report.TradeMethod = tradeMethod;
                            }
                        }
                    }
                }
                else
                {
                    // Sums the sent idb rows so the panel summary below can report their total as
                    // LastQty.
                    long qty = 0;
                    //多条文本
                    if(child.PanelType.Contains("idb"))
                    {
                        foreach (DataRow childRow in child.Datas.Rows)
                        {
                            // The same skip rule as for own-side rows: unedited zero-quantity rows
                            // produce no report and add nothing to qty.
                            if (CommonUtils.ConvertToString(childRow["isEdit"]) == "0")
                            {
                                if (CommonUtils.ConvertToLong(childRow["qty"] == null ? "0" : childRow["qty"].ToString()) == 0)
                                {
                                    //未编辑的不保存
                                    continue;
                                }
                            }
                            // Each idb row is a non-main agent deal (ParentFlag "0") on the block
                            // side.
                            ExecutionReport report = new ExecutionReport
                            {
                                ParentFlagQty = Qty.ToString(),
                                Terminal = terminal,
                                ExecID = CommonUtils.ConvertToString(childRow["execID"]),
                                ParentFlag = "0",
                                BlockNum = blockNum,
                                SecurityID = SecurityID,
                                Symbol = Symbol
                            };
                            string yield = CommonUtils.ConvertToString(childRow["yield"]);
                            report.Price = report.Yield = yield == "--" ? null : yield.Replace(",", "");
                            long childQty = CommonUtils.ConvertToLong(childRow["qty"] == null ? "0" : childRow["qty"].ToString());
                            // For example, sent rows of 300 and 200 give qty 500, which becomes
                            // the summary's LastQty.
                            qty += childQty;
                            report.LastQty = CommonUtils.ConvertToString(childRow["qty"]);
                            string settltype = CommonUtils.ConvertToString(childRow["settltype"]);
                            report.TradeDate = CommonUtils.ConvertToString(childRow["tradedate"]);
                            DateTime transactTime = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(childRow["createdate"]));
                            report.SettlDate = CommonUtils.CalSettlDate(transactTime.ToString("yyyyMMdd"), settltype, out settltype);
                            report.SettlType = settltype == "--" ? null : settltype;
                            report.Side = this.Side;
                            // Offline, the party comes from the panel's SaleItem. Online it comes
                            // from the panel's stored identity fields.
                            if (IsUnderline)
                            {
                                report.PartyID = child.SaleItem == null ? string.Empty : child.SaleItem.Biztypeid;
                                report.PartySubName = "示例证券";
                                report.PartySubID = child.SaleItem == null ? string.Empty : child.SaleItem.Userid;
                                report.PartySubName = child.SaleItem == null ? string.Empty : child.SaleItem.Name;
                            }
                            else
                            {
                                report.PartyID = child.InstitutionID;
                                report.PartyName = child.Name;
                                report.PartySubID = child.SubID;
                                report.PartySubName = child.SubName;
                            }
                            report.SalesAgentFlag = "1";
                            report.Venues = CommonUtils.ConvertToString(childRow["SourceTrader"]);
                            report.CounterPartyID = CommonUtils.ConvertToString(childRow["counterpartyid"]);
                            report.CounterpartySalesAgentFlag = "1";
                            string counterPartySubId = CommonUtils.ConvertToString(childRow["counterpartysubid"]);
                            report.CounterPartySubID = counterPartySubId == "--" ? null : counterPartySubId;
                            report.CounterPartyName = CommonUtils.ConvertToString(childRow["counterpartyname"]);
                            string counterPartySubName = CommonUtils.ConvertToString(childRow["counterpartysubname"]);
                            report.CounterPartySubName = counterPartySubName == "--" ? null : counterPartySubName;
                            report.CounterPartyVenues = CommonUtils.ConvertToString(childRow["SourceTrader"]);
                            report.UpdateUser = LocalEnv.UserInfo.UserName;
                            report.SendingTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                            report.UpdateTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                            report.VenueTypeGW = child.VenuesTypeGW;
                            report.UserID = child.SaleItem.Userid;
                            report.UserName = child.SaleItem.Username;
                            report.BizTypeID = institutionID;
                            // Marker rows are handled as on the own side: DealType "1", the public
                            // user as sub ID and a cleared counterparty ID. Offline they use this
                            // panel's own date, settlement and yield, not the first panel's.
                            if (report.CounterPartyName.Contains("公账"))
                            {
                                report.DealType = "1";
                                report.CounterPartySubName = report.CounterPartyName;
                                report.CounterPartySubID = BookHandler.publicUser == null ? string.Empty : BookHandler.publicUser.Userid;
                                report.CounterPartyName = report.CounterPartyName;
                                report.CounterPartyID = string.Empty;
                                // The date fallback matches the own-side one. For example, index 0
                                // gives "MM.dd+0".
                                if (this.IsUnderline)
                                {
                                    report.TradeDate = child.SelectDate.ToString("yyyyMMdd");
                                    transactTime = child.CreateTime == null ? DateTimeEx.ServerTime : CommonUtils.ConvertToDateTime(child.CreateTime);
                                    settltype = CommonUtils.IsSpotSettle(transactTime, child.SelectDate, child.ComboBoxSelectIndex);
                                    //如果不满足现券结算，则天数关系计算结算日
                                    if (string.IsNullOrEmpty(settltype))
                                    {
                                        settltype = child.SelectDate.ToString("MM.dd") + (child.ComboBoxSelectIndex == 0 ? "+0" : "+1");
                                    }
                                    report.SettlDate = CommonUtils.CalSettlDate(transactTime.ToString("yyyyMMdd"), settltype, out settltype);
                                    report.SettlType = settltype;
                                    report.Yield = child.Yield.Replace(",", "");
                                }
                                else
                                {
                                    report.TradeDate = this.TradeDate;
                                    report.SettlDate = this.SettleDate;
                                    report.SettlType = this.SettlType;
                                    report.Yield = this.Yield.Replace(",", "");
                                }
                            }
                            else {
                                report.DealType = "2";
                            }
                            string tradeMethod = CommonUtils.ConvertToString(childRow["TradeMethod"]);
                            if (CommonUtils.ConvertToString(child.SendPriceTypeVisibility).Equals("0"))
                            {
                                report.TradeMethod = ComboSourceUtil.Instance.FindEnum(tradeMethod, "trademethod1");
                            }
                            else if (!string.IsNullOrEmpty(SecurityID))
                            {
                                if (this.SecurityID.EndsWith("IB"))
                                {
                                    if (!string.IsNullOrEmpty(tradeMethod))
                                    {
                                        report.TradeMethod = ComboSourceUtil.Instance.FindEnum(tradeMethod,"trademethod1");
                                    }
                                }
                                else 
                                {
                                    report.TradeMethod = tradeMethod;
                                }
                            }
                            list.Add(report);
                        }
                    }
                    {
                        // Every non-broker panel, idb included, also produces one summary report.
                        // ParentFlag is "1" when the panel is first in the list, and its ExecID is
                        // the panel's own.
                        ExecutionReport report = new ExecutionReport
                        {
                            ParentFlagQty = Qty.ToString(),
                            Terminal = terminal,
                            ExecID = CommonUtils.ConvertToString(child.ExecID),
                            ParentFlag = i == 0 ? "1" : string.Empty,
                            BlockNum = blockNum,
                            SecurityID = SecurityID,
                            Symbol = Symbol
                        };
                        // Offline, the panel's own yield is used with "--" turned into null.
                        // Online, LastPx and Yield take the header yield and Price takes the
                        // header Price.
                        if (IsUnderline)
                        {
                            report.Price = report.Yield = (child.Yield == "--" ? null : child.Yield.Replace(",", ""));
                        }
                        else
                        {
                            report.LastPx = report.Price = report.Yield = this.Yield.Replace(",", "");
                            report.Price = this.Price;
                        }
                        // An idb summary reports the sum of its sent rows. Other panels report
                        // their Qty field as typed.
                        if (child.PanelType.Contains("idb"))
                        {
                            report.LastQty = qty.ToString();
                        }
                        else
                        {
                            report.LastQty = child.Qty;
                        }
                        report.TradeDate = child.TradeDate;
                        report.SettlType = child.SettlType;
                        report.SettlDate = child.SettlDate;
                        // Offline, the trade date and settlement are recomputed from the panel's
                        // date picker and combo index, replacing the stored values set just above.
                        if (this.IsUnderline)
                        {
                            report.TradeDate = child.SelectDate.ToString("yyyyMMdd");
                            DateTime transactTime = child.CreateTime == null ? DateTimeEx.ServerTime : CommonUtils.ConvertToDateTime(child.CreateTime);
                            string settltype = CommonUtils.IsSpotSettle(transactTime, child.SelectDate, child.ComboBoxSelectIndex);
                            //如果不满足现券结算，则天数关系计算结算日
                            if (string.IsNullOrEmpty(settltype))
                            {
                                settltype = child.SelectDate.ToString("MM.dd") + (child.ComboBoxSelectIndex == 0 ? "+0" : "+1");
                            }
                            report.SettlDate = CommonUtils.CalSettlDate(transactTime.ToString("yyyyMMdd"), settltype, out settltype);
                            report.SettlType = settltype;
                        }
                        report.Side = this.Side;
                        report.SalesAgentFlag = salesAgentFlag;
                        report.Venues = venues;
                        report.PartyID = institutionID;
                        report.PartyName = institutionName;
                        report.PartySubID = subID;
                        report.PartySubName = subName;
                        // Offline idb and self panels get DealType "1" and the counterparty from
                        // SaleItem, named with institutionName. Online they leave DealType unset,
                        // and Submit_Online fills it in.
                        if (child.PanelType.Contains("idb") || child.PanelType.Contains("self"))
                        {
                            if (this.IsUnderline)
                            {
                                report.DealType = "1";
                                report.CounterPartyID = child.SaleItem == null ? string.Empty : child.SaleItem.Biztypeid;
                                report.CounterPartyName = institutionName;
                                report.CounterPartySubID = child.SaleItem == null ? string.Empty : child.SaleItem.Userid;
                                report.CounterPartySubName = child.SaleItem == null ? string.Empty : child.SaleItem.Name;
                            }
                            else
                            {
                                report.CounterPartyID = child.InstitutionID;
                                report.CounterPartyName = child.Name;
                                report.CounterPartySubID = child.SubID;
                                report.CounterPartySubName = child.SubName;
                            }
                        }
                        else if (child.PanelType.Contains("market"))
                        {
                            // Market panels get DealType "2", the panel's remark as Info3, and the
                            // trade method through FindEnum with trademethod1 for IB-suffixed
                            // securities.
                            report.DealType = "2";
                            report.CounterPartyID = child.InstitutionID;
                            report.CounterPartyName = child.Name;
                            report.CounterPartySubName = child.SubName;
                            report.Info3 = child.Remark;
                            if (this.SecurityID.EndsWith("IB"))
                            {
                                report.TradeMethod = ComboSourceUtil.Instance.FindEnum(child.TradeMethod, "trademethod1");
                            }
                            else
                            {
                                report.TradeMethod = child.TradeMethod;
                            }
                        }
                        // Counterparty agent flag and venue are derived from the panel type. For
                        // example, idb gives flag "1" and the self venue code, while market gives
                        // flag "0" and the market venue code.
                        report.CounterpartySalesAgentFlag = GetSalesAgentFlag(child.PanelType);
                        report.CounterPartyVenues = GetVenues(child.PanelType);
                        // As for broker rows, a main summary is moved to the front of the list.
                        if (report.ParentFlag == "1")
                        {
                            report.Info7 = !string.IsNullOrEmpty(report.Info7) ? report.Info7.Replace("、", "").Replace("、", "").Replace("量不平", "") : "";
                            list.Insert(0, report);
                        }
                        else
                        {
                            list.Add(report);
                        }
                        report.UpdateUser = LocalEnv.UserInfo.UserName;
                        report.SendingTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        report.UpdateTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        report.VenueTypeGW = child.VenuesTypeGW;
                        report.UserID = SelfList.Count > 0 ? SelfList[0].SaleItem.Userid : string.Empty;
                        report.UserName = SelfList.Count > 0 ? SelfList[0].SaleItem.Username : string.Empty;
                        report.BizTypeID = institutionID;
                    }
                }
            }
            // Replaces the previous output, so repeated Submit calls start from a fresh list.
            this._editDatas = list;
            return string.Empty;
        }

        /// <summary>
        /// Online only. Merges each built report with its loaded original and then settles
        /// DealType. Reports without an original are treated as new records.
        /// </summary>
        private void Submit_Online()
        {
            if (this._editDatas != null)
            {
                foreach (ExecutionReport item in _editDatas)
                {
                    string execid = item.ExecID;
                    // Matched by ExecID against the loaded records. The first match wins.
                    var filter = _originalDatas.Where(report => report.ExecID == execid);
                    if (filter!= null && filter.Count() > 0)
                    {
                        ExecutionReport original = filter.First();
                        // After the copy, every property not in IgnoreArr holds the original's
                        // value. The DealType tested below is therefore the loaded one.
                        CopyExecutionReport(item, original);
                        //解决主动行上传过来的数据缺少dealtype标识
                        if (string.IsNullOrEmpty(item.DealType))
                        {
                            // An empty DealType becomes "1" for a main record. Otherwise the 公账
                            // marker in PartyName decides between "1" and "2".
                            if (!string.IsNullOrEmpty(item.ParentFlag) && item.ParentFlag == "1")
                            {
                                item.DealType = "1";
                            }
                            else if (!string.IsNullOrEmpty(item.PartyName))
                            {
                                item.DealType = item.PartyName.Contains("公账") ? "1" : "2";
                            }
                        }
                        else if(item.DealType == "2" && !string.IsNullOrEmpty(item.ParentFlag) && item.ParentFlag =="1")
                        {
                            // A main record marked "2" becomes "1" unless its counterparty venue
                            // is one of the broker or market venue codes.
                            if (!(item.CounterPartyVenues == "CNEX" || item.CounterPartyVenues == "TPSC"
                                                    || item.CounterPartyVenues == "CCTB" || item.CounterPartyVenues == "CTTJ"
                                                    || item.CounterPartyVenues == "PTCN" || item.CounterPartyVenues == "ODM" || item.CounterPartyVenues == "MARKET"))
                            {
                                item.DealType = "1";
                            }
                        }
                        else if(item.DealType == "2" && !string.IsNullOrEmpty(item.ParentFlag) && item.ParentFlag == "0" && !string.IsNullOrEmpty(item.CounterPartyName))
                        {
                            // Child records (ParentFlag "0") take DealType from the 公账 marker in
                            // CounterPartyName, whether they arrived as "2" or as "1".
                            item.DealType = item.CounterPartyName.Contains("公账") ? "1" : "2";
                        }
                        else if(item.DealType == "1" && !string.IsNullOrEmpty(item.ParentFlag) && item.ParentFlag =="0")
                        {
                            item.DealType = item.CounterPartyName.Contains("公账") ? "1" : "2";
                        }
                    }
                    else
                    {
                        // New reports: an empty DealType is derived from PartyName, or defaults to
                        // "2" when PartyName is empty.
                        if (string.IsNullOrEmpty(item.DealType))
                        {
                            if (!string.IsNullOrEmpty(item.PartyName))
                            { 
                                item.DealType = item.PartyName.Contains("公账") ? "1" : "2";
                            }
                            else
                            {
                                item.DealType = "2";
                            }
                            // The ExecID is cleared only inside this empty-DealType branch. New
                            // reports that already have a DealType keep theirs.
                            item.ExecID = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies every public instance property of the original onto the edited report, except
        /// those named in IgnoreArr. Offline mode also keeps DealType. A property that fails to
        /// copy is logged by name and skipped, so one failure does not stop the rest.
        /// </summary>
        private void CopyExecutionReport(ExecutionReport newEr, ExecutionReport originalEr)
        {
            try
            {
                // Reflection over the ExecutionReport type itself, so properties added to that
                // type are copied unless their names are added to IgnoreArr.
                var props = typeof(ExecutionReport).GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (PropertyInfo prop in props)
                {
                    if (!IgnoreArr.Contains(prop.Name))
                    {
                        try
                        {
                            // In offline mode, DealType keeps the value computed by
                            // Submit_Underline.
                            if (this.IsUnderline && prop.Name == "DealType")
                            {
                                continue;
                            }
                            // For example, BlockNum and Info7 are not in IgnoreArr and take the
                            // loaded values, while Price, Yield and LastQty keep the edited ones.
                            prop.SetValue(newEr, prop.GetValue(originalEr));
                        }
                        catch (Exception ex)
                        {
                            LogHandler.Error(ex);
                            LogHandler.Info(prop.Name);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Exact match only: "idb" and "idb_underline" give "1". Every other panel type, including
        /// broker and an empty string, gives "0".
        /// </summary>
        private string GetSalesAgentFlag(string panelType)
        {
            if (panelType == "idb" || panelType == "idb_underline")
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Idb and self panel types both map to the same self venue code, and market types map to
        /// the market code. Broker and unknown types give an empty string.
        /// </summary>
        private string GetVenues(string panelType)
        {
            if (panelType.Contains("idb"))
            {
                return "TBOOK";
            }
            else if (panelType.Contains("self"))
            {
                return "TBOOK";
            }
            else if (panelType.Contains("market"))
            {
                return "MARKET";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the opposite side: "1" gives "2", and any other input, including "2", empty or
        /// null, gives "1".
        /// </summary>
        private string GetReserveSide(string side)
        {
            if (side == "1")
            {
                return "2";
            }
            return "1";
        }
    }
}
