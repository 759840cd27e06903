/*
 * Backs a history view of system messages that the user can search, filter by date range and
 * title, and export to CSV. Rows live in one DataTable keyed by message id and sorted by update
 * time; it is exposed as MsgDV and registered for cross-thread collection access under LockObj.
 * Searching, Init and filtering reset the page index and query the server on the thread pool
 * through RequestMsg. RequestMsg posts the conversion and upserting of each returned message,
 * through UpdateMsg, to the UI dispatcher. Export pages through the same filters 1000 records at a
 * time on a pool thread. HistoryView and PageControl must be set before any query.
 */
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Export;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.XBond.Plugin.CustomUI;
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
using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.ViewModel
{
    /// <summary>
    /// 系统风险提示消息界面ViewModel类
    /// </summary>
    public class HistoryMsgViewModel : ViewModelBase
    {
        #region 绑定字段
        //系统风险提示类
        public const string KEY_FIELD = "Key";
        /// <summary>
        /// Each constant names a column created in MsgDV; the Key column is the primary key that
        /// UpdateMsg looks rows up by.
        /// </summary>
        public const string CLOSEBY_FIELD = "Closeby";
        public const string CONTENT_TYPE_FIELD = "ContentType";
        public const string READ_FLAG_FIELD = "ReadFlag";
        public const string CONTENT_FIELD = "Content";
        public const string CREATE_TIME_FIELD = "CreateTime";
        public const string BEGIN_TIME_FIELD = "BeginTime";
        public const string END_TIME_FIELD = "EndTime";
        public const string DEL_FLAG_FIELD = "DelFlag";
        public const string UPDATE_TIEM_FIELD = "UpdateTime";
        //内容包含的字段，公共
        public const string MSG_TYPE_FIELD = "MsgType";
        public const string LEVEL_FIELD = "Level";
        //系统风险提示类
        public const string HEADER_TITLE_FIELD = "HeaderTitle";
        public const string SECURITYID_FIELD = "SecurityID";
        public const string SOURCE_FIELD = "Source";
        public const string STRATEGYORDERID_FIELD = "StrategyOrderId";
        #endregion

        #region 字段
        private string _searchText = string.Empty;

        // 消息请求对象
        private SystemMessageReq request = new SystemMessageReq();

        // 消息数据源
        private DataView _MsgDV;

        // 用于处理消息的背靠背线程
        private ThreadQueue<MsgPo> _ProcessThreadQueue;

        // 导出线程数据源
        private DataTable ExportDV;

        /// <summary>
        /// Used from thread-pool callbacks to show or hide the loading mask and to set IsLoad, so
        /// it must be assigned before Init or any search.
        /// </summary>
        private HistoryMsgView historyView;//历史消息view
        // 首次查询没有时间条件就指定当天
        private string day = "";
        // 查询总记录数
        private int totalCount;
        // 当前查询到的消息索引
        private int index;
        // 分页控件
        private PageControl _pageControl;
        // 分页控件
        private string pageVisible;

        //导出需要的文件名参数
        private string fileName = "";

        // 导出数据完成的通知事件
        private AutoResetEvent autoEvent = new AutoResetEvent(false);

        /// <summary>
        /// Guards the lazy creation of MsgDV and every UpdateMsg, and is the lock WPF takes when
        /// the grid reads the collection.
        /// </summary>
        private object lockObj = new object();
        #endregion

        public HistoryMsgViewModel()
            : base()
        {
            // Reading MsgDV here builds the table before it is registered for synchronization.
            BindingOperations.EnableCollectionSynchronization(MsgDV, LockObj);

            _ProcessThreadQueue = new ThreadQueue<MsgPo>(UpdateMsg);

            day = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");

            // Until a date filter is applied, queries cover the whole of the server's current day,
            // from 00:00:00 to 23:59:59.
            request.begintime = day + " 00:00:00";
            request.endtime = day + " 23:59:59";
        }

        //析构函数
        ~HistoryMsgViewModel()
        {
            if (_ProcessThreadQueue != null)
            {
                _ProcessThreadQueue.Dispose();
            }
        }
        #region 属性
        /// <summary>
        /// 搜索 反转标识
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;

                    OnPropertyChanged("SearchText");

                    // Two display labels map to type codes: "系统消息" to "ST" and "订单" to "OD". Any
                    // other text is sent unchanged as contentP2. After each change the rows are
                    // cleared and the first page is queried again.
                    if ("系统消息".Equals(_searchText))
                    {
                        Request.contentP2 = "ST";
                    }
                    else if ("订单".Equals(_searchText))
                    {
                        Request.contentP2 = "OD";
                    }
                    else
                    {
                        Request.contentP2 = _searchText;
                    }
                    // clear posts its deletion to the dispatcher before the pool thread queries,
                    // so the deletion is queued ahead of the new rows that RequestMsg posts later.
                    clear();
                    ThreadPool.QueueUserWorkItem(
                    o =>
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
                    });
                }
            }
        }

        public ICommand ExportCommand
        {
            // Each read builds a new RelayCommand around OnExportClick.
            get { return new RelayCommand(OnExportClick); }
        }

        public HistoryMsgView HistoryView
        {
            get { return this.historyView; }
            set { this.historyView = value; }
        }

        public SystemMessageReq Request
        {
            get { return this.request; }
            set
            {
                this.request = value;
                OnPropertyChanged("Request");
            }
        }

        /// <summary>
        /// 查询总记录数属性
        /// </summary>
        public int TotalCount
        {
            get
            {
                return totalCount;
            }
            set
            {
                totalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// 请求索引属性
        /// </summary>
        public int Index
        {
            // Sent as the request's page number. Every query in this class resets it to 0 first,
            // so page numbering starts at 0.
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// 分页控件
        /// </summary>
        public PageControl PageControl
        {
            get { return this._pageControl; }
            set
            {
                this._pageControl = value;
                OnPropertyChanged("PageControl");
            }
        }

        /// <summary>
        /// 分页控件
        /// </summary>
        public string PageVisible
        {
            get { return this.pageVisible; }
            set
            {
                this.pageVisible = value;
                OnPropertyChanged("PageVisible");
            }
        }

        public object LockObj
        {
            get { return lockObj; }
        }

        //消息数据源，作为 dataGird 的数据源
        public DataView MsgDV
        {
            get
            {
                lock (LockObj)
                {
                    if (_MsgDV == null)
                    {
                        _MsgDV = new DataTable().DefaultView;

                        #region 数据绑定
                        _MsgDV.Table.Columns.Add(KEY_FIELD, typeof(string));//序列
                        _MsgDV.Table.Columns.Add(CLOSEBY_FIELD, typeof(string));//是否人工关闭
                        _MsgDV.Table.Columns.Add(CONTENT_TYPE_FIELD, typeof(string));//内容类型
                        _MsgDV.Table.Columns.Add(READ_FLAG_FIELD, typeof(string));//是否已经读取
                        _MsgDV.Table.Columns.Add(CONTENT_FIELD, typeof(string));//内容
                        _MsgDV.Table.Columns.Add(CREATE_TIME_FIELD, typeof(string));//创建时间
                        _MsgDV.Table.Columns.Add(BEGIN_TIME_FIELD, typeof(string));//开始时间
                        _MsgDV.Table.Columns.Add(END_TIME_FIELD, typeof(string));//结束时间
                        _MsgDV.Table.Columns.Add(DEL_FLAG_FIELD, typeof(string));//是否删除
                        _MsgDV.Table.Columns.Add(UPDATE_TIEM_FIELD, typeof(string));//更新时间
                        _MsgDV.Table.Columns.Add(MSG_TYPE_FIELD, typeof(string));//消息类型
                        _MsgDV.Table.Columns.Add(LEVEL_FIELD, typeof(string));//等级1红色、2橙色、3绿色
                        _MsgDV.Table.Columns.Add(HEADER_TITLE_FIELD, typeof(string));//标题
                        _MsgDV.Table.Columns.Add(SECURITYID_FIELD, typeof(string));//债券id
                        _MsgDV.Table.Columns.Add(SOURCE_FIELD, typeof(string));//来源渠道
                        _MsgDV.Table.Columns.Add(STRATEGYORDERID_FIELD, typeof(string));//策略订单ID

                        // UpdateTime is a string column, so this descending sort compares text.
                        _MsgDV.Sort = UPDATE_TIEM_FIELD + " desc";

                        // The Key primary key lets UpdateMsg find an existing message with
                        // Rows.Find, and it rejects a second row with the same key.
                        _MsgDV.Table.PrimaryKey = new DataColumn[] { _MsgDV.Table.Columns[KEY_FIELD] };
                        #endregion
                    }
                    return _MsgDV;
                }
            }
        }
        #endregion
        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Starts at page 0. The pool thread hides the grid behind the mask and sets IsLoad
            // false, and RequestMsg's finally block restores both.
            Index = 0;
            ThreadPool.QueueUserWorkItem(
            o =>
            {
                historyView.IsLoad = false;
                historyView.ShowMask(true);
                RequestMsg();
            });
        }

        internal void clear()
        {
            try
            {
                // The lock covers only posting the work; the deletion itself runs later on the UI
                // thread without it. Delete only marks rows that were already accepted, as
                // UpdateMsg accepts after each update, so the foreach does not change Rows while
                // enumerating. AcceptChanges then removes the marked rows.
                lock (MsgDV)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (DataRow row in MsgDV.Table.Rows)
                        {
                            row.BeginEdit();
                            row.Delete();
                            row.EndEdit();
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
        /// 更新表格消息记录
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateMsg(MsgPo obj)
        {
            try
            {
                lock (LockObj)
                {
                    long startTicks = DateTime.Now.Ticks;

                    // Upserts by message id. An unknown id gets a new row with only Key set before
                    // it is added. Every other column is then overwritten for both new and
                    // existing rows, so a repeated id replaces the earlier contents instead of
                    // adding a row.
                    DataRow row = MsgDV.Table.Rows.Find(obj.Id);
                    if (row == null)
                    {
                        row = MsgDV.Table.NewRow();

                        row.BeginEdit();

                        row[KEY_FIELD] = obj.Id;
                        MsgDV.Table.Rows.Add(row);
                    }
                    row[CLOSEBY_FIELD] = obj.CloseBy;
                    row[CONTENT_TYPE_FIELD] = obj.ContentType;
                    row[READ_FLAG_FIELD] = obj.readFlag;
                    row[CONTENT_FIELD] = obj.Content;

                    row[CREATE_TIME_FIELD] = obj.createtime;

                    row[DEL_FLAG_FIELD] = obj.DelFlag;
                    row[UPDATE_TIEM_FIELD] = obj.UpdateTime;
                    row[MSG_TYPE_FIELD] = obj.MsgType;
                    row[LEVEL_FIELD] = obj.Level;
                    row[HEADER_TITLE_FIELD] = obj.HeaderTitle;
                    // MessageContent supplies the bond id and the strategy order id and must not
                    // be null; otherwise the catch below logs the error.
                    row[SECURITYID_FIELD] = obj.MessageContent.securityid;
                    row[SOURCE_FIELD] = obj.source;
                    row[STRATEGYORDERID_FIELD] = obj.MessageContent.id;
                    
                    row.EndEdit();

                    // Committing each row at once leaves it Unchanged, which the deletion loops in
                    // clear and ProcessMsgsFilterCondition rely on.
                    MsgDV.Table.AcceptChanges();
                    long endTicks = DateTime.Now.Ticks;
                    // A tick is 100 ns, so dividing by 10,000,000 prints seconds.
                    Console.WriteLine("UpdateMsg time :" + ((endTicks - startTicks) / 10000000.0).ToString());
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("UpdateMsg Method", e);
            }
        }

        /// <summary>
        /// 请求消息
        /// </summary>
        public void RequestMsg()
        {
            try
            {
                // The query is synchronous on the calling thread, and every caller runs it from
                // the thread pool. It asks for 1000 records of page Index, the same size the
                // paging threshold below uses.
                request.username = LocalEnv.UserInfo.UserName;
                request.pageSize = 1000;
                request.pageNo = Index;
                request.sort = "1";

                TQueryMessage reply = AdminHandler.Instance.SearchHisMsgForTbook(request);
                if (reply != null && reply.Datas != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TotalCount = reply.totalSize;
                        PageControl.RecordCount = reply.totalSize;
                        // PageVisible is "0" only when results exceed one 1000-record page, for
                        // example 1500 in total; 1000 or fewer give an empty string.
                        if (TotalCount > 1000)
                        {
                            PageVisible = "0";
                        }
                        else
                        {
                            PageVisible = "";
                        }

                        foreach (var item in reply.Datas)
                        {
                            // Locking on the interned id makes every lock taken on an equal id
                            // string use the same object.
                            lock (string.Intern(item.id))
                            {
                                // Items without content are skipped, as are items the converter
                                // returns null for.
                                if (item.content != null)
                                {
                                    MsgPo msg = ObjectConvert.HisSystemMsgToShowMsg(item);
                                    if (msg != null)
                                    {
                                        UpdateMsg(msg);
                                    }
                                }
                            }
                        }
                    }));
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("RequestMsg", e);
            }
            finally
            {
                // Runs as soon as the dispatcher work has been queued, not when the rows have been
                // added.
                historyView.ShowMask(false);
                historyView.IsLoad = true;
            }
        }

        internal void ProcessMsgsFilterCondition(Dictionary<string, IList> dealsFilterDic)
        {
            // 处理日期
            if (dealsFilterDic.ContainsKey("TransactDate"))
            {
                // A non-empty date list must hold the start at index 0 and the end at index 1, as
                // strings that Convert.ToDateTime can parse. The same strings are then reused with
                // times appended.
                IList DateList = dealsFilterDic["TransactDate"];
                if (DateList.Count > 0)
                {
                    DateTime beginDate = Convert.ToDateTime(DateList[0].ToString());
                    DateTime endDate = Convert.ToDateTime(DateList[1].ToString());
                    TimeSpan beginTS = new TimeSpan(beginDate.Ticks);
                    TimeSpan endTS = new TimeSpan(endDate.Ticks);
                    TimeSpan numBetween = beginTS.Subtract(endTS).Duration();
                    // Duration makes the check independent of order. Ranges up to 30 days apart
                    // are accepted. Ranges of 31 days or more are refused with a warning, and the
                    // method returns before the title filter, the clearing and the new query run.
                    if (numBetween.Days > 30)
                    {
                        showMessage("界面不支持30天以上消息筛选，请修改日期区间");
                        return;
                    }
                    Request.begintime = DateList[0].ToString() + " 00:00:00";
                    Request.endtime = DateList[1].ToString() + " 23:59:59";
                }
                else
                {
                    // An empty date list falls back to the day captured at construction.
                    Request.begintime = day + " 00:00:00";
                    Request.endtime = day + " 23:59:59";
                }
            }

            // The ContentType key must be present. Its list items are ListBoxItems whose text is
            // matched against eight known titles.
            IList msgTypeList = dealsFilterDic[CONTENT_TYPE_FIELD];
            StringBuilder builder = new StringBuilder();
            if (msgTypeList.Count > 0)
            {

                // Each known title adds a "title":"<name>" fragment, separated by commas.
                // Selecting 市场倒挂 and 国债期货 gives "title":"市场倒挂","title":"国债期货". An empty result
                // clears contentP1.
                foreach (ListBoxItem item in msgTypeList)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(",");
                    }
                    if (item.Content.ToString() == "市场倒挂")
                    {
                        builder.Append("\"title\":\"市场倒挂\"");
                    }
                    else if (item.Content.ToString() == "异动新闻")
                    {
                        builder.Append("\"title\":\"异动新闻\"");
                    }
                    else if (item.Content.ToString() == "供求意向")
                    {
                        builder.Append("\"title\":\"供求意向\"");
                    }
                    else if (item.Content.ToString() == "相对价值")
                    {
                        builder.Append("\"title\":\"相对价值\"");
                    }
                    else if (item.Content.ToString() == "日内策略")
                    {
                        builder.Append("\"title\":\"日内策略\"");
                    }
                    else if (item.Content.ToString() == "利差监控")
                    {
                        builder.Append("\"title\":\"利差监控\"");
                    }
                    else if (item.Content.ToString() == "配对策略")
                    {
                        builder.Append("\"title\":\"配对策略\"");
                    }
                    else if (item.Content.ToString() == "国债期货")
                    {
                        builder.Append("\"title\":\"国债期货\"");
                    }
                }
            }
            if (builder.Length > 0)
            {
                Request.contentP1 = string.Format(builder.ToString());
            }
            else
            {
                Request.contentP1 = "";
            }
            // Unlike clear, this deletes synchronously on the calling thread, before the pool
            // thread queries page 0 again.
            lock (MsgDV)
            {
                foreach (DataRow row in MsgDV.Table.Rows)
                {
                    row.BeginEdit();
                    row.Delete();
                    row.EndEdit();
                }
                MsgDV.Table.AcceptChanges();
            }
            ThreadPool.QueueUserWorkItem(
            o =>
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
            });
        }

        private void showMessage(string message)
        {
            // The dialog is modal and blocks until dismissed; the export path posts it to the
            // dispatcher first.
            MessageBoxGUI msgBox = new MessageBoxGUI();
            msgBox.setWarnMsg(message);
            msgBox.ShowDialog();
        }

        private void OnExportClick()
        {
            // The default name is the local timestamp followed by 历史消息记录, saved as .csv.
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "(文本文件*.csv)|*.csv";
            saveFileDialog.FileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_历史消息记录";//默认文件名称
            saveFileDialog.AddExtension = true;//自动在文件名中添加扩展名
            saveFileDialog.RestoreDirectory = true;//保存对话框是否记忆上次打开的目录
            // ShowDialog returns false when the user cancels, and then nothing is exported.
            if (saveFileDialog.ShowDialog().Value)
            {
                fileName = saveFileDialog.FileName;
                // Clone copies only the column schema; the cloned table serves as the lock target
                // in RequestExportMethod.
                ExportDV = MsgDV.Table.Clone();
                // The export runs on a pool thread with autoEvent as its state;
                // RequestExportMethod signals the event when finished.
                ThreadPool.QueueUserWorkItem(new WaitCallback(RequestExportMethod), autoEvent);
            }
        }

        /// <summary>
        /// 每一个线程体完成一个独立的任务，只需设计一份代码，然后传入每个线程的数据不同，完成的功能大致相同的独立任务
        /// </summary>
        /// <param name="state"></param>
        private void RequestExportMethod(Object state)
        {
            lock (ExportDV.Rows.SyncRoot)
            {
                RequestExport();
            }

            // 表明这个线程已经执行完操作
            autoEvent.Set();
        }

        /// <summary>
        /// 请求导出数据
        /// </summary>
        public void RequestExport()
        {
            StreamWriter sw = null;
            try
            {
                // A null stream from createStream is reported as a failure without any query.
                sw = ExcelHelper.Instance.createStream(fileName);
                if (sw != null)
                {
                    LogHelper.Info("fileName:" + fileName);
                    // A separate request copies the grid's filters, so paging here leaves Request
                    // and the grid untouched. The first call asks for a single record only to read
                    // totalSize.
                    SystemMessageReq request = new SystemMessageReq();
                    request.username = LocalEnv.UserInfo.UserName;
                    request.pageSize = 1;
                    request.pageNo = 1;
                    request.sort = "1";
                    request.begintime = this.Request.begintime;
                    request.endtime = this.Request.endtime;
                    request.contentP1 = this.Request.contentP1;
                    request.contentP2 = this.Request.contentP2;
                    TQueryMessage reply = AdminHandler.Instance.SearchHisMsgForTbook(request);
                    if (reply != null && reply.Datas != null)
                    {
                        int maxCount = reply.totalSize;
                        int times = 0;
                        if (maxCount > 0)
                        {
                            // The page count is the total divided by 1000, rounded up: 2000 gives
                            // 2, 2500 gives 3 and 0 gives none. Pages are numbered from 0, as in
                            // RequestMsg.
                            times = maxCount % 1000 == 0 ? maxCount / 1000 : maxCount / 1000 + 1;
                        }
                        else
                        {
                            times = 0;
                        }
                        int count = 0;
                        for (int i = 0; i < times; i++)
                        {
                            request.pageNo = i;
                            request.pageSize = 1000;
                            TQueryMessage newreply = AdminHandler.Instance.SearchHisMsgForTbook(request);
                            if (newreply != null && newreply.Datas != null && newreply.Datas.Count > 0)
                            {
                                List<string> list = new List<string>();
                                foreach (var item in newreply.Datas)
                                {
                                    if (item.content != null)
                                    {
                                        MsgPo msg = ObjectConvert.HisSystemMsgToShowMsg(item);
                                        // An id seen again within the same page is written only
                                        // once. count still grows for every item with content, and
                                        // that count, compared with totalSize, decides between the
                                        // success and failure messages.
                                        if (msg != null && !list.Contains(msg.Id))
                                        {
                                            list.Add(msg.Id);
                                            if (msg != null)
                                            {
                                                ExportPo export = toExport(msg);
                                                // count is passed as the running position of the
                                                // record within the export.
                                                ExcelHelper.Instance.SaveDataToCSVFile(export, fileName, sw, count, "HisMsgs");
                                            }
                                        }
                                        count++;
                                    }
                                }
                            }
                        }
                        // 弹框提示导出是否成功
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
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
                LogHelper.Error("RequestExportOrders", e);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Dispose();
                }
            }
        }

        private ExportPo toExport(MsgPo obj)
        {
            // Level and content type are turned into display text through ComboSourceUtil lookups
            // keyed "level" and "contenttype". UpdateTime is split into separate time and date
            // fields.
            return new ExportPo
            {
                ContentType = ComboSourceUtil.Instance.FindEnum(obj.ContentType, "contenttype"),
                Level = ComboSourceUtil.Instance.FindEnum(obj.Level, "level"),
                SecurityID = obj.MessageContent.securityid,
                HeaderTitle = obj.HeaderTitle,
                Content = obj.Content,
                Source = obj.source,
                StrategyOrderId = obj.MessageContent.id,
                UpdateTime = TimeUtils.Instance.ToTime(obj.UpdateTime),
                UpdateDate = TimeUtils.Instance.ToDate(obj.UpdateTime)
            };
        }
        #endregion

    }
}
