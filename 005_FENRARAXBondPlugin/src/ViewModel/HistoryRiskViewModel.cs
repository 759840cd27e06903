/*
 * Keeps a grid of historical risk-control records and exports them to a CSV file. Queries go
 * through RiskHandler.queryRisk with a RiskHistoryReq that the filter method fills in, always in
 * pages of 1000. Each returned RiskMsg becomes one row in a lazily built DataTable that the WPF
 * grid reads through a sorted DataView. Row writes happen under LockObj, which is also registered
 * with WPF for collection synchronization. Loading and export run on thread-pool threads and hand
 * UI work to the application dispatcher, so the worker and UI threads share the table, the request
 * object and the paging properties.
 */
using CefSharp;
using CefSharp.Wpf;
using FENRARA.Common.Handler.Risk;
using FENRARA.Common.Model.Export;
using FENRARA.Common.Model.Risk;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.CustomUI;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.Model;
using FENRARA.XBond.Plugin.Utils;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;

namespace FENRARA.XBond.Plugin.ViewModel
{
    //委托控制录入历史风控ViewModel
    public class HistoryRiskViewModel : ViewModelBase
    {
        #region 委托控制录入历史基础字段

        /// <summary>
        /// 表格字段定义
        /// </summary>
        public const string KEY_FIELD = "Key";
        /// <summary>
        /// Column names for the grid table: RiskDV builds one column per constant, and UpdateData
        /// writes each RiskMsg field into the column of the same meaning, so adding a field means
        /// touching both places.
        /// </summary>
        public const string ORDERID_FIELD = "Orderid";
        public const string CLORDID_TYPE_FIELD = "Clordid";
        public const string QUOTEID_FIELD = "Quoteid";
        public const string MDREQID_FIELD = "MdReqid";
        public const string VENUE_TYPEGW_FIELD = "Venuetypegw";
        public const string VENUES_FIELD = "Venues";
        public const string SECURITYID_FIELD = "Securityid";
        public const string SYMBOL_FIELD = "Symbol";
        public const string SYMBOL_TYPE_FIELD = "Symboltype";
        public const string MARKERINDICATOR_FIELD = "Marketindicator";
        public const string PRATYSUBID_FIELD = "Partysubid";
        public const string VENUEUSERSID_FIELD = "Venueusersid";
        public const string USERNAME_FIELD = "Username";
        public const string RULE_FIELD = "Rule";
        public const string SIDE_FIELD = "Side";
        public const string PRICE_FIELD = "Price";
        public const string ORDERQTY_FIELD = "Orderqty";
        public const string ORDTYPE_FIELD = "Ordtype";
        public const string SETTLTYPE_FIELD = "SettlType";
        public const string CURRENCY_FIELD = "Currency";
        public const string TRADEDATE_FIELD = "Tradedate";
        public const string VALIDUNTITIME_FIELD = "Validuntitime";
        public const string TIMEINFORCE_FIELD = "Timeinforce";
        public const string TERMINAL_FIELD = "Terminal";
        public const string REMARK_FIELD = "Remark";
        public const string CREATETIME_FIELD = "Createtime";
        public const string UPDATETIME_FIELD = "Updatetime";
        public const string PARTYSUBNAME_FIELD = "Partysubname";
        public const string YIELD_FIELD = "Yield";
        public const string NETPRICE_FIELD = "Netprice";
        public const string PARTYNAME_FIELD = "Partyname";
        public const string USERID_FIELD = "Userid";
        public const string FIRMFLAG_FIELD = "Firmflag";
        public const string WHOLEFLAG_FIELD = "Wholeflag";
        public const string NAME_FIELD = "Name";
        public const string QUANTID_FIELD = "Quantid";
        public const string VENUESRDMNUM_FIELD = "Venuesrdmnum";
        public const string SELFSELECTVENUES_FIELD = "Selfselectvenues";
        public const string VENUESSELECTF_FIELD = "Venuesselectf";
        public const string VENUES_SELECT_DISPLAY_FIELD = "VenuesSelectDisplay";
        public const string RISKMANUALCK_FIELD = "Riskmanualck";
        public const string CROSSVENUES_FIELD = "Crossvenues";
        public const string INSTITUTIONID_FIELD = "Institutionid";
        public const string INSTITUTIONNAME_FIELD = "Institutionname";
        public const string TRADERID_FIELD = "Traderid";
        public const string TRADERNAME_FIELD = "Tradername";
        //委托控制录入界面需展示出具体处罚的规则和原因
        public const string TYPE_FIELD = "Type";
        public const string INDICATOR_FIELD = "Indicator";
        public const string INDICATORVALUE_FIELD = "Indicatorvalue";
        public const string INDICATORLIMITVALUE_FIELD = "Indicatorlimitvalue";
        public const string INDICATORSOURCE_FIELD = "Indicatorsource";
        public const string RESULT_FIELD = "Result";
        #endregion

