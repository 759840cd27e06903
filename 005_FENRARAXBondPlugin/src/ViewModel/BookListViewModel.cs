/*
 * Keeps a page of today's trade blocks and the detail rows of one selected block for a WPF grid.
 * Both views sit on tables that copy the schema of BookHandler's main and sub views. RefreshDatas
 * fills the page through BookMgtHandler.BlockQuery on a worker thread, while ExecutionReport lists
 * pushed by BookHandler.OnBlocks pass through a ThreadQueue into UpdateBlocks; both write rows on
 * the dispatcher thread. Filter setters restart at page 0 and re-query, FilterData and
 * FilterSubData set local RowFilter expressions, and selecting a block reloads its details.
 * Version counters let only the newest query fill a view, and IsInit, set by Init, gates page
 * queries.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Utils;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.BookManagement;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.BookManagement;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Book;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
 
namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// View model for the block list screen, holding the two current-page views, the filter state,
    /// the load masks and the command handlers; change notification comes from ViewModelBase.
    /// </summary>
    public class BookListViewModel : ViewModelBase
    {
        /// <summary>
        /// Gate read by RefreshDatas. It is false until Init runs and ClearData sets it back to
        /// false, so setters that trigger a refresh send no query in between.
        /// </summary>
        public bool IsInit = false;
        private string _MainFromDateTime;
        /// <summary>
        /// Set to the server date in yyyy-MM-dd form by the constructor and Init; the queries in
        /// this class take their dates from DateTimeEx.ServerTime directly, not from this value.
        /// </summary>
        public string MainFromDateTime
        {
            get { return _MainFromDateTime; }
            set
            {
                if (_MainFromDateTime != value)
                {
                    _MainFromDateTime = value;
                    OnPropertyChanged("MainFromDateTime");
                }
            }
        }

        // 筛选条件-包状态
        private string _ExecType;
        /// <summary>
        /// Block status filter, compared with QueryExecTypeEnum names in FilterData, RefreshDatas
        /// and both exports. A change restarts at the first page, re-queries the server and then
        /// reapplies the local RowFilter.
        /// </summary>
        public string ExecType
        {
            get { return _ExecType; }
            set
            {
                if (_ExecType != value)
                {
                    _ExecType = value;
                    OnPropertyChanged("ExecType");
                    // The field is written instead of PageNum so the PageNum setter does not start
                    // a second RefreshDatas; the same pattern appears in the Terminal, search type
                    // and search text setters.
                    _PageNum = 0;
                    RefreshDatas();
                    FilterData();
                }
            }
        }

        // 筛选条件-来源
        private string _Terminal;
        /// <summary>
        /// Comma-separated terminal codes sent as BlockQueryReq.terminal, for example "0,2"; an
        /// empty string puts no terminal restriction on the query. ProcessTerminalFilterConditon is
        /// the usual writer.
        /// </summary>
        public string Terminal
        {
            get { return _Terminal; }
            set
            {
                if (_Terminal != value)
                {
                    _Terminal = value;
                    OnPropertyChanged("Terminal");
                    _PageNum = 0;
                    RefreshDatas();
                    FilterData();
                }
            }
        }

        // 筛选条件-搜索文本筛选类型
        private string _MainSearchTextFilterType = SearchTextFilterTypeEnum.BlockNum.ToString();
        /// <summary>
        /// Names the SearchTextFilterTypeEnum member that MainSearchText is matched against,
        /// BlockNum by default; GetSearchTextByFilterType uses it to fill only the matching request
        /// field.
        /// </summary>
        public string MainSearchTextFilterType
        {
            get { return _MainSearchTextFilterType; }
            set
            {
                if (_MainSearchTextFilterType != value)
                {
                    _MainSearchTextFilterType = value;
                    OnPropertyChanged("MainSearchTextFilterType");
                    _PageNum = 0;
                    RefreshDatas();
                    FilterData();
                }
            }
        }

        // 筛选条件-搜索文本
        private string _MainSearchText = string.Empty;
        /// <summary>
        /// Free search text. Each change re-queries from the first page and rebuilds the local
        /// filter; it starts as an empty string rather than null.
        /// </summary>
        public string MainSearchText
        {
            get { return _MainSearchText; }
            set
            {
                if (_MainSearchText != value)
                {
                    _MainSearchText = value;
                    OnPropertyChanged("MainSearchText");
                    _PageNum = 0;
                    RefreshDatas();
                    FilterData();
                }
            }
        }

        // 页数设置
        private int _PageNum;
        /// <summary>
        /// Zero-based page index sent as BlockQueryReq.pageNum with a page size of 200; changing it
        /// reloads that page and leaves the filters as they are.
        /// </summary>
        public int PageNum
        {
            get { return _PageNum; }
            set
            {
                if (_PageNum != value)
                {
                    _PageNum = value;
                    OnPropertyChanged("PageNum");
                    RefreshDatas();
                }
            }
        }

        // 当前页数
        private int _CurrentPageNum;
        /// <summary>
        /// One-based page number for display, set to PageNum + 1 when a query result is applied, so
        /// page index 0 shows as 1.
        /// </summary>
        public int CurrentPageNum
        {
            get { return _CurrentPageNum; }
            set
            {
                if (_CurrentPageNum != value)
                {
                    _CurrentPageNum = value;
                    OnPropertyChanged("CurrentPageNum");
                }
            }
        }


        // 选中的block
        private string _SelectBlockNum = string.Empty;
        /// <summary>
        /// Block whose details are shown. The setter has no equality check, so assigning the same
        /// value still reloads the details through RefreshSubDatas; RefreshDatas writes the field
        /// directly to avoid that reload.
        /// </summary>
        public string SelectBlockNum
        {
            get
            {
                return _SelectBlockNum;
            }
            set
            {
                this._SelectBlockNum = value;
                OnPropertyChanged("SelectBlockNum");
                RefreshSubDatas();
            }
        }
        /// <summary>
        /// Total record count from the last page query that returned rows, or 0 when the query came
        /// back empty.
        /// </summary>
        private int _TotalCount;
        public int TotalCount
        {
            get { return _TotalCount; }
            set
            {
                _TotalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// Loading mask of the detail grid, shown by RefreshSubDatas while its query runs.
        /// </summary>
        private Visibility _subloadMaskVisiblity = Visibility.Collapsed;
        public Visibility SubloadMaskVisiblity
        {
            get { return _subloadMaskVisiblity; }
            set
            {
                if (_subloadMaskVisiblity != value)
                {
                    _subloadMaskVisiblity = value;
                    OnPropertyChanged("SubloadMaskVisiblity");
                }
            }
        }

        // 遮罩层
        private Visibility _loadMaskVisiblity = Visibility.Collapsed;
        /// <summary>
        /// Loading mask of the main grid, shown at the start of RefreshDatas and collapsed when the
        /// worker query returns; the rows are written by a queued dispatcher call that can run
        /// after the mask is hidden.
        /// </summary>
        public Visibility LoadMaskVisiblity
        {
            get { return _loadMaskVisiblity; }
            set
            {
                if (_loadMaskVisiblity != value)
                {
                    _loadMaskVisiblity = value;
                    OnPropertyChanged("LoadMaskVisiblity");
                }
            }
        }

        // 导出
        private bool _ExportEnabled = true;
        /// <summary>
        /// Enables the block export; MainExport turns it off while writing and back on in its
        /// finally block, so a failed export still re-enables it.
        /// </summary>
        public bool ExportEnabled
        {
            get { return _ExportEnabled; }
            set
            {
                if (_ExportEnabled != value)
                {
                    _ExportEnabled = value;
                    OnPropertyChanged("ExportEnabled");
                }
            }
        }

        // 交易明细导出
        private bool _SubExportEnabled = true;
        /// <summary>
        /// Same role as ExportEnabled for the detail export run by DetailExport.
        /// </summary>
        public bool SubExportEnabled
        {
            get { return _SubExportEnabled; }
            set
            {
                if (_SubExportEnabled != value)
                {
                    _SubExportEnabled = value;
                    OnPropertyChanged("SubExportEnabled");
                }
            }
        }

        private Visibility _ShowOps = Visibility.Collapsed;
        /// <summary>
        /// Shows the operation controls; SetPermission sets it once, from the constructor, after
        /// checking the user's permission.
        /// </summary>
        public Visibility ShowOps
        {
            get
            {
                return _ShowOps;
            }
            set
            {
                this._ShowOps = value;
                OnPropertyChanged("ShowOps");
            }
        }

        /// <summary>
        /// Backing view of the main grid, created on first read and guarded by mainCurrentPageLock,
        /// which the constructor also registers for WPF collection synchronisation.
        /// </summary>
        private DataView _MainCurrentPageDV;
        object mainCurrentPageLock = new object();
        /// <summary>
        /// Lazily builds an empty copy of the BookHandler main table schema and sorts it by
        /// updatetime descending. Rows.Find(blockNum) elsewhere needs the primary key that the
        /// clone carries over. The else branch restores the sort if it was cleared, so
        /// MainCurrentPageDV[0] is always the most recently updated visible row.
        /// </summary>
        public DataView MainCurrentPageDV
        {
            get
            {
                lock (mainCurrentPageLock)
                {
                    if (_MainCurrentPageDV == null)
                    {
                        // Clone copies columns and constraints but no rows, so the page starts
                        // empty and is filled only by RefreshDatas and UpdateBlocks.
                        _MainCurrentPageDV = BookHandler.Instance.MainBookDV.Table.Clone().DefaultView;
                        _MainCurrentPageDV.Sort = "updatetime desc";
                        OnPropertyChanged("MainCurrentPageDV");
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(_MainCurrentPageDV.Sort))
                        {
                            _MainCurrentPageDV.Sort = "updatetime desc";
                        }
                    }
                    return _MainCurrentPageDV;
                }
            }

        }
        private DataView _SubCurrentPageDV;
        object subCurrentPageLock = new object();
        /// <summary>
        /// Detail view built the same way from BookHandler.SubBookDV; RefreshSubDatas looks its
        /// rows up by ExecID. Unlike the main view, its sort is set only when it is created.
        /// </summary>
        public DataView SubCurrentPageDV
        {
            get
            {
                lock (subCurrentPageLock)
                {
                    if (_SubCurrentPageDV == null)
                    {
                        _SubCurrentPageDV = BookHandler.Instance.SubBookDV.Table.Clone().DefaultView;
                        _SubCurrentPageDV.Sort = "updatetime desc";
                        OnPropertyChanged("SubCurrentPageDV");
                    }
                }

                return _SubCurrentPageDV;
            }
        }

        DataRowView _SelectedItem_MainBooks;
        /// <summary>
        /// Row selected in the main grid, written by binding; no change notification is raised. The
        /// commands and the expand logic read its blocknum column only after checking that the row
        /// is not detached.
        /// </summary>
        public DataRowView SelectedItem_MainBooks
        {
            get
            {
                return _SelectedItem_MainBooks;
            }
            set
            {
                if (_SelectedItem_MainBooks != value)
                {
                    this._SelectedItem_MainBooks = value;
                }
            }
        }
        DataRowView _Last_MainBooks;
        /// <summary>
        /// Row most recently expanded; selectBlockBySTCExecID collapses it when a different block
        /// gets selected.
        /// </summary>
        public DataRowView Last_MainBooks
        {
            get
            {
                return _Last_MainBooks;
            }
            set
            {
                if (_Last_MainBooks != value)
                {
                    this._Last_MainBooks = value;
                }
            }
        }
        /// <summary>
        /// Command properties bound by the view; the constructor wraps one method of this class in
        /// each of them.
        /// </summary>
        public ICommand SendCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DelCommand { get; set; }
        public ICommand UnderlineCommand { get; set; }
        public ICommand ExportCommand { get; set; }
        public ICommand SubExportCommand { get; set; }
        /// <summary>
        /// Moves pushed report lists off the publisher's thread; each queued list is handed to
        /// UpdateBlocks, which is given to the queue in the constructor.
        /// </summary>
        ThreadQueue<List<ExecutionReport>> _ProcessBlocksThreadQueue;

        /// <summary>
        /// Identifiers passed to AdminHandler.CheckPermission; SetPermission checks MODULEID
        /// together with MODULEACTIONID2.
        /// </summary>
        private readonly string MODULEID = "3010";   // 所属模块ID
        private readonly string MODULEACTIONID1 = "301001"; // 业务对应的动作ID（录入）
        private readonly string MODULEACTIONID2 = "301002"; // 业务对应的动作ID（补录）

        /// <summary>
        /// Column map of the block export. Each key must be a public property name of
        /// ExecutionReport, read by reflection in ExportToCSV, and each value is the header text;
        /// list order fixes the column order of the header and of every row.
        /// </summary>
        private List<KeyValuePair<string, string>> mainExportDic = new List<KeyValuePair<string, string>>()
                {
                     new KeyValuePair<string, string>(key: "BlockNum", "交易包号"),
                    new KeyValuePair<string, string>(key: "ExecType", "包状态"),
                    new KeyValuePair<string, string>(key: "SynchFlag", "发送状态"),
                    new KeyValuePair<string, string>(key: "Side", "方向"),
                    new KeyValuePair<string, string>(key: "SecurityID", "代码"),
                    new KeyValuePair<string, string>(key: "Symbol", "简称"),
                    new KeyValuePair<string, string>(key: "PartySubName", "本方交易员"),
                    new KeyValuePair<string, string>(key: "CounterPartyName", "对手交易机构名称"),
                    new KeyValuePair<string, string>(key: "CounterPartySubName", "对手交易员"),
                    new KeyValuePair<string, string>(key: "Yield", "收益率"),
                    new KeyValuePair<string, string>(key: "LastQty", "量(万)"),
                    new KeyValuePair<string, string>(key: "SettlType", "清算速度"),
                    new KeyValuePair<string, string>(key: "TradeDate", "成交日期"),
                    new KeyValuePair<string, string>(key: "SettlDate", "交割日期"),
                   new KeyValuePair<string, string>(key: "ExecID", "MTP成交单号"),
                    new KeyValuePair<string, string>(key: "Price", "MTP成交价"),
                    new KeyValuePair<string, string>(key: "Terminal", "成交方式"),
                    new KeyValuePair<string, string>(key: "RecordNum", "笔数"),
                    new KeyValuePair<string, string>(key: "UpdateUser", "最后更新人"),
                    new KeyValuePair<string, string>(key: "UpdateTime", "最后更新时间"),
                    new KeyValuePair<string, string>(key: "SendingTime", "最后发送时间"),
                };

        /// <summary>
        /// Column map of the detail export, used the same way as mainExportDic; DealType, Side,
        /// SettlType and the other coded keys are turned into display text during export.
        /// </summary>
        private List<KeyValuePair<string, string>> subExportDic = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>(key: "BlockNum", "交易包号"),
                    new KeyValuePair<string, string>(key: "ExecID", "成交单号"),
                    new KeyValuePair<string, string>(key: "DealType", "类型"),
                    new KeyValuePair<string, string>(key: "Side", "方向"),
                    new KeyValuePair<string, string>(key: "SecurityID", "代码"),
                    new KeyValuePair<string, string>(key: "Symbol", "简称"),
                    new KeyValuePair<string, string>(key: "Yield", "收益率"),
                    new KeyValuePair<string, string>(key: "NetPrice", "净价"),
                    new KeyValuePair<string, string>(key: "DirtyPrice", "全价"),
                    new KeyValuePair<string, string>(key: "LastQty", "量(万)"),
                    new KeyValuePair<string, string>(key: "SettlType", "清算速度"),
                    new KeyValuePair<string, string>(key: "TradeDate", "成交日期"),
                    new KeyValuePair<string, string>(key: "SettlDate", "交割日期"),
                    new KeyValuePair<string, string>(key: "PartySubName", "本方交易员"),
                    new KeyValuePair<string, string>(key: "CounterPartyName", "对手交易机构名称"),
                    new KeyValuePair<string, string>(key: "CounterPartySubName", "对手交易员"),
                    new KeyValuePair<string, string>(key: "UpdateUser", "最后更新人"),
                    new KeyValuePair<string, string>(key: "UpdateTime", "最后更新时间"),
                    new KeyValuePair<string, string>(key: "SendingTime", "最后发送时间"),
                };
        public BookListViewModel()
        {
            // Runs first, so ShowOps already holds its value when the view binds.
            SetPermission();

            // Registers Instance_OnClear as the clear callback; the next line feeds pushed blocks
            // into Instance_OnBlocks.
            BaseHandler.Instance.Init(Instance_OnClear);
            BookHandler.Instance.OnBlocks += Instance_OnBlocks;

            SendCommand = new RelayCommand(SendBook);
            EditCommand = new RelayCommand(EditBook);
            DelCommand = new RelayCommand(DelBook);
            UnderlineCommand = new RelayCommand(Underline);
            ExportCommand = new RelayCommand(MainExport);
            SubExportCommand = new RelayCommand(DetailExport);

            // Reading the two properties here creates both views; registering their locks lets WPF
            // read the bound views while rows change under the same lock objects.
            BindingOperations.EnableCollectionSynchronization(MainCurrentPageDV, mainCurrentPageLock);
            BindingOperations.EnableCollectionSynchronization(SubCurrentPageDV, subCurrentPageLock);

            // The queue is created only after the OnBlocks subscription, and Instance_OnBlocks
            // ignores pushes while it is still null, so a push that arrives during construction is
            // dropped.
            if (_ProcessBlocksThreadQueue == null)
            {
                _ProcessBlocksThreadQueue = new ThreadQueue<List<ExecutionReport>>(UpdateBlocks);
            }

            MainFromDateTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");

        }


        /// <summary>
        /// 交易包推送
        /// </summary>
        /// <param name="objList"></param>
        private void Instance_OnBlocks(List<ExecutionReport> objList)
        {
            // Only enqueues and returns, so the publisher never waits on grid work; pushes are
            // ignored until the queue exists.
            if (_ProcessBlocksThreadQueue != null)
            {
                _ProcessBlocksThreadQueue.Enqueue(objList);
            }
        }

        /// <summary>
        /// 更新当前页
        /// </summary>
        /// <param name="objList"></param>
        private void UpdateBlocks(List<ExecutionReport> objList)
        {
            try
            {
                // Re-enters itself on the UI thread through a synchronous Invoke, so the queue
                // thread waits until the rows are written and lists are applied one at a time.
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke((Action)(() => UpdateBlocks(objList)));
                    return;
                }
                if (objList != null && objList.Count > 0)
                {
                    // The first report with ParentFlag "1" describes the block; a list without one
                    // is ignored, child reports included, and one without a block number is only
                    // logged.
                    var mainReports = objList.Where(item => item.ParentFlag == "1");
                    if (mainReports == null || mainReports.Count() == 0)
                    {
                        return;
                    }
                    var report = mainReports.First();
                    if (string.IsNullOrEmpty(report.BlockNum))
                    {
                        LogHandler.Info("UpdateBlocks, blockNum is Empty!");
                        return;
                    }

                    // When the pushed block is the one being shown, the detail table is rebuilt
                    // from this list alone, parent report included, replacing the rows
                    // RefreshSubDatas loaded.
                    if (SelectBlockNum == report.BlockNum)
                    {
                        SubCurrentPageDV.Table.Rows.Clear();

                        foreach (var subReport in objList)
                        {
                            var subrow =  SubCurrentPageDV.Table.NewRow();
                            subrow["blocknum"] = subReport.BlockNum;
                            subrow["execid"] = subReport.ExecID;
                            subrow["dealtype"] = subReport.DealType;
                            subrow["side"] = subReport.Side;
                            subrow["securityid"] = subReport.SecurityID;
                            subrow["symbol"] = subReport.Symbol;
                            subrow["yield"] = CommonUtils.ConvertToDecimal(subReport.Yield);
                            subrow["netprice"] = CommonUtils.ConvertToDecimal(subReport.NetPrice);
                            subrow["dirtyPrice"] = CommonUtils.ConvertToDecimal(subReport.DirtyPrice);
                            subrow["qty"] = CommonUtils.ConvertToLong(subReport.LastQty);
                            subrow["settltype"] = subReport.SettlType;
                            subrow["tradeDate"] = subReport.TradeDate;
                            subrow["settldate"] = subReport.SettlDate;
                            subrow["partysubname"] = subReport.PartySubName;
                            subrow["counterpartyname"] = subReport.CounterPartyName;
                            subrow["counterpartysubname"] = subReport.CounterPartySubName;

                            subrow["num"] = subReport.RecordNum;
                            subrow["closeby"] = subReport.UpdateUser;
                            subrow["updatetime"] = subReport.UpdateTime;
                            subrow["sendtime"] = subReport.SendingTime;
                            SubCurrentPageDV.Table.Rows.Add(subrow);

                        }
                    }

                    // Find uses the primary key on the block number. A block missing from the page
                    // is added only while PageNum is 0 or 1, and only if its TransactTime starts
                    // with the server date in yyyy-MM-dd form; other pushes only update rows
                    // already present.
                    var mrow = MainCurrentPageDV.Table.Rows.Find(report.BlockNum);
                    if (mrow == null && PageNum <= 1)
                    {
                        // 增量添加：第一页添加非子行交易数据
                        if (report.TransactTime.StartsWith(DateTimeEx.ServerTime.ToString("yyyy-MM-dd")))
                        {
                            // A new row starts with its operations disabled and only a block
                            // number; the branch below then fills OpsEnabled and every other
                            // column from the report.
                            mrow = MainCurrentPageDV.Table.NewRow();
                            mrow["OpsEnabled"] = false;
                            mrow["blocknum"] = report.BlockNum;
                            MainCurrentPageDV.Table.Rows.Add(mrow);
                        }
                    }

                    // Exec types "23" and "24" turn off the row's operation buttons and every
                    // other value turns them on. Every push sets IsExpanded to false, also on the
                    // block that is open.
                    if (mrow != null)
                    {
                        // 表格没按钮操作，隐藏编辑按钮
                        if (report.ExecType == "23"
                            || report.ExecType == "24")
                        {
                            mrow["OpsEnabled"] = false;
                        }
                        else
                        {
                            mrow["OpsEnabled"] = true;
                        }
                        mrow["IsExpanded"] = false;
                        mrow["blocknum"] = report.BlockNum;
                        mrow["exectype"] = report.ExecType;
                        mrow["syncflag"] = report.SynchFlag;
                        mrow["side"] = report.Side;
                        mrow["securityid"] = report.SecurityID;
                        mrow["symbol"] = report.Symbol;
                        mrow["partysubname"] = report.PartySubName;
                        mrow["Info7"] = report.Info7;
                        // IsTip is "0" when Info7 has text and "1" when it is null or empty.
                        if (!string.IsNullOrEmpty(report.Info7))
                        {
                            mrow["IsTip"] = "0";
                        }
                        else
                        {
                            mrow["IsTip"] = "1";
                        }

                        // When ParentFlagQty differs from LastQty and the exec type is not "25",
                        // the row is shown as an aggregate: a fixed multi-party label and "--" in
                        // the counterparty, price, date and exec ID columns. ParentFlagQty "3000"
                        // with LastQty "1000" takes this branch; equal values show the report's
                        // own figures.
                        if (CommonUtils.ConvertToLong(report.ParentFlagQty) != CommonUtils.ConvertToLong(report.LastQty)
                            && !"25".Equals(report.ExecType))
                        {
                            mrow["counterpartyname"] = "多家";
                            mrow["counterpartysubname"] = "--";
                            mrow["yield"] = "--";
                            mrow["price"] = "--";
                            mrow["settltype"] = "--";
                            mrow["tradeDate"] = "--";
                            mrow["settldate"] = "--";
                            mrow["execid"] = "--";
                        }
                        else
                        {
                            mrow["counterpartyname"] = report.CounterPartyName;
                            mrow["counterpartysubname"] = report.CounterPartySubName;
                            // N4 gives four decimals with group separators of the current culture,
                            // so a yield of 3.345 shows as 3.3450 and 1234.5 as 1,234.5000.
                            mrow["yield"] = CommonUtils.ConvertToDecimal(report.Yield).ToString("N4");
                            mrow["price"] = CommonUtils.ConvertToDecimal(report.Price).ToString("N4");
                            // The settlement type is stored as its display text from the
                            // settletype category, not as the raw code.
                            mrow["settltype"] = ComboSourceUtil.Instance.FindEnum(report.SettlType, "settletype");
                            mrow["tradeDate"] = report.TradeDate;
                            mrow["settldate"] = report.SettlDate;
                            mrow["execid"] = report.ExecID;
                        }

                        mrow["ParentFlagQty"] = CommonUtils.ConvertToLong(report.ParentFlagQty);
                        mrow["qty"] = CommonUtils.ConvertToLong(report.LastQty);
                        mrow["terminal"] = report.Terminal;
                        mrow["num"] = report.RecordNum;
                        mrow["closeby"] = report.UpdateUser;
                        mrow["updatetime"] = report.UpdateTime;
                        mrow["sendtime"] = report.SendingTime;
                    }

                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing column, is logged and that list is skipped; later
                // lists are still processed.
                LogHandler.Error(e);
            }
        }

        /// <summary>
        /// The finalizer calls Dispose, which takes the same locks as the UI-side code.
        /// </summary>
        ~BookListViewModel()
        {
            Dispose();
        }

        /// <summary>
        /// Clears both tables, then disposes each table and view and nulls it under its lock; a
        /// later read of MainCurrentPageDV or SubCurrentPageDV builds new empty views.
        /// </summary>
        public void Dispose()
        {
            ClearData();
            lock (mainCurrentPageLock)
            {
                if (this._MainCurrentPageDV != null)
                {
                    this._MainCurrentPageDV.Table.Dispose();
                    this._MainCurrentPageDV.Dispose();
                    this._MainCurrentPageDV = null;
                }
            }

            lock (subCurrentPageLock)
            {
                if (this._SubCurrentPageDV != null)
                {
                    this._SubCurrentPageDV.Table.Dispose();
                    this._SubCurrentPageDV.Dispose();
                    this._SubCurrentPageDV = null;
                }
            }
        }
        /// <summary>
        /// Empties both tables but keeps the views, so bindings stay attached, and sets IsInit
        /// false so no page query runs until Init.
        /// </summary>
        public void ClearData()
        {
            IsInit = false;
            lock (mainCurrentPageLock)
            {
                if (this._MainCurrentPageDV != null)
                {
                    this._MainCurrentPageDV.Table.Clear();
                }
            }

            lock (subCurrentPageLock)
            {
                if (this._SubCurrentPageDV != null)
                {
                    this._SubCurrentPageDV.Table.Clear();
                }
            }
        }
        private void Instance_OnClear(FENRARA.Common.Model.Base.ClearPo obj)
        {
            LogHandler.Info("BookListViewModel Clear");
            // Only a notice whose IsClear is "Y" resets the screen; the clear and the reload are
            // posted to the dispatcher so the table changes run on the UI thread.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ClearData();
                    Init();
                }));
            }
        }
        /// <summary>
        /// Enables queries and loads the first page. If PageNum was not already 0, its setter
        /// starts a refresh too; the explicit RefreshDatas call then supersedes it through
        /// _refreshVersion.
        /// </summary>
        public void Init()
        {
            IsInit = true;

            MainFromDateTime = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");
            PageNum = 0;
            RefreshDatas();
        }

        /// <summary>
        /// Turns the selected terminal list items into codes for the server query. filterDic must
        /// have a "terminal" key, or the indexer throws. Each of the three known item labels maps
        /// to "0", "1" or "2", joined with commas, so the first and third give "0,2"; an item named
        /// "All" empties the list and stops the loop.
        /// </summary>
        public void ProcessTerminalFilterConditon(Dictionary<string, System.Collections.IList> filterDic)
        {
            System.Collections.IList mainList = filterDic["terminal"];
            StringBuilder _filterTerminal = new StringBuilder();
            if (mainList.Count > 0)
            {
                foreach (System.Windows.Controls.ListBoxItem item in mainList)
                {
                    if (item.Name == "All")
                    {
                        _filterTerminal.Remove(0, _filterTerminal.Length);
                        break;
                    }
                    if (_filterTerminal.Length > 0)
                    {
                        _filterTerminal.Append(",");
                    }
                    if (item.Content.ToString() == "线上执行")
                    {
                        _filterTerminal.Append("0");
                    }
                    else if (item.Content.ToString() == "渠道执行")
                    {
                        _filterTerminal.Append("1");
                    }
                    else if (item.Content.ToString() == "线下补录")
                    {
                        _filterTerminal.Append("2");
                    }
                }
            }

            // If Terminal changed, its setter already restarted at page 0 and refreshed; the
            // refresh below runs again, and the version counter keeps only the later result.
            Terminal = _filterTerminal.ToString();
            _PageNum = 0;
            RefreshDatas();
        }

        /// <summary>
        /// Local RowFilter clause for terminals, such as "terminal in ('0','2')", rebuilt by
        /// ProcessExeTypeFilterConditon and read by FilterData; when empty, no terminal clause is
        /// added.
        /// </summary>
        StringBuilder filter_terminal = new StringBuilder();
        /// <summary>
        /// Builds the same terminal selection as ProcessTerminalFilterConditon but with quoted
        /// codes, for a local RowFilter instead of a server query. It also reads the "terminal" key
        /// of filterDic and only reapplies FilterData, with no re-query.
        /// </summary>
        public void ProcessExeTypeFilterConditon(Dictionary<string, System.Collections.IList> filterDic)
        {
            // Cleared first so that an "All" selection or an empty one leaves no terminal clause
            // behind.
            filter_terminal.Remove(0, filter_terminal.Length);
            System.Collections.IList mainList = filterDic["terminal"];
            StringBuilder _filterTerminal = new StringBuilder();
            if (mainList.Count > 0)
            {
                foreach (System.Windows.Controls.ListBoxItem item in mainList)
                {
                    if (item.Name == "All")
                    {
                        _filterTerminal.Remove(0, _filterTerminal.Length);
                        break;
                    }
                    if (_filterTerminal.Length > 0)
                    {
                        _filterTerminal.Append(",");
                    }
                    if (item.Content.ToString() == "线上执行")
                    {
                        _filterTerminal.Append("'0'");
                    }
                    else if (item.Content.ToString() == "渠道执行")
                    {
                        _filterTerminal.Append("'1'");
                    }
                    else if (item.Content.ToString() == "线下补录")
                    {
                        _filterTerminal.Append("'2'");
                    }
                }
            }
            if (_filterTerminal.Length > 0)
            {
                filter_terminal.Append(string.Format("{0} in ({1})", "terminal", _filterTerminal));
            }

            FilterData();
        }
        /// <summary>
        /// Expands the selected block row and loads its details. When the selection moved to
        /// another block, the previous row is kept in old and collapsed unless deleted, and the new
        /// row becomes Last_MainBooks. SelectBlockNum is always assigned, so the details reload
        /// even for the same block.
        /// </summary>
        public void selectBlockBySTCExecID()
        {
            try
            {
                if (SelectedItem_MainBooks != null &&
                    SelectedItem_MainBooks.Row.RowState != DataRowState.Detached)
                {
                    string blocknumN = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);
                    string blockNumO = string.Empty;
                    if (Last_MainBooks != null && Last_MainBooks.Row.RowState != DataRowState.Detached)
                    {
                        blockNumO = CommonUtils.ConvertToString(Last_MainBooks["blocknum"]);
                    }

                    if (blocknumN != blockNumO)
                    {
                        var old = this.Last_MainBooks;
                        this.Last_MainBooks = this.SelectedItem_MainBooks;
                        if (old != null && old.Row.RowState != DataRowState.Deleted)
                        {
                            old["IsExpanded"] = false;
                        }
                    }

                    this.SelectBlockNum = blocknumN;
                    this.SelectedItem_MainBooks["IsExpanded"] = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Keeps the open block expanded: if the selected row holds the block that was expanded
        /// last, its IsExpanded flag is set back to true; otherwise nothing changes.
        /// </summary>
        public void Collapsed()
        {
            try
            {
                if (SelectedItem_MainBooks != null &&
                    SelectedItem_MainBooks.Row.RowState != DataRowState.Detached)
                {
                    string blocknumN = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);
                    string blockNumO = string.Empty;
                    if (Last_MainBooks != null)
                    {
                        blockNumO = CommonUtils.ConvertToString(Last_MainBooks["blocknum"]);
                    }

                    if (blocknumN == blockNumO)
                    {
                        this.SelectedItem_MainBooks["IsExpanded"] = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }


        // 设置筛选项
        public void FilterData()
        {
            // Builds a DataView RowFilter from the status, the terminal clause and the search
            // text, joined with " and ". ExecType COMPLETE, terminal clause "terminal in ('0')"
            // and a BlockNum search for "12" give "exectype in ('22','8') and terminal in ('0')
            // and blocknum like '%12%'"; an empty result clears the filter.
            StringBuilder filter = new StringBuilder();

            if (!string.IsNullOrEmpty(ExecType))
            {
                // 包状态
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }
                // ALL adds no clause, INCOMPLETE and COMPLETE expand to fixed code lists, and any
                // other value is compared as one literal code.
                if (ExecType == QueryExecTypeEnum.ALL.ToString())
                {
                    // do nothing
                }
                else if (ExecType == QueryExecTypeEnum.INCOMPLETE.ToString())
                {
                    // 未完成...
                    filter.Append("exectype in ('20','21','23')");
                }
                else if (ExecType == QueryExecTypeEnum.COMPLETE.ToString())
                {
                    // 完成
                    filter.Append("exectype in ('22','8')");
                }
                else
                {
                    filter.Append("exectype = '" + ExecType + "'");
                }
            }

            if (this.filter_terminal.Length > 0)
            {
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }

                filter.Append(filter_terminal);
            }


            if (!string.IsNullOrEmpty(MainSearchText))
            {
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }

                // 转义筛选单引号
                string tmpMainSearchText = MainSearchText.Replace("'", "''").Replace("\"", "''");
                // Single quotes in the search text were doubled and double quotes turned into two
                // single quotes, so ab'c becomes ab''c and stays inside the quoted literal.
                if (MainSearchTextFilterType == SearchTextFilterTypeEnum.BlockNum.ToString())
                {
                    filter.Append($"blocknum like '%{tmpMainSearchText}%'");
                }
                else if (MainSearchTextFilterType == SearchTextFilterTypeEnum.ExeID.ToString())
                {
                    filter.Append($"execid like '%{tmpMainSearchText}%'");
                }
                else if (MainSearchTextFilterType == SearchTextFilterTypeEnum.Side.ToString())
                {
                    // Side searches use the code from GetSearchTextByFilterType, so "Bid" or a buy
                    // label filters on side = '1'.
                    var tmpVal = GetSearchTextByFilterType("Side").Replace("'", "''");
                    filter.Append($"side = '{tmpVal}'");
                }
                else if (MainSearchTextFilterType == SearchTextFilterTypeEnum.SecurityID.ToString())
                {
                    filter.Append($"securityid like '%{tmpMainSearchText}%'");
                }
                else if (MainSearchTextFilterType == SearchTextFilterTypeEnum.UserName.ToString())
                {
                    // UserName matches the own-side or the counterparty trader name here, while
                    // the server queries send the text only as partysubname.
                    filter.Append($"(partysubname like '%{tmpMainSearchText}%' or " +
                        $" counterpartysubname like '%{tmpMainSearchText}%')");
                }
            }

            // RowFilter stays on the view, so it also applies to rows added after the table is
            // cleared and refilled by RefreshDatas or UpdateBlocks.
            MainCurrentPageDV.RowFilter = filter.ToString();
        }

        // 发送交易包
        public void SendBook()
        {
            // Asks the server to resend the selected block; with no selected, attached row nothing
            // happens. Failure shows the server message as a warning and success shows a fixed
            // confirmation.
            if (SelectedItem_MainBooks != null && SelectedItem_MainBooks.Row.RowState != DataRowState.Detached)
            {
                var blockNum = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);

                var req = new BlockReSendReq();
                req.blocknum = blockNum;
                PResult result = ClientApi.Instance.BlockReSend(req);
                if (!result.IsSuccess())
                {
                    CustomMessageBox.Warning(result.Msg);
                    return;
                }
                else
                {
                    CustomMessageBox.Info("发送成功！");
                }
            }
        }

        // 删除交易包
        public void DelBook()
        {
            // Deletes the selected block only after the user confirms; a failure shows the server
            // message. No row is removed here, so the row stays until a refresh or push changes
            // the page.
            if (SelectedItem_MainBooks != null && SelectedItem_MainBooks.Row.RowState != DataRowState.Detached)
            {
                var blockNum = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);

                if (CustomMessageBox.Question("确定删除当前交易包" + blockNum + "?"))
                {
                    var req = new BlockDeleteReq();
                    req.blocknum = blockNum;
                    PResult result = ClientApi.Instance.BlockDelete(req);
                    if (!result.IsSuccess())
                    {
                        CustomMessageBox.Warning(result.Msg);
                        return;
                    }
                }
            }
        }

        // 编辑交易包
        public void EditBook()
        {
            // The terminal column picks the second BookEditView argument: true only when it equals
            // CommonConstant.TERMINAL_OFFLINE.
            var terminal = CommonUtils.ConvertToString(SelectedItem_MainBooks["terminal"]);
            var blockNum = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);

            // One edit window per block: if a window under this block's key is open, nothing
            // happens, and OpenOnlyOneWindow registers the new window under that key.
            if (WindowManager.Instance.IsExist(WindowKeyHelper.GetBookWinKey(blockNum)))
            {
                return;
            }

            BookEditView ev = null;
            if (terminal == CommonConstant.TERMINAL_OFFLINE)
            {
                ev = new BookEditView(blockNum, true);
            }
            else
            {
                ev = new BookEditView(blockNum, false);
            }
            ev.Owner = Application.Current.MainWindow;
            WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetBookWinKey(blockNum), ev);
        }

        // 生成交易包
        public void Underline()
        {
            // Opens an edit window with no block number and the flag used for offline blocks; it
            // is not registered with WindowManager, so several can be open at once.
            BookEditView ev = new BookEditView(null, true);
            ev.Owner = Application.Current.MainWindow;
            ev.Show();
        }

        /// <summary>
        /// Turns the selected detail type items into a local RowFilter such as "dealtype in
        /// ('1','2')" and applies it. filterDic needs a "dealtype" key; an item named "All" clears
        /// the clause, and two known labels map to "1" and "2".
        /// </summary>
        public void ProcessSubDealTypeFilterCondition(Dictionary<string, System.Collections.IList> filterDic)
        {
            filter_dealType.Remove(0, filter_dealType.Length);
            System.Collections.IList mainList = filterDic["dealtype"];
            // 处理信息类型的筛选条件
            StringBuilder _filterTerminal = new StringBuilder();
            if (mainList.Count > 0)
            {
                foreach (System.Windows.Controls.ListBoxItem item in mainList)
                {
                    if (item.Name == "All")
                    {
                        _filterTerminal.Remove(0, _filterTerminal.Length);
                        break;
                    }
                    if (_filterTerminal.Length > 0)
                    {
                        _filterTerminal.Append(",");
                    }
                    if (item.Content.ToString() == "内部划转")
                    {
                        _filterTerminal.Append("'1'");
                    }
                    else if (item.Content.ToString() == "成交")
                    {
                        _filterTerminal.Append("'2'");
                    }
                }
            }
            if (_filterTerminal.Length > 0)
            {
                filter_dealType.Append(string.Format("{0} in ({1})", "dealtype", _filterTerminal));
            }

            FilterSubData();
        }

        /// <summary>
        /// Detail RowFilter clause kept between calls, so FilterSubData can apply it again without
        /// the filter items.
        /// </summary>
        StringBuilder filter_dealType = new StringBuilder();

        // 设置交易明细筛选项
        public void FilterSubData()
        {
            // The detail filter holds only the deal type clause; an empty builder clears
            // RowFilter.
            StringBuilder filter = new StringBuilder();

            if (filter_dealType.Length > 0)
            {
                filter.Append(filter_dealType);
            }

            SubCurrentPageDV.RowFilter = filter.ToString();
        }

        /// <summary>
        /// Each RefreshDatas or RefreshSubDatas call increments its counter and captures the new
        /// value; a result whose value no longer matches was overtaken by a newer call and is
        /// dropped.
        /// </summary>
        private int _refreshVersion;
        private int _subRefreshVersion;

        // 刷新
        public async void RefreshDatas()
        {
            // Returns before Init, so filter setters fired during construction or after a clear
            // send no query.
            if (!IsInit)
            {
                return;
            }

            LoadMaskVisiblity = Visibility.Visible;
            int refreshVersion = ++_refreshVersion;
            // Rows are cleared before the query starts, so the grid stays empty while it runs.
            MainCurrentPageDV.Table.Rows.Clear();
            await Task.Run(() =>
            {
                try
                {
                    // Both date bounds are today's server date in yyyyMMdd form.
                    // GetSearchTextByFilterType returns text only for the active search type, so
                    // at most one of the five search fields is non-empty.
                    BlockQueryReq req = new BlockQueryReq();
                    req.dealTimeBegin = DateTimeEx.ServerTime.ToString("yyyyMMdd");
                    req.dealTimeEnd = DateTimeEx.ServerTime.ToString("yyyyMMdd");
                    if (ExecType != QueryExecTypeEnum.ALL.ToString())
                    {
                        req.exectype = ExecType;
                    }
                    req.terminal = Terminal;
                    req.blocknum = GetSearchTextByFilterType(SearchTextFilterTypeEnum.BlockNum.ToString());
                    req.execid = GetSearchTextByFilterType(SearchTextFilterTypeEnum.ExeID.ToString());
                    req.side = GetSearchTextByFilterType(SearchTextFilterTypeEnum.Side.ToString());
                    req.securityid = GetSearchTextByFilterType(SearchTextFilterTypeEnum.SecurityID.ToString());
                    req.partysubname = GetSearchTextByFilterType(SearchTextFilterTypeEnum.UserName.ToString());

                    req.pageNum = PageNum;
                    // Fixed page size of 200; PageNum picks the page and stays zero-based.
                    req.pageSize = 200;
                    var result = BookMgtHandler.Instance.BlockQuery(req);

                    // Rows are written on the dispatcher through BeginInvoke; the worker task ends
                    // without waiting for that call.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Stale result: a newer refresh started after this one, so its rows are
                        // not applied.
                        if (refreshVersion != _refreshVersion)
                        {
                            return;
                        }
                        CurrentPageNum = PageNum + 1;
                        if (result != null && result.datas != null
                            && result.datas.Count > 0)
                        {
                            TotalCount = result.totalSize;
                            // Only reports with ParentFlag "1" and a block number become rows, and
                            // a block number already in the table is not added a second time.
                            foreach (var report in result.datas)
                            {
                                // 增量添加母订单
                                if (report.ParentFlag == "1" && !string.IsNullOrEmpty(report.BlockNum) &&
                                            MainCurrentPageDV.Table.Rows.Find(report.BlockNum) == null)
                                {
                                    var row = MainCurrentPageDV.Table.NewRow();
                                    // 表格没按钮操作，隐藏编辑按钮
                                    if (report.ExecType == "23"
                                        || report.ExecType == "24")
                                    {
                                        row["OpsEnabled"] = false;
                                    }
                                    else
                                    {
                                        row["OpsEnabled"] = true;
                                    }

                                    row["IsExpanded"] = false;
                                    row["blocknum"] = report.BlockNum;
                                    row["exectype"] = report.ExecType;
                                    row["syncflag"] = report.SynchFlag;
                                    row["side"] = report.Side;
                                    row["securityid"] = report.SecurityID;
                                    row["symbol"] = report.Symbol;
                                    row["partysubname"] = report.PartySubName;
                                    row["Info7"] = report.Info7;
                                    if (!string.IsNullOrEmpty(report.Info7))
                                    {
                                        row["IsTip"] = "0";
                                    }
                                    else
                                    {
                                        row["IsTip"] = "1";
                                    }

                                    if (CommonUtils.ConvertToLong(report.ParentFlagQty) != CommonUtils.ConvertToLong(report.LastQty)
                                        && !"25".Equals(report.ExecType))
                                    {
                                        row["counterpartyname"] = "多家";
                                        row["counterpartysubname"] = "--";
                                        row["yield"] = "--";
                                        row["price"] = "--";
                                        row["settltype"] = "--";
                                        row["tradeDate"] = "--";
                                        row["settldate"] = "--";
                                        row["execid"] = "--";
                                    }
                                    else
                                    {
                                        row["counterpartyname"] = report.CounterPartyName;
                                        row["counterpartysubname"] = report.CounterPartySubName;
                                        row["yield"] = CommonUtils.ConvertToDecimal(report.Yield).ToString("N4");
                                        row["price"] = CommonUtils.ConvertToDecimal(report.Price).ToString("N4");
                                        row["settltype"] = ComboSourceUtil.Instance.FindEnum(report.SettlType, "settletype");
                                        row["tradeDate"] = report.TradeDate;
                                        row["settldate"] = report.SettlDate;
                                        row["execid"] = report.ExecID;
                                    }

                                    row["ParentFlagQty"] = CommonUtils.ConvertToLong(report.ParentFlagQty);
                                    row["qty"] = CommonUtils.ConvertToLong(report.LastQty);
                                    row["terminal"] = report.Terminal;
                                    row["num"] = report.RecordNum;
                                    row["closeby"] = report.UpdateUser;
                                    row["updatetime"] = report.UpdateTime;
                                    row["sendtime"] = report.SendingTime;

                                    MainCurrentPageDV.Table.Rows.Add(row);

                                }

                                
                            }

                            // The first row of the sorted, filtered view, the latest update,
                            // becomes selected and expanded. The field is written and the change
                            // raised by hand so the SelectBlockNum setter does not reload details;
                            // the single call below does it.
                            if (MainCurrentPageDV.Count > 0)
                            {
                                SelectedItem_MainBooks = MainCurrentPageDV[0];
                                this.Last_MainBooks = MainCurrentPageDV[0];
                                _SelectBlockNum = CommonUtils.ConvertToString(MainCurrentPageDV[0]["blocknum"]);
                                OnPropertyChanged("SelectBlockNum");
                                this.SelectedItem_MainBooks["IsExpanded"] = true;
                            }
                        }
                        else
                        {
                            TotalCount = 0;
                        }
                        // Also runs for an empty result, which clears the detail table.
                        RefreshSubDatas();
                    }));
                }
                catch (Exception ex)
                {
                    // Query failures are logged; no rows are added and TotalCount keeps its last
                    // value.
                    LogHelper.Error("RefreshDatas", ex);
                }
            });
            // Runs when the worker task ends, which can be before the queued row fill.
            LoadMaskVisiblity = Visibility.Collapsed;
        }

        // 刷新交易明细
        public async void RefreshSubDatas()
        {
            // Loads the details of the row in SelectedItem_MainBooks, not of SelectBlockNum. The
            // detail table is cleared first; with no attached selection the mask is hidden at once
            // and the table stays empty.
            SubloadMaskVisiblity = Visibility.Visible;

            int subRefreshVersion = ++_subRefreshVersion;
            SubCurrentPageDV.Table.Rows.Clear();
            string blockNum = string.Empty;
            if (this.SelectedItem_MainBooks != null &&
                    _SelectedItem_MainBooks.Row.RowState != DataRowState.Detached)
            {
                blockNum = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);
            }
            if (!string.IsNullOrEmpty(blockNum))
            {
                await Task.Run(() =>
                {
                    try
                    {
                        BlockNumQueryReq req = new BlockNumQueryReq();
                        req.blocknum = blockNum;
                        // A single request for page 0 with up to 5000 detail rows; no further
                        // pages are requested.
                        req.pageSize = 5000;
                        req.pageNum = 0;
                        var result = BookMgtHandler.Instance.BlockNumQuery(req);

                        if (result != null && result.datas != null
                            && result.datas.Count > 0)
                        {
                            // 交易信息赋值
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                // Results from an older call are dropped, and the Find on ExecID
                                // skips duplicate exec IDs within a result.
                                if (subRefreshVersion != _subRefreshVersion)
                                {
                                    return;
                                }
                                foreach (var report in result.datas)
                                {
                                    if (SubCurrentPageDV.Table.Rows.Find(report.ExecID) == null)
                                    {
                                        var row = SubCurrentPageDV.Table.NewRow();
                                        row["blocknum"] = report.BlockNum;
                                        row["execid"] = report.ExecID;
                                        row["dealtype"] = report.DealType;
                                        row["side"] = report.Side;
                                        row["securityid"] = report.SecurityID;
                                        row["symbol"] = report.Symbol;
                                        row["yield"] = CommonUtils.ConvertToDecimal(report.Yield);
                                        row["netprice"] = CommonUtils.ConvertToDecimal(report.NetPrice);
                                        row["dirtyPrice"] = CommonUtils.ConvertToDecimal(report.DirtyPrice);
                                        row["qty"] = CommonUtils.ConvertToLong(report.LastQty);
                                        row["settltype"] = report.SettlType;
                                        row["tradeDate"] = report.TradeDate;
                                        row["settldate"] = report.SettlDate;
                                        row["partysubname"] = report.PartySubName;
                                        row["counterpartyname"] = report.CounterPartyName;
                                        row["counterpartysubname"] = report.CounterPartySubName;

                                        row["num"] = report.RecordNum;
                                        row["closeby"] = report.UpdateUser;
                                        row["updatetime"] = report.UpdateTime;
                                        row["sendtime"] = report.SendingTime;
                                        SubCurrentPageDV.Table.Rows.Add(row);
                                    }
                                }
                            }));
                        }

                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error("RefreshSubDatas", ex);
                    }
                });
            }
            // Hidden when the query task returns, before or after the queued row fill.
            SubloadMaskVisiblity = Visibility.Collapsed;
        }

        /// <summary>
        /// 搜索类型，处理交易方科目
        /// </summary>
        /// <param name="filterType"></param>
        /// <returns></returns>
        private string GetSearchTextByFilterType(string filterType)
        {
            // Returns MainSearchText only when filterType equals the active search type, ignoring
            // case, and an empty string otherwise. For Side, buy words give "1" and sell words
            // "2", also ignoring case: "bid", "B" or "i" give "1", "OFR", "of" or "r" give "2".
            // Text "1" matches the buy list first and returns "1"; other text is returned as
            // typed.
            if (MainSearchTextFilterType.Equals(filterType, StringComparison.OrdinalIgnoreCase))
            {
                if (MainSearchTextFilterType.Equals("side", StringComparison.OrdinalIgnoreCase))
                {
                    if (MainSearchText == "买" || MainSearchText == "买入" || MainSearchText == "1"
                        || MainSearchText.Equals("Bid", StringComparison.OrdinalIgnoreCase)|| MainSearchText.Equals("B", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("Bi", StringComparison.OrdinalIgnoreCase)|| MainSearchText.Equals("id", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("d", StringComparison.OrdinalIgnoreCase)|| MainSearchText.Equals("i", StringComparison.OrdinalIgnoreCase))
                    {
                        return "1";
                    }
                    else if (MainSearchText == "卖" || MainSearchText == "卖出" || MainSearchText == "1"
                        || MainSearchText.Equals("Ofr", StringComparison.OrdinalIgnoreCase) || MainSearchText.Equals("O", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("Of", StringComparison.OrdinalIgnoreCase) || MainSearchText.Equals("fr", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("f", StringComparison.OrdinalIgnoreCase) || MainSearchText.Equals("r", StringComparison.OrdinalIgnoreCase))
                    {
                        return "2";
                    }
                }
                return MainSearchText;
            }
            return string.Empty;
        }


        /// <summary>
        /// 响应导出
        /// </summary>
        private async void MainExport()
        {
            // Exports today's blocks matching the current server filters to a CSV file chosen by
            // the user. ExportToCSV fills the three counters through ref, and they are shown at
            // the end.
            int totalSize = 0;
            int successCount = 0;
            int failCount = 0;
            ExportEnabled = false;
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            try
            {
                saveFileDialog.Filter = "(文本文件*.csv)|*.csv";
                // Default name starts with the server time in yyyyMMddHHmmss form.
                saveFileDialog.FileName = DateTimeEx.ServerTime.ToString("yyyyMMddHHmmss") + "_当日交易包母订单记录";
                saveFileDialog.AddExtension = true;
                saveFileDialog.RestoreDirectory = true;
                // ShowDialog returns a nullable bool; false skips the export.
                if (saveFileDialog.ShowDialog().Value)
                {
                    string fileName = saveFileDialog.FileName;
                    using (var writer = ExcelHelper.Instance.createStream(fileName))
                    {
                        // Header first, then the data rows, both in mainExportDic order.
                        writer.WriteLine(GetHeaderLine(mainExportDic));

                        // Same filters as RefreshDatas without a page number; ExportToCSV sets
                        // pageNum per page, so the whole result is written, not only the page on
                        // screen.
                        var request = new BlockQueryReq();
                        request.dealTimeBegin = DateTimeEx.ServerTime.ToString("yyyyMMdd");
                        request.dealTimeEnd = DateTimeEx.ServerTime.ToString("yyyyMMdd");
                        if (ExecType != QueryExecTypeEnum.ALL.ToString())
                        {
                            request.exectype = ExecType;
                        }
                        request.terminal = Terminal;
                        request.blocknum = GetSearchTextByFilterType(SearchTextFilterTypeEnum.BlockNum.ToString());
                        request.execid = GetSearchTextByFilterType(SearchTextFilterTypeEnum.ExeID.ToString());
                        request.side = GetSearchTextByFilterType(SearchTextFilterTypeEnum.Side.ToString());
                        request.securityid = GetSearchTextByFilterType(SearchTextFilterTypeEnum.SecurityID.ToString());
                        request.partysubname = GetSearchTextByFilterType(SearchTextFilterTypeEnum.UserName.ToString());

                        request.pageSize = 200;
                        // Query and writing run off the UI thread; the await keeps the using
                        // block, and so the writer, open until the task has finished.
                        await Task.Run(() =>
                        {
                            ExportToCSV(request, writer, mainExportDic, ref totalSize, ref successCount, ref failCount);
                        });
                        writer.Flush();
                        writer.Close();
                    }

                    CustomMessageBox.Info($"《{saveFileDialog.FileName}》已保存。总条数：{totalSize}   成功：{successCount}  失败：{failCount}");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                ExportEnabled = true;
            }

        }

        /// <summary>
        /// Joins the header texts with commas without quoting; three entries A, B and C give
        /// "A,B,C".
        /// </summary>
        private string GetHeaderLine(List<KeyValuePair<string, string>> list)
        {
            StringBuilder header = new StringBuilder();

            foreach (var kv in list)
            {
                if (header.Length > 0)
                {
                    header.Append(",");
                }
                header.Append(kv.Value);
            }
            return header.ToString();
        }

        /// <summary>
        /// Pages through BlockQuery from page 0 and writes one line per report. The loop ends on a
        /// null reply, a reply with no data list, or a page shorter than pageSize. With 450 records
        /// and pageSize 200, pages 0, 1 and 2 return 200, 200 and 50 rows and the loop ends after
        /// page 2; with exactly 400, page 2 returns 0 rows and ends it.
        /// </summary>
        private void ExportToCSV(BlockQueryReq request, StreamWriter writer, List<KeyValuePair<string, string>> list,
            ref int totalSize, ref int succeedCount, ref int failedCount)
        {
            int pageNum = 0;
            bool isNeedExportMore = true;
            while (isNeedExportMore)
            {
                request.pageNum = pageNum;
                var result = BookMgtHandler.Instance.BlockQuery(request);
                // A null reply ends the export at once, leaving totalSize as the last page set it.
                if (result == null)
                {
                    isNeedExportMore = false;
                    return;
                }
                else
                {
                    // Overwritten from every page, so the message shows the total reported by the
                    // last reply.
                    totalSize = result.totalSize;
                }
                if (result != null && result.datas != null)
                {
                    foreach (var report in result.datas)
                    {
                        StringBuilder line = new StringBuilder();
                        try
                        {
                            foreach (var kv in list)
                            {
                                var key = kv.Key;
                                // Reflection by property name: a key with no matching
                                // ExecutionReport property makes GetProperty return null, the row
                                // throws, and it is counted as failed.
                                var value = CommonUtils.ConvertToString(typeof(ExecutionReport).GetProperty(key).GetValue(report));

                                // 处理枚举值
                                if (key.Equals("DealType", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Coded columns are replaced by display text from the named
                                    // ComboSourceUtil category; SettlType uses the tooltip
                                    // category, not the one used by the grid.
                                    value = ComboSourceUtil.Instance.FindEnum(value, "dealtype");
                                }
                                else if (key.Equals("ExecType", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "ExecType");
                                }
                                else if (key.Equals("Side", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "Side");
                                }
                                else if (key.Equals("SettlType", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "settletype_tooltip");
                                }
                                else if (key.Equals("Terminal", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "Terminal");
                                }
                                else if (key.Equals("SynchFlag", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "SyncFlag");
                                }

                                if (line.Length > 0)
                                {
                                    line.Append(",");
                                }
                                // Each value goes between double quotes so commas inside a value
                                // stay in one column.
                                line.Append("\"" + value + "\"");
                            }
                            // The line is written only after every column is built, so a row that
                            // fails part way writes nothing and is counted in failedCount.
                            writer.WriteLine(line);
                            succeedCount++;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                            failedCount++;
                        }
                    }

                    // A short page is the last one; a full page moves on to the next page number.
                    if (result.datas.Count < request.pageSize)
                    {
                        isNeedExportMore = false;
                    }
                    else
                    {
                        pageNum++;
                    }
                }
                else
                {
                    isNeedExportMore = false;
                }
            }
        }

        /// <summary>
        /// Exports detail rows with the same filters as MainExport, plus an empty parentflag. The
        /// block number falls back to SelectBlockNum when the active search type is not BlockNum or
        /// the text is empty.
        /// </summary>
        private async void DetailExport()
        {
            int totalSize = 0;
            int successCount = 0;
            int failCount = 0;
            SubExportEnabled = false;
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            try
            {
                saveFileDialog.Filter = "(文本文件*.csv)|*.csv";
                saveFileDialog.FileName = DateTimeEx.ServerTime.ToString("yyyyMMddHHmmss") + "_当日交易包子订单记录";
                saveFileDialog.AddExtension = true;
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog().Value)
                {
                    string fileName = saveFileDialog.FileName;
                    using (var writer = ExcelHelper.Instance.createStream(fileName))
                    {
                        writer.WriteLine(GetHeaderLine(subExportDic));

                        var request = new BlockQueryReq();
                        request.parentflag = "";
                        request.dealTimeBegin = DateTimeEx.ServerTime.ToString("yyyyMMdd");
                        request.dealTimeEnd = DateTimeEx.ServerTime.ToString("yyyyMMdd");
                        if (ExecType != QueryExecTypeEnum.ALL.ToString())
                        {
                            request.exectype = ExecType;
                        }
                        request.terminal = Terminal;
                        var blockNum = GetSearchTextByFilterType(SearchTextFilterTypeEnum.BlockNum.ToString());
                        // Searching by SecurityID leaves blockNum empty, so the export is limited
                        // to the block shown in the detail grid.
                        request.blocknum = string.IsNullOrEmpty(blockNum) ? SelectBlockNum : blockNum;
                        request.execid = GetSearchTextByFilterType(SearchTextFilterTypeEnum.ExeID.ToString());
                        request.side = GetSearchTextByFilterType(SearchTextFilterTypeEnum.Side.ToString());
                        request.securityid = GetSearchTextByFilterType(SearchTextFilterTypeEnum.SecurityID.ToString());
                        request.partysubname = GetSearchTextByFilterType(SearchTextFilterTypeEnum.UserName.ToString());

                        request.pageSize = 200;
                        await Task.Run(() =>
                        {
                            ExportToCSV(request, writer, subExportDic, ref totalSize, ref successCount, ref failCount);
                        });
                        writer.Flush();
                        writer.Close();
                    }

                    CustomMessageBox.Info($"《{saveFileDialog.FileName}》已保存。总条数：{totalSize}   成功：{successCount}  失败：{failCount}");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                SubExportEnabled = true;
            }
        }

        /// <summary>
        /// Shows the operation controls only when CheckPermission passes for MODULEID with
        /// MODULEACTIONID2; otherwise they stay collapsed.
        /// </summary>
        private void SetPermission()
        {
            // 补录权限
            if (AdminHandler.Instance.CheckPermission(MODULEID, MODULEACTIONID2))
                ShowOps = Visibility.Visible;
            else
                ShowOps = Visibility.Collapsed;
        }

        /// <summary>
        /// Random source and value pools for GenerateTestDate; each helper below returns one
        /// element of its pool chosen by rd.Next.
        /// </summary>
        Random rd = new Random();
        string[] testExecTypeArr = new string[4] { "20", "21", "22", "23" };
        string[] testSyncFlagArr = new string[4] { "20", "21", "22", "23" };
        string[] testSideArr = new string[] { "买入", "卖出" };
        string[] testTerminalType = new string[] { "0", "1", "2" };
        string[] testDealTypeArr = new string[] { "0", "1" };

        private string GetTestExecType()
        {
            return testExecTypeArr[rd.Next(testExecTypeArr.Length)];
        }

        private string getTestSyncflag() { return testSyncFlagArr[rd.Next(testSyncFlagArr.Length)]; }
        private string getTestSide() { return testSideArr[rd.Next(testSideArr.Length)]; }
        private string getTestTerminal() { return testTerminalType[rd.Next(testTerminalType.Length)]; }
        private string getTestDealType() { return testDealTypeArr[rd.Next(testDealTypeArr.Length)]; }

        /// <summary>
        /// Adds 2000 synthetic rows to each table, block numbers "0" to "1999", with random exec
        /// type, sync flag, side, terminal and deal type and fixed other values. It writes through
        /// the _MainCurrentPageDV field, so the main view must already exist.
        /// </summary>
        private void GenerateTestDate()
        {
            for (int i = 0; i < 2000; i++)
            {
                var row = _MainCurrentPageDV.Table.NewRow();
                row["blocknum"] = string.Format("{0}", i);
                row["exectype"] = GetTestExecType();
                row["syncflag"] = getTestSyncflag();
                row["side"] = getTestSide();
                row["securityid"] = "180028";
                row["symbol"] = "18国债28";
                row["partysubname"] = "李四";
                row["counterpartyname"] = "国利";
                row["counterpartysubname"] = "张三";
                row["yield"] = "3.345";
                row["qty"] = "5000";
                row["settltype"] = "1";
                row["tradeDate"] = DateTime.Now.ToString("yyyy-MM-dd");
                row["settldate"] = DateTime.Now.ToString("yyyy-MM-dd");
                row["execid"] = string.Format("Main-{0}", i);
                row["price"] = "3.13";
                row["terminal"] = getTestTerminal();
                row["num"] = "3";
                row["closeby"] = "tester01";
                row["updatetime"] = DateTime.Now.ToString("HH:mm:ss.fff");
                row["sendtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                _MainCurrentPageDV.Table.Rows.Add(row);
            }
            for (int i = 0; i < 2000; i++)
            {
                // Detail rows reuse the same block numbers and "Main-" exec IDs as the main rows,
                // so each test block gets one matching detail row.
                var row = SubCurrentPageDV.Table.NewRow();
                row["blocknum"] = string.Format("{0}", i);
                row["execid"] = string.Format("Main-{0}", i);
                row["dealtype"] = getTestDealType();
                row["side"] = getTestSide();
                row["securityid"] = "180028";
                row["symbol"] = "18国债28";
                row["yield"] = "3.345";
                row["netprice"] = "109";
                row["dirtyPrice"] = "120";
                row["qty"] = "5000";
                row["settltype"] = "1";
                row["tradeDate"] = DateTime.Now.ToString("yyyy-MM-dd");
                row["settldate"] = DateTime.Now.ToString("yyyy-MM-dd");
                row["partysubname"] = "李四";
                row["counterpartyname"] = "国利";
                row["counterpartysubname"] = "张三";
                row["num"] = "3";
                row["closeby"] = "tester01";
                row["updatetime"] = DateTime.Now.ToString("HH:mm:ss.fff");
                row["sendtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                SubCurrentPageDV.Table.Rows.Add(row);
            }
        }

    }
}
