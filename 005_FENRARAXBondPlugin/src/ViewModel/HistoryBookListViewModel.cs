/*
 * Backs a screen that queries historical trade packages by date range, exec type, terminal and one
 * keyword field, and shows a detail grid for the selected package. Every filter setter resets the
 * page to 0 and calls RefreshDatas. RefreshDatas runs the query on a worker thread and posts the
 * rows to the UI dispatcher. It then selects the newest package, and RefreshSubDatas loads that
 * package's detail rows into a second table. Each refresh takes a new value from a version
 * counter, so a reply that arrives after a newer request has started is dropped. Nothing is
 * queried until Init sets IsInit. MainExport and DetailExport page through the same query and
 * write every record to a quoted CSV file.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.BookManagement;
using FENRARA.Common.Model.BookManagement;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.View.Book;
using Ats.Foundation.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model;
using FENRARA.Common.Handler.Base;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// 交易包查询页面的VM
    /// </summary>
    public class HistoryBookListViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// Gate for all querying: while false, RefreshDatas returns at once and the date setters
        /// skip the 30-day check. Init sets it, and ClearData resets it.
        /// </summary>
        public bool IsInit = false;
        /// <summary>
        /// Module and action IDs for the permission check. SetPermission passes MODULEID with
        /// MODULEACTIONID2 to AdminHandler.CheckPermission to decide whether the operations column
        /// is shown.
        /// </summary>
        private readonly String MODULEID = "3010";//功能ID，详细请看 FENRARA.Common.Model.Constant.MODULEID
        private readonly String MODULEACTIONID1 = "301001"; // 修改
        private readonly String MODULEACTIONID2 = "301002"; // 操作
        private DateTime _MainFromDateTime;
        /// <summary>
        /// Start of the query window. It is sent to the server as a yyyyMMdd day, so the time of
        /// day is dropped.
        /// </summary>
        public DateTime MainFromDateTime
        {
            get { return _MainFromDateTime; }
            set
            {
                if (_MainFromDateTime != value)
                {
                    // Once initialised, the start may not be after the end, and the span may be at
                    // most 30 whole days. From Mar 1 to Mar 31 is 30 days and is accepted; from
                    // Mar 1 to Apr 1 is 31 days and is refused. TimeSpan.Days truncates, so 30
                    // days plus some hours still passes.
                    if (!this.IsInit || (value.CompareTo(MainToDateTime) <= 0 && (MainToDateTime - value).Days <= 30))
                    {
                        _MainFromDateTime = value;
                        OnPropertyChanged("MainFromDateTime");
                        // The backing field is written instead of PageNum, because the PageNum
                        // setter would start a second refresh on top of the one below.
                        _PageNum = 0;
                        this.RefreshDatas();
                    }
                    else
                    {
                        CustomMessageBox.Info("只能查询30天的记录！");
                    }
                }
            }
        }

        private DateTime _MainToDateTime;
        /// <summary>
        /// End of the query window. It is checked against MainFromDateTime in the same way as the
        /// start date.
        /// </summary>
        public DateTime MainToDateTime
        {
            get { return _MainToDateTime; }
            set
            {
                if (_MainToDateTime != value)
                {
                    // Mirror of the start-date rule: the end may not be before the start or more
                    // than 30 whole days after it.
                    if (!this.IsInit || (value.CompareTo(MainFromDateTime) >= 0 && (value - MainFromDateTime).Days <= 30))
                    {
                        _MainToDateTime = value;
                        OnPropertyChanged("MainToDateTime");
                        _PageNum = 0;
                        this.RefreshDatas();
                    }
                    else
                    {
                        CustomMessageBox.Info("只能查询30天的记录！");
                    }
                }
            }
        }
        private string _ExecType;
        /// <summary>
        /// Sent as the request's exectype unless it equals "ALL", in which case the request's
        /// exectype is not set.
        /// </summary>
        public string ExecType
        {
            set
            {
                if (_ExecType != value)
                {
                    _ExecType = value;
                    OnPropertyChanged("ExecType");
                    _PageNum = 0;
                    RefreshDatas();
                }
            }
            get
            {
                return _ExecType;
            }
        }

        private string _Terminal;
        /// <summary>
        /// Comma-separated terminal codes built by ProcessTerminalFilterConditon, for example
        /// "0,2". It is an empty string when "All" is picked or nothing is selected, and it is
        /// passed to the request as-is.
        /// </summary>
        public string Terminal
        {
            set
            {
                if (_Terminal != value)
                {
                    _Terminal = value;
                    OnPropertyChanged("Terminal");
                    _PageNum = 0;
                    RefreshDatas();
                }
            }
            get
            {
                return _Terminal;
            }
        }

        /// <summary>
        /// Chooses which request field receives MainSearchText. GetSearchTextByFilterType gives the
        /// text to the matching field only and an empty string to the others.
        /// </summary>
        private string _MainSearchTextFilterType = "BlockNum"; // UserName，BlockNum，ExeID，Side，SecurityID
        /// <summary>
        /// 查询 根据：@"BlockNum，ExeID，Side，SecurityID，UserName"
        /// </summary>
        public string MainSearchTextFilterType
        {
            get { return this._MainSearchTextFilterType; }
            set
            {
                if (this._MainSearchTextFilterType != value)
                {
                    this._MainSearchTextFilterType = value;
                    OnPropertyChanged("MainSearchTextFilterType");
                    _PageNum = 0;
                    this.RefreshDatas();
                }
            }
        }

        /// <summary>
        /// Keyword for the field chosen by MainSearchTextFilterType. Each change resets to the
        /// first page and queries again.
        /// </summary>
        private string _MainSearchText = string.Empty;
        /// <summary>
        /// 查询 关键字
        /// </summary>
        public string MainSearchText
        {
            get { return this._MainSearchText; }
            set
            {
                if (this._MainSearchText != value)
                {
                    this._MainSearchText = value;
                    OnPropertyChanged("MainSearchText");
                    _PageNum = 0;
                    this.RefreshDatas();
                }
            }
        }

        /// <summary>
        /// Zero-based page index sent as pageNum; each real change queries again. The filter
        /// setters write the field directly so that one change runs one query.
        /// </summary>
        private int _PageNum;
        /// <summary>
        /// 当前页数
        /// </summary>
        public int PageNum { get => _PageNum; set { if (_PageNum != value) { _PageNum = value; OnPropertyChanged("PageNum"); this.RefreshDatas(); } } }
        /// <summary>
        /// One-based page number for display. It is set from PageNum + 1 only when a reply for the
        /// latest refresh is applied.
        /// </summary>
        private int _CurrentPageNum;
        /// <summary>
        /// 从服务器端当前页面数据转过来
        /// </summary>
        public int CurrentPageNum { get => _CurrentPageNum; set { if (_CurrentPageNum != value) { _CurrentPageNum = value; OnPropertyChanged("CurrentPageNum"); } } }

        private string _SelectBlockNum = string.Empty;
        /// <summary>
        /// The setter raises change and reloads the detail grid on every assignment, even for the
        /// same value. RefreshSubDatas itself reads the block number from SelectedItem_MainBooks,
        /// not from this property.
        /// </summary>
        public string SelectBlockNum { get => _SelectBlockNum; set { _SelectBlockNum = value; OnPropertyChanged("SelectBlockNum"); RefreshSubDatas(); } }

        /// <summary>
        /// Server-reported total for the current filters. It is set to the reply's totalSize, or to
        /// 0 when a reply brings no rows.
        /// </summary>
        private int _TotalCount;
        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalCount { get => _TotalCount; set { _TotalCount = value; OnPropertyChanged("TotalCount"); } }

        private Visibility _subloadMaskVisiblity = Visibility.Collapsed;
        /// <summary>
        /// Loading overlay for the detail grid, shown at the start of RefreshSubDatas and hidden at
        /// its end.
        /// </summary>
        public Visibility SubloadMaskVisiblity
        {
            get
            {
                return _subloadMaskVisiblity;
            }
            set
            {
                if (this._subloadMaskVisiblity != value)
                {
                    this._subloadMaskVisiblity = value;
                    OnPropertyChanged("SubloadMaskVisiblity");
                }
            }
        }

        private Visibility _loadMaskVisiblity = Visibility.Collapsed;
        /// <summary>
        /// Loading overlay for the main grid, toggled around the worker task in RefreshDatas.
        /// </summary>
        public Visibility LoadMaskVisiblity
        {
            get
            {
                return _loadMaskVisiblity;
            }
            set
            {
                if (this._loadMaskVisiblity != value)
                {
                    this._loadMaskVisiblity = value;
                    OnPropertyChanged("LoadMaskVisiblity");
                }
            }
        }
        private bool _ExportEnabled = true;
        /// <summary>
        /// Cleared while MainExport runs and restored in its finally block, even when the dialog is
        /// cancelled or the export throws.
        /// </summary>
        public bool ExportEnabled
        {
            get
            {
                return _ExportEnabled;
            }

            set
            {
                if (_ExportEnabled != value)
                {
                    _ExportEnabled = value;
                    OnPropertyChanged("ExportEnabled");
                }
            }
        }

        private bool _SubExportEnabled = true;
        /// <summary>
        /// Same role as ExportEnabled, for DetailExport.
        /// </summary>
        public bool SubExportEnabled
        {
            get
            {
                return _SubExportEnabled;
            }

            set
            {
                if (_SubExportEnabled != value)
                {
                    _SubExportEnabled = value;
                    OnPropertyChanged("SubExportEnabled");
                }
            }
        }

        /// <summary>
        /// Whether the operations column is visible. It is decided once, by SetPermission in the
        /// constructor. The setter raises change even when the value is unchanged.
        /// </summary>
        private Visibility _ShowOps = Visibility.Collapsed;
        /// <summary>
        /// 展示 操作 列
        /// </summary>
        public Visibility ShowOps
        {
            get
            {
                return this._ShowOps;
            }
            set
            {
                this._ShowOps = value;
                OnPropertyChanged("ShowOps");
            }
        }

        /// <summary>
        /// Guards lazy creation, clearing and disposal of the main page table.
        /// </summary>
        private object mainCurrentPageLock = new object();
        /// <summary>
        /// Incremented by each RefreshDatas. For example, if refresh 3 is still waiting when a
        /// filter change starts refresh 4, the reply of 3 sees 3 != 4 and is discarded.
        /// </summary>
        private int mainRefreshVersion = 0;
        private DataView _MainCurrentPageDV;
        public DataView MainCurrentPageDV
        {
            get
            {
                lock (this.mainCurrentPageLock)
                {
                    if (_MainCurrentPageDV == null)
                    {
                        // DataTable.Clone copies the schema and constraints of the shared main
                        // table but no rows, so this page owns its rows. The copied primary key is
                        // what lets Rows.Find by block number work in RefreshDatas.
                        _MainCurrentPageDV = BookHandler.Instance.MainBookDV.Table.Clone().DefaultView;
                        // Newest update first, so MainCurrentPageDV[0] after a refresh is the most
                        // recently updated package.
                        _MainCurrentPageDV.Sort = "updatetime desc";
                        OnPropertyChanged("MainCurrentPageDV");
                    }
                    return _MainCurrentPageDV;
                }
            }
        }
        /// <summary>
        /// Counterparts of the main lock and version counter, for the detail table filled by
        /// RefreshSubDatas.
        /// </summary>
        private object subCurrentPageLock = new object();
        private int subRefreshVersion = 0;
        private DataView _SubCurrentPageDV;
        public DataView SubCurrentPageDV
        {
            get
            {
                lock (this.subCurrentPageLock)
                {
                    if (_SubCurrentPageDV == null)
                    {
                        // Detail rows get their own clone of the shared sub-table schema.
                        // Rows.Find by ExecID in RefreshSubDatas relies on the key that this clone
                        // carries.
                        _SubCurrentPageDV = BookHandler.Instance.SubBookDV.Table.Clone().DefaultView;
                        _SubCurrentPageDV.Sort = "updatetime desc";
                        OnPropertyChanged("SubCurrentPageDV");
                    }
                    return _SubCurrentPageDV;
                }
            }
        }

        private DataRowView _SelectedItem_MainBooks;
        /// <summary>
        /// Row currently selected in the main grid. It raises no change notification. A refresh
        /// sets it to the first row, and SendBook, DelBook, EditBook and RefreshSubDatas read the
        /// package from it.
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
                    _SelectedItem_MainBooks = value;
                }
            }
        }

        private DataRowView _Last_MainBooks;
        /// <summary>
        /// Row last expanded by selection. selectBlockBySTCExecID collapses it when a different
        /// package is chosen, and Collapsed compares against it.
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
                    _Last_MainBooks = value;
                }
            }
        }

        public ICommand SendCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DelCommand { get; set; }
        public ICommand RefreshDatasCommand { get; set; }
        public ICommand UnderlineCommand { get; set; }
        public ICommand ExportCommand { get; set; }
        public ICommand SubExportCommand { get; set; }

        #endregion

        #region 构造、析构、释放资源、清除数据
        /// <summary>
        /// Setting the dates here happens while IsInit is false. The start can therefore be stored
        /// while the end is still DateTime.MinValue, which the range check would otherwise refuse,
        /// and neither setter queries. The first query only happens in Init.
        /// </summary>
        public HistoryBookListViewModel()
        {
            SetPermission();
            // Registers Instance_OnClear so that a clear notification wipes and reloads this
            // screen.
            BaseHandler.Instance.Init(Instance_OnClear); // 注册 清除订阅数据 事件

            SendCommand = new RelayCommand(SendBook);
            EditCommand = new RelayCommand(EditBook);
            DelCommand = new RelayCommand(DelBook);
            UnderlineCommand = new RelayCommand(Underline);
            RefreshDatasCommand = new RelayCommand(RefreshDatas);
            ExportCommand = new RelayCommand(MainExport);
            SubExportCommand = new RelayCommand(DetailExport);

            this.MainFromDateTime = DateTimeEx.ServerTime.AddDays(-30);//开始日期
            this.MainToDateTime = DateTimeEx.ServerTime;//结束日期
        }

        /// <summary>
        /// Finalizer that delegates to Dispose, which clears and then disposes both page tables.
        /// </summary>
        ~HistoryBookListViewModel()
        {
            this.Dispose();
        }
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Clearing first also resets IsInit, so a refresh started afterwards returns early.
            // After the tables are disposed, the fields are nulled, so the next getter access
            // builds fresh clones.
            this.ClearData();
            lock (this.mainCurrentPageLock)
            {
                if (this._MainCurrentPageDV != null)
                {
                    this._MainCurrentPageDV.Table.Dispose();
                    this._MainCurrentPageDV.Dispose();
                    this._MainCurrentPageDV = null;
                }
            }
            lock (this.subCurrentPageLock)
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
        /// 清除数据
        /// </summary>
        public void ClearData()
        {
            // Resets IsInit and empties both page tables in place, keeping the views and their
            // sort and filter. Querying stays off until Init runs again.
            this.IsInit = false;
            lock (mainCurrentPageLock)
            {
                if (_MainCurrentPageDV != null)
                {
                    _MainCurrentPageDV.Table.Clear();
                }
            }
            lock (subCurrentPageLock)
            {
                if (_SubCurrentPageDV != null)
                {
                    _SubCurrentPageDV.Table.Clear();
                }
            }
        }
        /// <summary>
        /// Acts only when IsClear is "Y"; a null or other value does nothing. The clear and the
        /// reload with a fresh 30-day window are posted to the UI dispatcher, where the bound
        /// tables are otherwise updated.
        /// </summary>
        private void Instance_OnClear(FENRARA.Common.Model.Base.ClearPo obj)
        {
            LogHandler.Info("HistoryBookListViewModel Clear");
            if (obj != null)
            {
                if ("Y".Equals(obj.IsClear))
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.ClearData();
                        this.Init();
                    }));
                }
            }
        }
        #endregion
        #region 功能函数

        /// <summary>
        /// ClearData leaves IsInit false, so these setters store the dates without the range check
        /// and without querying. Assigning PageNum = 0 also only stores the value. The single query
        /// is the explicit RefreshDatas after IsInit is set; a from/to of now minus 30 days to now
        /// is exactly 30 days, the limit.
        /// </summary>
        public void Init()
        {
            this.MainFromDateTime = DateTimeEx.ServerTime.AddDays(-30); //开始日期
            this.MainToDateTime = DateTimeEx.ServerTime; //结束日期
            this.PageNum = 0;
            this.IsInit = true;
            this.RefreshDatas();

        }

        /// <summary>
        /// 根据权限设置是否展示操作列
        /// </summary>
        private void SetPermission()
        {
            // Only the action ID MODULEACTIONID2 is checked. Without that permission the
            // operations column stays collapsed.
            if (AdminHandler.Instance.CheckPermission(MODULEID, MODULEACTIONID2))
            {
                ShowOps = Visibility.Visible;
            }
            else
            {
                ShowOps = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 处理查询条件：交易通道
        /// </summary>
        /// <param name="filterDic"></param>
        public void ProcessTerminalFilterConditon(Dictionary<string, IList> filterDic)
        {
            // filterDic must hold a "terminal" entry, and its items are cast to ListBoxItem.
            // Selecting 线上执行 and 线下补录 gives "0,2". An item named "All" empties the list and stops
            // the loop, so the result is "".
            IList terminalFilterCon = filterDic["terminal"];
            StringBuilder temp = new StringBuilder();
            if (terminalFilterCon.Count > 0)
            {
                foreach (ListBoxItem item in terminalFilterCon)
                {
                    if (item.Name == "All")
                    {
                        temp.Remove(0, temp.Length);
                        break;
                    }

                    if (temp.Length > 0)
                    {
                        temp.Append(",");
                    }

                    if (item.Content.ToString() == "线上执行")
                    {
                        temp.Append("0");
                    }
                    else if (item.Content.ToString() == "渠道执行")
                    {
                        temp.Append("1");
                    }
                    else if (item.Content.ToString() == "线下补录")
                    {
                        temp.Append("2");
                    }
                }
            }

            // When Terminal changes, its setter has already started one refresh, and the call
            // below starts another. The version counter lets only the newer reply be applied. When
            // Terminal is unchanged, the call below is the only refresh.
            Terminal = temp.ToString();
            _PageNum = 0;
            this.RefreshDatas();
        }
        #endregion

        #region 功能函数
        /// <summary>
        /// 主表：选择具体的包
        /// </summary>
        public void selectBlockBySTCExecID()
        {
            // Rows removed by a refresh are detached and are skipped. When the chosen package
            // differs from the last one, the old row is collapsed before the new row is expanded.
            // Assigning SelectBlockNum reloads the detail grid, and any exception is logged
            // instead of propagated.
            try
            {
                if (SelectedItem_MainBooks != null && SelectedItem_MainBooks.Row.RowState != System.Data.DataRowState.Detached)
                {
                    string blockNum = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);
                    string lastBlockNum = string.Empty;
                    if (Last_MainBooks != null)
                    {
                        lastBlockNum = CommonUtils.ConvertToString(Last_MainBooks["blocknum"]);
                    }
                    if (blockNum != lastBlockNum)
                    {
                        DataRowView oldRowView = Last_MainBooks;
                        Last_MainBooks = SelectedItem_MainBooks;
                        if (oldRowView != null)
                        {
                            oldRowView["IsExpanded"] = false;
                        }
                    }
                    SelectBlockNum = blockNum;
                    SelectedItem_MainBooks["IsExpanded"] = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 主表：展开子交易的表格
        /// </summary>
        public void Collapsed()
        {
            // Forces the selected row back to expanded only when its block number equals that of
            // Last_MainBooks. A row for a different package is left as it is.
            try
            {
                if (SelectedItem_MainBooks != null && SelectedItem_MainBooks.Row.RowState != System.Data.DataRowState.Detached)
                {
                    string blockNum = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);
                    string lastBlockNum = string.Empty;
                    if (Last_MainBooks != null)
                    {
                        lastBlockNum = CommonUtils.ConvertToString(Last_MainBooks["blocknum"]);
                    }
                    if (blockNum == lastBlockNum)
                    {
                        SelectedItem_MainBooks["IsExpanded"] = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }


        /// <summary>
        /// 右键 发送功能
        /// </summary>
        public void SendBook()
        {
            // The resend request is made directly on the calling thread, not through Task.Run. On
            // failure the server message is shown. On success the main list is queried again,
            // which also reselects the first row.
            if (this.SelectedItem_MainBooks != null && this.SelectedItem_MainBooks.Row.RowState != System.Data.DataRowState.Detached)
            {
                String tmpBlockNum = CommonUtils.ConvertToString(this.SelectedItem_MainBooks["blocknum"]);
                BlockReSendReq request = new BlockReSendReq();
                request.blocknum = tmpBlockNum;
                var result = ClientApi.Instance.BlockReSend(request);
                if (!result.IsSuccess())
                {
                    CustomMessageBox.Warning(result.Msg);
                }
                else
                {
                    CustomMessageBox.Info(("发送成功！"));
                    RefreshDatas();
                }
            }
        }

        /// <summary>
        /// 右键 删除功能
        /// </summary>
        public void DelBook()
        {
            // Asks for confirmation naming the block number before anything is sent. A declined
            // prompt does nothing. A successful delete reloads the main list, and a failed one
            // shows the reply message.
            if (this.SelectedItem_MainBooks != null && this.SelectedItem_MainBooks.Row.RowState != System.Data.DataRowState.Detached)
            {
                String tmpBlockNum = CommonUtils.ConvertToString(this.SelectedItem_MainBooks["blocknum"]);
                bool confirmed = CustomMessageBox.Question("确定删除当前交易包" + tmpBlockNum + "?");
                if (confirmed)
                {
                    BlockDeleteReq request = new BlockDeleteReq();
                    request.blocknum = tmpBlockNum;
                    var reply = ClientApi.Instance.BlockDelete(request);
                    if (!reply.IsSuccess())
                    {
                        CustomMessageBox.Warning(reply.Msg);
                    }
                    else
                    {
                        CustomMessageBox.Info(("删除成功！"));
                        RefreshDatas();
                    }
                }

            }
        }
        /// <summary>
        /// Terminal code "2" is the one ProcessTerminalFilterConditon assigns to 线下补录. Those
        /// packages open the edit window with the flag true, and all others with false. The window
        /// receives this view model and is shown modeless, owned by the main window.
        /// </summary>
        public void EditBook()
        {
            string terminal = CommonUtils.ConvertToString(this.SelectedItem_MainBooks["terminal"]);
            string blocknum = CommonUtils.ConvertToString(this.SelectedItem_MainBooks["blocknum"]);

            if (terminal == "2")//线下补录            
            {
                BookEditView view = new BookEditView(blocknum, true, this);
                view.Owner = Application.Current.MainWindow;
                view.Show();
            }
            else
            {
                BookEditView view = new BookEditView(blocknum, false, this);
                view.Owner = Application.Current.MainWindow;
                view.Show();
            }
        }
        /// <summary>
        /// Opens the same edit window with no block number and the flag true, the combination
        /// EditBook uses for terminal "2".
        /// </summary>
        public void Underline()
        {
            BookEditView view = new BookEditView(null, true, this);
            view.Owner = Application.Current.MainWindow;
            view.Show();
        }
        #endregion

        #region 子订单筛选


        /// <summary>
        /// RowFilter clause for the detail grid, such as "dealtype in ('1','2')". It is empty when
        /// no deal-type restriction applies, and FilterSubData reads it.
        /// </summary>
        private StringBuilder filter_dealType = new StringBuilder();


        /// <summary>
        /// 处理查询条件：成交类型
        /// </summary>
        /// <param name="filterDic"></param>
        public void ProcessSubDealTypeFilterCondition(Dictionary<string, IList> filterDic)
        {
            // The previous clause is removed first, so choosing "All" afterwards lifts the filter
            // instead of keeping the old one.
            this.filter_dealType.Remove(0, this.filter_dealType.Length);
            IList dealTypeFilterCon = filterDic["dealtype"];
            StringBuilder temp = new StringBuilder();
            if (dealTypeFilterCon.Count > 0)
            {
                foreach (ListBoxItem item in dealTypeFilterCon)
                {
                    if (item.Name == "All")
                    {
                        temp.Remove(0, temp.Length);
                        break;
                    }

                    if (temp.Length > 0)
                    {
                        temp.Append(",");
                    }

                    // The codes are quoted so that the DataView expression compares them as string
                    // literals.
                    if (item.Content.ToString() == "内部划转")
                    {
                        temp.Append("'1'");
                    }
                    else if (item.Content.ToString() == "成交")
                    {
                        temp.Append("'2'");
                    }
                }
            }
            if (temp.Length > 0)
            {
                // With both 内部划转 and 成交 selected, the clause becomes "dealtype in ('1','2')". If
                // the list is empty or "All" is picked, nothing is appended.
                this.filter_dealType.Append(string.Format("{0} in ({1})", "dealtype", temp));
            }

            this.FilterSubData();

        }

        /// <summary>
        /// 子表：条件筛选
        /// </summary>
        public void FilterSubData()
        {
            // Filters only rows already loaded in the detail table; no server query is made. An
            // empty string removes the filter. The DataView is kept across package selections, so
            // the filter also applies to detail rows loaded later.
            StringBuilder temp = new StringBuilder();
            if (filter_dealType.Length > 0)
            {
                temp.Append(filter_dealType);
            }
            SubCurrentPageDV.RowFilter = temp.ToString();
        }
        #endregion
        #region 数据结果展示
        /// <summary>
        /// Fires and forgets as async void. The table is cleared on the UI thread so the old page
        /// disappears at once. The blocking query runs in Task.Run, and the rows are added back on
        /// the dispatcher, where the version check drops replies from superseded refreshes.
        /// </summary>
        public async void RefreshDatas()
        {
            if (!IsInit)
            {
                return;
            }
            this.LoadMaskVisiblity = Visibility.Visible;
            int version = ++mainRefreshVersion;
            this.MainCurrentPageDV.Table.Rows.Clear();
            await Task.Run(() =>
            {
                try
                {
                    BlockQueryReq request = new BlockQueryReq();
                    // Both bounds are sent as whole days in yyyyMMdd form.
                    request.dealTimeBegin = this.MainFromDateTime.ToString("yyyyMMdd");
                    request.dealTimeEnd = this.MainToDateTime.ToString("yyyyMMdd");
                    if (this.ExecType != "ALL")
                        request.exectype = this.ExecType;
                    request.terminal = Terminal;
                    request.blocknum = GetSearchTextByFilterType("BlockNum");
                    request.execid = GetSearchTextByFilterType("ExeID");
                    request.side = GetSearchTextByFilterType("Side");
                    request.securityid = GetSearchTextByFilterType("SecurityID");
                    request.partysubname = GetSearchTextByFilterType("UserName");
                    // Pages hold 200 records. The zero-based PageNum goes straight into pageNum.
                    request.pageNum = PageNum; request.pageSize = 200;

                    BlockQueryReplyPo psLog = BookMgtHandler.Instance.BlockQuery(request);
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // A newer refresh has started since this one, so its reply must not
                        // overwrite the table or the page counters.
                        if (version != mainRefreshVersion)
                            return;
                        CurrentPageNum = this.PageNum + 1;
                        if (psLog != null && psLog.datas != null && psLog.datas.Count > 0)
                        {
                            TotalCount = psLog.totalSize;
                            foreach (ExecutionReport item in psLog.datas)
                            {
                                // Only parent records, marked ParentFlag "1", with a non-empty
                                // block number are shown. A block number already in the table is
                                // skipped, so duplicates within one reply collapse to the first
                                // occurrence.
                                if (item.ParentFlag != "1" || string.IsNullOrEmpty(item.BlockNum) || MainCurrentPageDV.Table.Rows.Find(item.BlockNum) != null)
                                    continue;
                                System.Data.DataRow newRow = MainCurrentPageDV.Table.NewRow();
                                // Records with ExecType "23" or "24" get OpsEnabled false; every
                                // other exec type gets true.
                                if (item.ExecType == "23" || item.ExecType == "24")
                                {
                                    newRow["OpsEnabled"] = false;
                                }
                                else
                                {
                                    newRow["OpsEnabled"] = true;
                                }
                                newRow["IsExpanded"] = false;

                                newRow["blocknum"] = item.BlockNum;
                                newRow["exectype"] = item.ExecType;
                                newRow["syncflag"] = item.SynchFlag;
                                newRow["side"] = item.Side;
                                newRow["securityid"] = item.SecurityID;
                                newRow["symbol"] = item.Symbol;
                                newRow["partysubname"] = item.PartySubName;
                                newRow["counterpartyname"] = item.CounterPartyName;
                                newRow["counterpartysubname"] = item.CounterPartySubName;
                                // When the parent quantity differs from LastQty and ExecType is
                                // not "25", the row stands for several trades: the counterparty
                                // shows 多家 and per-trade fields show "--". For example,
                                // ParentFlagQty 5000 against LastQty 2000 takes this branch, while
                                // 2000 against 2000 shows the single trade's details.
                                if (CommonUtils.ConvertToLong(item.ParentFlagQty) != CommonUtils.ConvertToLong(item.LastQty) && !"25".Equals(item.ExecType))
                                {
                                    newRow["counterpartyname"] = "多家";
                                    newRow["counterpartysubname"] = "--";
                                    newRow["yield"] = "--";
                                    newRow["price"] = "--";
                                    newRow["settltype"] = "--";
                                    newRow["tradeDate"] = "--";
                                    newRow["settldate"] = "--";
                                    newRow["execid"] = "--";
                                }
                                else
                                {
                                    newRow["counterpartyname"] = item.CounterPartyName;
                                    newRow["counterpartysubname"] = item.CounterPartySubName;
                                    // Yield and price are stored as four-decimal display strings,
                                    // so 2.5 becomes "2.5000" under the current culture's number
                                    // format.
                                    newRow["yield"] = CommonUtils.ConvertToDecimal(item.Yield).ToString("N4");
                                    newRow["price"] = CommonUtils.ConvertToDecimal(item.Price).ToString("N4");
                                    newRow["settltype"] = ComboSourceUtil.Instance.FindEnum(item.SettlType, "settletype");
                                    newRow["tradeDate"] = item.TradeDate;
                                    newRow["settldate"] = item.SettlDate;
                                    newRow["execid"] = item.ExecID;
                                }

                                newRow["ParentFlagQty"] = CommonUtils.ConvertToLong(item.ParentFlagQty);
                                newRow["terminal"] = item.Terminal;
                                newRow["num"] = item.RecordNum;
                                newRow["closeby"] = item.UpdateUser;
                                newRow["updatetime"] = item.UpdateTime;
                                newRow["sendtime"] = item.SendingTime;
                                newRow["Info7"] = item.Info7;
                                if (!string.IsNullOrEmpty(item.Info7))
                                {
                                    //背景设红
                                    newRow["IsTip"] = "0";
                                }
                                else
                                {
                                    // IsTip "1" marks rows with no Info7 text, and "0" marks rows
                                    // that have some.
                                    newRow["IsTip"] = "1";
                                }
                                MainCurrentPageDV.Table.Rows.Add(newRow);
                            }
                            // The newest row becomes both selected and last-expanded, then is
                            // expanded. If the reply was empty, SelectedItem_MainBooks keeps a row
                            // that Rows.Clear detached, so the RefreshSubDatas below finds no
                            // block number and leaves the detail grid empty.
                            if (MainCurrentPageDV.Count > 0)
                            {
                                SelectedItem_MainBooks = Last_MainBooks = MainCurrentPageDV[0];
                                SelectedItem_MainBooks["IsExpanded"] = true;
                            }
                        }
                        else
                        {
                            // A null or empty reply shows a total of 0. CurrentPageNum is still
                            // advanced above.
                            this.TotalCount = 0;
                        }
                        // Runs for every applied reply, so the detail grid always follows the
                        // selection that the main refresh left.
                        RefreshSubDatas();
                    }));
                }
                catch (Exception ex)
                {
                    LogHelper.Error("RefreshDatas", ex);
                }
            });
            this.LoadMaskVisiblity = Visibility.Collapsed;
        }

        /// <summary>
        /// Async void, like RefreshDatas. The detail rows are cleared first. A query is made only
        /// when the selected row is still attached and has a block number; otherwise the table
        /// stays empty and the overlay is hidden again.
        /// </summary>
        public async void RefreshSubDatas()
        {
            this.SubloadMaskVisiblity = Visibility.Visible;
            int version = ++subRefreshVersion;
            this.SubCurrentPageDV.Table.Rows.Clear();
            string blockNum = string.Empty;
            if (SelectedItem_MainBooks != null && _SelectedItem_MainBooks.Row.RowState != System.Data.DataRowState.Detached)
            {
                blockNum = CommonUtils.ConvertToString(SelectedItem_MainBooks["blocknum"]);
            }

            if (!string.IsNullOrEmpty(blockNum))
            {
                await Task.Run(() =>
                {
                    try
                    {
                        BlockNumQueryReq request = new BlockNumQueryReq();
                        request.blocknum = blockNum;
                        // Only page 0 with up to 5000 records is requested, so a package with more
                        // detail records than that shows just the first 5000.
                        request.pageSize = 5000;
                        request.pageNum = 0;

                        BlockNumQueryPo psLog = BookMgtHandler.Instance.BlockNumQuery(request);
                        // Only a non-empty reply is posted to the dispatcher. An empty one leaves
                        // the table cleared.
                        if (psLog != null && psLog.datas != null && psLog.datas.Count > 0)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                // Drops this reply if the selection changed and a newer detail
                                // refresh has started.
                                if (version != subRefreshVersion)
                                    return;
                                foreach (ExecutionReport item in psLog.datas)
                                {
                                    // ExecID is the lookup key for duplicates, so an execution
                                    // repeated within a reply is added once.
                                    if (SubCurrentPageDV.Table.Rows.Find(item.ExecID) != null)
                                        continue;
                                    System.Data.DataRow newRow = SubCurrentPageDV.Table.NewRow();
                                    newRow["blocknum"] = item.BlockNum;
                                    newRow["execid"] = item.ExecID;
                                    newRow["dealtype"] = item.DealType;
                                    newRow["side"] = item.Side;
                                    newRow["securityid"] = item.SecurityID;
                                    newRow["symbol"] = item.Symbol;
                                    // Unlike the main rows, detail prices and yield are stored as
                                    // decimal values rather than formatted strings.
                                    newRow["yield"] = CommonUtils.ConvertToDecimal(item.Yield);
                                    newRow["netprice"] = CommonUtils.ConvertToDecimal(item.NetPrice);
                                    newRow["dirtyPrice"] = CommonUtils.ConvertToDecimal(item.DirtyPrice);
                                    newRow["qty"] = CommonUtils.ConvertToLong(item.LastQty);
                                    newRow["settltype"] = item.SettlType;
                                    newRow["tradeDate"] = item.TradeDate;
                                    newRow["settldate"] = item.SettlDate;
                                    newRow["partysubname"] = item.PartySubName;
                                    newRow["counterpartyname"] = item.CounterPartyName;
                                    newRow["counterpartysubname"] = item.CounterPartySubName;
                                    newRow["num"] = item.RecordNum;
                                    newRow["closeby"] = item.UpdateUser;
                                    newRow["updatetime"] = item.UpdateTime;
                                    newRow["sendtime"] = item.SendingTime;
                                    SubCurrentPageDV.Table.Rows.Add(newRow);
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

            this.SubloadMaskVisiblity = Visibility.Collapsed;
        }
        #endregion
        /// <summary>
        /// Case-insensitive match of the current filter type against the requested field: only that
        /// field gets text, and every other field gets an empty string. For Side, buy words map to
        /// "1" and sell words to "2", so "bid", "B" or "买入" give "1" and "ofr" or "卖" give "2". Any
        /// other text is passed through unchanged.
        /// </summary>
        private String GetSearchTextByFilterType(String filterType)
        {
            if (MainSearchTextFilterType.Equals(filterType, StringComparison.OrdinalIgnoreCase))
            {
                if (MainSearchTextFilterType.Equals("side", StringComparison.OrdinalIgnoreCase))
                {
                    if (MainSearchText == "买" || MainSearchText == "买入" || MainSearchText == "1" || MainSearchText.Equals("Bid", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("B", StringComparison.OrdinalIgnoreCase) || MainSearchText.Equals("Bi", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("id", StringComparison.OrdinalIgnoreCase) || MainSearchText.Equals("d", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("i", StringComparison.OrdinalIgnoreCase))
                    {
                        return "1";
                    }
                    else if (MainSearchText == "卖" || MainSearchText == "卖出" || MainSearchText == "1" || MainSearchText.Equals("Ofr", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("O", StringComparison.OrdinalIgnoreCase) || MainSearchText.Equals("Of", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("fr", StringComparison.OrdinalIgnoreCase) || MainSearchText.Equals("f", StringComparison.OrdinalIgnoreCase)
                        || MainSearchText.Equals("r", StringComparison.OrdinalIgnoreCase))
                    {
                        return "2";
                    }
                    else
                    {
                        return MainSearchText;
                    }
                }
                return MainSearchText;
            }
            return string.Empty;
        }

        /// <summary>
        /// The key is the ExecutionReport property read by reflection in ExportToCSV, and the value
        /// is the CSV header. List order is the column order. A key that names no property makes
        /// every record fail to export.
        /// </summary>
        private List<KeyValuePair<string, string>> mainExportDic = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("BlockNum","交易包号" ),
            new KeyValuePair<string, string>("ExecType","包状态" ),
            new KeyValuePair<string, string>("SynchFlag","发送状态" ),
            new KeyValuePair<string, string>("Side","方向" ),
            new KeyValuePair<string, string>("SecurityID","代码" ),
            new KeyValuePair<string, string>("Symbol","简称" ),
            new KeyValuePair<string, string>("PartySubName","本方交易员" ),
            new KeyValuePair<string, string>("CounterPartyName","对手交易机构名称" ),
            new KeyValuePair<string, string>("CounterPartySubName","对手交易员" ),
            new KeyValuePair<string, string>("Yield","收益率" ),
            new KeyValuePair<string, string>("LastQty","量(万)" ),
            new KeyValuePair<string, string>("SettlType","清算速度" ),
            new KeyValuePair<string, string>("TradeDate","成交日期" ),
            new KeyValuePair<string, string>("SettlDate","交割日期" ),
            new KeyValuePair<string, string>("ExecID","MTP成交单号" ),
            new KeyValuePair<string, string>("Price","MTP成交价" ),
            new KeyValuePair<string, string>("Terminal","成交方式" ),
            new KeyValuePair<string, string>("RecordNum","笔数" ),
            new KeyValuePair<string, string>("UpdateUser","最后更新人" ),
            new KeyValuePair<string, string>("UpdateTime","最后更新时间" ),
            new KeyValuePair<string, string>("SendingTime","最后发送时间" ),
        };

        /// <summary>
        /// Column map for the detail export, used in the same way as mainExportDic but with detail
        /// fields such as DealType, NetPrice and DirtyPrice.
        /// </summary>
        private List<KeyValuePair<string, string>> subExportDic = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("BlockNum","交易包号"),
            new KeyValuePair<string, string>("ExecID","成交单号"),
            new KeyValuePair<string, string>("DealType","类型"),
            new KeyValuePair<string, string>("Side","方向" ),
            new KeyValuePair<string, string>("SecurityID","代码" ),
            new KeyValuePair<string, string>("Symbol","简称" ),
            new KeyValuePair<string, string>("Yield","收益率" ),
            new KeyValuePair<string, string>("NetPrice","净价" ),
            new KeyValuePair<string, string>("DirtyPrice","全价" ),
            new KeyValuePair<string, string>("LastQty","量(万)" ),
            new KeyValuePair<string, string>("SettlType","清算速度" ),
            new KeyValuePair<string, string>("TradeDate","成交日期" ),
            new KeyValuePair<string, string>("SettlDate","交割日期" ),
            new KeyValuePair<string, string>("PartySubName","本方交易员" ),
            new KeyValuePair<string, string>("CounterPartyName","对手交易机构名称" ),
            new KeyValuePair<string, string>("CounterPartySubName","对手交易员" ),
            new KeyValuePair<string, string>("UpdateUser","最后更新人" ),
            new KeyValuePair<string, string>("UpdateTime","最后更新时间" ),
            new KeyValuePair<string, string>("SendingTime","最后发送时间" ),
        };
        #region 导出
        /// <summary>
        /// 主表CSV格式导出
        /// </summary>
        private async void MainExport()
        {
            // The counters are locals that the worker lambda passes by ref to ExportToCSV, so
            // their final values are visible after the await for the summary message.
            int totalSize = 0;
            int successCount = 0;
            int failCount = 0;
            this.ExportEnabled = false;
            SaveFileDialog dlg = new SaveFileDialog();
            try
            {
                dlg.Filter = "(文本文件*.csv)|*.csv";
                // The suggested file name starts with the server time as yyyyMMddHHmmss, so
                // repeated exports get distinct defaults.
                dlg.FileName = DateTimeEx.ServerTime.ToString("yyyyMMddHHmmss") + "_历史交易包母订单记录";
                dlg.AddExtension = true;
                dlg.RestoreDirectory = true;
                // ShowDialog returns bool?, and a false result skips the export. The finally block
                // still re-enables the button.
                if ((bool)dlg.ShowDialog())
                {
                    string path = dlg.FileName;
                    using (StreamWriter writer = ExcelHelper.Instance.createStream(path))
                    {
                        //开头写上title
                        writer.WriteLine(GetHeaderLine(this.mainExportDic));

                        // Same filters as the screen query, but pageNum is left for ExportToCSV to
                        // step through, and the export is not limited to the shown page.
                        BlockQueryReq request = new BlockQueryReq();
                        request.dealTimeBegin = this.MainFromDateTime.ToString("yyyyMMdd");
                        request.dealTimeEnd = this.MainToDateTime.ToString("yyyyMMdd");
                        if (this.ExecType != "ALL")
                            request.exectype = this.ExecType;
                        request.terminal = Terminal;
                        request.blocknum = GetSearchTextByFilterType("BlockNum");
                        request.execid = GetSearchTextByFilterType("ExeID");
                        request.side = GetSearchTextByFilterType("Side");
                        request.securityid = GetSearchTextByFilterType("SecurityID");
                        request.partysubname = GetSearchTextByFilterType("UserName");
                        request.pageSize = 200;

                        // The paging queries and file writes run off the UI thread; the dialog and
                        // the message box stay on it.
                        await Task.Run(() =>
                        {
                            ExportToCSV(request, writer, this.mainExportDic, ref totalSize, ref successCount, ref failCount);
                        });

                        writer.Flush();
                        writer.Close();
                    }
                    // Reports the server total next to the written and failed counts. A gap
                    // between them shows records that did not export.
                    CustomMessageBox.Info(string.Format("《{0}》已保存。总条数：{1}   成功：{2}  失败：{3}", dlg.FileName, totalSize, successCount, failCount));
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog, stream creation or export are logged only; no message is
                // shown to the user.
                LogHelper.Error(ex);
            }
            finally
            {
                this.ExportEnabled = true;
            }
        }
        /// <summary>
        /// 子表CSV格式导出
        /// </summary>
        private async void DetailExport()
        {
            // Mirror of MainExport for detail records.
            int totalSize = 0;
            int successCount = 0;
            int failCount = 0;
            this.SubExportEnabled = false;
            SaveFileDialog dlg = new SaveFileDialog();
            try
            {
                dlg.Filter = "(文本文件*.csv)|*.csv";
                dlg.FileName = DateTimeEx.ServerTime.ToString("yyyyMMddHHmmss") + "_历史交易包子订单记录";
                dlg.AddExtension = true;
                dlg.RestoreDirectory = true;
                if ((bool)dlg.ShowDialog())
                {
                    string path = dlg.FileName;
                    using (StreamWriter writer = ExcelHelper.Instance.createStream(path))
                    {
                        //开头写上title
                        writer.WriteLine(GetHeaderLine(this.subExportDic));

                        BlockQueryReq request = new BlockQueryReq();
                        // The one request difference from the main export is the empty parentflag.
                        // The columns written come from subExportDic.
                        request.parentflag = "";
                        request.dealTimeBegin = this.MainFromDateTime.ToString("yyyyMMdd");
                        request.dealTimeEnd = this.MainToDateTime.ToString("yyyyMMdd");
                        if (this.ExecType != "ALL")
                            request.exectype = this.ExecType;
                        request.terminal = Terminal;
                        request.blocknum = GetSearchTextByFilterType("BlockNum");
                        request.execid = GetSearchTextByFilterType("ExeID");
                        request.side = GetSearchTextByFilterType("Side");
                        request.securityid = GetSearchTextByFilterType("SecurityID");
                        request.partysubname = GetSearchTextByFilterType("UserName");
                        request.pageSize = 200;

                        await Task.Run(() =>
                        {
                            ExportToCSV(request, writer, this.subExportDic, ref totalSize, ref successCount, ref failCount);
                        });

                        writer.Flush();
                        writer.Close();
                    }
                    CustomMessageBox.Info(string.Format("《{0}》已保存。总条数：{1}   成功：{2}  失败：{3}", dlg.FileName, totalSize, successCount, failCount));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                this.SubExportEnabled = true;
            }
        }

        #endregion

        /// <summary>
        /// Joins the header texts with commas, unquoted. For example, the first three main entries
        /// give "交易包号,包状态,发送状态".
        /// </summary>
        private String GetHeaderLine(List<KeyValuePair<string, string>> list)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> item in list)
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append(item.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Requests page 0, 1, 2 and so on with the caller's filters. Each record becomes one line
        /// of double-quoted values in the column order of list. Coded fields are turned into
        /// display text through ComboSourceUtil. An exception in any column drops that whole
        /// record's line and counts it as failed.
        /// </summary>
        private void ExportToCSV(BlockQueryReq request, StreamWriter writer, List<KeyValuePair<string, string>> list, ref int totalSize, ref int succeedCount, ref int failedCount)
        {
            int curPage = 0;
            bool goon = true;
            while (goon)
            {
                request.pageNum = curPage;
                var response = BookMgtHandler.Instance.BlockQuery(request);
                // A null reply ends the export. totalSize keeps the value from the previous page,
                // or 0 when the very first page fails.
                if (response == null) { goon = false; return; }
                // Overwritten on each page, so the caller sees the total reported by the last
                // reply received.
                totalSize = response.totalSize;
                if (response != null && response.datas != null)
                {
                    foreach (FENRARA.Common.Model.Fix.Message.ExecutionReport resPo in response.datas)
                    {
                        StringBuilder dataline = new StringBuilder();
                        try
                        {
                            foreach (KeyValuePair<string, string> item in list)
                            {
                                string field = item.Key;
                                // Type.GetProperty matches the key case-sensitively against the
                                // property name.
                                string value = CommonUtils.ConvertToString(typeof(FENRARA.Common.Model.Fix.Message.ExecutionReport).GetProperty(field).GetValue(resPo));
                                if (field.Equals("DealType", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Each enum-coded column uses its own lookup category.
                                    // SettlType uses the tooltip variant, unlike the main grid's
                                    // "settletype".
                                    value = ComboSourceUtil.Instance.FindEnum(value, "dealtype");
                                }
                                else if (field.Equals("ExecType", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "ExecType");
                                }
                                else if (field.Equals("Side", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "Side");
                                }
                                else if (field.Equals("SettlType", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "settletype_tooltip");
                                }
                                else if (field.Equals("Terminal", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "Terminal");
                                }
                                else if (field.Equals("SynchFlag", StringComparison.OrdinalIgnoreCase))
                                {
                                    value = ComboSourceUtil.Instance.FindEnum(value, "SyncFlag");
                                }
                                if (dataline.Length > 0)
                                {
                                    dataline.Append(",");
                                }
                                // Every value is wrapped in double quotes, so commas inside a
                                // value stay in one CSV cell.
                                dataline.Append("\"" + value + "\"");
                            }
                            writer.WriteLine(dataline);
                            succeedCount++;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                            failedCount++;
                        }
                    }
                    // A page with fewer records than pageSize is the last one. With 450 records
                    // and pages of 200, pages 0 and 1 are full and page 2 holds 50, which stops
                    // the loop. With exactly 400 records, page 2 is still requested and its
                    // smaller reply ends it.
                    if (response.datas.Count < request.pageSize)
                    {
                        goon = false;
                    }
                    else
                    {
                        curPage++;
                    }
                }
                else
                {
                    // A reply with no data list also ends the loop.
                    goon = false;
                }
            }
        }
    }
}
