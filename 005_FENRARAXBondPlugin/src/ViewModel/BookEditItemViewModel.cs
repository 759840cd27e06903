/*
 * Keeps the detail rows for one side of a book-edit screen, either the self side or the
 * counterparty side, in a DataTable built here, along with that side's panel type, broker, venue
 * and sales choices. Each row has display columns and matching "edit_" columns: EditRow copies the
 * saved values into the edit columns and sets the row's isEdit to "0", SaveRow checks them and
 * copies them back before setting "2", and CancelRow only sets "2". The button commands walk up
 * from the clicked Button to the owning BookEditView and use its BookEditViewModel to read the
 * security code. They also keep its SelfQty or CounterPartQty total in step with row quantities.
 * Security codes ending in "IB" switch two string display flags and the default trade method.
 * SetIsEdit4PublicAccount re-derives each row's lock flags after every state change.
 */
using FENRARA.Common.Model.Admin;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Book;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class BookEditItemViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Stored and returned by ExecID only; no other code shown here reads it.
        /// </summary>
        private string _ExecID = string.Empty;
        /// <summary>
        /// Holds PanelType's value from before its most recent change; only the PanelType setter
        /// writes it.
        /// </summary>
        private string _LastPanelType = string.Empty;
        /// <summary>
        /// Holds Broker's value from before its most recent change; only the Broker setter writes
        /// it.
        /// </summary>
        private string _LastBroker = string.Empty;
        private string _PanelType = string.Empty;
        private string _institutionID = string.Empty;
        private string _institutionName = string.Empty;
        private string _subID = string.Empty;
        private string _subName = string.Empty;
        private string _yield = string.Empty;
        private string _lastPx = string.Empty;
        private string _qty = string.Empty;
        /// <summary>
        /// Starts at the server time read when the instance is constructed, not when the date is
        /// first shown.
        /// </summary>
        private DateTime _selectDate = DateTimeEx.ServerTime;
        private string _TradeDate = null;
        private string _SettlDate = null;
        private string _settlType;
        private string _createTime = null;
        private int _comboBoxSelectIndex = 0;
        private string _Remark = string.Empty;
        private string _VenuesTypeGW = string.Empty;
        private string _Venues = string.Empty;
        private Visibility _delBtnVisibility = Visibility.Collapsed;
        public bool IsCancelChangePanelType = false;
        public bool IsBrokerChangePanelType = false;
        /// <summary>
        /// Starts true; MarketTradeMethodChange sets it false for the two special trade-method tags
        /// and back to true for any other selection.
        /// </summary>
        private bool subNameVisibility = true;
        #endregion

        #region 构造方法
        public BookEditItemViewModel()
        {
            // A fresh GUID for each instance. AddBrokerRow and AddIDBRow first ask
            // WindowManager.IsExist about it and return early if it is registered, and after
            // opening a window they register that window under it.
            token = Guid.NewGuid().ToString();
            // Most commands take the clicked Button as their parameter because their handlers walk
            // up the visual tree from it to find the BookEditView and its view model.
            DelRowCommand = new RelayCommand<Button>(DelRow);
            AddBrokerRowCommand = new RelayCommand<Button>(AddBrokerRow);
            AddIDBRowCommand = new RelayCommand<Button>(AddIDBRow);
            AddManualRowCommand = new RelayCommand<Button>(AddManualRow);
            EditRowCommand = new RelayCommand<Button>(EditRow);
            SaveRowCommand = new RelayCommand<Button>(SaveRow);
            CancelRowCommand = new RelayCommand(CancelRow);
            AddNonDcsRowCommand = new RelayCommand<Button>(AddNonDcsRow);
            CPNTextChangeCommand = new RelayCommand(CPNTextChange);

            TradeMethodChangeCommand = new RelayCommand(TradeMethodChange);
            MarketTradeMethodChangeCommand = new RelayCommand<ComboBox>(MarketTradeMethodChange);

            // Subscribes to a static event, so every constructed instance gets security-code
            // changes and updates its IB-dependent flags, even when it is not the side being
            // edited.
            BookEditViewModel.UpdateSecurityID += BookEditViewModel_UpdateSecurityID;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Written by the IsSelf and IsUnderline setters, which only ever collapse it; nothing in
        /// this class makes it visible again.
        /// </summary>
        private Visibility _VisibilitySelfIDBPrice;
        private Visibility _PriceVisibility;
        private string positionVisibility;
        /// <summary>
        /// 仓位显示
        /// </summary>
        public string PositionVisibility
        {
            get
            {
                return this.positionVisibility;
            }
            set
            {
                this.positionVisibility = value;
                this.OnPropertyChanged("PositionVisibility");
            }
        }

        /// <summary>
        /// Always set together with PositionVisibility as an opposite pair: "0" with "2" for IB
        /// codes, and "2" with "0" otherwise.
        /// </summary>
        private string sendPriceTypeVisibility;
        /// <summary>
        /// 发送成交方式显示状态"0“为IB显示
        /// </summary>
        public string SendPriceTypeVisibility
        {
            get
            {
                return this.sendPriceTypeVisibility;
            }
            set
            {
                this.sendPriceTypeVisibility = value;
                this.OnPropertyChanged("SendPriceTypeVisibility");
            }
        }

        /// <summary>
        /// Bound state for the sub-name field; MarketTradeMethodChange is the only method here that
        /// changes it.
        /// </summary>
        public bool SubNameVisibility
        {
            get
            {
                return this.subNameVisibility;
            }
            set
            {
                this.subNameVisibility = value;
                this.OnPropertyChanged("SubNameVisibility");
            }
        }

        /// <summary>
        /// 对手方类型（底部）
        /// </summary>
        public Dictionary<string, string> PanelTypeDic { get; set; }

        /// <summary>
        /// 对手方类型（底部）
        /// </summary>
        public Dictionary<string, string> SelfPanelTypeDic
        {
            // Built on first read and then cached. The self side offers two keys, the sales and
            // self-trading underline types, out of the four that CounterPanelTypeDic offers.
            get
            {
                if (_selfPanelTypeDic == null)
                {
                    _selfPanelTypeDic = new Dictionary<string, string>();
                    _selfPanelTypeDic["idb_underline"] = "销售";
                    _selfPanelTypeDic["self_underline"] = "自营";
                }
                return _selfPanelTypeDic;
            }
        }

        /// <summary>
        /// 对手方类型（底部）
        /// </summary>
        public Dictionary<string, string> CounterPanelTypeDic
        {
            // Built on first read and cached, with four keys; any panel type containing "broker"
            // turns off the public-account handling in SetIsEdit4PublicAccount,
            // TradeMethodPublicAccount and SaveRow.
            get
            {
                if (_counterPanelTypeDic == null)
                {
                    _counterPanelTypeDic = new Dictionary<string, string>();
                    _counterPanelTypeDic["idb_underline"] = "销售";
                    _counterPanelTypeDic["broker_underline"] = "经纪商";
                    _counterPanelTypeDic["self_underline"] = "自营";
                    _counterPanelTypeDic["market_underline"] = "市场";
                }
                return _counterPanelTypeDic;
            }
        }

        /// <summary>
        /// 销售下拉数据源
        /// </summary>
        public List<StcTbookUsers> SalesSource
        {
            get
            {
                // Reading the list has a side effect: when no sales user is chosen, the first
                // entry becomes SaleItem. An empty list leaves SaleItem null.
                if (this.SaleItem == null && BookHandler.SalesList.Count>0)//设置默认值
                {
                    this.SaleItem = BookHandler.SalesList[0];
                }
                return BookHandler.SalesList;
            }
        }

        private StcTbookUsers _SaleItem;
        /// <summary>
        /// 销售默认值
        /// </summary>
        public StcTbookUsers SaleItem
        {
            get
            {
                return _SaleItem;
            }
            set
            {
                // Raises a change only when a different object is assigned, so setting the same
                // user twice causes no refresh.
                if (_SaleItem != value)
                {
                    _SaleItem = value;
                    OnPropertyChanged("SaleItem");
                }
            }
        }

        /// <summary>
        /// 自营下拉数据源
        /// </summary>
        public List<StcTbookUsers> SelfSource
        {
            get
            {
                // Writes the same SaleItem that SalesSource writes, so whichever list is read
                // first while SaleItem is null supplies the default; AddIDBRow later passes
                // SaleItem to the IDB window.
                if (this.SaleItem == null && BookHandler.SelfList.Count > 0)//设置默认值
                {
                    this.SaleItem = BookHandler.SelfList[0];
                }
                return BookHandler.SelfList;
            }
        }

        private Dictionary<string, string> _selfPanelTypeDic;
        private Dictionary<string, string> _counterPanelTypeDic;

        /// <summary>
        /// Five venue codes mapped to display names; the ComboBox binds to this map and its
        /// selection comes back through BrokerItem.
        /// </summary>
        private Dictionary<string, string> _venuesSource = new Dictionary<string, string>() { { "TPSC", "国利" }, { "CTTJ", "信唐" }, { "CNEX", "国际" }, { "CCTB", "中诚" }, { "PTCN", "平安" } };
        /// <summary>
        /// 场所类型下拉数据源
        /// </summary>
        public Dictionary<string, string> VenuesSource
        {
            get
            {
                // Reading the source defaults BrokerItem to the "TPSC" pair. Through the
                // BrokerItem setter this also sets Broker to "TPSC" and recomputes the DCS
                // visibility pair.
                if (!BrokerItem.HasValue)//设置默认值
                {
                    BrokerItem = new KeyValuePair<string, string>("TPSC", "国利");
                }
                return _venuesSource;
            }
        }

        /// <summary>
        /// Starts as a default pair with null key and value, so HasValue is true at first. The
        /// first BrokerItem assignment replaces it with the earlier null _BrokerItem.
        /// </summary>
        private KeyValuePair<string, string>? _LastBrokerItem = new KeyValuePair<string, string>();

        public KeyValuePair<string, string>? LastBrokerItem
        {
            get
            {
                return _LastBrokerItem;
            }
        }

        private KeyValuePair<string, string>? _BrokerItem;

        public KeyValuePair<string, string>? BrokerItem
        {
            get
            {
                return _BrokerItem;
            }
            set
            {
                // Any assignment passes while nothing is stored yet; after that the new pair must
                // differ from the stored one in key or value. The steps run in a fixed order: keep
                // the previous pair, store the new one, push its key to Broker (which runs the DCS
                // check), then notify.
                if (!_BrokerItem.HasValue || !_BrokerItem.Value.Equals(value.Value))
                {
                    _LastBrokerItem = _BrokerItem;
                    _BrokerItem = value;
                    this.Broker = value.Value.Key;
                    OnPropertyChanged("BrokerItem");
                }
            }
        }


        private Visibility isTipVis = Visibility.Collapsed;
        /// <summary>
        /// Bound visibility for a tip element; it starts collapsed and this class never changes it.
        /// </summary>
        public Visibility IsTipVis
        {
            get
            {
                return this.isTipVis;
            }
            set
            {
                this.isTipVis = value;
                this.OnPropertyChanged("IsTipVis");
            }
        }


        private string info7 = "";
        public string Info7
        {
            get
            {
                return this.info7;
            }
            set
            {
                this.info7 = value;
                this.OnPropertyChanged("Info7");
            }
        }

        /// <summary>
        /// Empties the table and takes each row's quantity off the parent's self or counterparty
        /// total. BeginInvoke queues the work on the UI dispatcher, so this returns before any row
        /// is removed.
        /// </summary>
        public void RemoveDatas(BookEditViewModel bookEditViewModel)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                // Locking the DataTable orders this pass only against other code that locks the
                // same object.
                lock (Datas)
                {
                    // Walks from the last index down so RemoveAt never shifts a row that is still
                    // to be visited; with three rows it removes indexes 2, 1, then 0.
                    for (Int32 i = Datas.Rows.Count - 1; i >= 0; i--)
                    {
                        // The null test catches only a C# null; an empty cell is DBNull, whose
                        // ToString gives an empty string that is passed on to ConvertToLong.
                        long Qty = CommonUtils.ConvertToLong(Datas.Rows[i][BookEditItemViewModel.QTY_FIELD] == null ? "0" : Datas.Rows[i][BookEditItemViewModel.QTY_FIELD].ToString());
                        // IsSelf decides which parent total is reduced, the same choice SaveRow
                        // and DelRow make when they adjust quantities.
                        if (this.IsSelf)
                        {
                            bookEditViewModel.SelfQty -= Qty;
                        }
                        else
                        {
                            bookEditViewModel.CounterPartQty -= Qty;
                        }
                        Datas.Rows.RemoveAt(i);
                    }
                }
            }));
        }

        #region 属性字段
        /// <summary>
        /// Column names of Datas, also used as binding names. Plain columns hold saved values. The
        /// "edit_"/"Edit" columns hold input while a row is being edited. The isEdit-style columns
        /// hold the state strings "0" and "2" that the methods below write.
        /// </summary>
        public const string EXECID_FIELD = "execID";
        public const string ISEDIT_FIELD = "isEdit";
        public const string ISEDIT_PUBLICACCOUNT_FIELD = "isEdit_publicaccount";
        public const string SOURCETRADER_FIELD = "SourceTrader";
        public const string COUNTER_PARTY_ID_FIELD = "counterpartyid";
        public const string COUNTER_PARTY_NAME_FIELD = "counterpartyname";
        public const string COUNTER_PARTY_SUB_ID_FIELD = "counterpartysubid";
        public const string COUNTER_PARTY_SUB_NAME_FIELD = "counterpartysubname";
        public const string YIELD_FIELD = "yield";
        public const string QTY_FIELD = "qty";
        public const string SETTLETYPE_FIELD = "settltype";
        public const string TRADEDATE_FIELD = "tradedate";
        public const string SETTLDATE_FIELD = "settldate";
        public const string CREATEDATE_FIELD = "createdate";
        public const string CREATEDATEVIS_FIELD = "createdateVis";
        public const string DCSEXEID_FIELD = "dcsexeid";
        public const string JSONINFO_FIELD = "jsonInfo";
        public const string BROKEREXECID_FIELD = "BrokerExecId";

        public const string EDIT_COUNTER_PARTY_NAME_FIELD = "edit_counterpartyname";
        public const string EDIT_COUNTER_PARTY_SUB_NAME_FIELD = "edit_counterpartysubname";
        public const string EDIT_YIELD_FIELD = "edit_yield";
        public const string EDIT_QTY_FIELD = "edit_qty";
        public const string EDIT_SETTLETYPE_DATE_FIELD = "edit_settltype_date";
        public const string EDIT_SETTLETYPE_FIELD = "edit_settletype";
        public const string PRICE_WARN_BG = "PriceWarnBg";
        public const string SETTLE_WARN_BG = "SettleWarnBg";

        public const string NOTDCS_FIELD = "EditDcsBrokerVis";

        public const string BROKER_REMARK_FIELD = "BrokerRemark";
        public const string EDIT_BROKER_REMARK_FIELD = "EditBrokerRemark";

        public const string TRADEMETHOD_FIELD = "TradeMethod";
        public const string EDIT_TRADEMETHOD_FIELD = "edit_TradeMethod";
        public const string TRADEMETHODITEM_FIELD = "TradeMethodItem";
        public const string ISEDIT_TRADEMETHOD_FIELD = "isEdit_TradeMethod";

        public const string PARTY_SUB_ID_FIELD = "PartySubID";
        public const string PARTY_SUB_NAME_FIELD = "PartySubName";

        #endregion


        private DataTable _datas;
        public DataTable Datas
        {
            get
            {
                // Columns are created on first read. Most are strings, but qty is Int64, the edit
                // settle date is DateTime, the edit settle type is int, EditDcsBrokerVis holds a
                // Visibility and TradeMethodItem holds the selected ComboBoxItem, which is why
                // later code casts these cells.
                if (_datas == null)
                {
                    _datas = new DataTable();
                    _datas.Columns.Add(EXECID_FIELD, typeof(string));
                    _datas.Columns.Add(ISEDIT_FIELD, typeof(string));
                    _datas.Columns.Add(ISEDIT_PUBLICACCOUNT_FIELD, typeof(string));
                    _datas.Columns.Add(SOURCETRADER_FIELD, typeof(string));
                    _datas.Columns.Add(COUNTER_PARTY_ID_FIELD, typeof(string));
                    _datas.Columns.Add(COUNTER_PARTY_NAME_FIELD, typeof(string));
                    _datas.Columns.Add(COUNTER_PARTY_SUB_ID_FIELD, typeof(string));
                    _datas.Columns.Add(COUNTER_PARTY_SUB_NAME_FIELD, typeof(string));
                    _datas.Columns.Add(YIELD_FIELD, typeof(string));
                    // Int64, so SaveRow stores the parsed long; any code reading it as text must
                    // go through ToString.
                    _datas.Columns.Add(QTY_FIELD, typeof(Int64));
                    _datas.Columns.Add(SETTLETYPE_FIELD, typeof(string));
                    _datas.Columns.Add(TRADEDATE_FIELD, typeof(string));
                    _datas.Columns.Add(SETTLDATE_FIELD, typeof(string));
                    _datas.Columns.Add(CREATEDATE_FIELD, typeof(string));
                    _datas.Columns.Add(CREATEDATEVIS_FIELD, typeof(string));
                    _datas.Columns.Add(DCSEXEID_FIELD, typeof(string));
                    _datas.Columns.Add(JSONINFO_FIELD, typeof(string));
                    _datas.Columns.Add(BROKEREXECID_FIELD, typeof(string));

                    _datas.Columns.Add(EDIT_COUNTER_PARTY_NAME_FIELD, typeof(string));
                    _datas.Columns.Add(EDIT_COUNTER_PARTY_SUB_NAME_FIELD, typeof(string));
                    _datas.Columns.Add(EDIT_YIELD_FIELD, typeof(string));
                    _datas.Columns.Add(EDIT_QTY_FIELD, typeof(string));
                    // SaveRow casts this DateTime cell and the int cell below directly.
                    // AddNonDcsRow and AddManualRow fill both when they create a row.
                    _datas.Columns.Add(EDIT_SETTLETYPE_DATE_FIELD, typeof(DateTime));
                    _datas.Columns.Add(EDIT_SETTLETYPE_FIELD, typeof(int));

                    _datas.Columns.Add(PRICE_WARN_BG, typeof(string));
                    _datas.Columns.Add(SETTLE_WARN_BG, typeof(string));

                    _datas.Columns.Add(NOTDCS_FIELD, typeof(Visibility));

                    _datas.Columns.Add(BROKER_REMARK_FIELD, typeof(string));
                    _datas.Columns.Add(EDIT_BROKER_REMARK_FIELD, typeof(string));

                    _datas.Columns.Add(TRADEMETHOD_FIELD, typeof(string));
                    _datas.Columns.Add(EDIT_TRADEMETHOD_FIELD, typeof(string));
                    // Holds the ComboBoxItem itself, so the tag tests in SetIsEdit4PublicAccount
                    // and TradeMethodPublicAccount read item.Tag from the stored object.
                    _datas.Columns.Add(TRADEMETHODITEM_FIELD, typeof(ComboBoxItem));
                    _datas.Columns.Add(ISEDIT_TRADEMETHOD_FIELD, typeof(string));

                    _datas.Columns.Add(PARTY_SUB_ID_FIELD, typeof(string));
                    _datas.Columns.Add(PARTY_SUB_NAME_FIELD, typeof(string));
                }
                return _datas;
            }
        }

        private string _broker;

        public string Broker
        {
            get
            {
                return _broker;
            }
            set
            {
                // Runs only on a real change: it keeps the previous value in _LastBroker, then
                // looks the new key up in LocalEnv.ConfInfo.IsDcsBroker. A DCS broker makes
                // DcsBrokerVis Visible and NotDcsBrokerVis Hidden; any other broker swaps them.
                // Hidden still reserves layout space.
                if (_broker != value)
                {
                    //防止DCS经纪商界面来回切换造成的问题
                    _LastBroker = _broker;
                    _broker = value;
                    if (LocalEnv.ConfInfo.IsDcsBroker.ContainsKey(this.Broker))
                    {
                        this.DcsBrokerVis = Visibility.Visible;
                        this.NotDcsBrokerVis = Visibility.Hidden;
                    }
                    else
                    {
                        this.DcsBrokerVis = Visibility.Hidden;
                        this.NotDcsBrokerVis = Visibility.Visible;
                    }
                    OnPropertyChanged("Broker");
                }
            }
        }

        public Visibility VisibilitySelfIDBPrice
        {
            get { return _VisibilitySelfIDBPrice; }
            set
            {
                _VisibilitySelfIDBPrice = value;
                OnPropertyChanged("VisibilitySelfIDBPrice");
            }
        }

        private bool _isSelf;
        public bool IsSelf
        {
            get
            {
                return _isSelf;
            }
            set
            {
                // Turning IsSelf on while IsUnderline is already true collapses the self price
                // box. The IsUnderline setter applies the same test in the other order, so
                // whichever of the two is set last produces the collapse.
                if (_isSelf != value)
                {
                    //自营切换详情至经纪商，要隐藏自营价格框
                    if (value && IsUnderline)
                    {
                        this.VisibilitySelfIDBPrice = Visibility.Collapsed;
                    }

                    _isSelf = value;
                    OnPropertyChanged("IsSelf");
                }
            }
        }

        public string ExecID
        {
            get { return _ExecID; }
            set { _ExecID = value; }
        }

        private bool _IsUnderline;
        public bool IsUnderline
        {
            get { return _IsUnderline; }
            set
            {
                // No change notification is raised here, nor for SelfInfoVisibility, which is
                // computed from it. Bound views see the new value only when they read it again.
                _IsUnderline = value;

                if (this.IsSelf)
                {
                    if (value == true)
                    {
                        this.VisibilitySelfIDBPrice = Visibility.Collapsed;
                    }
                }
            }
        }

        public string LastPanelType
        {
            get { return _LastPanelType; }
        }

        public string LastBroker
        {
            get { return _LastBroker; }
        }

        /// <summary>
        /// Only a change moves the old value into _LastPanelType; assigning the same value leaves
        /// that history in place.
        /// </summary>
        public string PanelType
        {
            get
            {
                return _PanelType;
            }
            set
            {
                if (_PanelType != value)
                {
                    //面板类型保存历史，防止无法回退到上次选择
                    _LastPanelType = _PanelType;
                    _PanelType = value;
                    OnPropertyChanged("PanelType");
                }
            }
        }

        public string InstitutionID
        {
            get { return _institutionID; }
            set
            {
                if (_institutionID != value)
                {
                    _institutionID = value;
                    OnPropertyChanged("InstitutionID");
                }
            }
        }

        /// <summary>
        /// Exposes the institution name field; the bound name is Name, not InstitutionName.
        /// </summary>
        public string Name
        {
            get { return _institutionName; }
            set
            {
                if (_institutionName != value)
                {
                    _institutionName = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Stores without raising a change, unlike most neighbouring setters.
        /// </summary>
        public string SubID
        {
            get { return _subID; }
            set
            {
                if (_subID != value)
                {
                    _subID = value;
                }
            }
        }

        /// <summary>
        /// Computed on every read: Visible when IsUnderline is false, otherwise Collapsed.
        /// </summary>
        public Visibility SelfInfoVisibility
        {
            get
            {
                if (IsUnderline == false)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public string SubName
        {
            get { return _subName; }
            set
            {
                if (_subName != value)
                {
                    _subName = value;
                    OnPropertyChanged("SubName");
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
        public string LastPx
        {
            get { return _lastPx; }
            set
            {
                if (_lastPx != value)
                {
                    _lastPx = value;
                    OnPropertyChanged("LastPx");
                }
            }
        }
        public string Qty
        {
            get { return _qty; }
            set
            {
                if (_qty != value)
                {
                    _qty = value;
                    OnPropertyChanged("Qty");
                }
            }

        }

        /// <summary>
        /// TradeDate and SettlDate are plain storage with no change notification; SaveRow writes
        /// the row's trade date column, not this property.
        /// </summary>
        public string TradeDate
        {
            get
            {
                return _TradeDate;
            }
            set
            {
                _TradeDate = value;
            }
        }

        public string SettlDate
        {
            get
            {
                return _SettlDate;
            }
            set
            {
                _SettlDate = value;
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

        public DateTime SelectDate
        {
            get { return _selectDate; }
            set
            {
                if (_selectDate != value)
                {
                    _selectDate = value;
                    OnPropertyChanged("SelectDate");
                }
            }
        }

        public string CreateTime
        {
            get { return _createTime; }
            set
            {
                if (_createTime != value)
                {
                    _createTime = value;
                }
            }
        }

        /// <summary>
        /// Raises a change only when the index really moves.
        /// </summary>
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
            get
            {
                return _Remark;
            }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        /// <summary>
        /// 中介支持的场所类型
        /// </summary>
        public string VenuesTypeGW
        {
            get
            {
                return _VenuesTypeGW;
            }
            set
            {
                if (_VenuesTypeGW != value)
                {
                    _VenuesTypeGW = value;
                    OnPropertyChanged("VenuesTypeGW");
                }
            }
        }

        /// <summary>
        /// 中介支持的场所
        /// </summary>
        public string Venues
        {
            get
            {
                return _Venues;
            }
            set
            {
                if (_Venues != value)
                {
                    _Venues = value;
                    OnPropertyChanged("Venues");
                }
            }
        }

        public Visibility DelBtnVisibility
        {
            get
            {
                return _delBtnVisibility;
            }
            set
            {
                if (_delBtnVisibility != value)
                {
                    _delBtnVisibility = value;
                    OnPropertyChanged("DelBtnVisibility");
                }
            }
        }

        /// <summary>
        /// The setter stores a new value without raising a change, so a bound view keeps the old
        /// visibility until it reads the property again.
        /// </summary>
        public Visibility PriceVisibility
        {
            get
            {
                return this._PriceVisibility;
            }
            set
            {
                if (_PriceVisibility != value)
                    _PriceVisibility = value;
            }

        }

        #region 子命令
        /// <summary>
        /// 记录选中行
        /// </summary>
        public DataRowView SelectedRow { get; set; }
        /// <summary>
        /// 删除单行
        /// </summary>
        public ICommand DelRowCommand { get; set; }
        /// <summary> 
        /// 增加经纪商
        /// </summary>
        public ICommand AddBrokerRowCommand { get; set; }
        /// <summary>
        /// 增加idb
        /// </summary>
        public ICommand AddIDBRowCommand { get; set; }
        /// <summary>
        /// 依据人工选择对手方进行详情的增加
        /// </summary>
        public ICommand AddManualRowCommand { get; set; }
        /// <summary>
        /// 编辑本单行
        /// </summary>
        public ICommand EditRowCommand { get; set; }

        /// <summary>
        /// 保存本单行
        /// </summary>
        public ICommand SaveRowCommand { get; set; }

        /// <summary>
        /// 取消保存
        /// </summary>
        public ICommand CancelRowCommand { get; set; }

        /// <summary>
        /// 对手方文字发生变化
        /// </summary>
        public ICommand CPNTextChangeCommand { get; set; }

        public ICommand TradeMethodChangeCommand { get; set; }

        public ICommand MarketTradeMethodChangeCommand { get; set; }

        private Visibility dcsBrokerVis;

        /// <summary>
        /// Written only by the Broker setter, always as the opposite of NotDcsBrokerVis.
        /// </summary>
        public Visibility DcsBrokerVis
        {
            get { return dcsBrokerVis; }
            set
            {
                dcsBrokerVis = value;
                OnPropertyChanged("DcsBrokerVis");
            }
        }

        private Visibility notDcsBrokerVis;

        public Visibility NotDcsBrokerVis
        {
            get { return notDcsBrokerVis; }
            set
            {
                notDcsBrokerVis = value;
                OnPropertyChanged("NotDcsBrokerVis");
            }
        }

        /// <summary>
        /// 新增时，用于选择Dcs和非Dcs显示效果
        /// </summary>
        public ICommand AddNonDcsRowCommand { get; set; }

        //交易方式
        private string tradeMethod;
        /// <summary>
        /// Notifies using TRADEMETHOD_FIELD, whose value "TradeMethod" matches this property's
        /// name, so bindings to the property refresh.
        /// </summary>
        public string TradeMethod
        {
            get { return tradeMethod; }
            set
            {
                if (tradeMethod != value)
                {
                    tradeMethod = value;
                    OnPropertyChanged(BookEditItemViewModel.TRADEMETHOD_FIELD);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 债券代码变化，调整本单样式
        /// </summary>
        /// <param name="obj"></param>
        private void BookEditViewModel_UpdateSecurityID(string obj)
        {
            // Caches the code in securityID, which SetIsEdit4PublicAccount reads later. A code
            // ending in "IB" sets PositionVisibility to "2" and SendPriceTypeVisibility to "0";
            // any other code, including empty or null, swaps them.
            this.securityID = obj;
            if (!string.IsNullOrEmpty(obj) && obj.EndsWith("IB"))
            {
                PositionVisibility = "2";
                SendPriceTypeVisibility = "0";
            }
            else
            {
                PositionVisibility = "0";
                SendPriceTypeVisibility = "2";
            }
        }

        /// <summary>
        /// Called with the trade-method ComboBox. A null box or SelectedIndex -1 (nothing chosen)
        /// changes nothing.
        /// </summary>
        private void MarketTradeMethodChange(ComboBox comboBox)
        {
            if (comboBox != null)
            {
                if (comboBox.SelectedIndex >= 0)
                {
                    ComboBoxItem item = (ComboBoxItem)(comboBox.SelectedItem);
                    // string.Equals(object) matches only a string Tag with this exact text; an int
                    // Tag of 4 would not match. A match hides the sub-name field and fills it with
                    // "--". Picking another item shows the field again but leaves SubName at "--".
                    if (item != null && ("4".Equals(item.Tag) || "50".Equals(item.Tag)))
                    {
                        SubNameVisibility = false;
                        SubName = "--";
                    }
                    else
                    {
                        SubNameVisibility = true;
                    }
                }
            }
        }

        /// <summary>
        /// 新增行，按经纪商是否为Dcs设置显示效果
        /// </summary>
        private void AddNonDcsRow(Button addNonDcsBtn)
        {
            // Adds a blank row in edit state for the current broker. It requires a security code
            // from the parent view model and otherwise shows an error owned by the window.
            if (addNonDcsBtn != null)
            {
                BookEditView mainWindow = CommonUtils.GetParentObject<BookEditView>(addNonDcsBtn);
                BookEditViewModel vm = mainWindow.DataContext as BookEditViewModel;
                if (vm != null)
                {
                    if (!string.IsNullOrEmpty(vm.SecurityID))
                    {
                        // securityID must be refreshed before SetIsEdit4PublicAccount runs,
                        // because that method branches on its IB suffix.
                        securityID = vm.SecurityID;
                        DataRow row = Datas.NewRow();
                        row[ISEDIT_FIELD] = "0";

                        // For DCS brokers the row's EditDcsBrokerVis cell is Collapsed, otherwise
                        // Visible, which fixes per row which editing controls the view shows.
                        if (LocalEnv.ConfInfo.IsDcsBroker.ContainsKey(this.Broker))
                        {
                            row[NOTDCS_FIELD] = Visibility.Collapsed;
                        }
                        else
                        {
                            row[NOTDCS_FIELD] = Visibility.Visible;
                        }

                        SetIsEdit4PublicAccount(row);

                        // The row records the current broker code as its source; AddManualRow
                        // writes "TBOOK" here instead.
                        row[SOURCETRADER_FIELD] = this.Broker;
                        // Seeds the two typed edit columns with server time and 0 so the direct
                        // casts in SaveRow succeed on a freshly added row.
                        row[EDIT_SETTLETYPE_DATE_FIELD] = DateTimeEx.ServerTime;
                        row[EDIT_SETTLETYPE_FIELD] = 0;

                        if (securityID.EndsWith("IB"))
                        {
                            this.SendPriceTypeVisibility = "0";
                            this.PositionVisibility = "2";

                            // IB rows start with the trade method text "待定"; EditRow uses the same
                            // default when a saved IB row has no trade method.
                            row[EDIT_TRADEMETHOD_FIELD] = "待定";
                        }
                        else
                        {
                            this.SendPriceTypeVisibility = "2";
                            this.PositionVisibility = "0";
                        }

                        // The row joins the table only after all defaults are set, so bindings
                        // never see it half-filled.
                        Datas.Rows.Add(row);
                    }
                    else
                    {
                        CustomMessageBox.Error("债券代码不可为空", null, mainWindow);
                    }
                }
            }
        }

        /// <summary>
        /// 设置当前对手方状态为公账修改状态
        /// </summary>
        /// <param name="dr"></param>
        private void SetIsEdit4PublicAccount(DataRow dr)
        {
            // Derives two lock flags, isEdit_publicaccount and isEdit_TradeMethod, from the row's
            // isEdit value, its edited counterparty name and the trade method. The view appears to
            // bind to them. A name containing "公账" on a panel type without "broker" sets both
            // flags to "2" and fills the sub fields, yield and settle type with "--".
            var cpn = CommonUtils.ConvertToString(dr[EDIT_COUNTER_PARTY_NAME_FIELD]);

            // PanelType starts empty, and an empty string contains no "broker", so until a panel
            // type is chosen only the name decides this branch.
            if (cpn.Trim().Contains("公账") && !this.PanelType.Contains("broker"))
            {
                dr[ISEDIT_PUBLICACCOUNT_FIELD] = "2";

                dr[COUNTER_PARTY_SUB_ID_FIELD] = "--";
                dr[COUNTER_PARTY_SUB_NAME_FIELD] = "--";
                dr[YIELD_FIELD] = "--";
                dr[SETTLETYPE_FIELD] = "--";

                dr[ISEDIT_TRADEMETHOD_FIELD] = "2";
            }
            else
            {
                // as string turns a DBNull cell into null, which never equals "2", so an unset row
                // gets the "0" trade-method flag below.
                var iseditdr = dr[ISEDIT_FIELD] as string;
                dr[ISEDIT_PUBLICACCOUNT_FIELD] = dr[ISEDIT_FIELD];

                // With no security code cached, the trade-method flag keeps whatever value it
                // already had.
                if (!string.IsNullOrEmpty(securityID))
                {
                    if (securityID.EndsWith("IB"))
                    {
                        // The cell holds a ComboBoxItem or DBNull, so DBNull is tested before the
                        // cast. Without a chosen item, the trade-method flag follows isEdit just
                        // as for non-IB codes.
                        if (dr[TRADEMETHODITEM_FIELD] != DBNull.Value)
                        {
                            ComboBoxItem item = (ComboBoxItem)dr[TRADEMETHODITEM_FIELD];

                            // Tags "4" and "50" lock the public-account flag and blank the sub
                            // name, whatever the row's edit state.
                            if (item != null && ("4".Equals(item.Tag) || "50".Equals(item.Tag)))
                            {
                                dr[ISEDIT_PUBLICACCOUNT_FIELD] = "2";
                                dr[COUNTER_PARTY_SUB_NAME_FIELD] = "--";

                                if (cpn.Trim().Contains("公账") && !this.PanelType.Contains("broker"))
                                {
                                    dr[ISEDIT_TRADEMETHOD_FIELD] = "2";
                                }
                                else
                                {
                                    dr[ISEDIT_TRADEMETHOD_FIELD] = dr[ISEDIT_FIELD];
                                }
                            }
                            else
                            {
                                // Example: a saved row with isEdit "2" gets "2"; the same row
                                // opened by EditRow (isEdit "0") gets "0".
                                if ("2".Equals(iseditdr))
                                {
                                    dr[ISEDIT_TRADEMETHOD_FIELD] = "2";
                                }
                                else
                                {
                                    dr[ISEDIT_TRADEMETHOD_FIELD] = "0";//和公账无关，直接开启可编辑状态即可
                                }
                            }
                        }
                        else if ("2".Equals(iseditdr))
                        {
                            dr[ISEDIT_TRADEMETHOD_FIELD] = "2";
                        }
                        else
                        {
                            dr[ISEDIT_TRADEMETHOD_FIELD] = "0";//和公账无关，直接开启可编辑状态即可
                        }

                    }
                    else
                    {
                        if ("2".Equals(iseditdr))
                        {
                            dr[ISEDIT_TRADEMETHOD_FIELD] = "2";
                        }
                        else
                        {
                            dr[ISEDIT_TRADEMETHOD_FIELD] = "0";//和公账无关，直接开启可编辑状态即可
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 对手方文字发生变化
        /// </summary>
        private void CPNTextChange()
        {
            // SelectedRow can still point at a row already removed by DelRow or RemoveDatas; such
            // a row is Detached and is skipped.
            if (null != this.SelectedRow && SelectedRow.Row.RowState != DataRowState.Detached)
            {
                SetIsEdit4PublicAccount(SelectedRow.Row);
            }
        }

        /// <summary>
        /// 交易方式发生变化
        /// </summary>
        private void TradeMethodChange()
        {
            // Same guard as CPNTextChange; runs when the trade-method selection of the selected
            // row changes.
            if (null != this.SelectedRow && SelectedRow.Row.RowState != DataRowState.Detached)
            {
                TradeMethodPublicAccount(SelectedRow.Row);
            }
        }

        /// <summary>
        /// 交易方式发生变化
        /// </summary>
        private void TradeMethodPublicAccount(DataRow dr)
        {
            // Unlike SetIsEdit4PublicAccount, this does not consult isEdit for the tag case and
            // does not depend on the security suffix. Tags "4"/"50" blank the sub name and lock
            // the public-account flag; the trade-method flag is "2" only for a public-account name
            // outside broker panels, otherwise "0". Any other tag updates only the public-account
            // flag.
            var cpn = CommonUtils.ConvertToString(dr[EDIT_COUNTER_PARTY_NAME_FIELD]);
            ComboBoxItem item = (ComboBoxItem)dr[TRADEMETHODITEM_FIELD];
            if (item != null && ("4".Equals(item.Tag) || "50".Equals(item.Tag)))
            {
                dr[COUNTER_PARTY_SUB_NAME_FIELD] = "--";
                dr[ISEDIT_PUBLICACCOUNT_FIELD] = "2";

                if (cpn.Trim().Contains("公账") && !this.PanelType.Contains("broker"))
                {
                    dr[ISEDIT_TRADEMETHOD_FIELD] = "2";
                }
                else
                {
                    dr[ISEDIT_TRADEMETHOD_FIELD] = "0";
                }
            }
            else
            {
                if (cpn.Trim().Contains("公账") && !this.PanelType.Contains("broker"))
                {
                    dr[ISEDIT_PUBLICACCOUNT_FIELD] = "2";
                }
                else
                {
                    dr[ISEDIT_PUBLICACCOUNT_FIELD] = dr[ISEDIT_FIELD];
                }
            }
        }

        /// <summary>
        /// 编辑当前单行
        /// </summary>
        private void EditRow(Button editBtn)
        {
            // Puts the selected row into editing: the security code is refreshed from the parent
            // when found, and isEdit becomes "0". The flags are then recomputed, and each saved
            // column is copied into its edit column so that CancelRow can simply leave the saved
            // ones as they are.
            if (null != this.SelectedRow && SelectedRow.Row.RowState != DataRowState.Detached)
            {
                var mainWindow = CommonUtils.GetParentObject<BookEditView>(editBtn);
                BookEditViewModel vm = mainWindow.DataContext as BookEditViewModel;
                if (vm != null)
                {
                    securityID = vm.SecurityID;
                }

                SelectedRow[ISEDIT_FIELD] = "0";

                // Runs after isEdit is set to "0", so the recomputed flags reflect the editing
                // state rather than the saved one.
                CPNTextChange();
                //对手方
                SelectedRow[EDIT_COUNTER_PARTY_NAME_FIELD] = SelectedRow[COUNTER_PARTY_NAME_FIELD] as string;
                SelectedRow[EDIT_COUNTER_PARTY_SUB_NAME_FIELD] = SelectedRow[COUNTER_PARTY_SUB_NAME_FIELD] as string;
                //收益率
                SelectedRow[EDIT_YIELD_FIELD] = SelectedRow[YIELD_FIELD];
                //成交量
                SelectedRow[EDIT_QTY_FIELD] = SelectedRow[QTY_FIELD];
                //结算方式
                var s = CommonUtils.ConvertToString(SelectedRow[SETTLETYPE_FIELD]);
                var tds = CommonUtils.ConvertToString(SelectedRow[TRADEDATE_FIELD]);
                DateTime dt;
                int ddl;
                // Fills dt and ddl from the stored settle-type and trade-date text. They seed the
                // two typed edit columns that SaveRow later casts and turns back into text.
                CommonUtils.SetSettleType(s, tds, out dt, out ddl);

                SelectedRow[EDIT_SETTLETYPE_DATE_FIELD] = dt;
                SelectedRow[EDIT_SETTLETYPE_FIELD] = ddl;

                // IB codes keep a stored trade method or fall back to "待定". Other codes copy the
                // stored value as is, even when it is empty.
                if (securityID.EndsWith("IB"))
                {
                    this.SendPriceTypeVisibility = "0";
                    this.PositionVisibility = "2";

                    if (!string.IsNullOrEmpty(CommonUtils.ConvertToString(SelectedRow[TRADEMETHOD_FIELD])))
                    {
                        SelectedRow[EDIT_TRADEMETHOD_FIELD] = SelectedRow[TRADEMETHOD_FIELD];
                    }
                    else
                    {
                        SelectedRow[EDIT_TRADEMETHOD_FIELD] = "待定";
                    }
                }
                else
                {
                    this.SendPriceTypeVisibility = "2";
                    this.PositionVisibility = "0";

                    SelectedRow[EDIT_TRADEMETHOD_FIELD] = SelectedRow[TRADEMETHOD_FIELD];
                }

                
                // The remark goes through the edit column too; SaveRow writes it back only when
                // the text changed.
                SelectedRow[EDIT_BROKER_REMARK_FIELD] = SelectedRow[BROKER_REMARK_FIELD];
            }
        }

        /// <summary>
        /// 保存当前单行
        /// </summary>
        private void SaveRow(Button saveBtn)
        {
            // Commits the selected row's edit columns. It first validates, then marks the row
            // saved and recomputes flags. It copies names, yield and settlement (or public-account
            // defaults), moves the quantity difference into the parent total, and sets the warning
            // flags against the parent's yield and settle type.
            if (saveBtn != null)
            {
                var mainWindow = CommonUtils.GetParentObject<BookEditView>(saveBtn);
                BookEditViewModel vm = mainWindow.DataContext as BookEditViewModel;


                if (null != this.SelectedRow && SelectedRow.Row.RowState != DataRowState.Detached)
                {
                    string yield = CommonUtils.ConvertToString(SelectedRow[EDIT_YIELD_FIELD]);
                    // ToString on an empty cell gives an empty string, so an unfilled quantity
                    // fails the check below.
                    string qty = SelectedRow.Row[EDIT_QTY_FIELD].ToString();

                    // A name without "公账" needs both yield and quantity; a public-account name
                    // needs only quantity. A failure shows an error and leaves the row in edit
                    // state.
                    if (!CommonUtils.ConvertToString(SelectedRow[EDIT_COUNTER_PARTY_NAME_FIELD]).Contains("公账"))
                    {
                        if (string.IsNullOrEmpty(yield) || string.IsNullOrEmpty(qty))
                        {
                            CustomMessageBox.Error("收益率或成交量没有填写");
                            return;
                        }
                    }
                    else if (string.IsNullOrEmpty(qty))
                    {
                        CustomMessageBox.Error("成交量没有填写");
                        return;
                    }

                    // The row is marked saved before CPNTextChange, so the lock flags are
                    // recomputed for the non-editing state.
                    SelectedRow[ISEDIT_FIELD] = "2";
                    CPNTextChange();
                    // This branch takes ordinary counterparties and any broker panel; the else
                    // branch is exactly a public-account name on a non-broker panel, the same test
                    // SetIsEdit4PublicAccount applies.
                    if (!CommonUtils.ConvertToString(SelectedRow[EDIT_COUNTER_PARTY_NAME_FIELD]).Contains("公账") || this.PanelType.Contains("broker"))
                    {
                        //对手方（中诚，平安等）
                        string edit_counterpartyname = CommonUtils.ConvertToString(SelectedRow[EDIT_COUNTER_PARTY_NAME_FIELD]);
                        string counterpartyname = CommonUtils.ConvertToString(SelectedRow[COUNTER_PARTY_NAME_FIELD]);
                        // A changed name clears the stored ID because that ID belonged to the old
                        // name; an unchanged name keeps its ID.
                        if (edit_counterpartyname != counterpartyname)
                        {
                            SelectedRow[COUNTER_PARTY_ID_FIELD] = string.Empty;
                            SelectedRow[COUNTER_PARTY_NAME_FIELD] = edit_counterpartyname;
                        }

                        //对手方机构（机构1/经纪商2 PartySub中的，可能以各种开头开始）
                        string edit_counterpartysubname = CommonUtils.ConvertToString(SelectedRow[EDIT_COUNTER_PARTY_SUB_NAME_FIELD]);
                        string counterpartysubname = CommonUtils.ConvertToString(SelectedRow[COUNTER_PARTY_SUB_NAME_FIELD]);

                        if (edit_counterpartysubname != counterpartysubname)
                        {
                            SelectedRow[COUNTER_PARTY_SUB_ID_FIELD] = string.Empty;
                            SelectedRow[COUNTER_PARTY_SUB_NAME_FIELD] = edit_counterpartysubname;
                        }

                        SelectedRow[YIELD_FIELD] = CommonUtils.ConvertToString(SelectedRow[EDIT_YIELD_FIELD]);

                        DateTime dt = (DateTime)SelectedRow[EDIT_SETTLETYPE_DATE_FIELD];
                        Int32 ddl = (int)SelectedRow[EDIT_SETTLETYPE_FIELD];

                        //创建时间判断是为了兼容中文尾盘数据
                        var settlType = CommonUtils.IsSpotSettle(CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(SelectedRow[CREATEDATE_FIELD])), dt, ddl);
                        if (string.IsNullOrEmpty(settlType))
                        {
                            settlType = dt.ToString("MM.dd") + (ddl == 0 ? "+0" : "+1");
                        }
                        SelectedRow[TRADEDATE_FIELD] = dt.ToString("yyyyMMdd");
                        SelectedRow[SETTLETYPE_FIELD] = settlType;
                    }
                    else
                    {
                        //对手方（默认是公账，以及可编辑后公账这个变化可能）
                        //由于公账修改也会同样触发此条件，所以此处需要判断此方法执行时是否IDB
                        SelectedRow[COUNTER_PARTY_ID_FIELD] = BookHandler.publicUser == null ? string.Empty : BookHandler.publicUser.Userid;
                        SelectedRow[COUNTER_PARTY_NAME_FIELD] = BookHandler.publicUser == null ? "示例机构" : BookHandler.publicUser.Name;
                        SelectedRow[COUNTER_PARTY_SUB_ID_FIELD] = string.Empty;
                        SelectedRow[COUNTER_PARTY_SUB_NAME_FIELD] = string.Empty;
                    }

                    // Only the difference reaches the parent total: an old quantity of 1000 edited
                    // to 3000 adds 2000 to SelfQty or CounterPartQty, and 3000 edited to 1000
                    // subtracts 2000.
                    long OldQty = CommonUtils.ConvertToLong(SelectedRow.Row[QTY_FIELD] == null ? "0" : SelectedRow.Row[QTY_FIELD].ToString());
                    long NewQty = CommonUtils.ConvertToLong(SelectedRow.Row[EDIT_QTY_FIELD] == null ? "0" : SelectedRow.Row[EDIT_QTY_FIELD].ToString());
                    //更改自营量字段
                    if (this.IsSelf)
                    {
                        vm.SelfQty += NewQty - OldQty;
                    }
                    else
                    {
                        vm.CounterPartQty += NewQty - OldQty;
                    }
                    // Stored as a long because the qty column is Int64.
                    SelectedRow[QTY_FIELD] = NewQty;

                    //历史不一样的行，显示为黄色背景
                    string n = CommonUtils.ConvertToString(SelectedRow.Row[YIELD_FIELD]);
                    if (!this.IsUnderline && !string.IsNullOrEmpty(n) && !string.IsNullOrEmpty(vm.Yield) && !vm.Yield.Equals(n))
                    {
                        SelectedRow[PRICE_WARN_BG] = "1";
                    }
                    else
                    {
                        SelectedRow[PRICE_WARN_BG] = string.Empty;
                    }

                    string st = CommonUtils.ConvertToString(SelectedRow.Row[SETTLETYPE_FIELD]);

                    // Applies the same text comparison to the settle type built above against the
                    // parent's SettlType.
                    if (!this.IsUnderline && !string.IsNullOrEmpty(st) && !string.IsNullOrEmpty(vm.SettlType) && !vm.SettlType.Equals(st))
                    {
                        SelectedRow[SETTLE_WARN_BG] = "1";
                    }
                    else
                    {
                        SelectedRow[SETTLE_WARN_BG] = string.Empty;
                    }

                    string edit_delivery = CommonUtils.ConvertToString(SelectedRow[EDIT_TRADEMETHOD_FIELD]);
                    string delivery = CommonUtils.ConvertToString(SelectedRow[TRADEMETHOD_FIELD]);

                    if (edit_delivery != delivery)
                    {
                        SelectedRow[TRADEMETHOD_FIELD] = edit_delivery;
                    }

                    //发请求 收请求 会传一个机构毫无意义
                    //虽然不传可能会带本次将机构字段为None
                    //但为了和各环节统一，还是赋值合理的值
                    if ("收请求".Equals(SelectedRow[TRADEMETHOD_FIELD]) || "发请求".Equals(SelectedRow[TRADEMETHOD_FIELD]))
                    {
                        SelectedRow[COUNTER_PARTY_SUB_ID_FIELD] = string.Empty;
                        SelectedRow[COUNTER_PARTY_SUB_NAME_FIELD] = "--";
                    }

                    var newremark = CommonUtils.ConvertToString(SelectedRow[EDIT_BROKER_REMARK_FIELD]);
                    var oldremark = CommonUtils.ConvertToString(SelectedRow[BROKER_REMARK_FIELD]);

                    if (newremark != oldremark)
                    {
                        SelectedRow[BROKER_REMARK_FIELD] = newremark;
                    }
                }
            }
        }

        /// <summary>
        /// 取消编辑
        /// </summary>
        private void CancelRow()
        {
            // Only marks the row saved and recomputes flags. The display columns were never
            // written during editing, so they still hold the saved values; the edit columns keep
            // the abandoned input until EditRow overwrites them.
            if (null != this.SelectedRow && SelectedRow.Row.RowState != DataRowState.Detached)
            {
                SelectedRow[ISEDIT_FIELD] = "2";

                CPNTextChange();
            }
        }

        /// <summary>
        /// 删除单行
        /// </summary>
        private void DelRow(Button deleteBtn)
        {
            // Asks for confirmation in a dialog owned by the window. A yes removes the selected
            // row and takes its quantity off the parent's self or counterparty total; the removed
            // row becomes Detached, which the other commands check for.
            if (deleteBtn != null)
            {
                BookEditView mainWindow = CommonUtils.GetParentObject<BookEditView>(deleteBtn);
                BookEditViewModel vm = mainWindow.DataContext as BookEditViewModel;
                if (CustomMessageBox.Question("是否要删除当前记录?", "删除", mainWindow) == true)
                {
                    if (SelectedRow != null)
                    {
                        long QTY = CommonUtils.ConvertToLong(SelectedRow.Row[QTY_FIELD] == null ? "0" : SelectedRow.Row[QTY_FIELD].ToString());
                        if (this.IsSelf)
                        {
                            vm.SelfQty -= QTY;
                        }
                        else
                        {
                            vm.CounterPartQty -= QTY;
                        }
                        Datas.Rows.Remove(SelectedRow.Row);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a blank editable row like AddNonDcsRow, but with source trader "TBOOK" and without
        /// setting the EditDcsBrokerVis cell, so that cell stays DBNull.
        /// </summary>
        private void AddManualRow(Button addBtn)
        {
            if (addBtn != null)
            {
                BookEditView mainWindow = CommonUtils.GetParentObject<BookEditView>(addBtn);
                BookEditViewModel vm = mainWindow.DataContext as BookEditViewModel;
                if (vm != null)
                {
                    if (!string.IsNullOrEmpty(vm.SecurityID))
                    {
                        // Must run before SetIsEdit4PublicAccount, which branches on this cached
                        // code.
                        securityID = vm.SecurityID;
                        //增加空白行
                        DataRow row = Datas.NewRow();
                        row[ISEDIT_FIELD] = "0";

                        SetIsEdit4PublicAccount(row);

                        row[SOURCETRADER_FIELD] = "TBOOK";
                        row[EDIT_SETTLETYPE_DATE_FIELD] = DateTimeEx.ServerTime;
                        row[EDIT_SETTLETYPE_FIELD] = 0;

                        //ib切换
                        if (securityID.EndsWith("IB"))
                        {
                            this.SendPriceTypeVisibility = "0";
                            this.PositionVisibility = "2";

                            row[EDIT_TRADEMETHOD_FIELD] = "待定";
                        }
                        else
                        {
                            this.SendPriceTypeVisibility = "2";
                            this.PositionVisibility = "0";
                        }


                        Datas.Rows.Add(row);
                    }
                    else
                    {
                        CustomMessageBox.Error("债券代码不可为空", null, mainWindow);
                    }
                }
            }
        }

        private string token = string.Empty;
        /// <summary>
        /// Cached security code; it is set by the UpdateSecurityID handler, the add methods and
        /// EditRow, and read by SetIsEdit4PublicAccount and EditRow.
        /// </summary>
        private string securityID = "";
        /// <summary>
        /// 增加经纪商
        /// </summary>
        /// <param name="AddBrokerBtn"></param>
        private void AddBrokerRow(Button AddBrokerBtn)
        {
            // Opens the broker detail window, which is given this side's Datas table, the parent
            // view model and the current Broker. It returns early while a window is registered
            // under this instance's token, and asks for a security code first.
            if (AddBrokerBtn != null)
            {
                BookEditView mainWindow = CommonUtils.GetParentObject<BookEditView>(AddBrokerBtn);
                BookEditViewModel vm = mainWindow.DataContext as BookEditViewModel;

                if (WindowManager.Instance.IsExist(token))
                {
                    return;
                }

                if (string.IsNullOrEmpty(vm.SecurityID))
                {
                    CustomMessageBox.Info("请输入债券代码！", "提示", mainWindow);
                    return;
                }

                BrokerDetailListView plateView = new BrokerDetailListView(Datas, vm, this.Broker)
                {
                    Owner = mainWindow
                };
                // Show is modeless, so this returns at once; the window is registered under the
                // token only after being shown.
                plateView.Show();
                WindowManager.Instance.OpenOnlyOneWindow(token, plateView);
            }
        }

        /// <summary>
        /// 增加iDb
        /// </summary>
        /// <param name="AddIDBBtn"></param>
        private void AddIDBRow(Button AddIDBBtn)
        {
            // Same flow as AddBrokerRow, except that the IDB detail window receives IsSelf and the
            // current SaleItem instead of the broker code.
            if (AddIDBBtn != null)
            {
                BookEditView mainWindow = CommonUtils.GetParentObject<BookEditView>(AddIDBBtn);
                BookEditViewModel vm = mainWindow.DataContext as BookEditViewModel;

                if (WindowManager.Instance.IsExist(token))
                {
                    return;
                }
                if (string.IsNullOrEmpty(vm.SecurityID))
                {
                    CustomMessageBox.Info("请输入债券代码！", "提示", mainWindow);
                    return;
                }

                IDBDetailListView plateView = new IDBDetailListView(Datas, vm, this.IsSelf, this.SaleItem)
                {
                    Owner = mainWindow
                };
                plateView.Show();
                WindowManager.Instance.OpenOnlyOneWindow(token, plateView);
            }
        }
    }
}