        /// <summary>
        /// The view that owns the mask overlay and the IsLoad flag; RequestData and the filter
        /// reload call into it, so it must be set before Init or any filter is applied.
        /// </summary>
        private HistoryRiskView historyView;

        public ICommand ExportCommand
        {
            // A new RelayCommand is created on every read of the property, so bindings that read
            // it twice get two command objects.
            get { return new RelayCommand(OnExportClick); }
        }

        /// <summary>
        /// Backing field for RiskDV, created on first read and never replaced, so all readers share
        /// one table.
        /// </summary>
        private DataView _RiskDV = null;
        /// <summary>
        /// Shared query state: the constructor seeds the date range, the filter method overwrites
        /// fields, and RequestData and RequestExport read from it.
        /// </summary>
        private RiskHistoryReq request = new RiskHistoryReq();
        private int totalCount;
        /// <summary>
        /// Page number sent to the server; reset to 0 before each full reload.
        /// </summary>
        private int index;
        /// <summary>
        /// Lock guarding the grid table; it is also the lock handed to WPF's collection
        /// synchronization in the constructor.
        /// </summary>
        private object lockObj = new object();
        public HistoryRiskView HistoryView 
        { 
            get { return historyView; } 
            set { historyView = value; } 
        }

        public RiskHistoryReq Request
        {
            get { return request; }
            set
            {
                request = value;
                OnPropertyChanged("Request");
            }
        }

