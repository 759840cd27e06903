/*
 * Keeps two order grids for a history screen: parent orders queried through TBookHandler into
 * OrdersDV, and child execution reports queried through MarketExecHandler into EMSOrdersDV. Each
 * grid is a DataTable keyed on its order id and is filled 1000 rows per page. Queries run on
 * thread-pool threads and hand their rows to the WPF dispatcher, where UpdateOrders and
 * UpdateEMSOrders insert or overwrite one row per id. The filter methods rewrite the shared
 * Request and EMSRequest objects before reloading, and picking a parent row writes its key into
 * EMSRequest.strategyorderid through SelectSTCCode, which reloads the child grid unless
 * StcCodeStatus is set. The two export commands query every page again with the current filters
 * and stream the rows to a CSV file.
 */
using Ats.Foundation.Utils;
using FENRARA.Common;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.MarketExec;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Export;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// Derives from ViewModelBase, whose OnPropertyChanged drives the bindings and whose Dispose is
    /// called at the end of this class's Dispose.
    /// </summary>
    public class HistoryOrderViewModel : ViewModelBase
    {
        /// <summary>
        /// The view that owns the loading masks and the IsLoad and IsDouble flags; Init, the
        /// loaders and the filters all dereference it, so it must be assigned through
        /// HistoryOrderView before any of them run.
        /// </summary>
        private HistoryOrderView historyOrderView;
        /// <summary>
        /// When true, assigning SelectSTCCode only records the id in EMSRequest and skips the
        /// background reload of the child grid; it is read and written from outside through
        /// StcCodeStatus.
        /// </summary>
        private bool stcCodeStatus;
        private string selectSTCCode;
        public HistoryOrderView HistoryOrderView
        {
            get
            {
                return this.historyOrderView;
            }
            set
            {
                this.historyOrderView = value;
            }
        }

        /// <summary>
        /// A new RelayCommand is built on every read of the property; executing it opens the save
        /// dialog in OnExportClick and exports all parent orders that match the current Request
        /// filters.
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                return new RelayCommand(OnExportClick);
            }
        }

        /// <summary>
        /// Same pattern for the child grid: each read returns a new command bound to
        /// EMSOnExportClick, which exports every child order matching EMSRequest.
        /// </summary>
        public ICommand EMSExportCommand
        {
            get
            {
                return new RelayCommand(EMSOnExportClick);
            }
        }

        /// <summary>
        /// The id of the parent order whose children are listed; selectEMSOrderBySTCOrderID assigns
        /// it when a row is expanded and assigns an empty string when a row is collapsed.
        /// </summary>
        public string SelectSTCCode
        {
            get
            {
                return this.selectSTCCode;
            }
            set
            {
                this.selectSTCCode = value;
                // The id is copied into EMSRequest before the reload below is queued, so the
                // worker thread always queries with the new value, including an empty string after
                // a collapse.
                this.EMSRequest.strategyorderid = this.SelectSTCCode;
                base.OnPropertyChanged("SelectSTCCode");
                if (!this.stcCodeStatus)
                {
                    // The reload runs on a pool thread: clearEMS queues the row removal on the
                    // dispatcher, the child page goes back to 0, and RequestEMSOrders queries and
                    // then queues the fill, so the removal reaches the dispatcher queue before the
                    // new rows.
                    ThreadPool.QueueUserWorkItem(delegate (object o)
                    {
                        this.clearEMS();
                        this.EMSIndex = 0;
                        this.historyOrderView.ShowEMSMask(true);
                        this.RequestEMSOrders();
                    });
                }
            }
        }


        //分页索引
        private int index;
        /// <summary>
        /// Zero-based page numbers copied into pageNum on every query; Init, the filter reloads and
        /// the child reload triggered by SelectSTCCode all reset them to 0.
        /// </summary>
        private int emsindex;
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }
        public int EMSIndex
        {
            get
            {
                return this.emsindex;
            }
            set
            {
                this.emsindex = value;
            }
        }
        public string stringFormat = "yyyy-MM-dd";
        /// <summary>
        /// Shared query state for the parent grid: the constructor seeds its date range,
        /// ProcessOrdersFilterCondition edits its filters, and RequestOrders fills in the user list
        /// and page before each call, so this one object carries all settings from one load to the
        /// next.
        /// </summary>
        private QueryHisOrderReq request = new QueryHisOrderReq();
        /// <summary>
        /// Shared query state for the child grid; besides the dates and filters it receives
        /// strategyorderid from SelectSTCCode and selectEMSOrderBySTCOrderID, which limits the
        /// child query to one parent.
        /// </summary>
        private QueryOrderReq emsrequest = new QueryOrderReq();
        /// <summary>
        /// Registered with BindingOperations.EnableCollectionSynchronization in the constructor, so
        /// WPF takes this lock when it touches the bound view from another thread; the DataView
        /// getters and Dispose also take it around creating and disposing the view.
        /// </summary>
        private object lockObj_Orders = new object();
        private object lockObj_EMSOrders = new object();
        private string _searchText = string.Empty;

        /// <summary>
        /// Default date range in yyyy-MM-dd taken from server time at construction, running from
        /// the previous day to the current day; both filter methods fall back to it when the chosen
        /// date list is empty.
        /// </summary>
        private string day = "";
        private string today = "";
        /// <summary>
        /// Maps a taker account party id to its Chinese full name; BindCredit fills it and
        /// UpdateOrders reads it to set the PartyName column.
        /// </summary>
        private BidirectionalMapping<string, string> dicCredit = new BidirectionalMapping<string, string>();
        /// <summary>
        /// Starts unsignalled; clearEMSData sets it and RequestEMSData waits on it. Being
        /// auto-reset, one Set releases exactly one waiter and closes again, so each child filter
        /// run pairs one Set with one WaitOne.
        /// </summary>
        private AutoResetEvent emsClearedEvent = new AutoResetEvent(false);
        public QueryHisOrderReq Request
        {
            get
            {
                return this.request;
            }
            set
            {
                this.request = value;
                base.OnPropertyChanged("Request");
            }
        }

        /// <summary>
        /// Replacing the whole object raises a change notification, while the methods here only
        /// mutate the existing instance, which raises none.
        /// </summary>
        public QueryOrderReq EMSRequest
        {
            get
            {
                return this.emsrequest;
            }
            set
            {
                this.emsrequest = value;
                base.OnPropertyChanged("EMSRequest");
            }
        }

        //分页控制器
        private PageControl _pageControl;
        private PageControl _emsPageControl;
        private string clickNum = "0";

        /// <summary>
        /// Assigned from outside; RequestOrders writes the total record count into it on the
        /// dispatcher, so it has to be set before the first parent load completes.
        /// </summary>
        public PageControl PageControl
        {
            get
            {
                return this._pageControl;
            }
            set
            {
                this._pageControl = value;
                base.OnPropertyChanged("PageControl");
            }
        }

        /// <summary>
        /// Child-grid counterpart of PageControl; RequestEMSOrders writes the child total into its
        /// RecordCount.
        /// </summary>
        public PageControl EMSPageControl
        {
            get
            {
                return this._emsPageControl;
            }
            set
            {
                this._emsPageControl = value;
                base.OnPropertyChanged("EMSPageControl");
            }
        }

        public object LockObj_Orders
        {
            get
            {
                return this.lockObj_Orders;
            }
        }
        /// <summary>
        /// Column names of the parent table; the schema built in the OrdersDV getter and the writes
        /// in UpdateOrders both go through these constants, so a new column needs an entry in both
        /// places.
        /// </summary>
        public const string ISCHECKED_ORDER_FIELD = "IsChecked";
        public const string KEY_ORDER_FIELD = "Key";
        public const string SIDE_ORDER_FIELD = "Side";
        public const string SECURITYID_ORDER_FIELD = "SecurityID";
        public const string SYMBOL_ORDER_FIELD = "Symbol";
        public const string NETPRICE_ORDER_FIELD = "NetPrice";
        public const string NETPRICE1_ORDER_FIELD = "NetPrice1";
        public const string PRICE_ORDER_FIELD = "Price";
        public const string QTY_ORDER_FIELD = "Qty";
        public const string DEALINGQTY_ORDER_FIELD = "DealingQty";

        public const string EXECQTY_ORDER_FIELD = "ExecQty";
        public const string MYDEALER_ORDER_FIELD = "MyDealer";

        public const string COUNTER_PARTY_NAME = "CounterPartyName";
        public const string SETTLETYPE_ORDER_FIELD = "SettlType";
        public const string ORDTYPE_ORDER_FIELD = "OrdType";
        public const string STCCODE_ORDER_FIELD = "STCCode";
        public const string VENEUES_ORDER_FIELD = "Veneues";
        public const string ORDERSTATUS_ORDER_FIELD = "OrderStatus";
        public const string EXECTYPE_FIELD = "ExecType";
        public const string TRANSACTTIME_ORDER_FIELD = "TransactTime";
        public const string ALGONAME_ORDER_FIELD = "AlgoName";
        public const string FIRMFLAG_ORDER_FIELD = "FirmFlag";
        /// <summary>
        /// NonfirmTime and RemainingTime receive the same value on every load; neither is computed
        /// here.
        /// </summary>
        public const string NONFIRM_TIME_FIELD = "NonfirmTime";
        public const string REMAINING_TIME_FIELD = "RemainingTime";
        public const string SHOWDELETEBTN_ORDER_FIELD = "ShowDeleteBtn";
        public const string WHOLE_FLAG_FIELD = "WholeFlag";
        public const string CROSS_VENUES_FIELD = "CrossVenues";
        public const string VENUES_SELECT_DISPLAY_FIELD = "VenuesSelectDisplay";
        public const string TIMEINFORCE_FIELD = "TimeInForce";
        public const string UPDATETIME_FIELD = "UpdateTime";
        public const string IS_EXPANDED_FIELD = "IsExpanded";

        public const string PARTY_NAME = "PartyName";

        public const string SALESID_FIELD = "SalesID";
        public const string FOLDERNAME_FIELD = "FolderName";

        //分子母标识，和counterpartysubname字段一样，没有存储
        public const string COUNTERPARTYSUBNAME_FIELD = "CounterPartySubName";


        private DataView _OrdersDV;
        public DataView OrdersDV
        {
            get
            {
                // The view is built once under LockObj_Orders, so a first read from a pool thread
                // and one from the dispatcher cannot create two tables; after Dispose nulls the
                // field, the next read builds a fresh empty table.
                lock (LockObj_Orders)
                {
                    if (this._OrdersDV == null)
                    {
                        this._OrdersDV = new DataTable().DefaultView;
                        //母订单列表
                        this._OrdersDV.Table.Columns.Add(ISCHECKED_ORDER_FIELD, typeof(bool));
                        this._OrdersDV.Table.Columns.Add(KEY_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(SIDE_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(SYMBOL_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(SECURITYID_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(NETPRICE_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(NETPRICE1_ORDER_FIELD, typeof(decimal));
                        this._OrdersDV.Table.Columns.Add(PRICE_ORDER_FIELD, typeof(decimal));
                        this._OrdersDV.Table.Columns.Add(QTY_ORDER_FIELD, typeof(long));
                        this._OrdersDV.Table.Columns.Add(DEALINGQTY_ORDER_FIELD, typeof(long));

                        this._OrdersDV.Table.Columns.Add(EXECQTY_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(MYDEALER_ORDER_FIELD, typeof(string));

                        this._OrdersDV.Table.Columns.Add(COUNTER_PARTY_NAME, typeof(string));
                        this._OrdersDV.Table.Columns.Add(SETTLETYPE_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(ORDTYPE_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(STCCODE_ORDER_FIELD, typeof(string));

                        this._OrdersDV.Table.Columns.Add(SALESID_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(FOLDERNAME_FIELD, typeof(string));

                        this._OrdersDV.Table.Columns.Add(VENEUES_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(ORDERSTATUS_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(EXECTYPE_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(TRANSACTTIME_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(ALGONAME_ORDER_FIELD, typeof(string));

                        this._OrdersDV.Table.Columns.Add(FIRMFLAG_ORDER_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(NONFIRM_TIME_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(REMAINING_TIME_FIELD, typeof(string));

                        this._OrdersDV.Table.Columns.Add(SHOWDELETEBTN_ORDER_FIELD, typeof(Visibility));
                        this._OrdersDV.Table.Columns.Add(WHOLE_FLAG_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(CROSS_VENUES_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(TIMEINFORCE_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(VENUES_SELECT_DISPLAY_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(UPDATETIME_FIELD, typeof(string));
                        this._OrdersDV.Table.Columns.Add(IS_EXPANDED_FIELD, typeof(bool));

                        this._OrdersDV.Table.Columns.Add(PARTY_NAME, typeof(string));

                        this._OrdersDV.Table.Columns.Add(COUNTERPARTYSUBNAME_FIELD, typeof(string));

                        // The view sorts by the TransactTime string column, descending; being
                        // text, the order follows character comparison, so values only sort by
                        // time when they share one fixed-width format.
                        this._OrdersDV.Sort = "TransactTime desc";
                        // Making Key the primary key is what lets UpdateOrders locate an existing
                        // row with Rows.Find and overwrite it in place; adding a second row with
                        // the same Key would throw a ConstraintException.
                        this._OrdersDV.Table.PrimaryKey = new DataColumn[] { _OrdersDV.Table.Columns[KEY_ORDER_FIELD] };
                    }

                    return this._OrdersDV;
                }
            }
        }

        public object LockObj_EMSOrders
        {
            get
            {
                return this.lockObj_EMSOrders;
            }
        }
        /// <summary>
        /// The child column names reuse the same text as the parent ones where the fields match, so
        /// both tables expose identically named columns for those fields.
        /// </summary>
        public const string EMSISCHECKED_ORDER_FIELD = "IsChecked";
        public const string EMSKEY_ORDER_FIELD = "Key";
        //若实现只显示母订单需求，去掉下面的字段显示，并修改对应绑定数据
        //单子订单
        public const string EMS_EXEC_ID_FIELD = "ExecID";
        //单母订单
        public const string EMS_CLORD_ID_FIELD = "ClOrdID";
        //单母订单子订单都显示
        public const string EMS_STRATEGY_ORDER_ID_FIELD = "StrategyOrderId";
        //单母订单子订单都显示
        public const string EMSSIDE_ORDER_FIELD = "Side";
        public const string EMSSECURITYID_ORDER_FIELD = "SecurityID";
        public const string EMSSYMBOL_ORDER_FIELD = "Symbol";
        public const string EMSNETPRICE_ORDER_FIELD = "NetPrice";
        public const string EMSNETPRICE1_ORDER_FIELD = "NetPrice1";
        public const string EMSPRICE_ORDER_FIELD = "Price";
        public const string EMSQTY_ORDER_FIELD = "Qty";
        public const string EMSDEALINGQTY_ORDER_FIELD = "DealingQty";

        public const string EMSEXECQTY_ORDER_FIELD = "ExecQty";
        public const string EMSMYDEALER_ORDER_FIELD = "MyDealer";

        public const string EMSSETTLETYPE_ORDER_FIELD = "SettlType";
        public const string EMSORDTYPE_ORDER_FIELD = "OrdType";
        public const string EMSSTCCODE_ORDER_FIELD = "STCCode";
        public const string EMSVENEUES_ORDER_FIELD = "Veneues";
        public const string EMSORDERSTATUS_ORDER_FIELD = "OrderStatus";
        public const string EMSEXECTYPE_FIELD = "ExecType";
        public const string EMSTRANSACTTIME_ORDER_FIELD = "TransactTime";
        public const string EMSALGONAME_ORDER_FIELD = "AlgoName";

        public const string EMSFIRMFLAG_ORDER_FIELD = "FirmFlag";
        public const string EMSNONFIRM_TIME_FIELD = "NonfirmTime";
        public const string EMSREMAINING_TIME_FIELD = "RemainingTime";

        public const string EMSSHOWDELETEBTN_ORDER_FIELD = "ShowDeleteBtn";
        public const string EMSWHOLE_FLAG_FIELD = "WholeFlag";
        public const string EMSCROSS_VENUES_FIELD = "CrossVenues";
        public const string EMSVENUES_SELECT_DISPLAY_FIELD = "VenuesSelectDisplay";
        public const string EMSTIMEINFORCE_FIELD = "TimeInForce";
        public const string EMSUPDATETIME_FIELD = "UpdateTime";

        /// <summary>
        /// Only the child table has this column; UpdateEMSOrders fills it from StrategyOrderVenues
        /// and the child export maps the same source field to its venue label.
        /// </summary>
        public const string EMSSTRATEGYORDERVENEUES_ORDER_FIELD = "Strategyordervenues";

        public const string EMSSALESID_FIELD = "SalesID";
        public const string EMSFOLDERNAME_FIELD = "FolderName";



        private DataView _EMSOrdersDV;

        public DataView EMSOrdersDV
        {
            get
            {
                // Built once under LockObj_EMSOrders like the parent view, and rebuilt empty if
                // read again after Dispose.
                lock (LockObj_EMSOrders)
                {
                    if (this._EMSOrdersDV == null)
                    {
                        this._EMSOrdersDV = new DataTable().DefaultView;
                        //进度板绑定承接单列表                       
                        this._EMSOrdersDV.Table.Columns.Add(EMSISCHECKED_ORDER_FIELD, typeof(bool));
                        this._EMSOrdersDV.Table.Columns.Add(EMSKEY_ORDER_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMS_EXEC_ID_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMS_CLORD_ID_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMS_STRATEGY_ORDER_ID_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMSSIDE_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSSYMBOL_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSSECURITYID_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSNETPRICE_ORDER_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMSNETPRICE1_ORDER_FIELD, typeof(decimal));
                        this._EMSOrdersDV.Table.Columns.Add(EMSPRICE_ORDER_FIELD, typeof(decimal));
                        this._EMSOrdersDV.Table.Columns.Add(EMSQTY_ORDER_FIELD, typeof(long));
                        this._EMSOrdersDV.Table.Columns.Add(EMSDEALINGQTY_ORDER_FIELD, typeof(long));

                        this._EMSOrdersDV.Table.Columns.Add(EMSEXECQTY_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSMYDEALER_ORDER_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMSSETTLETYPE_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSORDTYPE_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSSTCCODE_ORDER_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMSSALESID_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSFOLDERNAME_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMSVENEUES_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSORDERSTATUS_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSEXECTYPE_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSTRANSACTTIME_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSALGONAME_ORDER_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMSFIRMFLAG_ORDER_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSNONFIRM_TIME_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSREMAINING_TIME_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMSSHOWDELETEBTN_ORDER_FIELD, typeof(Visibility));
                        this._EMSOrdersDV.Table.Columns.Add(EMSWHOLE_FLAG_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSCROSS_VENUES_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSVENUES_SELECT_DISPLAY_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSTIMEINFORCE_FIELD, typeof(string));
                        this._EMSOrdersDV.Table.Columns.Add(EMSUPDATETIME_FIELD, typeof(string));

                        this._EMSOrdersDV.Table.Columns.Add(EMSSTRATEGYORDERVENEUES_ORDER_FIELD, typeof(string));

                        // Same descending text sort on TransactTime; unlike the parent grid,
                        // UpdateEMSOrders does write this column from each report.
                        this._EMSOrdersDV.Sort = "TransactTime desc";
                        // Key holds ClOrdID, so a second report for the same ClOrdID overwrites
                        // the first row instead of adding another.
                        this._EMSOrdersDV.Table.PrimaryKey = new DataColumn[] { _EMSOrdersDV.Table.Columns[EMSKEY_ORDER_FIELD] };

                    }

                    return this._EMSOrdersDV;
                }
            }
        }
        /// <summary>
        /// 选中EMS订单展示
        /// </summary>
        public DataRowView SelectedItem_Orders
        {
            // Bound to the selected parent row; selectEMSOrderBySTCOrderID reads its Key and
            // IsExpanded cells, and setting it raises no change notification.
            get;
            set;
        }
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged(nameof(SearchText));
                }
            }
        }

        /// <summary>
        /// The two visibility strings are set to "0" when the total exceeds one 1000-row page and
        /// to an empty string otherwise.
        /// </summary>
        private string pageVisible;
        private string emsPageVisible;
        /// <summary>
        /// Totals reported by the server for the current filters, not the number of rows loaded;
        /// with more than 1000 matches only the requested page is in the grid.
        /// </summary>
        private int totalCount = 0;
        private int emsTotalCount = 0;
        public string PageVisible
        {
            get { return pageVisible; }
            set
            {
                pageVisible = value;
                OnPropertyChanged(nameof(PageVisible));
            }
        }

        public string EMSPageVisible
        {
            get { return emsPageVisible; }
            set
            {
                emsPageVisible = value;
                OnPropertyChanged(nameof(EMSPageVisible));
            }
        }
        public int TotalCount
        {
            get { return totalCount; }
            set
            {
                totalCount = value;
                OnPropertyChanged(nameof(TotalCount));
            }
        }
        public int EMSTotalCount
        {
            get { return emsTotalCount; }
            set
            {
                emsTotalCount = value;
                OnPropertyChanged(nameof(EMSTotalCount));
            }
        }

        /// <summary>
        /// Each of these static sources is fetched from ComboSourceUtil on every read rather than
        /// cached in this class.
        /// </summary>
        public static List<KeyValuePair<string, string>> SideItemSource
        {
            get
            {
                return ComboSourceUtil.Instance.GetComboSource("Side");
            }
        }

        public static List<KeyValuePair<string, string>> SettleTypeItemSource
        {
            get
            {
                return ComboSourceUtil.Instance.GetComboSource("SettleType");
            }
        }


        //需要下拉全列表
        public static List<KeyValuePair<string, string>> VenuesItemSource
        {
            get
            {
                return ComboSourceUtil.Instance.GetComboSource("Venues");
            }
        }

        /// <summary>
        /// The parent row whose children are shown; LastOrderid mirrors its Key through the
        /// LastOrder setter, and UpdateOrders uses that id to keep the row expanded after a reload.
        /// </summary>
        private DataRowView lastOrder = null;
        private string lastOrderid;
        private string lastIsExpander;
        /// <summary>
        /// Built in the constructor with the two row update methods as handlers and disposed in
        /// Dispose.
        /// </summary>
        private ThreadQueue<GarrizaMdtTakerOrders> _ProcessOrdersThreadQueue;
        private ThreadQueue<ExecutionReport> _ProcessEMSOrdersThreadQueue;

        public DataRowView LastOrder
        {
            get { return this.lastOrder; }
            // Setting null stores an empty LastOrderid; a row whose Key cell is not a string gives
            // null, because the as-cast yields null for other types.
            set
            {
                this.lastOrder = value;
                OnPropertyChanged(nameof(LastOrder));
                if (this.lastOrder != null)
                {
                    LastOrderid = this.lastOrder["Key"] as string;
                }
                else
                {
                    LastOrderid = "";
                }
            }
        }

        public string ClickNum
        {
            get { return clickNum; }
            set { clickNum = value; }
        }

        public string LastOrderid
        {
            get { return lastOrderid; }
            set { lastOrderid = value; }
        }

        public string LastIsExpander
        {
            get { return lastIsExpander; }
            set { lastIsExpander = value; }
        }

        /// <summary>
        /// Reading OrdersDV and EMSOrdersDV here is what first builds both tables, and registering
        /// them with their lock objects lets WPF read them while pool threads trigger updates.
        /// </summary>
        public HistoryOrderViewModel()
        {
            BindingOperations.EnableCollectionSynchronization(OrdersDV, LockObj_Orders);
            BindingOperations.EnableCollectionSynchronization(EMSOrdersDV, LockObj_EMSOrders);

            _ProcessOrdersThreadQueue = new ThreadQueue<GarrizaMdtTakerOrders>(UpdateOrders);
            _ProcessEMSOrdersThreadQueue = new ThreadQueue<ExecutionReport>(UpdateEMSOrders);

            // ServerTime is used rather than the local clock, so the default range follows the
            // server's day; both requests start with the same two dates.
            day = DateTimeEx.ServerTime.AddDays(-1).ToString("yyyy-MM-dd");
            today = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");
            request.startDate = day;
            request.endDate = today;

            emsrequest.dealTimeBegin = day;
            emsrequest.dealTimeEnd = today;
        }

        /// <summary>
        /// Resets both pages and, on a pool thread, marks the view as not loaded, clears both
        /// grids, reloads the credit map and fetches the first parent page. The child grid is only
        /// cleared here; it is refilled by a parent selection or by the child filter.
        /// </summary>
        public void Init()
        {
            this.Index = 0;
            this.EMSIndex = 0;
            ThreadPool.QueueUserWorkItem(delegate (object o)
            {
                this.historyOrderView.IsLoad = false;
                this.clear();
                // The credit map is rebuilt before RequestOrders runs, so the PartyName lookups
                // made while filling rows see the current names.
                this.BindCredit();
                this.clearEMS();
                this.historyOrderView.ShowMask(true);
                this.RequestOrders();
            });
        }

        /// <summary>
        /// Rebuilds dicCredit from the credit records of the user's institution; records without a
        /// Chinese full name are skipped, and a null reply or null Datas leaves the map empty.
        /// </summary>
        private void BindCredit()
        {
            dicCredit.Clear();
            TCustCreditPos creditPos = AdminHandler.Instance.QueryCustCredit(LocalEnv.UserInfo.InstitutionShortname);
            if(creditPos!=null && creditPos.Datas!=null)
            {
                foreach(CustCreditPo po in creditPos.Datas)
                {
                    if(po.FULL_NAME_CN!=null)
                    {
                        dicCredit.Add(po.TakerAccountPARTYID, po.FULL_NAME_CN);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every parent row. The lock covers only the queuing: the deletion itself runs
        /// later on the dispatcher thread.
        /// </summary>
        public void clear()
        {
            try
            {
                lock (this.OrdersDV)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // Walking from the last row down means a row removed at once does not
                        // shift the rows still to be visited; AcceptChanges then drops any rows
                        // that Delete only marked as deleted.
                        for (int i = this.OrdersDV.Table.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow dr = this.OrdersDV.Table.Rows[i];

                            dr.BeginEdit();
                            dr.Delete();
                            dr.EndEdit();
                        }

                        this.OrdersDV.Table.AcceptChanges();
                    }));
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        //清除EMS数据
        public void clearEMS()
        {
            try
            {
                lock (this.EMSOrdersDV)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        for (int i = this.EMSOrdersDV.Table.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow dr = this.EMSOrdersDV.Table.Rows[i];

                            dr.BeginEdit();
                            dr.Delete();
                            dr.EndEdit();
                        }

                        this.EMSOrdersDV.Table.AcceptChanges();
                    }));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return;
            }

        }

        /// <summary>
        /// Runs on a pool thread and blocks on the query; only the results are passed to the
        /// dispatcher. The mask is hidden in finally, so it comes down even when the query throws
        /// or returns nothing.
        /// </summary>
        public void RequestOrders()
        {
            try
            {
                //查询归属母订单查询有权限的可以查看归属的母订单
                List<string> sales = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);

                // The user name field is a comma list of the user plus every sales id from
                // SalesFolderSourceUtil, each followed by a comma; for user u1 with sales s1 and
                // s2 it is "u1,s1,s2,".
                StringBuilder salesList = new StringBuilder();
                salesList.Append(LocalEnv.UserInfo.UserName).Append(",");
                foreach (string salesId in sales)
                {
                    salesList.Append(salesId).Append(",");
                }
                var sampleTime = DateTime.Now.Ticks;
                request.userName = salesList.ToString();
                // The page size of 1000 matches the threshold used for PageVisible and the page
                // arithmetic in the exports, so all three have to change together.
                request.pageSize = 1000;
                request.pageNum = Index;
                TBookHisOrder reply = TBookHandler.Instance.QueryHisOrderForTBook(request);
                if (reply != null && reply.datas != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        TotalCount = reply.totalSize;
                        PageControl.RecordCount = reply.totalSize;
                        // A total of 2500 sets PageVisible to "0"; a total of 800 sets it to an
                        // empty string.
                        if (TotalCount > 1000)
                        {
                            PageVisible = "0";
                        }
                        else
                        {
                            PageVisible = "";
                        }

                        foreach (GarrizaMdtTakerOrders item in reply.datas)
                        {
                            // Locks on the interned id string, so any code in the process that
                            // locks the same id text is serialized with this update; the parent
                            // export locks ids the same way.
                            lock (string.Intern(item.orderid))
                            {
                                UpdateOrders(item);
                            };
                        }
                    }));
                    // Ticks are 100 ns units, so dividing by 10^7 gives seconds; the figure covers
                    // the query and the queuing only, because the row fill runs later on the
                    // dispatcher.
                    var passedTIcks = DateTime.Now.Ticks;
                    Console.WriteLine("RequestOrders time :" + ((passedTIcks - sampleTime) / Math.Pow(10, 7)).ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("RequestOrders", ex);
            }
            finally
            {
                this.historyOrderView.ShowMask(false);
            }

        }


        /// <summary>
        /// 请求单子订单查询
        /// </summary>
        public void RequestEMSOrders()
        {
            // Queries one page of child execution reports filtered by EMSRequest, including
            // strategyorderid; unlike RequestOrders it sends only the user's own name, without the
            // sales list.
            try
            {
                var sampleTime = DateTime.Now.Ticks;

                emsrequest.userName = LocalEnv.UserInfo.UserName;
                emsrequest.pageSize = 1000;
                emsrequest.pageNum = EMSIndex;
                TBookOrder reply = MarketExecHandler.Instance.QueryOrderForEMS(emsrequest);
                if (reply != null && reply.datas != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        EMSTotalCount = reply.totalSize;
                        EMSPageControl.RecordCount = reply.totalSize;
                        if (EMSTotalCount > 1000)
                        {
                            EMSPageVisible = "0";
                        }
                        else
                        {
                            EMSPageVisible = "";
                        }

                        foreach (ExecutionReport item in reply.datas)
                        {
                            lock (string.Intern(item.ClOrdID))
                            {
                                UpdateEMSOrders(item);
                            }
                        }

                        // IsDouble on the view is reset to "false" after each child fill, inside
                        // the same dispatcher action.
                        historyOrderView.IsDouble = "false";

                    }));
                }
                var passedTIcks = DateTime.Now.Ticks;
                Console.WriteLine("RequestEMSOrders time :" + ((passedTIcks - sampleTime) / Math.Pow(10, 7)).ToString());
            }
            catch (Exception ex)
            {
                LogHelper.Error("RequestEMSOrders", ex);
            }
            finally
            {
                // Whatever happened, the child mask is hidden and IsLoad becomes true; Init set
                // IsLoad false, so the view stays not loaded until the first child query finishes.
                this.historyOrderView.ShowEMSMask(false);
                this.historyOrderView.IsLoad = true;
            }
        }

        /// <summary>
        /// 更新母订单数据
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateOrders(GarrizaMdtTakerOrders obj)
        {
            try
            {
                // Upserts one parent row keyed by clordid: a missing row is created with Key and
                // an unchecked box and added, then every display column is overwritten from obj.
                lock (this.OrdersDV)
                {
                    var sampleTime = DateTime.Now.Ticks;
                    DataRow findingOrderDR = this.OrdersDV.Table.Rows.Find(obj.clordid);

                    if (findingOrderDR == null)
                    {
                        findingOrderDR = this.OrdersDV.Table.NewRow();
                        findingOrderDR.BeginEdit();
                        findingOrderDR[KEY_ORDER_FIELD] = obj.clordid;
                        findingOrderDR[ISCHECKED_ORDER_FIELD] = false;

                        this.OrdersDV.Table.Rows.Add(findingOrderDR);
                    }

                    if (findingOrderDR != null)
                    {
                        findingOrderDR[SIDE_ORDER_FIELD] = obj.side;
                        findingOrderDR[SYMBOL_ORDER_FIELD] = obj.symbol;
                        findingOrderDR[SECURITYID_ORDER_FIELD] = obj.securityid;
                        // Zero shows as "--"; otherwise four decimals with group separators from
                        // the current culture, so 101.5 becomes "101.5000" and 1234.5 becomes
                        // "1,234.5000" under an English culture.
                        findingOrderDR[NETPRICE_ORDER_FIELD] = CommonUtils.ConvertToDecimal(obj.NetPrice.ToString()) == 0 ? "--" : string.Format("{0:N4}", CommonUtils.ConvertToDecimal(obj.NetPrice.ToString()));
                        findingOrderDR[PRICE_ORDER_FIELD] = CommonUtils.ConvertToDecimal(obj.price.ToString());
                        findingOrderDR[QTY_ORDER_FIELD] = CommonUtils.ConvertToLong(obj.orderqty.ToString());
                        findingOrderDR[DEALINGQTY_ORDER_FIELD] = CommonUtils.ConvertToLong(obj.openqty.ToString());
                        // An executed quantity of 0 shows as an empty cell and 300 shows as "300",
                        // so unfilled orders display blank instead of zero.
                        findingOrderDR[EXECQTY_ORDER_FIELD] = CommonUtils.ConvertToLong(obj.executionqty.ToString()) == 0 ? "" : CommonUtils.ConvertToLong(obj.executionqty.ToString()).ToString();
                        findingOrderDR[MYDEALER_ORDER_FIELD] = obj.counterpartysubname;
                        findingOrderDR[COUNTER_PARTY_NAME] = obj.counterpartyname;
                        findingOrderDR[SETTLETYPE_ORDER_FIELD] = obj.settltype;
                        findingOrderDR[ORDTYPE_ORDER_FIELD] = obj.ordtype;
                        findingOrderDR[STCCODE_ORDER_FIELD] = obj.orderid;
                        findingOrderDR[SALESID_FIELD] = obj.partysubname;
                        findingOrderDR[VENEUES_ORDER_FIELD] = obj.venues;
                        findingOrderDR[ORDERSTATUS_ORDER_FIELD] = obj.orderstatus;
                        findingOrderDR[EXECTYPE_FIELD] = obj.exectype;
                        findingOrderDR[FIRMFLAG_ORDER_FIELD] = obj.firmflag;
                        // A null non-firm time is stored as an empty string in both time columns.
                        string nonfirmTime = obj.firmtonontime == null ? string.Empty : obj.firmtonontime;
                        findingOrderDR[NONFIRM_TIME_FIELD] = nonfirmTime;
                        findingOrderDR[REMAINING_TIME_FIELD] = nonfirmTime;

                        findingOrderDR[WHOLE_FLAG_FIELD] = obj.wholeflag;
                        // The party name comes from the credit map that BindCredit built, looked
                        // up by the order's party id.
                        findingOrderDR[PARTY_NAME] = dicCredit.GetT2(obj.partyid);
                        // Only "0" and "3" map to a label; any other value leaves the cell as it
                        // was, DBNull on a new row or the previous value on an existing one.
                        if (obj.timeinforce == "0")
                        {
                            findingOrderDR[TIMEINFORCE_FIELD] = "限价单";
                        }
                        else if (obj.timeinforce == "3")
                        {
                            findingOrderDR[TIMEINFORCE_FIELD] = "市价单";
                        }
                        findingOrderDR[UPDATETIME_FIELD] = obj.updatetime;

                        findingOrderDR[COUNTERPARTYSUBNAME_FIELD] = obj.counterpartysubname;//分子母标识，没有存储         
                        string venuesSelectDisplay = "TradeBook";                        
                        findingOrderDR[VENUES_SELECT_DISPLAY_FIELD] = venuesSelectDisplay;
                        // The row whose Key equals LastOrderid stays expanded across reloads, and
                        // every other row is collapsed; with no current parent every row is
                        // collapsed.
                        if (lastOrder != null && this.LastOrderid.Equals(findingOrderDR["Key"]))
                        {
                            findingOrderDR[IS_EXPANDED_FIELD] = true;
                        }
                        else
                        {
                            findingOrderDR[IS_EXPANDED_FIELD] = false;
                        }

                    }
                    findingOrderDR.EndEdit();
                    // Committing after each row keeps rows out of the Added and Modified states,
                    // which clear() and the filter depend on when they delete and accept.
                    this.OrdersDV.Table.AcceptChanges();

                    var passedTIcks = DateTime.Now.Ticks;
                    Console.WriteLine("UpdateOrders time :" + ((passedTIcks - sampleTime) / Math.Pow(10, 7)).ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("UpdateMyOrders", ex);
            }
        }





        /// <summary>
        /// 更新子订单数据
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateEMSOrders(ExecutionReport obj)
        {
            try
            {
                // Same upsert for the child grid, keyed by ClOrdID; besides copying fields it
                // builds the text describing how venues were chosen. Called from RequestEMSOrders,
                // it runs on the dispatcher.
                lock (this.EMSOrdersDV)
                {
                    var sampleTime = DateTime.Now.Ticks;

                    Console.WriteLine(DateTime.Now.Second);
                    DataRow findingOrderDR = this.EMSOrdersDV.Table.Rows.Find(obj.ClOrdID);
                    if (findingOrderDR == null)
                    {
                        findingOrderDR = this.EMSOrdersDV.Table.NewRow();
                        findingOrderDR.BeginEdit();
                        findingOrderDR[EMSKEY_ORDER_FIELD] = obj.ClOrdID;
                        findingOrderDR[EMSISCHECKED_ORDER_FIELD] = false;

                        this.EMSOrdersDV.Table.Rows.Add(findingOrderDR);
                    }

                    if (findingOrderDR != null)
                    {
                        findingOrderDR[EMSSIDE_ORDER_FIELD] = obj.Side;
                        findingOrderDR[EMSSYMBOL_ORDER_FIELD] = obj.Symbol;
                        findingOrderDR[EMSSECURITYID_ORDER_FIELD] = obj.SecurityID;
                        // NetPrice keeps the formatted text with "--" for zero, while NetPrice1
                        // keeps the raw decimal next to it.
                        findingOrderDR[EMSNETPRICE_ORDER_FIELD] = CommonUtils.ConvertToDecimal(obj.NetPrice) == 0 ? "--" : string.Format("{0:N4}", CommonUtils.ConvertToDecimal(obj.NetPrice));
                        findingOrderDR[EMSNETPRICE1_ORDER_FIELD] = CommonUtils.ConvertToDecimal(obj.NetPrice);
                        findingOrderDR[EMSPRICE_ORDER_FIELD] = CommonUtils.ConvertToDecimal(obj.Price);
                        findingOrderDR[EMSQTY_ORDER_FIELD] = CommonUtils.ConvertToLong(obj.OrderQty);
                        findingOrderDR[EMSDEALINGQTY_ORDER_FIELD] = CommonUtils.ConvertToLong(obj.OpenQty);
                        findingOrderDR[EMSEXECQTY_ORDER_FIELD] = CommonUtils.ConvertToLong(obj.CumQty) == 0 ? "" : CommonUtils.ConvertToLong(obj.CumQty).ToString();
                        findingOrderDR[EMSMYDEALER_ORDER_FIELD] = obj.PartySubName;
                        findingOrderDR[EMSSETTLETYPE_ORDER_FIELD] = obj.SettlType;
                        // OrdType and AlgoName both receive AlgoName from the report.
                        findingOrderDR[EMSORDTYPE_ORDER_FIELD] = obj.AlgoName;
                        findingOrderDR[EMSSTCCODE_ORDER_FIELD] = obj.ClOrdID;
                        findingOrderDR[EMSVENEUES_ORDER_FIELD] = obj.Venues;
                        findingOrderDR[EMSORDERSTATUS_ORDER_FIELD] = obj.OrdStatus;
                        findingOrderDR[EMSSALESID_FIELD] = obj.SalesName;
                        findingOrderDR[EMSFOLDERNAME_FIELD] = obj.FolderName;
                        findingOrderDR[EMSEXECTYPE_FIELD] = obj.ExecType;
                        findingOrderDR[EMSTRANSACTTIME_ORDER_FIELD] = obj.TransactTime;
                        findingOrderDR[EMSALGONAME_ORDER_FIELD] = obj.AlgoName;
                        findingOrderDR[EMSFIRMFLAG_ORDER_FIELD] = obj.FirmFlag;
                        string nonfirmTime = obj.FirmToNonTime == null ? string.Empty : obj.FirmToNonTime;
                        findingOrderDR[EMSNONFIRM_TIME_FIELD] = nonfirmTime;
                        findingOrderDR[EMSREMAINING_TIME_FIELD] = nonfirmTime;

                        findingOrderDR[EMSWHOLE_FLAG_FIELD] = obj.WholeFlag;
                        findingOrderDR[EMSCROSS_VENUES_FIELD] = obj.CrossVenues;
                        // The raw value is written first and overwritten with a label only for "0"
                        // and "3", so other codes remain visible as they came.
                        findingOrderDR[EMSTIMEINFORCE_FIELD] = obj.TimeInForce;
                        if (obj.TimeInForce == "0")
                        {
                            findingOrderDR[EMSTIMEINFORCE_FIELD] = "限价单";
                        }
                        else if (obj.TimeInForce == "3")
                        {
                            findingOrderDR[EMSTIMEINFORCE_FIELD] = "市价单";
                        }
                        findingOrderDR[EMSUPDATETIME_FIELD] = obj.UpdateTime;

                        string venuesSelectDisplay = "TradeBook";
                        // VenuesSelectF "2" gives "默认", or "默认+N家" when VenuesRdmNum is set, so
                        // VenuesRdmNum "3" gives "默认+3家"; any value other than "2" or "3" keeps
                        // "TradeBook".
                        if (obj.VenuesSelectF == "2")//1:TB 2:默认 3:指定
                        {
                            if (!string.IsNullOrEmpty(obj.VenuesRdmNum))
                            {
                                venuesSelectDisplay = "默认+" + obj.VenuesRdmNum + "家";
                            }
                            else
                            {
                                venuesSelectDisplay = "默认";
                            }
                        }
                        else if (obj.VenuesSelectF == "3")
                        {
                            StringBuilder venues = new StringBuilder();
                            // For "3", each comma-separated entry contributes the name FindEnum
                            // returns for the text after its first '-', wrapped in angle brackets;
                            // "A-x,B-y," yields two names and skips the empty last entry. An entry
                            // without '-' has IndexOf -1, so the whole entry is looked up. A null
                            // SelfSelectVenues throws here; the catch logs it and the row keeps
                            // what was already written.
                            string[] venuesList = obj.SelfSelectVenues.Split(',');
                            foreach (var venuesone in venuesList)
                            {
                                if (!string.IsNullOrEmpty(venuesone))
                                {
                                    string venuesSelectDisplayValue = ComboSourceUtil.Instance.FindEnum(venuesone.Substring(venuesone.IndexOf('-') + 1), "venues");
                                    venues.Append("<" + venuesSelectDisplayValue + ">");
                                }
                            }
                            venuesSelectDisplay = $"指定{venues}";
                        }
                        findingOrderDR[EMSVENUES_SELECT_DISPLAY_FIELD] = venuesSelectDisplay;

                    }
                    // These four columns are written on new and existing rows alike; ExecID takes
                    // the report's OrderID, not its ClOrdID.
                    findingOrderDR[EMS_EXEC_ID_FIELD] = obj.OrderID;
                    findingOrderDR[EMS_STRATEGY_ORDER_ID_FIELD] = obj.StrategyOrderId;
                    findingOrderDR[EMS_CLORD_ID_FIELD] = obj.ClOrdID;
                    findingOrderDR[EMSSTRATEGYORDERVENEUES_ORDER_FIELD] = obj.StrategyOrderVenues;                  
                    findingOrderDR.EndEdit();

                    // Committing per report, as in UpdateOrders, keeps every child row in the
                    // Unchanged state.
                    this.EMSOrdersDV.Table.AcceptChanges();

                    var passedTIcks = DateTime.Now.Ticks;
                    Console.WriteLine("UpdateEMSOrders time :" + ((passedTIcks - sampleTime) / Math.Pow(10, 7)).ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("UpdateEMSOrders", ex);
            }
        }

        /// <summary>
        /// Calls Dispose when the collector finalizes the object, covering owners that never
        /// disposed it.
        /// </summary>
        ~HistoryOrderViewModel()
        {
            this.Dispose();
        }

        /// <summary>
        /// Disposes both queues, then disposes and nulls each view under its own lock so a getter
        /// running at the same time sees either the old view or null; a later read of either view
        /// builds a new, empty table.
        /// </summary>
        public void Dispose()
        {
            if (this._ProcessOrdersThreadQueue != null)
            {
                this._ProcessOrdersThreadQueue.Dispose();
            }

            if (this._ProcessEMSOrdersThreadQueue != null)
            {
                this._ProcessEMSOrdersThreadQueue.Dispose();
            }

            lock (this.LockObj_Orders)
            {
                if (this._OrdersDV != null)
                {
                    this._OrdersDV.Dispose();
                    this._OrdersDV = null;
                }
            }

            lock (this.LockObj_EMSOrders)
            {
                if (this._EMSOrdersDV != null)
                {
                    this._EMSOrdersDV.Dispose();
                    this._EMSOrdersDV = null;
                }
            }

            base.Dispose();
        }


        /// <summary>
        /// 母订单筛选
        /// </summary>
        /// <param name="filterDic"></param>
        public void ProcessOrdersFilterCondition(Dictionary<string, IList> filterDic)
        {
            // Expects the start at index 0 and the end at index 1; a range that
            // TimeLengthMoreThanMonth rejects shows a warning and returns before any other filter
            // is applied or the grid is touched. An empty list restores the default
            // previous-day-to-current-day range.
            if (filterDic.ContainsKey("TransactDate"))
            {
                IList ilist = filterDic["TransactDate"];
                if (ilist.Count > 0)
                {

                    DateTime startDate = Convert.ToDateTime(ilist[0].ToString());
                    DateTime endDate = Convert.ToDateTime(ilist[1].ToString());
                    if (TimeUtils.Instance.TimeLengthMoreThanMonth(startDate, endDate))
                    {
                        showMessage("界面不支持半年以上订单筛选，请修改日期区间");
                        return;
                    }

                    Request.startDate = ilist[0].ToString();
                    Request.endDate = ilist[1].ToString();
                }
                else
                {
                    Request.startDate = day;
                    Request.endDate = today;
                }
            }

            if (filterDic.ContainsKey("Venues"))
            {
                IList venues = filterDic["Venues"];
                StringBuilder vs = new StringBuilder();
                if (venues.Count > 0)
                {
                    foreach (ListBoxItem c in venues)
                    {
                        if (vs.Length > 0)
                        {
                            vs.Append(",");
                        }

                        if (c.Content.ToString() == "人工")
                        {
                            vs.Append("MANUAL");
                        }
                        else if (c.Content.ToString() == "销售工作台")
                        {
                            vs.Append("IDB");
                        }
                        else if (c.Content.ToString() == "量化")
                        {
                            vs.Append("QUANT");
                        }
                        
                    }
                }
            }

            // Selecting both "firm" and "nonfirm" gives "1,0", "firm" alone gives "1", and an
            // empty selection stores an empty string.
            if (filterDic.ContainsKey("FirmFlag"))
            {
                IList firmFlag = filterDic["FirmFlag"];
                StringBuilder ffs = new StringBuilder();
                if (firmFlag.Count > 0)
                {
                    foreach (ListBoxItem c in firmFlag)
                    {
                        if (ffs.Length > 0)
                        {
                            ffs.Append(",");
                        }

                        if (c.Content.ToString() == "firm")
                        {
                            ffs.Append("1");
                        }
                        else if (c.Content.ToString() == "nonfirm")
                        {
                            ffs.Append("0");
                        }
                    }
                }

                if (ffs.Length > 0)
                {
                    Request.firmflag = ffs.ToString();
                }
                else
                {
                    Request.firmflag = "";
                }
            }

            // "全部" is skipped; choosing both "未完成" and "完成" gives "N,0,1,S,6,C,4,8,2", and
            // choosing only "全部" stores an empty string.
            if (filterDic.ContainsKey("OrderStatus"))
            {
                IList orderStatus = filterDic["OrderStatus"];
                StringBuilder oss = new StringBuilder();
                if (orderStatus.Count > 0)
                {
                    foreach (ComboBoxItem c in orderStatus)
                    {
                        if (c.Content.ToString() != "全部")
                        {
                            if (oss.Length > 0)
                            {
                                oss.Append(",");
                            }

                            if (c.Content.ToString() == "未完成")
                            {
                                oss.Append("N,0,1,S,6,C");
                            }
                            else if (c.Content.ToString() == "完成")
                            {
                                oss.Append("4,8,2");
                            }
                        }
                    }
                }

                if (oss.Length > 0)
                {
                    Request.orderstatus = oss.ToString();
                }
                else
                {
                    Request.orderstatus = "";
                }
            }

            // Unlike clear(), the rows are deleted directly on the calling thread while holding
            // the view's lock, so the grid is already empty before the reload is queued.
            lock (OrdersDV)
            {
                for (int i = this.OrdersDV.Table.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = this.OrdersDV.Table.Rows[i];

                    dr.BeginEdit();
                    dr.Delete();
                    dr.EndEdit();
                }

                this.OrdersDV.Table.AcceptChanges();
            }

            // On a pool thread: show the mask, go back to page 0, query, then forget the expanded
            // parent by setting LastOrder to null, which also empties LastOrderid.
            ThreadPool.QueueUserWorkItem(delegate (object o)
            {
                try
                {
                    historyOrderView.ShowMask(true);
                    Index = 0;
                    RequestOrders();
                    LastOrder = null;

                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            });
        }



        /// <summary>
        ///  子订单筛选
        /// </summary>
        /// <param name="filterDic"></param>
        public void ProcessEMSOrdersFilterCondition(Dictionary<string, IList> filterDic)
        {
            if (filterDic.ContainsKey("TransactDate"))
            {
                IList ilist = filterDic["TransactDate"];
                if (ilist.Count > 0)
                {
                    DateTime startDate = Convert.ToDateTime(ilist[0].ToString());
                    DateTime endDate = Convert.ToDateTime(ilist[1].ToString());
                    if (TimeUtils.Instance.TimeLengthMoreThanMonth(startDate, endDate))
                    {
                        showMessage("界面不支持半年以上订单筛选，请修改日期区间");
                        return;
                    }

                    EMSRequest.dealTimeBegin = ilist[0].ToString();
                    EMSRequest.dealTimeEnd = ilist[1].ToString();

                }
                else
                {
                    EMSRequest.dealTimeBegin = day;
                    EMSRequest.dealTimeEnd = today;

                }
            }

            // Labels map to codes in selection order, so "人工" and "量化" give "MANUAL,QUANT";
            // unknown labels add nothing, and an empty selection stores an empty string.
            if (filterDic.ContainsKey("Venues"))
            {
                IList venues = filterDic["Venues"];
                StringBuilder vs = new StringBuilder();
                if (venues.Count > 0)
                {
                    foreach (ListBoxItem c in venues)
                    {
                        if (vs.Length > 0)
                        {
                            vs.Append(",");
                        }

                        if (c.Content.ToString() == "人工")
                        {
                            vs.Append("MANUAL");
                        }
                        else if (c.Content.ToString() == "销售工作台")
                        {
                            vs.Append("IDB");
                        }
                        else if (c.Content.ToString() == "量化")
                        {
                            vs.Append("QUANT");
                        }
                     
                    }
                }

                if (vs.Length > 0)
                {
                    EMSRequest.strategyordervenues = vs.ToString();
                }
                else
                {
                    EMSRequest.strategyordervenues = "";
                }
            }
            if (filterDic.ContainsKey("FirmFlag"))
            {
                IList firmFlag = filterDic["FirmFlag"];
                StringBuilder ffs = new StringBuilder();
                if (firmFlag.Count > 0)
                {
                    foreach (ListBoxItem c in firmFlag)
                    {
                        if (ffs.Length > 0)
                        {
                            ffs.Append(",");
                        }

                        if (c.Content.ToString() == "firm")
                        {
                            ffs.Append("1");
                        }
                        else if (c.Content.ToString() == "nonfirm")
                        {
                            ffs.Append("0");
                        }
                    }
                }

                if (ffs.Length > 0)
                {
                    EMSRequest.firmflag = ffs.ToString();
                }
                else
                {
                    EMSRequest.firmflag = "";
                }
            }
            if (filterDic.ContainsKey("OrderStatus"))
            {
                IList orderStatus = filterDic["OrderStatus"];
                StringBuilder oss = new StringBuilder();
                if (orderStatus.Count > 0)
                {
                    foreach (ComboBoxItem c in orderStatus)
                    {
                        if (c.Content.ToString() != "全部")
                        {
                            if (oss.Length > 0)
                            {
                                oss.Append(",");
                            }

                            if (c.Content.ToString() == "未完成")
                            {
                                oss.Append("N,0,1,S,6,C");
                            }
                            else if (c.Content.ToString() == "完成")
                            {
                                oss.Append("4,8,2");
                            }
                        }
                    }
                }

                if (oss.Length > 0)
                {
                    EMSRequest.orderStatus = oss.ToString();
                }
                else
                {
                    EMSRequest.orderStatus = "";
                }
            }

            try
            {
                // Both work items share emsClearedEvent. RequestEMSData blocks until clearEMSData
                // has queued the clearing and signalled, so whichever thread starts first, the
                // clear is queued before the reload.
                ThreadPool.QueueUserWorkItem(clearEMSData, this.emsClearedEvent);
                ThreadPool.QueueUserWorkItem(RequestEMSData, this.emsClearedEvent);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
        /// <summary>
        /// Blocks its pool thread until clearEMSData signals, then reloads from page 0; the clear
        /// was queued to the dispatcher first, and since both go at the same priority the old rows
        /// are removed before the new ones are added.
        /// </summary>
        private void RequestEMSData(Object state)
        {
            // 等到所有的异步操作完成之后再进行操作
            this.emsClearedEvent.WaitOne();
            EMSIndex = 0;
            RequestEMSOrders();
        }
        private void clearEMSData(Object state)
        {
            // The mask is shown and the clear queued before the signal; setting the event first
            // could let RequestEMSData query and queue its fill ahead of the clear.
            historyOrderView.ShowEMSMask(true);
            clearEMS();
            this.emsClearedEvent.Set();
        }

        /// <summary>
        /// 根据选中的母订单展开或收起其子订单
        /// </summary>
        /// <param name="isDouble"></param>
        public void selectEMSOrderBySTCOrderID(bool isDouble)
        {
            try
            {
                if (SelectedItem_Orders != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // Choosing a different parent acts on any click, single or double: the
                        // previous row collapses, the new one expands and becomes LastOrder, and
                        // the method returns.
                        if (LastOrder != null && LastOrderid != SelectedItem_Orders[KEY_ORDER_FIELD] as string)
                        {
                            DataRow lastRow = this.OrdersDV.Table.Rows.Find(LastOrderid);
                            if (lastRow != null)
                            {
                                lastRow[IS_EXPANDED_FIELD] = false;
                            }
                            SelectedItem_Orders[IS_EXPANDED_FIELD] = true;
                            EMSRequest.strategyorderid = SelectedItem_Orders[KEY_ORDER_FIELD] as string;
                            SelectSTCCode = EMSRequest.strategyorderid;
                            Console.WriteLine("SelectedItem_Orders true" + EMSRequest.strategyorderid);
                            LastOrder = SelectedItem_Orders;
                            return;
                        }

                        // From here the selection is either the current parent or there is no
                        // current parent; only a double click toggles, and a single click changes
                        // nothing.
                        if (isDouble)
                        {
                            if (LastOrder != null && !"".Equals(LastOrderid))
                            {
                                // If the current parent's row is no longer in the table, nothing
                                // is changed.
                                DataRow lastRow = this.OrdersDV.Table.Rows.Find(LastOrderid);
                                if (lastRow != null)
                                {
                                    // A bool cell prints "True" or "False" and a DBNull cell
                                    // prints an empty string, so only a cell holding true counts
                                    // as expanded.
                                    string expanded = lastRow[IS_EXPANDED_FIELD].ToString();
                                    if (expanded != null && expanded.Equals("True"))
                                    {
                                        lastRow[IS_EXPANDED_FIELD] = false;
                                        // Collapsing sends an empty strategyorderid and clears the
                                        // lastOrder field directly, bypassing the LastOrder
                                        // setter, so no change notification is raised for it.
                                        EMSRequest.strategyorderid = "";
                                        SelectSTCCode = EMSRequest.strategyorderid;
                                        LastOrderid = "";
                                        lastOrder = null;
                                        Console.WriteLine("LastOrder false" + EMSRequest.strategyorderid);
                                        return;
                                    }
                                    lastRow[IS_EXPANDED_FIELD] = true;
                                    EMSRequest.strategyorderid = SelectedItem_Orders[KEY_ORDER_FIELD] as string;
                                    SelectSTCCode = EMSRequest.strategyorderid;
                                    Console.WriteLine("LastOrder true" + EMSRequest.strategyorderid);
                                    LastOrder = SelectedItem_Orders;
                                    return;
                                }
                            }
                            else
                            {
                                // With no current parent the selected row itself is toggled:
                                // expanded becomes collapsed with an empty id, otherwise it
                                // expands and becomes LastOrder.
                                string expanded = SelectedItem_Orders[IS_EXPANDED_FIELD].ToString();
                                if (expanded != null && expanded.Equals("True"))
                                {
                                    SelectedItem_Orders[IS_EXPANDED_FIELD] = false;
                                    EMSRequest.strategyorderid = "";
                                    SelectSTCCode = EMSRequest.strategyorderid;
                                    LastOrderid = "";
                                    lastOrder = null;
                                    Console.WriteLine("SelectedItem_Orders false" + EMSRequest.strategyorderid);
                                    return;
                                }
                                SelectedItem_Orders[IS_EXPANDED_FIELD] = true;
                                EMSRequest.strategyorderid = SelectedItem_Orders[KEY_ORDER_FIELD] as string;
                                SelectSTCCode = EMSRequest.strategyorderid;
                                Console.WriteLine("SelectedItem_Orders true" + EMSRequest.strategyorderid);
                                LastOrder = SelectedItem_Orders;
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Shows a modal warning box; since it creates a window, the export methods running on pool
        /// threads route it through the dispatcher.
        /// </summary>
        private void showMessage(string message)
        {
            MessageBoxGUI messageBox = new MessageBoxGUI();
            messageBox.setWarnMsg(message);
            messageBox.ShowDialog();
        }

        public bool StcCodeStatus { get => stcCodeStatus; set => stcCodeStatus = value; }

        /// <summary>
        /// Asks for a target file named with the current timestamp by default; on confirmation it
        /// copies the parent table's schema, without rows, into ExportDV and starts the export on a
        /// pool thread. Cancelling the dialog does nothing.
        /// </summary>
        private void OnExportClick()
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "(文本文件*.csv)|*.csv";
            dlg.FileName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_历史母订单记录";
            dlg.AddExtension = true;
            dlg.RestoreDirectory = true;
            if ((bool)dlg.ShowDialog())
            {
                fileName = dlg.FileName;
                this.ExportDV = this.OrdersDV.Table.Clone();

                ThreadPool.QueueUserWorkItem(RequestExportMethod, this.autoEvent);
            }
        }

        /// <summary>
        /// Runs the export while holding the cloned table's row lock, then signals autoEvent.
        /// </summary>
        private void RequestExportMethod(Object state)
        {
            lock (this.ExportDV.Rows.SyncRoot)
            {
                RequestExportOrders();
            }
            // 发出异步操作完成的信号   
            this.autoEvent.Set();
        }

        private string fileName = "";
        private AutoResetEvent autoEvent = new AutoResetEvent(false);
        /// <summary>
        /// Exports every parent order matching Request, not only the loaded page: a one-row probe
        /// learns totalSize, then pages of 1000 are fetched and written to the CSV stream. The
        /// success box appears only when the rows written equal the probed total.
        /// </summary>
        public void RequestExportOrders()
        {
            StreamWriter sw = null;
            try
            {
                sw = ExcelHelper.Instance.createStream(fileName);
                if (sw != null)
                {
                    LogHelper.Info($"fileName:{fileName}");
                    List<string> sales = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);
                    StringBuilder salesList = new StringBuilder();
                    salesList.Append(LocalEnv.UserInfo.UserName).Append(",");
                    foreach (string salesId in sales)
                    {
                        salesList.Append(salesId).Append(",");
                    }
                    var req = new QueryHisOrderReq();

                    // The user list is built exactly as in RequestOrders, so the export covers the
                    // same owners as the grid.
                    req.userName = salesList.ToString() ;
                    // This first call only learns totalSize; its single row is not written.
                    req.pageSize = 1;
                    req.pageNum = 1;
                    req.startDate = Request.startDate;
                    req.endDate = Request.endDate;
                    req.orderId = Request.orderId;
                    req.securityid = Request.securityid;
                    req.orderstatus = Request.orderstatus;
                    req.firmflag = Request.firmflag;
                    TBookHisOrder reply = TBookHandler.Instance.QueryHisOrderForTBook(req);
                    if (reply != null && reply.datas != null)
                    {
                        int maxCount = reply.totalSize;
                        int page = 0;
                        if (maxCount > 0)
                        {
                            // Rounds up to whole pages: 2500 rows gives 2 full pages plus 1, so 3;
                            // 3000 gives exactly 3; a total of 0 gives no pages.
                            page = (maxCount % 1000) == 0 ? maxCount / 1000 : (maxCount / 1000) + 1;
                        }
                        else
                        {
                            page = 0;
                        }

                        int count = 0;

                        // Pages are fetched as 0 to page-1, the same zero-based numbering
                        // RequestOrders uses.
                        for (int i = 0; i < page; i++)
                        {
                            req.pageNum = i;
                            req.pageSize = 1000;
                            TBookHisOrder pageReply = TBookHandler.Instance.QueryHisOrderForTBook(req);
                            if (pageReply != null && pageReply.datas != null && pageReply.datas.Count > 0)
                            {
                                foreach (GarrizaMdtTakerOrders be in pageReply.datas)
                                {
                                    lock (string.Intern(be.orderid))
                                    {
                                        ExportPo ep = toExportOrder(be);   
                                        // The running count is passed with each record, so the
                                        // helper receives the position of the row in the file.
                                        ExcelHelper.Instance.SaveDataToCSVFile(ep, fileName, sw, count, "HisOrders");

                                        count++;
                                    }
                                }
                            }
                        }

                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                // If a page comes back empty or the total changes between the
                                // probe and the page calls, the counts differ and the failure box
                                // is shown; with a total of 0 no pages run and 0 equals 0 gives
                                // the success box.
                                if (count == maxCount)
                                {
                                    showMessage("导出成功");
                                }
                                else
                                {
                                    showMessage("导出失败");
                                }
                            }));
                    }
                    if (sw != null)
                    {
                        // The stream is disposed here and again in finally; a second Dispose on a
                        // StreamWriter has no effect.
                        sw.Dispose();
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            showMessage("导出失败");
                        }));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("RequestExportOrders", ex);
                Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            showMessage("导出失败");
                        }));
            }
            finally
            {
                if (sw != null)
                {
                    sw.Dispose();
                }
            }
        }
        /// <summary>
        /// Turns one parent order into a CSV record: codes become display text through FindEnum
        /// tables, a time-in-force of "0" gets a fixed label while other codes leave it unset, and
        /// the update time is split into separate time and date fields.
        /// </summary>
        private ExportPo toExportOrder(GarrizaMdtTakerOrders obj)
        {
            ExportPo po = new ExportPo();
            po.STCCode = obj.orderid;
            po.Qty = obj.orderqty.ToString();
            po.Side = ComboSourceUtil.Instance.FindEnum(obj.side, "side");
            po.SecurityID = obj.securityid;
            po.Symbol = obj.symbol;
            po.SettlType = ComboSourceUtil.Instance.FindEnum(obj.settltype, "settletype");
            po.FirmFlag = ComboSourceUtil.Instance.FindEnum(obj.firmflag, "firmflag");
            if (obj.timeinforce == "0")
            {
                po.TimeInForce = "限价LMT单";
            }

            // The status text comes from the exectype field looked up in the "ordstatus" table.
            po.OrderStatus = ComboSourceUtil.Instance.FindEnum(obj.exectype, "ordstatus");
            // Decimal.Parse throws on text that is not a number; that ends the export through the
            // caller's catch, which logs it and shows the failure box.
            po.Price = string.Format("{0:N4}", Decimal.Parse(obj.price.ToString()));
            po.MyDealer = obj.counterpartyname;
            
            po.Veneues = ComboSourceUtil.Instance.FindEnum(obj.venues, "venues");
            string venuesSelectDisplay = "TradeBook";
            po.VenuesSelectDisplay = venuesSelectDisplay;
            po.UpdateTime = TimeUtils.Instance.ToTime(CommonUtils.ConvertToDateTime(obj.updatetime).ToString());
            po.UpdateDate = TimeUtils.Instance.ToDate(CommonUtils.ConvertToDateTime(obj.updatetime).ToString());

            return po;
        }

        private DataTable ExportDV;
        private DataTable EMSExportDV;
        private string EMSfileName = "";
        private AutoResetEvent EMSautoEvent = new AutoResetEvent(false);
        /// <summary>
        /// Child counterpart of OnExportClick: same dialog with a different default file name, a
        /// schema copy of the child table, and the export on a pool thread.
        /// </summary>
        private void EMSOnExportClick()
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "(文本文件*.csv)|*.csv";
            dlg.FileName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_历史子订单记录";
            dlg.AddExtension = true;
            dlg.RestoreDirectory = true;

            if ((bool)dlg.ShowDialog())
            {
                EMSfileName = dlg.FileName;
                this.EMSExportDV = this.EMSOrdersDV.Table.Clone();

                ThreadPool.QueueUserWorkItem(RequestEMSExportMethod, this.EMSautoEvent);
            }
        }
        /// <summary>
        /// Runs the child export while holding the cloned child table's row lock, then signals
        /// EMSautoEvent.
        /// </summary>
        private void RequestEMSExportMethod(Object state)
        {
            lock (this.EMSExportDV.Rows.SyncRoot)
            {
                RequestEMSExportOrders();
            }
            // 发出异步操作完成的信号   
            this.EMSautoEvent.Set();
        }
     
        /// <summary>
        /// Exports every child order matching EMSRequest, copying its dates, parent id, security,
        /// symbol, status, firm and venue filters into a separate request so paging does not
        /// disturb the grid's own request.
        /// </summary>
        private void RequestEMSExportOrders()
        {
            StreamWriter sw = null;
            try
            {
                sw = ExcelHelper.Instance.createStream(EMSfileName);
                if (sw != null)
                {
                    LogHelper.Info($"EMSfileName:{EMSfileName}");

                    var req = new QueryOrderReq();
                    req.userName = LocalEnv.UserInfo.UserName;
                    // A one-row probe for totalSize, as in the parent export.
                    req.pageSize = 1;
                    req.pageNum = 1;
                    req.dealTimeBegin = EMSRequest.dealTimeBegin;
                    req.dealTimeEnd = EMSRequest.dealTimeEnd;
                    req.strategyorderid = EMSRequest.strategyorderid;
                    req.securityid = EMSRequest.securityid;
                    req.symbol = EMSRequest.symbol;
                    req.orderStatus = EMSRequest.orderStatus;
                    req.firmflag = EMSRequest.firmflag;
                    req.strategyordervenues = EMSRequest.strategyordervenues;
                   
                        TBookOrder reply = MarketExecHandler.Instance.QueryOrderForEMS(req);
                        if (reply != null && reply.datas != null)
                        {
                            int maxCount = reply.totalSize;
                            int page = 0;
                            if (maxCount > 0)
                            {
                                // Same round-up: 1001 rows gives 1 full page plus 1, so 2 pages.
                                page = (maxCount % 1000) == 0 ? maxCount / 1000 : (maxCount / 1000) + 1;
                            }
                            else
                            {
                                page = 0;
                            }

                            int count = 0;

                            for (int i = 0; i < page; i++)
                            {
                                req.pageNum = i;
                                req.pageSize = 1000;
                                TBookOrder pageReply = MarketExecHandler.Instance.QueryOrderForEMS(req);
                                if (pageReply != null && pageReply.datas != null && pageReply.datas.Count > 0)
                                {
                                    foreach (ExecutionReport be in pageReply.datas)
                                    {
                                        // Locks on the interned OrderID text for each record
                                        // written.
                                        lock (string.Intern(be.OrderID))
                                        {
                                            ExportPo ep = toEMSExportOrder(be);
                                            ExcelHelper.Instance.SaveDataToCSVFile(ep, fileName, sw, count, "HisEMSOrders");
                                            count++;
                                        }
                                    }
                                }
                            }

                            Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {
                                    // Success requires the written count to equal the probed
                                    // total, as in the parent export.
                                    if (count == maxCount)
                                    {
                                        showMessage("导出成功");
                                    }
                                    else
                                    {
                                        showMessage("导出失败");
                                    }


                                }));
                        }

                        if (sw != null)
                        {
                            sw.Dispose();
                        }
                  
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(
                       new Action(() =>
                       {
                           showMessage("导出失败");
                       }));
                }
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.BeginInvoke(
                      new Action(() =>
                      {
                          showMessage("导出失败");
                      }));
                LogHelper.Error("RequestEMSExportOrders", ex);


            }
            finally
            {
                if (sw != null)
                {
                    sw.Dispose();
                }
            }
        }

        /// <summary>
        /// Turns one child report into a CSV record; beyond the parent mapping it carries the
        /// parent id, net price, executed quantity, sales name and folder.
        /// </summary>
        private ExportPo toEMSExportOrder(ExecutionReport obj)
        {
            ExportPo po = new ExportPo();
            po.STCCode = obj.ClOrdID;
            po.StrategyOrderId = obj.StrategyOrderId;
            po.Qty = obj.OrderQty;
            po.Side = ComboSourceUtil.Instance.FindEnum(obj.Side, "side");
            po.SecurityID = obj.SecurityID;
            po.Symbol = obj.Symbol;
            po.SettlType = ComboSourceUtil.Instance.FindEnum(obj.SettlType, "settletype");
            po.FirmFlag = ComboSourceUtil.Instance.FindEnum(obj.FirmFlag, "firmflag");
            // "0" gets the limit label; "3" gets one of two labels depending on whether IocTimeOut
            // is empty; any other code leaves the field unset.
            if (obj.TimeInForce == "0")
            {
                po.TimeInForce = "限价LMT单";
            }
            else if (obj.TimeInForce == "3")
            {
                if (string.IsNullOrEmpty(obj.IocTimeOut))
                {
                    po.TimeInForce = "点价IOC单";
                }
                else
                {
                    po.TimeInForce = "点价FAK单";
                }
            }
            po.OrderStatus = ComboSourceUtil.Instance.FindEnum(obj.ExecType, "ordstatus");
            // Price is parsed strictly with Decimal.Parse, while NetPrice goes through
            // ConvertToDecimal and shows "--" for zero.
            po.Price = string.Format("{0:N4}", Decimal.Parse(obj.Price));
            po.NetPrice = (CommonUtils.ConvertToDecimal(obj.NetPrice) == 0 ? "--" : string.Format("{0:N4}", CommonUtils.ConvertToDecimal(obj.NetPrice)));
            po.ExecQty = CommonUtils.ConvertToLong(obj.CumQty) == 0 ? "" : CommonUtils.ConvertToLong(obj.CumQty).ToString();
            po.MyDealer = obj.PartySubName;
           
            // The venue column is looked up from StrategyOrderVenues in the "venues" table, and
            // the selection column from Venues in the "venues_exe" table.
            po.Veneues = ComboSourceUtil.Instance.FindEnum(obj.StrategyOrderVenues, "venues");
            po.VenuesSelectDisplay = ComboSourceUtil.Instance.FindEnum(obj.Venues, "venues_exe"); 
            po.UpdateTime = TimeUtils.Instance.ToTime(CommonUtils.ConvertToDateTime(obj.UpdateTime).ToString());
            po.UpdateDate = TimeUtils.Instance.ToDate(CommonUtils.ConvertToDateTime(obj.UpdateTime).ToString());
            po.SalesID = obj.SalesName;
            po.FolderName = obj.FolderName;
            return po;
        }
    }
}
