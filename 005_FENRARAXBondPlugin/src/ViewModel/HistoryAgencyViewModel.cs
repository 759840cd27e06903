/*
 * Lists the signed-in user's historical to-do messages (request type "2") in an in-memory table
 * for the grid, and exports the same query to a CSV file. Each query runs on a thread-pool thread
 * and sends the shared request object to AdminHandler.SearchSysMsgmvt. It then posts the reply to
 * the UI dispatcher, which inserts or updates rows keyed by message id. A generation counter lets
 * only the newest query's reply touch the table. Changing the search text or the filter panel
 * rewrites fields on the request, empties the table and queries again from page 0. Export reads
 * the current filters and pages through the whole result 1000 rows at a time.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Microsoft.Win32;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Export;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.CustomUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System.Threading;

#endregion

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class HistoryAgencyViewModel : ViewModelBase
    {
        /// <summary>
        /// 交易核心主界面
        /// </summary>
        private HistoryAgencyView historyView;
        /// <summary>
        /// 查询的总笔数
        /// </summary>
        private int totalCount;

        /// <summary>
        /// Page number sent as request.pageNo; every new query resets it to 0 before calling
        /// RequestMsg, so pages here are counted from 0.
        /// </summary>
        private int index = 0;

        /// <summary>
        /// 分页控件
        /// </summary>
        private PageControl _pageControl;

        /// <summary>
        /// 分页是否可见，查询过大时不可见。
        /// </summary>
        private string pageVisible;

        /// <summary>
        /// 条件查询
        /// </summary>
        private string _searchText = string.Empty;
        /// <summary>
        /// The one query object shared by the grid. The filter setters change its fields,
        /// RequestMsg adds paging and type, and RequestExport copies its date and content filters
        /// into a separate request.
        /// </summary>
        private SystemMessageReq request = new SystemMessageReq();
        private object lockObj = new object();
        /// <summary>
        /// Bumped by each RequestMsg call. The dispatcher callback compares it with the value it
        /// captured, so when queries 1 and 2 overlap and reply 1 arrives after query 2 started,
        /// reply 1 is dropped.
        /// </summary>
        private int requestGeneration = 0;

        #region 消息表格列定义
        /// <summary>
        /// Primary key column holding the message Id; UpdateMsg finds existing rows through it with
        /// Rows.Find.
        /// </summary>
        public const string KEY_FIELD = "Key";
        /// <summary>
        /// 确认人
        /// </summary>
        public const string CLOSEBY_FIELD = "Closeby";
        /// <summary>
        /// 消息类型
        /// </summary>
        public const string CONTENT_TYPE_FIELD = "ContentType";
        /// <summary>
        /// 查看标识 查看后 消息颜色改变
        /// </summary>
        public const string READ_FLAG_FIELD = "ReadFlag";
        /// <summary>
        /// 消息内容
        /// </summary>
        public const string CONTENT_FIELD = "Content";
        /// <summary>
        /// Like every column below, these are created as String columns in MsgDV, so sorting on
        /// them compares text.
        /// </summary>
        public const string CREATE_TIME_FIELD = "CreateTime";
        public const string BEGIN_TIME_FIELD = "BeginTime";
        public const string END_TIME_FIELD = "EndTime";
        public const string DEL_FLAG_FIELD = "DelFlag";
        public const string UPDATE_TIEM_FIELD = "UpdateTime";
        public const string MSG_TYPE_FIELD = "MsgType";
        /// <summary>
        /// 消息紧急程度
        /// </summary>
        public const string LEVEL_FIELD = "Level";
        public const string HEADER_TITLE_FIELD = "HeaderTitle";

        /// <summary>
        /// 证券和市场地点代码（(交易所)CCCLLLLLL）
        /// 市场地点代码：XSHE(深圳交易所), XSHG(上海交易所), ISE(银行间交易所),全大写
        /// 例子：上海市场的480001的国债组合
        /// 　　 　银行间市场的280001债券组合
        /// </summary>
        public const string SECURITYID_FIELD = "SecurityID";
        /// <summary>
        /// 交易核心发出的点价数据源
        /// </summary>
        public const string SOURCE_FIELD = "Source";
        /// <summary>
        /// 报价策略ID，作为点价成交后交易核心处理报价策略的ID，后台回填
        /// </summary>
        public const string STRATEGYORDERID_FIELD = "StrategyOrderId";

        /// <summary>
        /// 交易核心处理点价返回的价格匹配处结果”成功/失败
        /// </summary>
        public const string PRESULT_FIELD = "Presult";

        /// <summary>
        /// 交易核心处理点价返回的价格匹配处时间
        /// </summary>
        public const string PTIME_FIELD = "Ptime";
        #endregion

        /// <summary>
        /// 采用内存数据来表示
        /// </summary>
        private DataView _MsgDV = null;

        /// <summary>
        /// Built in the constructor with UpdateMsg as its per-item handler, and disposed in the
        /// finalizer.
        /// </summary>
        private ThreadQueue<MsgPo> _ProcessThreadQueue = null;

        /// <summary>
        /// Server date as yyyy-MM-dd, taken once at construction; it becomes the default one-day
        /// range and the fallback when the date filter is emptied.
        /// </summary>
        private string day = "";
        /// <summary>
        /// Receives an empty copy of the table's columns on each export click; RequestExportMethod
        /// locks on its row collection.
        /// </summary>
        private DataTable ExportDV = null;

        /// <summary>
        /// 搜索界面
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            // The label is mapped to a code before querying: the three fixed labels become ER, PM
            // and IT, and any other text is sent as contentP2 unchanged.
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");

                    if ("成交回报".Equals(_searchText))
                    {
                        Request.contentP2 = "ER";
                    }
                    else if ("价格匹配".Equals(_searchText))
                        Request.contentP2 = "PM";
                    else if ("点价待确认".Equals(_searchText))
                        Request.contentP2 = "IT";
                    else
                        Request.contentP2 = _searchText;

                    // clear posts its row deletion to the dispatcher before the query even starts.
                    // The reply's rows are posted later at the same priority, so the old rows are
                    // removed before the new ones arrive.
                    clear();
                    ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                    {
                        try
                        {
                            historyView.ShowMask(true);
                            Index = 0;
                            RequestMsg();
                        }
                        catch (Exception e)
                        {
                            LogHelper.Error(e);
                        }
                    }));

                }
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                // A new RelayCommand is built on every read; each one just calls OnExportClick.
                return new RelayCommand(OnExportClick);
            }
        }

        public HistoryAgencyView HistoryView
        {
            get
            {
                return this.historyView;
            }
            set
            {
                this.historyView = value;
            }
        }

        /// <summary>
        /// 查詢條件
        /// </summary>
        public SystemMessageReq Request
        {
            set
            {
                request = value;
                OnPropertyChanged("Request");
            }
            get
            {
                return request;
            }
        }

        /// <summary>
        /// 查询的总笔数
        /// </summary>
        public int TotalCount
        {
            get { return totalCount; }
            set
            {
                totalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// Raises no change notification; it only feeds the next RequestMsg call.
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// 分页控件
        /// </summary>
        public PageControl PageControl
        {
            get
            {
                return _pageControl;
            }
            set
            {
                _pageControl = value;
                OnPropertyChanged("PageControl");
            }
        }
        /// <summary>
        /// 分页是否可见，查询过大时不可见。
        /// </summary>
        public string PageVisible
        {
            get { return pageVisible; }
            set
            {
                this.pageVisible = value;
                OnPropertyChanged("PageVisible");
            }
        }

        /// <summary>
        /// The lock registered with WPF in the constructor, so the binding engine takes this same
        /// lock while reading the table that UpdateMsg and MsgDV hold it for.
        /// </summary>
        public object LockObj
        {
            get { return lockObj; }
        }

        /// <summary>
        /// 采用内存数据来表示
        /// </summary>
        public DataView MsgDV
        {
            // Builds the table lazily under LockObj on first access, with 18 String columns and
            // Key as the primary key. The view is sorted by UpdateTime descending, compared as
            // text.
            get
            {
                lock (LockObj)
                {
                    if (_MsgDV == null)
                    {

                        _MsgDV = new DataTable().DefaultView;
                        _MsgDV.Table.Columns.Add(KEY_FIELD, typeof(System.String));

                        _MsgDV.Table.Columns.Add(CLOSEBY_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(CONTENT_TYPE_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(READ_FLAG_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(CONTENT_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(CREATE_TIME_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(BEGIN_TIME_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(END_TIME_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(DEL_FLAG_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(UPDATE_TIEM_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(MSG_TYPE_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(LEVEL_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(HEADER_TITLE_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(SECURITYID_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(SOURCE_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(STRATEGYORDERID_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(PRESULT_FIELD, typeof(System.String));
                        _MsgDV.Table.Columns.Add(PTIME_FIELD, typeof(System.String));

                        _MsgDV.Sort = UPDATE_TIEM_FIELD + " desc";
                        // 设置主键
                        _MsgDV.Table.PrimaryKey = new DataColumn[] { _MsgDV.Table.Columns[KEY_FIELD] };

                    }
                    return _MsgDV;
                }
            }
        }


        /// <summary>
        /// Reading MsgDV here creates the table before it is registered for cross-thread collection
        /// access. The default query range is the server's current day, from 00:00:00 to 23:59:59.
        /// </summary>
        public HistoryAgencyViewModel()
            : base()
        {
            BindingOperations.EnableCollectionSynchronization(MsgDV, LockObj);
            _ProcessThreadQueue = new ThreadQueue<MsgPo>(UpdateMsg);

            day = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");

            request.begintime = day + " 00:00:00";
            request.endtime = day + " 23:59:59";


        }

        ~HistoryAgencyViewModel()
        {
            if (_ProcessThreadQueue != null)
                _ProcessThreadQueue.Dispose();
        }

        /// <summary>
        /// Hides the loaded state and shows the mask, then queries page 0 on a pool thread; the
        /// finally block in RequestMsg clears the mask and sets IsLoad back to true.
        /// </summary>
        public void Init()
        {

            Index = 0;
            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
            {
                historyView.IsLoad = false;
                historyView.ShowMask(true);
                RequestMsg();
            }));
        }

        /// <summary>
        /// Deleting a row that has been accepted only marks it Deleted and leaves it in Rows, so
        /// the foreach stays valid, and AcceptChanges then removes the rows. This depends on
        /// UpdateMsg accepting changes after each insert. The lock is held only while the work is
        /// posted; the deletion itself runs later on the UI thread.
        /// </summary>
        internal void clear()
        {
            try
            {
                lock (MsgDV)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (DataRow dr in MsgDV.Table.Rows)
                        {
                            dr.BeginEdit();
                            dr.Delete();
                            dr.EndEdit();
                        }

                        MsgDV.Table.AcceptChanges();
                    }));
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// 记录表格中的每一行，新增、更新执行该方法。
        /// 
        /// 执行修改代码建议使用主线程，防止界面刷新异常问题。
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateMsg(MsgPo obj)
        {
            // Upserts one message. If its Id is missing, a new row is created, keyed and added;
            // otherwise the found row is overwritten field by field. An empty or null Presult or
            // Ptime is shown as "--", so a Presult of "" is stored as "--".
            try
            {
                lock (LockObj)
                {
                    long startTicks = DateTime.Now.Ticks;
                    // Returns null when no row has this Id, which is what sends the code down the
                    // insert branch.
                    DataRow dr = MsgDV.Table.Rows.Find(obj.Id);

                    if (dr == null)
                    {
                        dr = MsgDV.Table.NewRow();
                        // Only new rows are put in edit mode; on an existing row each assignment
                        // below takes effect at once, and the later EndEdit has no edit to close.
                        dr.BeginEdit();

                        dr[KEY_FIELD] = obj.Id;
                        MsgDV.Table.Rows.Add(dr);
                    }

                    dr[CLOSEBY_FIELD] = obj.CloseBy;
                    dr[CONTENT_TYPE_FIELD] = obj.ContentType;
                    dr[READ_FLAG_FIELD] = obj.readFlag;
                    dr[CONTENT_FIELD] = obj.Content;
                    dr[CREATE_TIME_FIELD] = obj.createtime;

                    dr[DEL_FLAG_FIELD] = obj.DelFlag;
                    dr[UPDATE_TIEM_FIELD] = obj.UpdateTime;
                    dr[MSG_TYPE_FIELD] = obj.MsgType;

                    dr[LEVEL_FIELD] = obj.Level;
                    dr[HEADER_TITLE_FIELD] = obj.HeaderTitle;
                    dr[SECURITYID_FIELD] = obj.securityid;
                    dr[SOURCE_FIELD] = obj.source;
                    dr[STRATEGYORDERID_FIELD] = obj.strategyOrderId;

                    string presultText = "--";
                    if (obj.Presult != null && !"".Equals(obj.Presult))
                        presultText = obj.Presult;
                    string ptimeText = "--";
                    if (obj.Ptime != null && !"".Equals(obj.Ptime))
                        ptimeText = obj.Ptime;
                    dr[PRESULT_FIELD] = presultText;
                    dr[PTIME_FIELD] = ptimeText;

                    dr.EndEdit();
                    // Accepting after every upsert leaves all rows Unchanged, which clear and
                    // ProcessMsgsFilterCondition rely on when they delete rows while enumerating.
                    MsgDV.Table.AcceptChanges();

                    long endTicks = DateTime.Now.Ticks;
                    // Ticks are 100 ns units, so dividing by 10,000,000 gives seconds; a
                    // 25,000-tick update prints 0.0025.
                    Console.WriteLine("UpdateAgency time :" + ((endTicks - startTicks) / 10000000.0).ToString());
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("UpdateAgency Method", e);
            }
        }

        /// <summary>
        /// 获取询价信息
        /// </summary>
        public void RequestMsg()
        {
            try
            {
                // The number taken here is captured by the callback below; any later RequestMsg
                // call makes it stale.
                int generation = Interlocked.Increment(ref requestGeneration);
                request.username = LocalEnv.UserInfo.UserName;
                request.pageSize = 1000;
                request.pageNo = Index;
                request.type = "2";  // 代办消息
                request.sort = "1";

                Common.Model.Admin.TQueryMessage reply = AdminHandler.Instance.SearchSysMsgmvt(request);

                if (reply != null && reply.Datas != null)
                {

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A newer query has started since this one, so this reply is ignored and
                        // its rows never reach the table.
                        if (generation != Volatile.Read(ref requestGeneration))
                            return;

                        TotalCount = reply.totalSize;
                        PageControl.RecordCount = reply.totalSize;

                        // More than 1000 matches cannot fit in one page, so PageVisible is set to
                        // "0" above that count and to "" otherwise.
                        if (TotalCount > 1000)
                        {
                            PageVisible = "0";
                        }
                        else
                        {
                            PageVisible = "";
                        }


                        foreach (TTbookSystemMessage obj in reply.Datas)
                        {
                            // Locks on the interned id, so every thread that locks the same id
                            // text locks the same string object.
                            lock (string.Intern(obj.id))
                            {
                                // Only messages with content and type "2" are shown; a null result
                                // from the conversion is skipped as well.
                                if (obj.content != null && obj.type.Equals("2"))
                                {
                                    MsgPo row = ObjectConvert.HisSystemMsgToShowMsg(obj);
                                    if (row != null)
                                    {
                                        UpdateMsg(row);
                                    }
                                }
                            }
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
                // Runs as soon as the reply has been posted, or after an exception, so the mask
                // can clear before the posted rows have been added.
                historyView.ShowMask(false);
                historyView.IsLoad = true;
            }
        }

        /// <summary>
        /// Applies the filter panel and requeries page 0. The date range is changed only when a
        /// TransactDate entry exists, and an empty one resets it to today. The selected levels
        /// become contentP1. The existing rows are deleted on the calling thread before the new
        /// query is queued.
        /// </summary>
        internal void ProcessMsgsFilterCondition(Dictionary<string, IList> dealsFilterDic)
        {
            if (dealsFilterDic.ContainsKey("TransactDate"))
            {
                IList transactDate = dealsFilterDic["TransactDate"];
                if (transactDate.Count > 0)
                {
                    // Items 0 and 1 are read as start and end, so a non-empty list is expected to
                    // hold both.
                    DateTime startDate = Convert.ToDateTime(transactDate[0].ToString());
                    DateTime endDate = Convert.ToDateTime(transactDate[1].ToString());
                    TimeSpan startSpan = new TimeSpan(startDate.Ticks);
                    TimeSpan endSpan = new TimeSpan(endDate.Ticks);

                    // The absolute difference is used, so reversed dates are measured the same
                    // way. Days truncates, so dates six days apart pass and seven days apart are
                    // rejected. A rejected range shows a warning and returns without changing the
                    // request or querying again.
                    if (startSpan.Subtract(endSpan).Duration().Days > 6)
                    {
                        showMessage("界面不支持7天以上待办事项筛选，请修改日期区间");
                        return;
                    }

                    Request.begintime = transactDate[0].ToString() + " 00:00:00";
                    Request.endtime = transactDate[1].ToString() + " 23:59:59";
                }
                else
                {
                    Request.begintime = day + " 00:00:00";
                    Request.endtime = day + " 23:59:59";
                }
            }

            // This key is read with the indexer, so a dictionary without it throws
            // KeyNotFoundException.
            IList IsTypeAppear = dealsFilterDic[CONTENT_TYPE_FIELD];
            StringBuilder sb = new StringBuilder();
            if (IsTypeAppear.Count > 0)
            {
                // Each selected item is a ListBoxItem whose label is one of three level names,
                // mapped to C, A or N. Choosing the first and third gives "type":"C","type":"N".
                foreach (ListBoxItem lbi in IsTypeAppear)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    if (lbi.Content.ToString() == "紧急")
                    {
                        sb.Append("\"type\":\"C\"");
                    }
                    else if (lbi.Content.ToString() == "重要")
                    {
                        sb.Append("\"type\":\"A\"");
                    }
                    else if (lbi.Content.ToString() == "一般")
                    {
                        sb.Append("\"type\":\"N\"");
                    }
                }
            }

            if (sb.Length > 0)
                Request.contentP1 = string.Format(sb.ToString());
            else
                Request.contentP1 = "";
            lock(MsgDV)
            {
                foreach (DataRow dr in MsgDV.Table.Rows)
                {
                    dr.BeginEdit();
                    dr.Delete();
                    dr.EndEdit();
                }
                MsgDV.Table.AcceptChanges();
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
            {
                try
                {
                    historyView.ShowMask(true);
                    Index = 0;
                    RequestMsg();
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }
            }));
        }

        /// <summary>
        /// Shows a modal warning box, so it has to run on the UI thread; background callers reach
        /// it through Dispatcher.BeginInvoke.
        /// </summary>
        private void showMessage(string message)
        {
            MessageBoxGUI mbGUI = new MessageBoxGUI();
            mbGUI.setWarnMsg(message);
            mbGUI.ShowDialog();
        }

        #region 导出功能


        /// <summary>
        /// The default file name is a local timestamp plus a fixed suffix. Only when the dialog
        /// returns true are the path and an empty schema copy stored and the export queued on a
        /// pool thread.
        /// </summary>
        private void OnExportClick()
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "(文本文件*.csv)|*.csv";
            fileDialog.FileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_历史待办记录";
            fileDialog.AddExtension = true;
            fileDialog.RestoreDirectory = true;

            if ((bool)fileDialog.ShowDialog())
            {
                fileName = fileDialog.FileName;
                ExportDV = MsgDV.Table.Clone();
                ThreadPool.QueueUserWorkItem(new WaitCallback(RequestExportMethod), autoEvent);
            }
        }

        /// <summary>
        /// Handed to the pool work item as its state and set when each export finishes.
        /// </summary>
        AutoResetEvent autoEvent = new AutoResetEvent(false);
        string fileName = "";

        /// <summary>
        /// Runs the export while holding the lock on the current click's schema copy, then signals
        /// autoEvent, including when RequestExport has caught and reported an error.
        /// </summary>
        private void RequestExportMethod(object state)
        {
            lock (ExportDV.Rows.SyncRoot)
            {
                RequestExport();
            }
            autoEvent.Set();
        }

        /// <summary>
        /// Opens the output stream, then asks for one row only to learn totalSize under the current
        /// filters. It fetches every 1000-row page and writes each qualifying message as one CSV
        /// line, numbered by a running count. The result is reported as success only when that
        /// count equals totalSize. A null stream or an exception is reported as a failure.
        /// </summary>
        public void RequestExport()
        {
            StreamWriter sw = null;
            try
            {
                sw = ExcelHelper.Instance.createStream(fileName);
                if (sw != null)
                {
                    LogHelper.Info("fileName:" + fileName);

                    Common.Model.Admin.SystemMessageReq req = new Common.Model.Admin.SystemMessageReq();
                    req.username = LocalEnv.UserInfo.UserName;
                    req.pageSize = 1;
                    req.pageNo = 1;
                    req.type = "2";  // 代办消息
                    req.sort = "1";
                    req.begintime = Request.begintime;
                    req.endtime = Request.endtime;
                    req.contentP1 = Request.contentP1;
                    req.contentP2 = Request.contentP2;

                    Common.Model.Admin.TQueryMessage reply = AdminHandler.Instance.SearchSysMsgmvt(req);

                    if (reply != null && reply.Datas != null)
                    {
                        int count = 0;

                        // The page count is totalSize divided by 1000 and rounded up, so 2500
                        // gives 3 pages and 3000 gives exactly 3.
                        int maxCount = reply.totalSize;
                        int pageCount = 0;
                        if (maxCount > 0)
                        {
                            if (maxCount % 1000 == 0)
                            {
                                pageCount = maxCount / 1000;
                            }
                            else
                            {
                                pageCount = (maxCount / 1000) + 1;
                            }
                        }
                        else
                        {
                            pageCount = 0;
                        }

                        for (int i = 0; i < pageCount; i++)
                        {
                            // Pages are numbered from 0 here, as in RequestMsg, unlike the pageNo
                            // 1 used for the count query above.
                            req.pageNo = i;
                            req.pageSize = 1000;
                            Common.Model.Admin.TQueryMessage pageReply = AdminHandler.Instance.SearchSysMsgmvt(req);
                            if (pageReply != null && pageReply.Datas != null)
                            {
                                if (pageReply.Datas.Count > 0)
                                {
                                    foreach (TTbookSystemMessage row in pageReply.Datas)
                                    {

                                        // Uses the same filter as the grid, so a skipped message
                                        // is never written and makes count fall short of maxCount.
                                        if (row.content != null && row.type.Equals("2"))
                                        {
                                            MsgPo element = ObjectConvert.HisSystemMsgToShowMsg(row);
                                            if (element != null)
                                            {
                                                ExportPo expertpo = toExport(element);
                                                ExcelHelper.Instance.SaveDataToCSVFile(expertpo, fileName, sw, count++, "HisAgens");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Any message that was filtered out or failed conversion makes the two
                            // numbers differ, and the export is then reported as failed even
                            // though the file was written.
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

                    // The stream is also disposed in finally for the exception path; disposing a
                    // StreamWriter a second time has no further effect.
                    if (sw != null)
                    {
                        sw.Dispose();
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
            catch (Exception e)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    showMessage("导出失败");
                }));
                LogHelper.Error(e);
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
        /// Converts a message into a CSV row. Content type and level are looked up through FindEnum
        /// under the "contenttype" and "level" keys. UpdateTime is split into separate time and
        /// date fields. A null Ptime becomes "". Presult is copied raw, without the "--" used on
        /// screen.
        /// </summary>
        private ExportPo toExport(MsgPo obj)
        {
            ExportPo wmpo = new ExportPo
            {

                ContentType = ComboSourceUtil.Instance.FindEnum(obj.ContentType, "contenttype"),
                Level = ComboSourceUtil.Instance.FindEnum(obj.Level, "level"),
                Ptime = obj.Ptime == null ? "" : TimeUtils.Instance.ToTime(obj.Ptime),
                SecurityID = obj.securityid,
                HeaderTitle = obj.HeaderTitle,

                Content = obj.Content,
                Presult = obj.Presult,
                Source = obj.source,
                StrategyOrderId = obj.strategyOrderId,
                UpdateTime = TimeUtils.Instance.ToTime(obj.UpdateTime),
                UpdateDate = TimeUtils.Instance.ToDate(obj.UpdateTime)
            };
            return wmpo;
        }

        #endregion
    }
}
