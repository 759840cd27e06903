/*
 * Loads a trader's historical bond deals from the market-execution service into a shared DataTable
 * for display, and can export the same query to a CSV file. Init or a filter change starts a
 * background query; the reply is applied on the UI dispatcher, where each deal is upserted into
 * ExecutionsDV by UpdateExecutions. ExecutionsDV is guarded by lockObj_Executions, which WPF also
 * takes because of EnableCollectionSynchronization. BindCredit must fill the counterparty-name map
 * before rows are built, because UpdateExecutions resolves PartySubName through it. Export runs
 * page by page on a thread pool thread and reports success only when every reported record was
 * written.
 */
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
using System.Windows.Documents;
using System.Windows.Input;
using Ats.Foundation.Utils;
using Microsoft.Win32;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.MarketExec;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Export;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class HistoryDealsViewModel : ViewModelBase
    {

        /// <summary>
        /// The view that owns the loading mask and IsLoad flag; it must be assigned through
        /// HistoryView before Init or a filter change runs, since both dereference it.
        /// </summary>
        private HistoryDealsView historyView;
        private int totalCount;
        private int index;
        private PageControl _pageControl;
        /// <summary>
        /// Bound visibility flag for the pager: "0" when more than one 1000-row page exists, empty
        /// otherwise.
        /// </summary>
        private string pageVisible;

        /// <summary>
        /// Default query range in yyyyMMdd: day is the server date minus one, today is the server
        /// date; the filter falls back to this pair when no transaction date is chosen.
        /// </summary>
        private string day = "";
        private string today = "";

        public ICommand ExportCommand
        {
            get { return new RelayCommand(this.OnExportClick); }
        }



        /// <summary>
        /// Reading ExecutionsDV here builds the table and its columns, so WPF is registered to take
        /// LockObj_Executions whenever it reads the bound rows.
        /// </summary>
        public HistoryDealsViewModel()
        {

            BindingOperations.EnableCollectionSynchronization(ExecutionsDV, LockObj_Executions);
            _ProcessExecutionThreadQueue = new ThreadQueue<GarrizaMdtTakerExecorders>(UpdateExecutions);

            // Both dates come from server time rather than the local clock, so the default range
            // follows the server's day boundary.
            day = DateTimeEx.ServerTime.AddDays(-1).ToString("yyyyMMdd");
            today = DateTimeEx.ServerTime.ToString("yyyyMMdd");
            request.startDate = day;
            request.endDate = today;
        }

        /// <summary>
        /// Runs off the UI thread so the credit lookup and the first page query do not block the
        /// window; BindCredit is called first so the name map is ready before rows arrive.
        /// </summary>
        public void Init()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                BindCredit();

                historyView.IsLoad = false;
                historyView.ShowMask(true);
                // Index is the page number sent to the service; the first page is 0.
                Index = 0;
                RequestMarketExecutions();
            });
        }
        /// <summary>
        /// Rebuilds the map from counterparty party id to Chinese full name for the user's
        /// institution; entries with a null name are skipped, and a null reply or null data leaves
        /// the map empty.
        /// </summary>
        private void BindCredit()
        {
            dicCredit.Clear();
            TCustCreditPos reply = AdminHandler.Instance.QueryCustCredit(LocalEnv.UserInfo.InstitutionShortname);
            if (reply != null && reply.Datas != null)
            {
                foreach (CustCreditPo item in reply.Datas)
                {
                    if (item.FULL_NAME_CN != null)
                    {
                        dicCredit.Add(item.TakerAccountPARTYID, item.FULL_NAME_CN);
                    }
                }
            }
        }

        /// <summary>
        /// Rows are only marked Deleted inside the loop and are removed by AcceptChanges
        /// afterwards, so the row collection is not altered while it is enumerated; this holds
        /// because UpdateExecutions accepts changes after every write, leaving rows Unchanged.
        /// </summary>
        internal void clear()
        {
            try
            {
                lock (ExecutionsDV)
                {
                    // The deletion is queued to the UI dispatcher, so it runs after this method
                    // returns.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (DataRow item in ExecutionsDV.Table.Rows)
                        {
                            item.BeginEdit();
                            item.Delete();
                            item.EndEdit();
                        }
                        ExecutionsDV.Table.AcceptChanges();

                    }));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        //获取查询条件
        public QueryHisOrderReq Request
        {
            get { return request; }
            set
            {
                this.request = value; OnPropertyChanged("Request");
            }
        }

        public int TotalCount
        {
            get { return totalCount; }
            set
            {
                totalCount = value; OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// Setting Index raises no change notification; it is read only when the next query is
        /// built.
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public HistoryDealsView HistoryView
        {
            get { return historyView; }
            set { historyView = value; }
        }


        public PageControl PageControl
        {
            get { return _pageControl; }
            set { _pageControl = value; OnPropertyChanged("PageControl"); }
        }

        public string PageVisible
        {
            get { return pageVisible; }
            set { pageVisible = value; OnPropertyChanged("PageVisible"); }
        }

        public object LockObj_Executions
        {
            get { return lockObj_Executions; }
        }

        /// <summary>
        /// Builds the request from the current filter and fetches one page of up to 1000 deals with
        /// order status "1,2", then upserts the rows on the UI thread.
        /// </summary>
        public void RequestMarketExecutions()
        {
            try
            {
                List<string> saleList = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);

                // userName is the user followed by each sales id they cover, each with a trailing
                // comma, for example user u1 covering s1 and s2 gives "u1,s1,s2,".
                StringBuilder sb = new StringBuilder();
                sb.Append(LocalEnv.UserInfo.UserName).Append(",");
                foreach (string salesId in saleList)
                {
                    sb.Append(salesId).Append(",");
                }
                request.userName = sb.ToString();
                request.pageSize = 1000;
                request.orderstatus = "1,2";
                request.pageNum = Index;
                TBookHisDeal reply = MarketExecHandler.Instance.QueryExecHisDeal(request);
                if (reply != null && reply.datas != null)
                {
                    // The reply is applied through the dispatcher because TotalCount, PageControl
                    // and PageVisible are bound; PageControl must already be set or this block
                    // throws inside the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        TotalCount = reply.totalSize;
                        PageControl.RecordCount = reply.totalSize;
                        // With 1000 rows per page, the pager is shown only when the total exceeds
                        // one page, for example 1500 records makes PageVisible "0".
                        if (TotalCount > 1000)
                        {
                            PageVisible = "0";
                        }
                        else
                        {
                            PageVisible = "";
                        }
                        foreach (GarrizaMdtTakerExecorders item in reply.datas)
                        {
                            // Locking the interned order id makes the same string instance shared
                            // by all code paths, so this update and the export loop cannot process
                            // the same order id at once.
                            lock (String.Intern(item.orderid))
                            {
                                // Deals with no venuetypegw, or with venuetypegw equal to CDH in
                                // any case, are left out of the grid; this also keeps null
                                // venuetypegw away from UpdateExecutions, which calls Equals on
                                // it.
                                if (item.venuetypegw != null && !item.venuetypegw.ToLower().Equals("CDH".ToLower()))
                                {
                                    UpdateExecutions(item);
                                }
                            }
                        }
                    }));
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("RequestExecutions", e);
            }
            finally
            {
                historyView.ShowMask(false);
                historyView.IsLoad = true;
            }
        }


        /// <summary>
        /// Column names of the ExecutionsDV table; the bound grid and UpdateExecutions refer to the
        /// same names.
        /// </summary>
        public const string KEY_FIELD = "Key";
        public const string SIDE_FIELD = "Side";
        public const string SECURITYID_FIELD = "SecurityID";
        public const string SYMBOL_FIELD = "Symbol";
        public const string LASTPX_FIELD = "LastPx";
        public const string NETPRICE_FIELD = "NetPrice";
        public const string NETPRICE1_FIELD = "NetPrice1";
        public const string DIRTYPRICE_FIELD = "DirtyPrice";
        public const string SETTLTYPE_FIELD = "SettlType";
        public const string CUMQTY_FIELD = "CumQty";
        public const string LASTQTY_FIELD = "LastQty";
        public const string DELIVERYAMOUNT_FIELD = "DeliveryAmount";
        public const string COUNTERPARTYNAME_FIELD = "CounterPartyName";
        public const string COUNTERPARTYSUBNAME_FIELD = "CounterPartySubName";
        public const string EXECID_FIELD = "ExecID";
        public const string VENUES_FIELD = "Venues";
        public const string PARTYSUBNAME_FIELD = "PartySubName";
        public const string EXECUTIONTIME_FIELD = "ExecutionTime";
        public const string ORDERID_FIELD = "OrderID";
        public const string REFORDERID_FIELD = "RefOrderID";

        public const string SYNC_STATUS_FIELD = "SyncStatus";


        public const string CLORDID_FIELD = "ClOrdID";
        public const string VENUES_SELECT_DISPLAY_FIELD = "VenuesSelectDisplay";
        public const string REMARK_FIELD = "Remark";

        public const string TIMEINFORCE_FIELD = "TimeInForce";

        public const string STRATEGY_ORDER_ID_FIELD = "StrategyOrderId";

        public const string SALESID_FIELD = "SalesID";

        public const string FOLDERNAME_FIELD = "FolderName";
        public const string ORIGORD_PRICE_FIELD = "OrigOrdPrice";
        public const string SPREAD_FIELD = "Spread";

        private DataView _ExecutionsDV;
        private QueryHisOrderReq request = new QueryHisOrderReq();
        private Object lockObj_Executions = new object();


        private ThreadQueue<GarrizaMdtTakerExecorders> _ProcessExecutionThreadQueue;
        /// <summary>
        /// Maps counterparty party id to display name; UpdateExecutions reads it with GetT2 to fill
        /// PartySubName.
        /// </summary>
        private BidirectionalMapping<string, string> dicCredit = new BidirectionalMapping<string, string>();
        /// <summary>
        /// Built once, lazily, under the shared lock, so concurrent first reads cannot create two
        /// tables.
        /// </summary>
        public DataView ExecutionsDV
        {
            get
            {
                lock (LockObj_Executions)
                {
                    if (_ExecutionsDV == null)
                    {
                        _ExecutionsDV = new DataTable().DefaultView;

                        _ExecutionsDV.Table.Columns.Add(KEY_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(SIDE_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(SECURITYID_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(SYMBOL_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(LASTPX_FIELD, typeof(Decimal));
                        _ExecutionsDV.Table.Columns.Add(NETPRICE_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(NETPRICE1_FIELD, typeof(decimal));
                        _ExecutionsDV.Table.Columns.Add(DIRTYPRICE_FIELD, typeof(Decimal));
                        _ExecutionsDV.Table.Columns.Add(SETTLTYPE_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(CUMQTY_FIELD, typeof(long));
                        _ExecutionsDV.Table.Columns.Add(LASTQTY_FIELD, typeof(long));
                        _ExecutionsDV.Table.Columns.Add(DELIVERYAMOUNT_FIELD, typeof(Decimal));
                        _ExecutionsDV.Table.Columns.Add(COUNTERPARTYNAME_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(COUNTERPARTYSUBNAME_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(EXECID_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(VENUES_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(PARTYSUBNAME_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(EXECUTIONTIME_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(ORDERID_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(REFORDERID_FIELD, typeof(String));


                        _ExecutionsDV.Table.Columns.Add(SYNC_STATUS_FIELD, typeof(String));

                        _ExecutionsDV.Table.Columns.Add(CLORDID_FIELD, typeof(String));
                        _ExecutionsDV.Table.Columns.Add(VENUES_SELECT_DISPLAY_FIELD, typeof(String));

                        _ExecutionsDV.Table.Columns.Add(REMARK_FIELD, typeof(string));

                        _ExecutionsDV.Table.Columns.Add(STRATEGY_ORDER_ID_FIELD, typeof(String));

                        _ExecutionsDV.Table.Columns.Add(TIMEINFORCE_FIELD, typeof(string));


                        _ExecutionsDV.Table.Columns.Add(SALESID_FIELD, typeof(String));

                        _ExecutionsDV.Table.Columns.Add(FOLDERNAME_FIELD, typeof(string));
                        _ExecutionsDV.Table.Columns.Add(ORIGORD_PRICE_FIELD, typeof(decimal));
                        _ExecutionsDV.Table.Columns.Add(SPREAD_FIELD, typeof(string));
                        // ExecutionTime is a string column, so the newest-first order depends on
                        // the service's time text sorting lexically.
                        _ExecutionsDV.Sort = "ExecutionTime desc";

                        //Set the primary key column.  
                        _ExecutionsDV.Table.PrimaryKey = new DataColumn[] { _ExecutionsDV.Table.Columns[KEY_FIELD] };
                    }
                    return _ExecutionsDV;
                }
            }
        }

        /// <summary>
        /// Upserts one deal into the table under the shared lock, keyed by clordid, converting
        /// prices and quantities and deriving display columns; any exception is logged and the deal
        /// is skipped.
        /// </summary>
        private void UpdateExecutions(GarrizaMdtTakerExecorders obj)
        {
            try
            {
                lock (LockObj_Executions)
                {
                    long start = System.DateTime.Now.Ticks;

                    DataRow itemRow = ExecutionsDV.Table.Rows.Find(obj.clordid);
                    if (itemRow == null)
                    {
                        // BeginEdit is only called for a new row, before it is added with its key;
                        // the EndEdit below closes it and is a no-op for rows found by key.
                        itemRow = ExecutionsDV.Table.NewRow();
                        itemRow.BeginEdit();
                        itemRow[KEY_FIELD] = obj.clordid;
                        ExecutionsDV.Table.Rows.Add(itemRow);
                    }
                    itemRow[SALESID_FIELD] = obj.partysubname;
                    itemRow[SIDE_FIELD] = obj.side;
                    itemRow[SECURITYID_FIELD] = obj.securityid;
                    itemRow[SYMBOL_FIELD] = obj.symbol;
                    itemRow[LASTPX_FIELD] = CommonUtils.ConvertToDecimal(obj.price.ToString());
                    // NetPrice is display text: zero becomes "--", otherwise four decimals with
                    // group separators, for example 101.5 becomes "101.5000"; NetPrice1 keeps the
                    // numeric value for sorting.
                    itemRow[NETPRICE_FIELD] = (CommonUtils.ConvertToDecimal(obj.netprice.ToString()) == 0) ? "--" : string.Format("{0:N4}", CommonUtils.ConvertToDecimal(obj.netprice.ToString()));
                    itemRow[NETPRICE1_FIELD] = (CommonUtils.ConvertToDecimal(obj.netprice.ToString()));
                    decimal dirtyPrice = CommonUtils.ConvertToDecimal(obj.dirtyprice.ToString());
                    itemRow[DIRTYPRICE_FIELD] = dirtyPrice;
                    itemRow[SETTLTYPE_FIELD] = obj.settltype;
                    // CumQty and LastQty both receive the same deal quantity.
                    itemRow[CUMQTY_FIELD] = CommonUtils.ConvertToLong(obj.qty.ToString());
                    long qty = CommonUtils.ConvertToLong(obj.qty.ToString());
                    itemRow[LASTQTY_FIELD] = qty;
                    // Delivery amount is dirty price times quantity, for example 100.25 × 1000 =
                    // 100250.00.
                    itemRow[DELIVERYAMOUNT_FIELD] = dirtyPrice * qty;
                    itemRow[COUNTERPARTYNAME_FIELD] = (obj.counterpartyname);
                    itemRow[COUNTERPARTYSUBNAME_FIELD] = obj.counterpartysubname;
                    itemRow[EXECID_FIELD] = (obj.execid);
                    itemRow[VENUES_FIELD] = (obj.venues);
                    // PartySubName is looked up in the credit map by partyid, so it is only filled
                    // if BindCredit loaded that id.
                    itemRow[PARTYSUBNAME_FIELD] = dicCredit.GetT2(obj.partyid);
                    itemRow[EXECUTIONTIME_FIELD] = (obj.transacttime);
                    itemRow[ORDERID_FIELD] = (obj.orderid);
                    itemRow[REFORDERID_FIELD] = (obj.counterpartyid);
                    itemRow[SYNC_STATUS_FIELD] = (obj.firmflag);
                    itemRow[CLORDID_FIELD] = (obj.execid);
                    itemRow[STRATEGY_ORDER_ID_FIELD] = obj.orderid;

                    // Only codes "0" and "3" map to a Chinese order-type label; any other code
                    // leaves the column unchanged, which is DBNull on a new row or the previous
                    // value on an updated one.
                    if (obj.timeinforce == "0")
                    {
                        itemRow[TIMEINFORCE_FIELD] = "限价单";
                    }
                    else if (obj.timeinforce == "3")
                    {
                        itemRow[TIMEINFORCE_FIELD] = "市价单";
                    }

                    itemRow[VENUES_SELECT_DISPLAY_FIELD] = "TradeBook";


                    string remark = "";
                    // Remark gets a label only for INNER gateway deals whose venue is not MANUAL,
                    // IDB or QUANT; toExportOrder applies the same rule.
                    if (obj.venuetypegw.Equals("INNER") && !obj.venues.Equals("MANUAL") && !obj.venues.Equals("IDB") && !obj.venues.Equals("QUANT"))
                    {
                        remark = "渠道执行";
                    }
                    itemRow[REMARK_FIELD] = remark;
                    itemRow.EndEdit();
                    // Accepting after each write keeps every row Unchanged, which clear relies on
                    // when it deletes rows during enumeration.
                    ExecutionsDV.Table.AcceptChanges();
                    long end = System.DateTime.Now.Ticks;

                    // Ticks are 100 ns, so dividing by 10,000,000 prints the elapsed seconds.
                    Console.WriteLine("UpdateExecutions time :" + ("" + (end - start) / 10000000.0));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("UpdateExecutions Method", ex);
            }
        }

        /// <summary>
        /// Shows a modal warning box; callers on background threads reach it through the
        /// dispatcher.
        /// </summary>
        private void showMessage(string message)
        {
            MessageBoxGUI msgBox = new MessageBoxGUI();
            msgBox.setWarnMsg(message);
            msgBox.ShowDialog();
        }

        //获取枚举值列表
        public static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> SideItemSource
        {
            get { return ComboSourceUtil.Instance.GetComboSource(SIDE_FIELD); }
        }
        public static List<System.Collections.Generic.KeyValuePair<string, string>> SettleTypeItemSource { get { return ComboSourceUtil.Instance.GetComboSource("SettleType"); } }
        public static List<System.Collections.Generic.KeyValuePair<string, string>> VenuesItemSource { get { return ComboSourceUtil.Instance.GetComboSource(VENUES_FIELD); } }


        #region 历史成交记录筛选条件监听
        /// <summary>
        /// Applies the filter panel's selections to Request, then clears the grid and requeries
        /// page 0 in the background; an over-long date range shows a warning and returns before
        /// anything is cleared.
        /// </summary>
        internal void ProcessDealsFilterCondition(Dictionary<string, IList> dealsFilterDic)
        {
            //TransactDate
            if (dealsFilterDic.ContainsKey("TransactDate"))
            {
                // A non-empty list is read as two entries, start date at 0 and end date at 1.
                IList transactDate = dealsFilterDic["TransactDate"];
                if (transactDate.Count > 0)
                {
                    DateTime startDate = Convert.ToDateTime(transactDate[0].ToString());
                    DateTime endDate = Convert.ToDateTime(transactDate[1].ToString());
                    if (TimeUtils.Instance.TimeLengthMoreThanMonth(startDate, endDate))
                    {
                        showMessage("界面不支持半年以上成交信息筛选，请修改日期区间");
                        return;
                    }
                    else
                    {
                        Request.startDate = transactDate[0].ToString();
                        Request.endDate = transactDate[1].ToString();
                    }
                }
                else
                {
                    // An empty date selection restores the default yesterday-to-today range.
                    Request.startDate = day;
                    Request.endDate = today;
                }
            }

            //Venues
            IList venusList = dealsFilterDic[VENUES_FIELD];
            StringBuilder sb = new StringBuilder();
            if (venusList.Count > 0)
            {
                foreach (ListBoxItem item in venusList)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    if (item.Content.ToString() == "Tradebook")
                    {
                        sb.Append("IDB,MANUAL,QUANT");
                    }
                    else if (item.Content.ToString().Equals("XBOND"))
                    {
                        sb.Append("ODM");
                    }
                    else if (item.Content.ToString() == "国利")
                    {
                        sb.Append("TPSC");
                    }
                    else if (item.Content.ToString() == "信唐")
                    {
                        sb.Append("CTTJ");
                    }
                    else if (item.Content.ToString() == "平安")
                    {
                        sb.Append("PTCN");
                    }
                    else if (item.Content.ToString() == "中诚")
                    {
                        sb.Append("CCTB");
                    }
                    else if (item.Content.ToString() == "国际")
                    {
                        sb.Append("CNEX");
                    }
                }
            }

            //status
            if (dealsFilterDic.ContainsKey("Status"))
            {
                IList dealStatus = dealsFilterDic["Status"];
                if (dealStatus.Count > 0)
                {
                    CheckBox chk = (CheckBox)dealStatus[0];
                }
            }

            // The clear is dispatched before the query is queued, so the old rows are normally
            // removed before new ones are added.
            clear();
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    historyView.ShowMask(true);
                    Index = 0;
                    RequestMarketExecutions();


                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }

            });
        }
        #endregion

        #region 导出
        /// <summary>
        /// Asks for a CSV path defaulting to a timestamped name; on confirmation the export runs on
        /// a thread pool thread and ExportDV receives a schema-only copy of the grid table, with no
        /// rows.
        /// </summary>
        private void OnExportClick()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "(文本文件*.csv)|*.csv";
            sfd.FileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_历史完成记录";
            sfd.AddExtension = true;
            sfd.RestoreDirectory = true;
            if (sfd.ShowDialog().Value)
            {
                this.fileName = sfd.FileName;
                this.ExportDV = this.ExecutionsDV.Table.Clone();
                // autoEvent is passed as the work item's state and is signalled by
                // RequestExportMethod once RequestExport has finished.
                ThreadPool.QueueUserWorkItem(new WaitCallback(RequestExportMethod), autoEvent);
            }
        }
        string fileName = "";



        private AutoResetEvent autoEvent = new AutoResetEvent(false);

        /// <summary>
        /// Holds the export table's row lock for the whole export and then signals autoEvent,
        /// whether the export succeeded or not, since RequestExport catches its own exceptions.
        /// </summary>
        void RequestExportMethod(object state)
        {
            lock (this.ExportDV.Rows.SyncRoot)
            {
                RequestExport();
            }
            autoEvent.Set();
        }



        private DataTable ExportDV;
        /// <summary>
        /// Re-runs the current filter against the service and streams every matching deal to the
        /// CSV file page by page, then reports success or failure on the UI thread.
        /// </summary>
        public void RequestExport()
        {
            StreamWriter swFileStream = null;
            try
            {
               

                swFileStream = ExcelHelper.Instance.createStream(fileName);
                if (swFileStream != null)
                {
                    LogHelper.Info("fileName:" + fileName);
                    List<string> saleList = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(LocalEnv.UserInfo.UserName).Append(",");
                    foreach (string salesId in saleList)
                    {
                        sb.Append(salesId).Append(",");
                    }

                    // This request copies only the dates, execId and counterpartyName from
                    // Request; it has its own user list and status filter.
                    QueryHisOrderReq exportRequest = new QueryHisOrderReq();
                    exportRequest.userName = sb.ToString();
                    exportRequest.orderstatus = "1,2";
                    // The first call asks for a single record only to learn totalSize.
                    exportRequest.pageSize = 1;
                    exportRequest.pageNum = 1;
                    exportRequest.startDate = Request.startDate;
                    exportRequest.endDate = Request.endDate;
                    exportRequest.execId = Request.execId;
                    exportRequest.counterpartyName = Request.counterpartyName;
                    TBookHisDeal reply = MarketExecHandler.Instance.QueryExecHisDeal(exportRequest);
                    if (reply != null && reply.datas != null)
                    {
                        int maxCount = reply.totalSize;
                        int totalPage;
                        if (maxCount > 0)
                        {
                            // Page count is the ceiling of totalSize / 1000, for example 2500
                            // gives 3 pages and 2000 gives 2; a total of 0 gives no pages.
                            totalPage = maxCount % 1000 == 0 ? maxCount / 1000 : (maxCount / 1000 + 1);
                        }
                        else
                        {
                            totalPage = 0;
                        }

                        int count = 0;
                        for (int i = 0; i < totalPage; i++)
                        {
                            // Pages are requested from 0 to totalPage - 1, 1000 rows each.
                            exportRequest.pageNum = i;
                            exportRequest.pageSize = 1000;
                            TBookHisDeal pageReply = MarketExecHandler.Instance.QueryExecHisDeal(exportRequest);
                            if (pageReply != null && pageReply.datas != null && pageReply.datas.Count > 0)
                            {
                                foreach (GarrizaMdtTakerExecorders item in pageReply.datas)
                                {
                                    lock (String.Intern(item.orderid))
                                    {
                                        ExportPo orderPo = this.toExportOrder(item);
                                        // count is the running row index passed to the CSV writer
                                        // and becomes the number of rows written.
                                        ExcelHelper.Instance.SaveDataToCSVFile(orderPo, this.fileName, swFileStream, count, "HisDeals");
                                        count++;
                                    }
                                }
                            }
                        }
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Success requires the written count to match the initial totalSize,
                            // for example 2500 of 2500; records added or removed between page
                            // calls make this fail.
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

                    // When the count query returns no data, no message is shown and only the
                    // stream is closed; disposing it again in finally has no further effect.
                    if (swFileStream != null)
                    {
                        swFileStream.Dispose();
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        showMessage("导出失败");
                    }));
                }
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    showMessage("导出失败");
                }));
                LogHelper.Error("RequestExportOrders", ex);
            }
            finally
            {
                if (swFileStream != null)
                {
                    swFileStream.Dispose();
                }
            }
        }
        /// <summary>
        /// Converts one deal into the CSV row shape, with enum codes turned into display names
        /// through ComboSourceUtil and the transaction time split into separate date and time
        /// fields.
        /// </summary>
        private ExportPo toExportOrder(GarrizaMdtTakerExecorders obj)
        {
            ExportPo po = new ExportPo();
            // ExecID receives the order id and ClOrdID receives the exec id.
            po.ExecID = obj.orderid;
            po.ClOrdID = obj.execid;
            po.Side = ComboSourceUtil.Instance.FindEnum(obj.side, "side");
            po.SecurityID = obj.securityid;
            po.Symbol = obj.symbol;
            po.SalesID = obj.partysubname;
            // LastPx is taken from the yield, parsed with Decimal.Parse and formatted to four
            // decimals; an unparsable or null yield throws, and RequestExport then reports the
            // export as failed.
            po.LastPx = string.Format("{0:N4}", Decimal.Parse(obj.yield));
            po.NetPrice = CommonUtils.ConvertToDecimal(obj.netprice.ToString()) != 0 ? string.Format("{0:N4}", CommonUtils.ConvertToDecimal(obj.netprice.ToString())) : "--";
            // A zero quantity is written as an empty cell; a zero net price is written as "--".
            po.LastQty = CommonUtils.ConvertToLong(obj.qty.ToString()) != 0 ? CommonUtils.ConvertToLong(obj.qty.ToString()).ToString() : "";
            po.SettlType = ComboSourceUtil.Instance.FindEnum(obj.settltype, "settletype");
            po.CounterPartyName = obj.counterpartyname;
            po.CounterPartySubName = obj.counterpartysubname;
            po.RefOrderID = obj.counterpartyid;
            string remark = "";
            if (obj.venuetypegw.Equals("INNER") && !obj.venues.Equals("MANUAL") && !obj.venues.Equals("IDB") && !obj.venues.Equals("QUANT"))
            {
                remark = "渠道执行";
            }
            po.Remark = remark;

            po.VenuesSelectDisplay = ComboSourceUtil.Instance.FindEnum(obj.venues, "venues_exe");
            po.ExecutionTime = TimeUtils.Instance.ToTime(obj.transacttime);
            po.ExecutionDate = TimeUtils.Instance.ToDate(obj.transacttime);
            return po;
        }
        #endregion
    }
}