        public int TotalCount
        {
            get { return totalCount; }
            set
            {
                totalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        public int Index
        {
            get { return index; }
            set
            {
                // Unlike the other bound properties, this setter raises no change notification.
                index = value;
            }
        }

        /// <summary>
        /// Paging control whose RecordCount is set from the server's total on each RequestData
        /// reply; it must be assigned before a reply arrives.
        /// </summary>
        private PageControl _pageControl = null;
        public PageControl PageControl
        {
            set
            {
                _pageControl = value;
                OnPropertyChanged("PageControl");
            }
            get { return _pageControl; }
        }
        /// <summary>
        /// Set to "0" when the total exceeds one page of 1000 records and to an empty string
        /// otherwise.
        /// </summary>
        private string pageVisible;
        public string PageVisible
        {
            set
            {
                pageVisible = value;
                OnPropertyChanged("PageVisible");
            }
            get { return pageVisible; }
        }

        /// <summary>
        /// Worker queue created in the constructor with UpdateData as its handler and disposed in
        /// the finalizer.
        /// </summary>
        ThreadQueue<RiskMsg> _ProcessThreadQueue = null;
        /// <summary>
        /// Yesterday and today on the server clock as yyyy-MM-dd text, used as the default date
        /// filter and as the reset value when the date filter is cleared.
        /// </summary>
        private string day = "";
        private string today = "";
        /// <summary>
        /// Target path chosen in the save dialog; RequestExport reads it on the worker thread.
        /// </summary>
        private string fileName = "";
        /// <summary>
        /// Signalled by RequestExportMethod after an export finishes.
        /// </summary>
        private AutoResetEvent autoEvent = new AutoResetEvent(false);
        public object LockObj
        {
            get
            {
                return lockObj;
            }
        }

        public DataView RiskDV
        {
            get
            {
                // Creation is done inside the lock so that two threads reading the property at
                // once cannot each build a table.
                lock (LockObj)
                {
                    if (_RiskDV == null)
                    {
                        // The view wraps a brand-new table, so the columns added through
                        // _RiskDV.Table below define the grid's whole schema.
                        _RiskDV = new DataTable().DefaultView;
                        _RiskDV.Table.Columns.Add(new DataColumn(KEY_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(ORDERID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(CLORDID_TYPE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(QUOTEID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(MDREQID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(VENUE_TYPEGW_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(VENUES_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(SECURITYID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(SYMBOL_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(SYMBOL_TYPE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(MARKERINDICATOR_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(PRATYSUBID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(VENUEUSERSID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(USERNAME_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(RULE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(SIDE_FIELD, typeof(string)));
                        // Price, Yield and Netprice are decimal and Orderqty is long so the grid
                        // sorts them by number; the rest are strings.
                        _RiskDV.Table.Columns.Add(new DataColumn(PRICE_FIELD, typeof(decimal)));
                        _RiskDV.Table.Columns.Add(new DataColumn(ORDERQTY_FIELD, typeof(long)));
                        _RiskDV.Table.Columns.Add(new DataColumn(ORDTYPE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(SETTLTYPE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(CURRENCY_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(TRADEDATE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(VALIDUNTITIME_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(TIMEINFORCE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(TERMINAL_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(REMARK_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(CREATETIME_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(UPDATETIME_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(PARTYSUBNAME_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(YIELD_FIELD, typeof(decimal)));
                        _RiskDV.Table.Columns.Add(new DataColumn(NETPRICE_FIELD, typeof(decimal)));
                        _RiskDV.Table.Columns.Add(new DataColumn(PARTYNAME_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(USERID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(FIRMFLAG_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(WHOLEFLAG_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(NAME_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(QUANTID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(VENUESRDMNUM_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(SELFSELECTVENUES_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(VENUESSELECTF_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(RISKMANUALCK_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(CROSSVENUES_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(INSTITUTIONID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(INSTITUTIONNAME_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(TRADERID_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(TRADERNAME_FIELD, typeof(string)));
                        //委托控制录入界面需展示出具体处罚的规则和原因
                        _RiskDV.Table.Columns.Add(new DataColumn(TYPE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(INDICATOR_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(INDICATORVALUE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(INDICATORLIMITVALUE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(INDICATORSOURCE_FIELD, typeof(string)));
                        _RiskDV.Table.Columns.Add(new DataColumn(RESULT_FIELD, typeof(string)));
                        //ADD BEGIN 委托控制录入显示报价方式字段
                        _RiskDV.Table.Columns.Add(new DataColumn(VENUES_SELECT_DISPLAY_FIELD, typeof(string)));
                        //ADD END 委托控制录入显示报价方式字段
                        _RiskDV.Sort = CREATETIME_FIELD + " desc";
                    }
                    // The default sort puts the newest Createtime first; the column is a string,
                    // so the order is textual and depends on the timestamps sharing one fixed
                    // format.
                    return _RiskDV;
                }
            }
        }
        /// <summary>
        /// Empty schema copy of the grid table made on each export click; its row collection's
        /// SyncRoot serves as the export lock.
        /// </summary>
        private DataTable ExportDV;

        public HistoryRiskViewModel()
        {
            // Registers LockObj with WPF so the grid can read the view while other threads change
            // the table, provided those threads hold the same lock.
            BindingOperations.EnableCollectionSynchronization(RiskDV, LockObj);
            _ProcessThreadQueue = new ThreadQueue<RiskMsg>(UpdateData);
            // Default query window runs from yesterday to today by server time, for example server
            // date 2024-03-10 gives dealTimeBegin "2024-03-09" and dealTimeEnd "2024-03-10".
            day = DateTimeEx.ServerTime.AddDays(-1).ToString("yyyy-MM-dd");
            today = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");
            request.dealTimeBegin = day;
            request.dealTimeEnd = today;
        }

        ~HistoryRiskViewModel()
        {
            // The queue is disposed only if the constructor got far enough to create it.
            if (_ProcessThreadQueue != null)
            {
                _ProcessThreadQueue.Dispose();
            }
        }

        public void Init()
        {
            // Loading runs on a pool thread so the blocking server query does not freeze the UI;
            // the mask is shown first and removed in RequestData's finally block.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    HistoryView.ShowMask(true);
                    // Restarts paging at the first page before the first query.
                    Index = 0;
                    RequestData();
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }, null);
        }

        //清空明细数据
        internal void clear()
        {
            // Row removal is queued on the dispatcher, so it runs later on the UI thread and the
            // lock here is released before the rows are actually deleted.
            try
            {
                lock (RiskDV)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // UpdateData accepts every row it adds, so rows are Unchanged here and
                        // Delete only marks them Deleted; the Rows collection keeps its size
                        // during the loop and AcceptChanges below removes them all at once.
                        foreach (DataRow dr in RiskDV.Table.Rows)
                        {
                            dr.BeginEdit();
                            dr.Delete();
                            dr.EndEdit();
                        }
                        RiskDV.Table.AcceptChanges();
                    }));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        //更新变化的明细数据
        private void UpdateData(RiskMsg obj)
        {
            // Turns one RiskMsg into a grid row, copying fields column by column and adding a
            // computed quote-mode text; any exception is logged and the row is skipped.
            try
            {
                // Same lock that WPF uses for the grid, so the UI never sees a half-filled row.
                lock (LockObj)
                {
                    DataRow dr = RiskDV.Table.NewRow();
                    dr.BeginEdit();
                    // Key holds the client order id, the same value as the Clordid column.
                    dr[KEY_FIELD] = obj.clordid;
                    dr[ORDERID_FIELD] = obj.orderid;
                    dr[CLORDID_TYPE_FIELD] = obj.clordid;
                    dr[QUOTEID_FIELD] = obj.quoteid;
                    dr[MDREQID_FIELD] = obj.mdReqid;
                    dr[VENUE_TYPEGW_FIELD] = obj.venuetypegw;
                    dr[VENUES_FIELD] = obj.venues;
                    dr[SECURITYID_FIELD] = obj.securityid;
                    dr[SYMBOL_FIELD] = obj.symbol;
                    dr[SYMBOL_TYPE_FIELD] = obj.symboltype;
                    dr[MARKERINDICATOR_FIELD] = obj.marketindicator;
                    dr[PRATYSUBID_FIELD] = obj.partysubid;
                    dr[VENUEUSERSID_FIELD] = obj.venueusersid;
                    dr[USERNAME_FIELD] = obj.username;
                    dr[RULE_FIELD] = obj.rule;
                    dr[SIDE_FIELD] = obj.side;
                    dr[PRICE_FIELD] = obj.price;
                    // The quantity goes through its text form into a long, matching the long
                    // Orderqty column.
                    dr[ORDERQTY_FIELD] = CommonUtils.ConvertToLong(obj.orderqty.ToString());
                    dr[ORDTYPE_FIELD] = obj.ordtype;
                    dr[SETTLTYPE_FIELD] = obj.settltype;
                    dr[CURRENCY_FIELD] = obj.currency;
                    dr[TRADEDATE_FIELD] = obj.tradedate;
                    dr[VALIDUNTITIME_FIELD] = obj.createtime;
                    dr[TIMEINFORCE_FIELD] = obj.timeinforce;
                    dr[TERMINAL_FIELD] = obj.terminal;
                    dr[REMARK_FIELD] = obj.remark;
                    dr[CREATETIME_FIELD] = obj.createtime;
                    dr[UPDATETIME_FIELD] = obj.updatetime;
                    dr[PARTYSUBNAME_FIELD] = obj.partysubname;
                    dr[YIELD_FIELD] = obj.yield;
                    dr[NETPRICE_FIELD] = obj.netprice;
                    dr[PARTYNAME_FIELD] = obj.partyname;
                    dr[USERID_FIELD] = obj.userid;
                    dr[FIRMFLAG_FIELD] = obj.firmflag;
                    dr[WHOLEFLAG_FIELD] = obj.wholeflag;
                    dr[NAME_FIELD] = obj.name;
                    dr[QUANTID_FIELD] = obj.quantid;
                    dr[VENUESRDMNUM_FIELD] = obj.venuesrdmnum;
                    dr[SELFSELECTVENUES_FIELD] = obj.selfselectvenues;
                    dr[VENUESSELECTF_FIELD] = obj.venuesselectf;
                    dr[RISKMANUALCK_FIELD] = obj.riskmanualck;
                    dr[CROSSVENUES_FIELD] = obj.crossvenues;
                    dr[INSTITUTIONID_FIELD] = obj.institutionid;
                    dr[INSTITUTIONNAME_FIELD] = obj.institutionname;
                    dr[TRADERID_FIELD] = obj.traderid;
                    dr[TRADERNAME_FIELD] = obj.tradername;
                    //委托控制录入界面需展示出具体处罚的规则和原因
                    dr[TYPE_FIELD] = obj.type;
                    dr[INDICATOR_FIELD] = obj.indicator;
                    dr[INDICATORVALUE_FIELD] = obj.indicatorvalue;
                    dr[INDICATORLIMITVALUE_FIELD] = obj.indicatorlimitvalue;
                    dr[INDICATORSOURCE_FIELD] = obj.indicatorsource;
                    dr[RESULT_FIELD] = obj.result;

                    //ADD BEGIN 委托控制录入显示报价方式字段  
                    string rst = "TradeBook";
                    //默认：指定报价方数量=场所报价方+自动选择已请求的IDB 
                    if (obj.venuesselectf == "2")
                    {
                        // Mode "2": with venuesrdmnum "3" the display becomes "默认+3家"; with an
                        // empty or null count it is just "默认". Any mode other than "2" or "3"
                        // keeps "TradeBook".
                        if (!string.IsNullOrEmpty(obj.venuesrdmnum))
                        {
                            rst = "默认+" + obj.venuesrdmnum + "家";
                        }
                        else
                        {
                            rst = "默认";
                        }
                    }
                    else if (obj.venuesselectf == "3")
                    {
                        //指定：报价方取指定的报价方 
                        StringBuilder selfselectvenues = new StringBuilder();
                        // Mode "3": selfselectvenues is a comma-separated list; empty pieces
                        // between commas are skipped.
                        foreach (var venues in obj.selfselectvenues.Split(','))
                        {
                            if (!string.IsNullOrEmpty(venues))
                            {
                                // Only the text after the first '-' is looked up as a venue code,
                                // so "a-X" looks up "X"; a piece with no '-' gives IndexOf -1 and
                                // the whole piece is looked up. Each result is wrapped in angle
                                // brackets.
                                var venue = ComboSourceUtil.Instance.FindEnum(venues.Substring(venues.IndexOf('-') + 1), "venues");
                                selfselectvenues.Append(
                                        "<" + venue + ">");

                            }
                        }

                        // For example two resolved venues give "指定<v1><v2>"; if every piece was
                        // empty the result is just "指定".
                        rst = string.Format("指定{0}", selfselectvenues);
                    }
                    //意向单的报价方为iDBPriceEngine
                    if (obj.venues.Equals("IDB"))
                    {
                        // Applied after the mode checks, so an IDB record always shows an empty
                        // quote mode whatever venuesselectf holds.
                        rst = "";
                    }
                    dr[VENUES_SELECT_DISPLAY_FIELD] = rst;
                    //ADD END 委托控制录入显示报价方式字段
                    RiskDV.Table.Rows.Add(dr);
                    // The row is added before EndEdit, and AcceptChanges then marks it Unchanged,
                    // which clear relies on so Delete only marks rows.
                    dr.EndEdit();
                    RiskDV.Table.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("UpdateMsg Method", ex);
            }
        }

        //拿交易明细数据（第一次查询）
        public void RequestData()
        {
            // Sends one page query and, on the UI thread, fills the paging state and adds each
            // returned record through UpdateData. It blocks on the server call, so callers run it
            // on a pool thread.
            try
            {
                // Page size is fixed at 1000, the same size the PageVisible threshold and the
                // export loop use.
                request.pageSize = 1000.ToString();
                // Index is 0 for every reload made in this class, so a reload fetches the first
                // page only.
                request.pageNum = Index.ToString();
                request.userName = LocalEnv.UserInfo.UserName;
                RiskHistoryReplyPo reply = RiskHandler.Instance.queryRisk(request);
                // A null reply or null Datas leaves the grid and counters untouched; only the
                // finally block runs.
                if (reply != null && reply.Datas != null)
                {
                    // Dispatched work runs on the UI thread after this method may already have
                    // returned, so the finally block can hide the mask before the rows appear.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        TotalCount = reply.totalSize;
                        PageControl.RecordCount = reply.totalSize;
                        // For example totalSize 1500 sets PageVisible to "0"; totalSize 1000 or
                        // less sets it to an empty string.
                        if (TotalCount > 1000) {
                            PageVisible = "0";
                        }
                        else
                        {
                            PageVisible = "";
                        }
                        foreach (RiskMsg obj in reply.Datas)
                        {
                            // UpdateData runs on the UI thread here and takes LockObj itself; Sort
                            // on RiskDV places each new row by Createtime.
                            this.UpdateData(obj);
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("RequestMsg", ex);
            }
            finally
            {
                // Runs on the worker thread whether the query succeeded, returned nothing or
                // threw, so the mask is always removed.
                HistoryView.IsLoad = true;
                HistoryView.ShowMask(false);
            }
        }

        /// <summary>
        /// Turns the filter panel's selections into fields of Request, then clears the grid and
        /// reloads the first page on a pool thread. Keys missing from the dictionary leave their
        /// Request fields as they were.
        /// </summary>
        internal void ProcessMsgsFilterCondition(Dictionary<string, IList> dealsFilterDic)
        {
            if (dealsFilterDic.ContainsKey("TransactDate"))
            {
                IList list = dealsFilterDic["TransactDate"];
                // A non-empty date list is read as start at index 0 and end at index 1; an empty
                // list resets the range to the constructor's yesterday-to-today defaults.
                if (list.Count > 0)
                {
                    DateTime start = Convert.ToDateTime(list[0].ToString());
                    DateTime end = Convert.ToDateTime(list[1].ToString());
                    // When TimeUtils reports the span as too long, a warning dialog is shown and
                    // the method returns before any Request field is changed or a reload starts.
                    if (TimeUtils.Instance.TimeLengthMoreThanMonth(start, end))
                    {
                        showMessage("界面不支持半年以上风控信息筛选，请修改日期区间");
                        return;
                    }
                    // The dates are stored in the text form they came in, not the parsed DateTime
                    // values.
                    Request.dealTimeBegin = list[0].ToString();
                    Request.dealTimeEnd = list[1].ToString();
                }
                else
                {
                    Request.dealTimeBegin = day;
                    Request.dealTimeEnd = today;

                }
            }
            if (dealsFilterDic.ContainsKey("Types"))
            {
                IList list = dealsFilterDic["Types"];
                StringBuilder sb = new StringBuilder();
                // Each selected ListBoxItem label maps to a type code: "提醒" to 1, "2次提醒" to 3 and
                // "禁止" to 2, so selecting all three in that order gives "1,3,2". Labels outside
                // these three add no code.
                if (list.Count > 0)
                {
                    foreach (ListBoxItem listBoxItem in list)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        if (listBoxItem.Content.ToString() == "提醒")
                        {
                            sb.Append("1");
                        }
                        //历史风控记录增加2次提醒选项
                        else if (listBoxItem.Content.ToString() == "2次提醒")
                        {
                            sb.Append("3");
                        }
                        else if (listBoxItem.Content.ToString() == "禁止")
                        {
                            sb.Append("2");
                        }
                    }
                }
                // With nothing mapped, type is sent as an empty string.
                if (sb.Length > 0)
                {
                    Request.type = sb.ToString();
                }
                else
                {
                    Request.type = "";
                }
            }
            //风控管理以及风控查询界面新增系统级场所筛选
            if (dealsFilterDic.ContainsKey(VENUES_FIELD))
            {
                IList list = dealsFilterDic[VENUES_FIELD];
                StringBuilder sb = new StringBuilder();
                // Venue labels map to codes: "人工" to MANUAL, "销售工作台" to IDB and "量化" to QUANT,
                // joined with commas.
                if (list.Count > 0)
                {
                    foreach (ListBoxItem listBoxItem in list)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        if (listBoxItem.Content.ToString() == "人工")
                        {
                            sb.Append("MANUAL");
                        }
                        else if (listBoxItem.Content.ToString() == "销售工作台")
                        {
                            sb.Append("IDB");
                        }
                        else if (listBoxItem.Content.ToString() == "量化")
                        {
                            sb.Append("QUANT");
                        }
                    }
                }
                if (sb.Length > 0)
                {
                    Request.venues = sb.ToString();
                }
                else
                {
                    Request.venues = "";
                }
            }
            if (dealsFilterDic.ContainsKey(FIRMFLAG_FIELD))
            {
                IList list = dealsFilterDic[FIRMFLAG_FIELD];
                StringBuilder sb = new StringBuilder();
                // Firm labels map to flags: "firm" to 1 and "nonfirm" to 0, so choosing both gives
                // "1,0".
                if (list.Count > 0)
                {
                    foreach (ListBoxItem listBoxItem in list)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        if (listBoxItem.Content.ToString() == "firm")
                        {
                            sb.Append("1");
                        }
                        else if (listBoxItem.Content.ToString() == "nonfirm")
                        {
                            sb.Append("0");
                        }
                    }
                }
                if (sb.Length > 0)
                {
                    Request.firmflag = sb.ToString();
                }
                else
                {
                    Request.firmflag = "";
                }
            }
            // The status entry holds one CheckBox; checked filters on the cancelled-quote result
            // text, unchecked clears that filter. An empty list leaves operationResult unchanged.
            if (dealsFilterDic.ContainsKey("Status"))
            {
                IList list = dealsFilterDic["Status"];
                if (list.Count > 0)
                {
                    CheckBox cb = (CheckBox)list[0];
                    if (cb.IsChecked.Value)
                    {
                        Request.operationResult = "取消报价";
                    }
                    else
                    {
                        Request.operationResult = "";
                    }
                }
            }
            // Reload order matters: clear queues row removal on the dispatcher, the mask is shown,
            // the page is reset to 0 and RequestData queues the new rows, so the removal runs
            // before the new rows are added.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    clear();
                    HistoryView.ShowMask(true);
                    Index = 0;
                    RequestData();
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }, null);
        }   

        /// <summary>
        /// Combo list for the side column, read from ComboSourceUtil each time the property is
        /// read.
        /// </summary>
        public static List<KeyValuePair<string, string>> SideItemSource
        {
            get
            {
                return ComboSourceUtil.Instance.GetComboSource(SIDE_FIELD);
            }
        }

        public static List<KeyValuePair<string, string>> SettleTypeItemSource
        {
            get
            {
                return ComboSourceUtil.Instance.GetComboSource("SettleType");
            }
        }

        public static List<KeyValuePair<string, string>> VenuesItemSource
        {
            get
            {
                return ComboSourceUtil.Instance.GetComboSource(VENUES_FIELD);
            }
        }

        /// <summary>
        /// Shows a modal warning dialog; it has to run on the UI thread, so worker-thread callers
        /// go through the dispatcher, as RequestExport does.
        /// </summary>
        private void showMessage(String message)
        {
            MessageBoxGUI msgBox = new MessageBoxGUI();
            msgBox.setWarnMsg(message);
            msgBox.ShowDialog();
        }

        private void OnExportClick()
        {
            // Asks for a .csv path; the suggested name starts with the local time, for example
            // 20240310153005_历史风控记录.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "(文本文件*.csv)|*.csv";
            sfd.FileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_历史风控记录";
            sfd.AddExtension = true;
            sfd.RestoreDirectory = true;
            var result = sfd.ShowDialog();
            // The dialog returns true only when the user confirmed a path; cancelling leaves
            // fileName and ExportDV as they were.
            if ((bool)result)
            {
                fileName = sfd.FileName;
                // Clone copies the column schema without rows; its row collection becomes the lock
                // used in RequestExportMethod.
                ExportDV = RiskDV.Table.Clone();
                // The export runs on a pool thread so paging through the server does not block the
                // UI.
                ThreadPool.QueueUserWorkItem(RequestExportMethod, autoEvent);
            }          
        }

        private void RequestExportMethod(object state)
        {
            // Holds the lock of the cloned table's rows for the whole export, then signals
            // autoEvent once RequestExport returns.
            lock (ExportDV.Rows.SyncRoot)
            {
                this.RequestExport();
            }
            autoEvent.Set();
        }

        //导出数据
        public void RequestExport()
        {
            // Exports every record that matches the current filter, not just the rows in the grid,
            // by counting first and then reading the server in pages of 1000. The result dialog
            // reports success only when the rows written equal the server's count.
            StreamWriter streamWriter = null;
            try
            {
                streamWriter = FENRARA.XBond.Plugin.Utils.ExcelHelper.Instance.createStream(this.fileName);
                if (streamWriter != null)
                {
                    LogHelper.Info("fileName:" + this.fileName);
                    // A separate request copies the filter fields so paging here does not change
                    // the Request object used by the grid.
                    RiskHistoryReq req = new RiskHistoryReq();
                    req.userName = LocalEnv.UserInfo.UserName;
                    // The first query asks for a single record only to learn totalSize.
                    req.pageSize = "1";
                    req.pageNum = "1";
                    req.dealTimeBegin = this.Request.dealTimeBegin;
                    req.dealTimeEnd = this.Request.dealTimeEnd;
                    req.type = this.Request.type;
                    req.venues = this.Request.venues;
                    req.firmflag = this.Request.firmflag;
                    req.operationResult = this.Request.operationResult;
                    req.orderid = this.Request.orderid;
                    req.securityid= this.Request.securityid;
                   
                    RiskHistoryReplyPo countData = RiskHandler.Instance.queryRisk(req);
                    if (countData != null && countData.Datas != null)
                    {
                        int maxCount = countData.totalSize;
                        int pageCount = 0;
                        if (maxCount > 0)
                        {
                            // Pages are rounded up: 2500 records give 2500 / 1000 + 1 = 3 pages,
                            // 2000 give exactly 2, and 0 gives no pages.
                            pageCount = (maxCount % 1000 == 0) ? maxCount / 1000 : maxCount / 1000 + 1;
                        }
                        else
                        {
                            pageCount = 0;
                        }

                        int count = 0;
                        for (int i = 0; i < pageCount; i++)
                        {
                            // Pages are requested as 0 through pageCount - 1, the same numbering
                            // RequestData uses with Index 0.
                            req.pageNum = i.ToString();
                            req.pageSize = (1000).ToString();
                            RiskHistoryReplyPo reply = RiskHandler.Instance.queryRisk(req);
                            // An empty or null page adds nothing, which leaves count below
                            // maxCount and leads to the failure message.
                            if (reply != null && reply.Datas != null && reply.Datas.Count > 0)
                            {
                                foreach (RiskMsg obj in reply.Datas)
                                {
                                    ExportPo export = toExportPO(obj);
                                    // The running count is passed with each row, so the helper
                                    // knows how many rows are already in the file.
                                    ExcelHelper.Instance.SaveDataToCSVFile(export, fileName, streamWriter, count, "HisRisks");
                                    count += 1;

                                }
                            }
                        }

                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            // Success means every record the count query reported was written; for
                            // example 2500 expected but 2499 written reports failure.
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

                    // The file is closed before the result dialog runs, since that dialog is only
                    // queued on the dispatcher.
                    if (streamWriter != null)
                    {
                        streamWriter.Dispose();
                    }
                }
                else
                {
                    // A null writer from createStream means the file could not be opened, and only
                    // the failure message is shown.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        showMessage("导出失败");
                    }));
                }
            }
            catch (Exception ex)
            {
                // Any exception during counting, paging or writing shows the failure message and
                // is logged.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    showMessage("导出失败");
                }));
                LogHelper.Error("RequestExportOrders", ex);
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds one CSV record from a RiskMsg, turning coded values into display text through
        /// ComboSourceUtil and formatting numbers and times for the file.
        /// </summary>
        private ExportPo toExportPO(RiskMsg obj)
        {
            ExportPo ret = new ExportPo();
            ret.Orderid = obj.orderid;
            ret.SecurityID = obj.securityid;
            ret.Side = ComboSourceUtil.Instance.FindEnum(obj.side, "side");
            ret.FirmFlag = ComboSourceUtil.Instance.FindEnum(obj.firmflag, "firmflag");
            // Price always gets four decimals with group separators, so 99.5 becomes "99.5000" and
            // 1234.5 becomes "1,234.5000" under a culture that uses commas for grouping.
            ret.Price = string.Format("{0:N4}", obj.price);
            // A quantity that converts to 0 is written as an empty cell rather than "0".
            ret.Qty = CommonUtils.ConvertToLong(obj.orderqty.ToString()) == 0 ? "" : CommonUtils.ConvertToLong(obj.orderqty.ToString()).ToString();
            ret.SettlType = ComboSourceUtil.Instance.FindEnum(obj.settltype, "settletype");
            ret.Veneues = ComboSourceUtil.Instance.FindEnum(obj.venues, "venues");
            ret.CrossVenues = ComboSourceUtil.Instance.FindEnum(obj.crossvenues, "crossvenues");
            ret.Type = ComboSourceUtil.Instance.FindEnum(obj.type, "risktype");
            ret.Indicator = obj.indicator;
            ret.Indicatorvalue = obj.indicatorvalue;
            ret.Indicatorlimitvalue = obj.indicatorlimitvalue;
            ret.Indicatorsource = obj.indicatorsource;
            ret.Result = obj.result;
            //ADD BEGIN 委托控制录入显示报价方式字段    
            string rst = "TradeBook";
            //默认：指定报价方数量=场所报价方+自动选择已请求的IDB 
            if (obj.venuesselectf == "2")
            {
                // Same quote-mode rule as the grid row in UpdateData: mode "2" with venuesrdmnum
                // "5" gives "默认+5家", mode "2" with no count gives "默认", and other modes keep
                // "TradeBook".
                if (!string.IsNullOrEmpty(obj.venuesrdmnum))
                {
                    rst = "默认+" + obj.venuesrdmnum + "家";
                }
                else
                {
                    rst = "默认";
                }
            }
            else if (obj.venuesselectf == "3")
            {
                //指定：报价方取指定的报价方
                StringBuilder selfselectvenues = new StringBuilder();
                foreach (var venues in obj.selfselectvenues.Split(','))
                {
                    if (!string.IsNullOrEmpty(venues))
                    {
                        // Looks up the text after the first '-' of each non-empty piece and wraps
                        // the result in angle brackets, as the grid does.
                        var venue = ComboSourceUtil.Instance.FindEnum(venues.Substring(venues.IndexOf('-') + 1), "venues");
                        selfselectvenues.Append(
                                "<" + venue + ">");

                    }
                }

                rst = string.Format("指定{0}", selfselectvenues);
            }
            //意向单的报价方为iDBPriceEngine
            if (obj.venues.Equals("IDB"))
            {
                // IDB records get an empty quote mode in the file as in the grid, overriding the
                // mode set above.
                rst = "";
            }
            ret.VenuesSelectDisplay = rst;
            //ADD END 委托控制录入显示报价方式字段
            ret.Createtime = TimeUtils.Instance.ToTime(obj.createtime);
            ret.Tradedate = TimeUtils.Instance.ToDate(obj.tradedate);
            ret.UpdateTime = TimeUtils.Instance.ToTime(obj.updatetime);
            return ret;
        }
    }
}
