/*
 * Drives a trader's panel of live orders, executions and canceled orders by wrapping three
 * DataViews around DataTables owned by the order and execution processor singletons, and it takes
 * those processors' lock objects whenever it reads or writes rows. When a row in the orders grid
 * changes, a volatile flag is set, and a background thread polls that flag every 500 ms and moves
 * the recount of checkboxes, counters and button states onto the UI dispatcher. The commands turn
 * selected or checked rows into cancel requests sent through OrdersHandler, or into NewOrderSingle
 * objects (built by GetNewOrderSingle) that are handed to edit, resume, resend and firm-conversion
 * windows, most of them opened once per key through WindowManager. The filter methods turn panel
 * selections and the search text into RowFilter expressions. The copy helpers format selected rows
 * as tab-separated text.
 */
using Microsoft.Expression.Interactivity.Core;
using FENRARA.Common.Api;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using OrderCancelRequest = FENRARA.Common.Model.TBook.OrderCancelRequest;
using FENRARA.Frame.Plugin;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.Utils.DataProcesser;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ListBox = System.Windows.Controls.ListBox;

namespace FENRARA.XBond.Plugin.ViewModel
{



    /// <summary>
    /// View model bound by the trader views. Any code path that touches a view's rows must hold the
    /// matching processor lock, because the same tables are changed elsewhere under those locks.
    /// </summary>
    public class MyTraderViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared window registry. Its string keys, such as "EditOrder-" plus the order code, are
        /// used to refuse a second window for the same order or action.
        /// </summary>
        private WindowManager m_windowManager = WindowManager.Instance;
        /// <summary>
        /// Background poller started in the constructor. It runs RefreshCheckBox until Dispose
        /// aborts it.
        /// </summary>
        System.Threading.Thread refreshCheckBoxThread;
        /// <summary>
        /// Set by the list-changed handlers on any thread and consumed by the poller. Volatile so
        /// the poller sees the write without a lock. Several changes inside one 500 ms tick
        /// collapse into a single recount.
        /// </summary>
        private volatile bool isAdjustAllChkStatus4CancelOrders = false;
        private volatile bool isAdjustAllChkStatus = false;
        /// <summary>
        /// Visibility of the bulk-operation bar for the orders grid. It becomes Visible when at
        /// least one eligible order is checked and Hidden otherwise, as set by AdjustAllChkStatus,
        /// CheckBoxAllValueChange and UncheckAll.
        /// </summary>
        private Visibility isHiddenMyOrdersOperationGrid;

        /// <summary>
        /// The whole setup sits in one try block, so an exception at any step is logged and the
        /// remaining commands and bindings are left unset.
        /// </summary>
        public MyTraderViewModel()
        {
            try
            {
                // Started first, so the polling loop is already running when the ListChanged
                // subscription below begins to set flags.
                refreshCheckBoxThread = new Thread(new ThreadStart(RefreshCheckBox));
                refreshCheckBoxThread.IsBackground = true;
                refreshCheckBoxThread.Start();

                //命令初始化
                DelOrderCommand = new RelayCommand(DeleteOrder);
                // The only command built as an ActionCommand, so DeleteAllOrders receives the
                // command parameter: an object array holding the combo box and the chosen text.
                CancelAllOrdersCommand = new ActionCommand(DeleteAllOrders);
                CancelSelectedOrdersCommand = new RelayCommand(CancelSelectedOrders);
                UncheckAllCommand = new RelayCommand(UncheckAll);
                EditOrderCommand = new RelayCommand(EditOrder);
                ToNonfirmCommand = new RelayCommand(OnToNonFirm);
                ToFirmCommand = new RelayCommand(OnToFirm);
                ProcessIDBDataCommand = new RelayCommand(ProcessIDBData);
                ResumeCommand = new RelayCommand(ResumeOrder);

                // resend按钮
                ResendCommand = new RelayCommand(ResendOrders);

                // 绑定集合数据同步, 需要锁对象
                BindingOperations.EnableCollectionSynchronization(MyOrdersDV, Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders);
                // Reading MyOrdersDV here creates the lazy view, so the handler and the
                // synchronization above attach to the same instance that later filters and loops
                // use.
                MyOrdersDV.ListChanged += MyOrdersDV_ListChanged;
                BindingOperations.EnableCollectionSynchronization(MyExecutionsDV, MyExecutionProcesser.Processer.LockObj_MyExecutions);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 刷新CheckBox,使其状态正确
        /// </summary>
        private void RefreshCheckBox()
        {
            try
            {
                // Loops until the thread is aborted. An exception other than an abort ends the
                // loop after being logged, and from then on the check states are only adjusted by
                // direct calls.
                while (true)
                {

                    // The flag is cleared before the dispatch, so a change that arrives while the
                    // UI work is still queued sets it again and gets its own recount on the next
                    // tick rather than being lost.
                    if (this.isAdjustAllChkStatus4CancelOrders)
                    {
                        this.isAdjustAllChkStatus4CancelOrders = false;
                        // BeginInvoke queues the recount on the UI thread and does not wait for
                        // it. That is needed because the recount writes bound properties.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            //_MyCancelOrdersDV全选状态
                            AdjustAllChkStatus4CancelOrders();

                        }));

                    }
                    if (this.isAdjustAllChkStatus)
                    {
                        this.isAdjustAllChkStatus = false;
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            //_MyOrdersDV全选状态
                            AdjustAllChkStatus();
                        }));

                    }
                    // Fixes the polling granularity: check states can lag a data change by up to
                    // about half a second.
                    System.Threading.Thread.Sleep(500);
                }
            }
            catch (ThreadAbortException ex)
            {
                // Abort is how Dispose stops this thread, so it is treated as a normal exit and is
                // not logged.
                return;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }


        /// <summary>
        /// Marks the canceled-orders "select all" box for recount when rows are added, removed or
        /// reset, or when an IsChecked cell changes. Changes to other columns are ignored.
        /// </summary>
        private void MyCancelOrdersDV_ListChanged(object sender, ListChangedEventArgs e)
        {
            // While CheckBoxAllValueChange4CancelOrders is writing IsChecked on every row, its own
            // events are ignored. That method recounts once at the end.
            if (this._isCheckBoxAllClick_CancelOrders)
            {
                return;
            }
            // A null PropertyDescriptor means the change concerns whole rows (add, delete, reset)
            // rather than one column.
            if (e.PropertyDescriptor == null)
            {
                this.isAdjustAllChkStatus4CancelOrders = true;
            }
            else if (e.PropertyDescriptor != null && (e.PropertyDescriptor.Name == "IsChecked"))
            {
                this.isAdjustAllChkStatus4CancelOrders = true;
            }
        }

        /// <summary>
        /// Runs Dispose when the object is collected, so the poller is stopped and the views are
        /// released even if no explicit call is made.
        /// </summary>
        ~MyTraderViewModel()
        {
            this.Dispose();
        }

        /// <summary>
        /// Hides the base Dispose. It stops the poller, then disposes each lazily created view
        /// under the same lock its getter uses, so a concurrent getter cannot see a half-disposed
        /// view. If a getter is called later, it builds a fresh view.
        /// </summary>
        public new void Dispose()
        {
            if (refreshCheckBoxThread != null)
            {
                refreshCheckBoxThread.Abort();
                refreshCheckBoxThread = null;
            }

            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
            {
                if (_MyOrdersDV != null)
                {
                    _MyOrdersDV.Dispose();
                    _MyOrdersDV = null;
                }
            }

            lock (Utils.DataProcesser.MyExecutionProcesser.Processer.LockObj_MyExecutions)
            {
                if (_MyExecutionsDV != null)
                {
                    _MyExecutionsDV.Dispose();
                    _MyExecutionsDV = null;
                }
            }

            base.Dispose();
        }

        /// <summary>
        /// Bound to the visibility of the bulk action bar above the orders grid. PropertyChanged is
        /// raised only when the value actually changes.
        /// </summary>
        public Visibility IsHiddenMyOrdersOperationGrid
        {
            get { return isHiddenMyOrdersOperationGrid; }
            set
            {
                if (isHiddenMyOrdersOperationGrid != value)
                {
                    isHiddenMyOrdersOperationGrid = value;
                    OnPropertyChanged("IsHiddenMyOrdersOperationGrid");
                }
            }
        }

        private bool _ToFirmBtn_IsEnabled = true;
        /// <summary>
        /// Enabled when at least one checked order has a FirmFlag other than "1".
        /// AdjustAllChkStatus recomputes it on each recount.
        /// </summary>
        public bool ToFirmBtn_IsEnabled
        {
            get { return _ToFirmBtn_IsEnabled; }
            set
            {
                if (_ToFirmBtn_IsEnabled != value)
                {
                    _ToFirmBtn_IsEnabled = value;
                    OnPropertyChanged("ToFirmBtn_IsEnabled");
                }
            }
        }

        private bool _ToNonfirmBtn_IsEnabled = true;
        /// <summary>
        /// Enabled when at least one checked order has FirmFlag "1". AdjustAllChkStatus recomputes
        /// it together with ToFirmBtn_IsEnabled.
        /// </summary>
        public bool ToNonfirmBtn_IsEnabled
        {
            get { return _ToNonfirmBtn_IsEnabled; }
            set
            {
                if (_ToNonfirmBtn_IsEnabled != value)
                {
                    _ToNonfirmBtn_IsEnabled = value;
                    OnPropertyChanged("ToNonfirmBtn_IsEnabled");
                }
            }
        }



        private int _checkedCount4MyOrders;
        /// <summary>
        /// Number of checked orders that are cancellable. It counts only rows with a visible,
        /// enabled delete button, and the cancel-selected confirmation shows this count.
        /// </summary>
        public int CheckedCount4MyOrders
        {
            get { return _checkedCount4MyOrders; }
            set
            {
                if (_checkedCount4MyOrders != value)
                {
                    _checkedCount4MyOrders = value;
                    OnPropertyChanged("CheckedCount4MyOrders");
                }
            }
        }

        private int _totalCount4MyOrders;
        /// <summary>
        /// Count of all rows in the filtered orders view, whether or not they can be cancelled.
        /// TotalCount4MyBidOrders and TotalCount4MyOfrOrders split it by Side "1" and "2". Rows
        /// with any other side are in this total only.
        /// </summary>
        public int TotalCount4MyOrders
        {
            get { return _totalCount4MyOrders; }
            set
            {
                if (_totalCount4MyOrders != value)
                {
                    _totalCount4MyOrders = value;
                    OnPropertyChanged("TotalCount4MyOrders");
                }
            }
        }

        private int _totalCount4MyBidOrders;
        public int TotalCount4MyBidOrders
        {
            get { return _totalCount4MyBidOrders; }
            set
            {
                if (_totalCount4MyBidOrders != value)
                {
                    _totalCount4MyBidOrders = value;
                    OnPropertyChanged("TotalCount4MyBidOrders");
                }
            }
        }

        private int _totalCount4MyOfrOrders;
        public int TotalCount4MyOfrOrders
        {
            get { return _totalCount4MyOfrOrders; }
            set
            {
                if (_totalCount4MyOfrOrders != value)
                {
                    _totalCount4MyOfrOrders = value;
                    OnPropertyChanged("TotalCount4MyOfrOrders");
                }
            }
        }

        #region 我的订单列表
        private DataView _MyOrdersDV;
        /// <summary>
        /// Built on first access under the order lock, so only one view is ever created over the
        /// processor's table. The PropertyChanged raised at creation lets bindings that read it
        /// first pick up the instance.
        /// </summary>
        public DataView MyOrdersDV
        {
            get
            {
                lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
                {
                    if (_MyOrdersDV == null)
                    {
                        _MyOrdersDV = new DataView(Utils.DataProcesser.MyOrderProcesser.Processer.MyOrdersDT);

                        // Newest update first. Row order matters for the "one key" cancels only
                        // through the view, since SubDeleteAllOrders walks the underlying table
                        // instead.
                        _MyOrdersDV.Sort = "UpdateTime desc";

                        OnPropertyChanged("MyOrdersDV");
                    }
                    return _MyOrdersDV;
                }
            }
        }

        /// <summary>
        /// The row under the orders grid cursor. Its setter raises no change notification, so it
        /// only carries the value pushed by the binding for EditOrder and DeleteOrder.
        /// </summary>
        private DataRowView _selectedItem_MyOrders;
        /// <summary>
        /// MyOrders当前选择项
        /// </summary>
        public DataRowView SelectedItem_MyOrders
        {
            get { return _selectedItem_MyOrders; }
            set
            {

                _selectedItem_MyOrders = value;
            }
        }


        #endregion


        #region 我的成交

        private DataView _MyExecutionsDV;
        /// <summary>
        /// Same lazy pattern as MyOrdersDV, but under the execution lock and sorted by
        /// ExecutionTime descending.
        /// </summary>
        public DataView MyExecutionsDV
        {
            get
            {
                lock (Utils.DataProcesser.MyExecutionProcesser.Processer.LockObj_MyExecutions)
                {
                    if (_MyExecutionsDV == null)
                    {
                        _MyExecutionsDV = new DataView(Utils.DataProcesser.MyExecutionProcesser.Processer.MyExecutionsDT);

                        _MyExecutionsDV.Sort = "ExecutionTime desc";

                        OnPropertyChanged("MyExecutionsDV");
                    }
                    return _MyExecutionsDV;
                }
            }
        }

        private DataRowView _selectedItem_MyExecutions;
        /// <summary>
        /// MyExecutions当前选择项
        /// </summary>
        public DataRowView SelectedItem_MyExecutions
        {
            get { return _selectedItem_MyExecutions; }
            set
            {

                _selectedItem_MyExecutions = value;
            }
        }
        #endregion

        #region 取消订单列表
        private DataView _MyCancelOrdersDV;
        /// <summary>
        /// Lazily built under its own lock, with no default sort. It is the source for ResumeOrder
        /// and ResendOrders.
        /// </summary>
        public DataView MyCancelOrdersDV
        {
            get
            {
                lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyCancelOrders)
                {
                    if (_MyCancelOrdersDV == null)
                    {
                        _MyCancelOrdersDV = new DataView(Utils.DataProcesser.MyOrderProcesser.Processer.MyCancelOrdersDT);
                    }
                    return _MyCancelOrdersDV;
                }
            }
        }

        private DataRowView _selectedItem_MyCancelOrders;
        /// <summary>
        /// MyCancelOrders当前选择项
        /// </summary>
        public DataRowView SelectedItem_MyCancelOrders
        {
            get { return _selectedItem_MyCancelOrders; }
            set
            {

                _selectedItem_MyCancelOrders = value;
            }
        }
        #endregion

        private string _searchText = string.Empty;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (_searchText != value)
                {
                    // A new search text re-filters both order lists at once, combining it with
                    // each list's stored panel condition. The executions list is not affected.
                    _searchText = value;
                    OnPropertyChanged("SearchText");
                    //过滤数据

                    FilterOrderData();
                    FilterCancelOrderData();

                }
            }
        }

        /// <summary>
        /// 方向下拉列表的值
        /// </summary>
        public static List<KeyValuePair<string, string>> SideItemSource
        {
            // Looked up from ComboSourceUtil on every read. No list is cached here.
            get
            {
                return ComboSourceUtil.Instance.GetComboSource("Side");
            }
        }

        /// <summary>
        /// 清算速度下拉列表的值
        /// </summary>
        public static List<KeyValuePair<string, string>> SettleTypeItemSource
        {
            get
            {
                return ComboSourceUtil.Instance.GetComboSource("SettleType");
            }
        }



        /// <summary>
        /// 交易场所下拉列表的值
        /// </summary>
        public static List<KeyValuePair<string, string>> VenuesItemSource
        {
            get
            {
                return ComboSourceUtil.Instance.GetComboSource("Venues");
            }
        }


        #region 命令

        /// <summary>
        /// The command properties are assigned once in the constructor. They have public setters,
        /// so a view can replace them.
        /// </summary>
        public ICommand DelOrderCommand { get; set; }

        public ICommand CancelAllOrdersCommand { get; set; }

        public ICommand CancelSelectedOrdersCommand { get; set; }

        public ICommand UncheckAllCommand { get; set; }

        public ICommand EditOrderCommand { get; set; }

        public ICommand ToNonfirmCommand { get; set; }

        public ICommand ToFirmCommand { get; set; }

        public ICommand ProcessIDBDataCommand { get; set; }

        public ICommand ResumeCommand { get; set; }

        public ICommand ResendCommand { get; set; }

        /// <summary>
        /// Bound to the resend button. ResendOrders clears it while the checked rows are collected,
        /// so repeated clicks do not queue several queries.
        /// </summary>
        private bool _isEnabled_Resend = true;
        /// <summary>
        /// 是否可用状态
        /// </summary>
        public bool IsEnabled_Resend
        {
            get
            {
                return _isEnabled_Resend;
            }
            set
            {
                if (_isEnabled_Resend != value)
                {
                    _isEnabled_Resend = value;
                    OnPropertyChanged("IsEnabled_Resend");
                }
            }
        }

        #endregion


        #region  筛选接口

        /// <summary>
        /// The latest condition built from each panel's filter selections, without the search text.
        /// It is kept so that a later search text change can be combined with it again.
        /// </summary>
        private StringBuilder filter_executions = new StringBuilder();
        private StringBuilder filter_orders = new StringBuilder();
        private StringBuilder filter_cancelOrders = new StringBuilder();
        /// <summary>
        /// 比对条件
        /// </summary>
        public void ProcessMyExecutionsFilterConditon(Dictionary<string, IList> filterDic)
        {
            // The builder is reused between calls and emptied first, so an empty selection leaves
            // no condition at all.
            filter_executions.Remove(0, filter_executions.Length);
            //来源
            IList venues_list = filterDic["Venues"];
            // Collects quoted venue codes for an "in (...)" list. For example, choosing items "国际"
            // and "国利" produces 'CNEX','TPSC', which ends up as Venues in ('CNEX','TPSC').
            StringBuilder venues_sb = new StringBuilder();
            if (venues_list.Count > 0)
            {
                foreach (ListBoxItem item in venues_list)
                {
                    // An item named "All" wipes any codes gathered so far and stops the loop, so
                    // the selection puts no limit on the venue.
                    if (item.Name == "All")
                    {
                        venues_sb.Remove(0, venues_sb.Length);
                        break;
                    }
                    else
                    {
                        if (venues_sb.Length > 0)
                        {
                            venues_sb.Append(",");
                        }

                        // One item can add several codes. "Tradebook" adds three at once, and the
                        // "全部" broker item (matched by both its text and its name "AllBroker")
                        // adds all five broker codes. Any other item text adds nothing beyond the
                        // preceding comma.
                        if (item.Content.ToString() == "Tradebook")
                        {
                            venues_sb.Append("'MANUAL','QUANT','IDB'");
                        }
                        else if (item.Content.ToString() == "X-Bond")
                        {
                            venues_sb.Append("'ODM'");
                        }
                        else if (item.Content.ToString() == "全部" && item.Name == "AllBroker")
                        {
                            venues_sb.Append("'CNEX','TPSC','CTTJ','PTCN','CCTB'");
                        }
                        else if (item.Content.ToString() == "国际")
                        {
                            venues_sb.Append("'CNEX'");
                        }
                        else if (item.Content.ToString() == "国利")
                        {
                            venues_sb.Append("'TPSC'");
                        }
                        else if (item.Content.ToString() == "信唐")
                        {
                            venues_sb.Append("'CTTJ'");
                        }
                        else if (item.Content.ToString() == "平安")
                        {
                            venues_sb.Append("'PTCN'");
                        }
                        else if (item.Content.ToString() == "中诚")
                        {
                            venues_sb.Append("'CCTB'");
                        }

                    }

                }
            }

            // The column is named "Venues" in this expression. The order filters below use the
            // "Veneues" column.
            if (venues_sb.Length > 0)
            {
                this.filter_executions.Append(string.Format("{0} in ({1})", "Venues", venues_sb));
            }
            //状态
            IList status_list = filterDic["SyncStatus"];
            // The status choices are joined with " or " and wrapped in parentheses, so they stay
            // grouped against the venue " and ". Both choices give (SyncStatus = 'Y' or SyncStatus
            // = 'S').
            StringBuilder status_sb = new StringBuilder();
            if (status_list.Count > 0)
            {
                foreach (ListBoxItem item in status_list)
                {
                    if (item.Content.ToString() == "全部")
                    {
                        continue;
                    }
                    else
                    {
                        if (status_sb.Length > 0)
                        {
                            status_sb.Append(" or ");
                        }

                        if (item.Content.ToString() == "已发送")
                        {
                            status_sb.Append("SyncStatus = 'Y'");
                        }
                        else if (item.Content.ToString() == "待处理")
                        {
                            status_sb.Append("SyncStatus = 'S'");
                        }
                    }

                }
            }
            // A full example result: Venues in ('ODM') and (SyncStatus = 'Y').
            if (status_sb.Length > 0)
            {
                if (this.filter_executions.Length > 0)
                {
                    this.filter_executions.Append(" and ");
                }
                this.filter_executions.Append(string.Format("({0})", status_sb));
            }
            // Applies the condition at once. Executions have no search-text term.
            FilterExeData();
        }
        /// <summary>
        /// 过滤执行
        /// </summary>
        private void FilterExeData()
        {
            // Writes the execution condition into the view's RowFilter under the execution lock.
            // An empty condition clears the filter.
            StringBuilder filter = new StringBuilder();
            if (this.filter_executions.Length > 0)
            {
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }

                filter.Append(this.filter_executions);
            }

            // RowFilter rebuilds the view's row index, so it is set under the same lock that
            // writers of the table use.
            lock (Utils.DataProcesser.MyExecutionProcesser.Processer.LockObj_MyExecutions)
            {
                MyExecutionsDV.RowFilter = filter.ToString();
            }
        }


        /// <summary>
        /// 订单筛选
        /// </summary>
        /// <param name="filterDic"></param>
        public void ProcessMyOrdersFilterCondition(Dictionary<string, IList> filterDic)
        {

            // Orders use a different vocabulary from executions. "全部" items are skipped rather
            // than clearing the list, and only three source labels map to codes.
            filter_orders.Remove(0, filter_orders.Length);

            //来源
            IList venues_list = filterDic["Venues"];
            StringBuilder venues_sb = new StringBuilder();
            if (venues_list.Count > 0)
            {
                foreach (ListBoxItem item in venues_list)
                {
                    if (item.Content.ToString() == "全部")
                    {
                        continue;
                    }
                    else
                    {
                        if (venues_sb.Length > 0)
                        {
                            venues_sb.Append(",");
                        }

                        // Maps the source labels to the order codes MANUAL, IDB and QUANT. For
                        // example, choosing "人工" and "量化" gives Veneues in ('MANUAL','QUANT').
                        if (item.Content.ToString() == "人工")
                        {
                            venues_sb.Append("'MANUAL'");
                        }
                        else if (item.Content.ToString() == "销售工作台")
                        {
                            venues_sb.Append("'IDB'");
                        }
                        else if (item.Content.ToString() == "量化")
                        {
                            venues_sb.Append("'QUANT'");
                        }




                    }

                }
            }

            if (venues_sb.Length > 0)
            {
                // Uses the "Veneues" column name as it is spelled in the orders table.
                this.filter_orders.Append(string.Format("{0} in ({1})", "Veneues", venues_sb));
            }
            //firm状态
            IList status_list = filterDic["FirmFlag"];
            StringBuilder status_sb = new StringBuilder();
            if (status_list.Count > 0)
            {
                foreach (ListBoxItem item in status_list)
                {
                    if (item.Content.ToString() == "全部")
                    {
                        continue;
                    }
                    else
                    {
                        if (status_sb.Length > 0)
                        {
                            status_sb.Append(",");
                        }

                        // Maps "firm" to '1' and "nonfirm" to '0'. Choosing both gives FirmFlag in
                        // ('1','0').
                        if (item.Content.ToString() == "firm")
                        {
                            status_sb.Append("'1'");
                        }
                        else if (item.Content.ToString() == "nonfirm")
                        {
                            status_sb.Append("'0'");
                        }
                    }

                }
            }
            if (status_sb.Length > 0)
            {
                if (this.filter_orders.Length > 0)
                {
                    this.filter_orders.Append(" and ");
                }

                // The firm condition is joined with " and " only when a venue condition is already
                // there, so the expression never starts with a bare "and".
                this.filter_orders.Append(string.Format("{0} in ({1})", "FirmFlag", status_sb));
            }
            // Reapplies immediately, combining the new condition with the current SearchText.
            FilterOrderData();
        }


        /// <summary>
        /// Combines a substring match on SecurityID with the stored panel condition. For example,
        /// search "2100" plus firm only gives: SecurityID like '%2100%' and FirmFlag in ('1').
        /// </summary>
        private void FilterOrderData()
        {
            StringBuilder filter = new StringBuilder();
            if (this.SearchText.Length > 0)
            {
                // The search text is escaped before it is placed inside the quoted LIKE pattern,
                // so characters typed by the user cannot break the expression or act as wildcards.
                filter.Append(string.Format("SecurityID like '%{0}%'", EscapeLikeValue(this.SearchText)));
            }

            if (this.filter_orders.Length > 0)
            {
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }

                filter.Append(this.filter_orders);
            }
            // Assigned under the order lock for the same reason as in FilterExeData.
            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
            {
                MyOrdersDV.RowFilter = filter.ToString();
            }
        }

        /// <summary>
        /// 转义过滤表达式中的特殊字符
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            // Escapes text for a DataView LIKE pattern. Wildcard and bracket characters are
            // wrapped in brackets so they match literally, and a single quote is doubled to stay
            // inside the string literal. For example, a%b'c becomes a[%]b''c. Other characters
            // pass through unchanged, and an empty input returns an empty string.
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    // Per DataColumn expression rules, '%' and '*' are wildcards and '[' and ']'
                    // delimit the escape, so each of them is enclosed as [x].
                    case '[':
                    case ']':
                    case '%':
                    case '*':
                        sb.Append('[').Append(c).Append(']');
                        break;
                    // Doubling the quote keeps it as a literal quote inside the '...' string
                    // rather than ending it.
                    case '\'':
                        sb.Append("''");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 比对条件
        /// </summary>
        public void ProcessMyCancelOrdersFilterCondition(Dictionary<string, IList> filterDic)
        {
            // Same parsing as ProcessMyOrdersFilterCondition, with the result stored separately
            // for the canceled-orders list.
            filter_cancelOrders.Remove(0, filter_cancelOrders.Length);
            //来源
            IList venues_list = filterDic["Venues"];
            StringBuilder venues_sb = new StringBuilder();
            if (venues_list.Count > 0)
            {
                foreach (ListBoxItem item in venues_list)
                {
                    if (item.Content.ToString() == "全部")
                    {
                        continue;
                    }
                    else
                    {
                        if (venues_sb.Length > 0)
                        {
                            venues_sb.Append(",");
                        }

                        if (item.Content.ToString() == "人工")
                        {
                            venues_sb.Append("'MANUAL'");
                        }
                        else if (item.Content.ToString() == "销售工作台")
                        {
                            venues_sb.Append("'IDB'");
                        }
                        else if (item.Content.ToString() == "量化")
                        {
                            venues_sb.Append("'QUANT'");
                        }




                    }

                }
            }

            if (venues_sb.Length > 0)
            {
                // Also filters on the "Veneues" column of the canceled-orders table.
                this.filter_cancelOrders.Append(string.Format("{0} in ({1})", "Veneues", venues_sb));
            }
            //firm状态
            IList status_list = filterDic["FirmFlag"];
            StringBuilder status_sb = new StringBuilder();
            if (status_list.Count > 0)
            {
                foreach (ListBoxItem item in status_list)
                {
                    if (item.Content.ToString() == "全部")
                    {
                        continue;
                    }
                    else
                    {
                        if (status_sb.Length > 0)
                        {
                            status_sb.Append(",");
                        }

                        if (item.Content.ToString() == "firm")
                        {
                            status_sb.Append("'1'");
                        }
                        else if (item.Content.ToString() == "nonfirm")
                        {
                            status_sb.Append("'0'");
                        }
                    }

                }
            }
            if (status_sb.Length > 0)
            {
                if (this.filter_cancelOrders.Length > 0)
                {
                    this.filter_cancelOrders.Append(" and ");
                }

                this.filter_cancelOrders.Append(string.Format("{0} in ({1})", "FirmFlag", status_sb));
            }
            // Reapplies the canceled-orders filter together with the current search text.
            FilterCancelOrderData();
        }

        /// <summary>
        /// Mirrors FilterOrderData for the canceled-orders view, under that view's own lock.
        /// </summary>
        private void FilterCancelOrderData()
        {
            StringBuilder filter = new StringBuilder();
            if (this.SearchText.Length > 0)
            {
                filter.Append(string.Format("SecurityID like '%{0}%'", EscapeLikeValue(this.SearchText)));
            }

            if (this.filter_cancelOrders.Length > 0)
            {
                if (filter.Length > 0)
                {
                    filter.Append(" and ");
                }

                filter.Append(this.filter_cancelOrders);
            }
            // The canceled-orders list has its own lock object, separate from the live-orders
            // lock.
            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyCancelOrders)
            {
                MyCancelOrdersDV.RowFilter = filter.ToString();
            }
        }

        #endregion

        #region 删除订单

        /// <summary>
        /// 删除订单
        /// </summary>
        public async void DeleteOrder()
        {
            // A detached row has already been removed from the table, so its fields no longer
            // describe a live order and the cancel is skipped.
            if (SelectedItem_MyOrders != null && SelectedItem_MyOrders.Row.RowState != DataRowState.Detached)
            {
                // The question box blocks until the user answers. The cancel is sent only on
                // confirmation.
                bool confirmed = CustomMessageBox.Question("是否撤销该笔报价？", "删除订单");
                if (confirmed)
                {
                    if (ClientApi.Instance.EnabledMsgLog == "1")
                    {
                        LogHandler.Info("点击撤单按钮");
                    }

                    // The cancel request takes its values from these row columns: AlgoName, Key
                    // (client order id), STCCode (order id) and Veneues.
                    OrderCancelRequest cancelPo = new OrderCancelRequest();
                    cancelPo.AlgoName = CommonUtils.ConvertToString(SelectedItem_MyOrders["AlgoName"]);
                    cancelPo.ClOrdID = CommonUtils.ConvertToString(SelectedItem_MyOrders["Key"]);
                    cancelPo.OrderID = CommonUtils.ConvertToString(SelectedItem_MyOrders["STCCode"]);
                    cancelPo.Venues = CommonUtils.ConvertToString(SelectedItem_MyOrders["Veneues"]);
                    TBookCancelReplyPo reply = await CancelOrder(cancelPo);

                    // A null reply shows no message. Any reply code other than "0000" shows the
                    // returned message.
                    if (reply != null && reply.Code != "0000")
                    {
                        CustomMessageBox.Info(String.Format("删除订单失败, 原因:" + reply.Msg + "."), "删除订单", null);
                    }
                }
            }

        }

        /// <summary>
        /// 异步撤单
        /// </summary>
        /// <param name="cancelPo"></param>
        /// <returns></returns>
        public async Task<TBookCancelReplyPo> CancelOrder(OrderCancelRequest cancelPo)
        {
            // Runs the blocking OrdersHandler call on a pool thread so the UI thread stays free
            // while waiting for the reply. Exceptions from the handler surface at the await.
            TBookCancelReplyPo reply = null;
            await Task.Run(() =>
            {
                reply = OrdersHandler.Instance.CancelOrder(cancelPo);
            });

            return reply;
        }

        /// <summary>
        /// 全部删除订单
        /// </summary>
        public async void DeleteAllOrders(object arg)
        {
            // The argument must be an object array of exactly two elements. Any other shape
            // returns silently. The first element is used as a ComboBox and the second as the
            // chosen text.
            if (arg == null || !(arg is object[]))
                return;

            object[] arr = arg as object[];
            if (arr.Length != 2)
                return;

            // The combo box text is set to the chosen entry, so it keeps showing what was picked.
            ComboBox cbm = arr[0] as ComboBox;
            string selected = arr[1] as string;
            cbm.Text = selected;

            bool confirmed = false;
            // The chosen text selects the mode: "一键撤量化订单" cancels only QUANT orders, and any other
            // text cancels every cancellable order.
            if (selected == "一键撤量化订单")
            {
                confirmed = CustomMessageBox.Question("是否撤销该用户下的量化报价？", "删除订单");
            }
            else
            {
                confirmed = CustomMessageBox.Question("是否撤销全部报价（不包括点价FAK订单和量化订单）？", "删除订单");
            }

            if (confirmed)
            {
                if (ClientApi.Instance.EnabledMsgLog == "1")
                {
                    LogHandler.Info(selected);
                }

                // The await resumes on the UI thread, so the error box below runs there.
                StringBuilder error = await SubDeleteAllOrders(selected);

                // The error text collects both exceptions and failed replies, one line per order.
                if (error != null && error.Length > 0)
                {
                    CustomMessageBox.Error(string.Format(String.Format("删除订单失败, 原因:{0}", error)), null, null);
                }
            }


        }

        /// <summary>
        /// Cancels a batch of orders and waits for every reply. Candidate rows are snapshotted
        /// under the lock, then a pool worker sends one cancel about every 200 ms, while this task
        /// polls every 500 ms until there is one result entry per request. After that it gathers
        /// the failures into the returned text.
        /// </summary>
        private async Task<StringBuilder> SubDeleteAllOrders(string selected)
        {
            StringBuilder error = new StringBuilder();
            await Task.Run(() =>
            {
                //保存每个报价的撤单状态
                ConcurrentDictionary<string, TBookCancelReplyPo> dic = new ConcurrentDictionary<string, TBookCancelReplyPo>();
                //撤单对象集合
                List<OrderCancelRequest> cancelOrdersList = new List<OrderCancelRequest>();
                int count = 0;
                // The lock covers only building the request list. The network calls run after it
                // is released, so the table is not held for the whole batch.
                lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
                {
                    // Walks the underlying table rather than the view, so rows hidden by the
                    // current filter or search are cancelled too.
                    foreach (DataRow drv in MyOrdersDV.Table.Rows)
                    {
                        // Normal mode takes rows whose delete button is visible and enabled. Quant
                        // mode takes every row whose Veneues is QUANT, regardless of the button.
                        // The mode test on each side keeps the two sets apart.
                        if ((drv["ShowDeleteBtn"] != DBNull.Value && (Visibility)drv["ShowDeleteBtn"] == Visibility.Visible && (bool)drv["EnabledBtn"] && selected != "一键撤量化订单") || (CommonUtils.ConvertToString(drv["Veneues"]) == "QUANT" && selected == "一键撤量化订单"))
                        {
                            OrderCancelRequest cancelPo = new OrderCancelRequest();
                            cancelPo.AlgoName = CommonUtils.ConvertToString(drv["AlgoName"]);
                            cancelPo.ClOrdID = CommonUtils.ConvertToString(drv["Key"]);
                            cancelPo.OrderID = CommonUtils.ConvertToString(drv["STCCode"]);
                            cancelPo.Venues = CommonUtils.ConvertToString(drv["Veneues"]);
                            // Marks these requests with action "W". EditOrder builds its request
                            // with "M".
                            cancelPo.action = CommonUtils.ConvertToString("W");
                            cancelOrdersList.Add(cancelPo);
                            count++;
                        }
                    }
                }
                if (cancelOrdersList != null)
                {
                    // The sends run on a separate pool thread, while this task thread waits in the
                    // loop below. Results meet in the concurrent dictionary.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(
                    delegate (Object o)
                    {
                        foreach (OrderCancelRequest po in cancelOrdersList)
                        {
                            if (po != null)
                            {
                                TBookCancelReplyPo reply = null;
                                try
                                {
                                    // Each request is sent on its own. An exception for one order
                                    // is recorded, and the loop moves on to the next.
                                    reply = OrdersHandler.Instance.CancelOrder(po);
                                }
                                catch (Exception ex)
                                {
                                    LogHandler.Error(ex);
                                    // An exception message is added to the error text directly.
                                    // Its null reply is skipped when the results are parsed below.
                                    error.AppendLine("订单号" + po.OrderID + ":" + ex.Message);
                                }
                                // A result is stored even when the reply is null, so the entry
                                // count still reaches the number of requests and the wait below
                                // can end.
                                dic[po.OrderID] = reply;
                            }
                            try
                            {
                                // Puts about 200 ms between sends, so N orders take roughly N ×
                                // 0.2 s. For example, 10 orders take about 2 s before the last
                                // reply is in.
                                Thread.Sleep(200);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }));
                }
                //阻塞
                while (true)
                {
                    // Ends when the dictionary holds as many entries as requests were built. With
                    // no matching rows both are zero, and the loop exits at once.
                    if (count == dic.Count)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(500);
                }
                //解析结果 订单状态是否是取消
                foreach (KeyValuePair<string, TBookCancelReplyPo> item in dic)
                {
                    string strategyOrderId = item.Key;
                    var reply = item.Value;

                    // Only non-null replies that report failure are added to the error text.
                    // Successful and null replies add nothing.
                    if (reply != null && !reply.IsSuccess())
                    {
                        error.AppendLine("订单号" + strategyOrderId + ":" + reply.Msg);
                    }
                }
            });
            return error;
        }
        /// <summary>
        /// 删除选择的订单
        /// </summary>
        private async void CancelSelectedOrders()
        {
            // The confirmation quotes CheckedCount4MyOrders, which counts only checked rows that
            // are cancellable — the same rows CancelSelectedOrdersAsync collects.
            bool confirmed = CustomMessageBox.Question(String.Format("是否撤销选中{0}笔报价？", CheckedCount4MyOrders), "删除订单");
            if (confirmed)
            {
                if (ClientApi.Instance.EnabledMsgLog == "1")
                {
                    LogHandler.Info("选中订单撤单");
                }

                StringBuilder error = await CancelSelectedOrdersAsync();

                // The returned builder is never null here, because CancelSelectedOrdersAsync
                // always creates one.
                if (error.Length > 0)
                {
                    CustomMessageBox.Error(string.Format(String.Format("删除订单失败, 原因:{0}", error)), null, null);
                }
            }
        }
        /// <summary>
        /// 异步撤单返回结果
        /// </summary>
        /// <returns></returns>
        private async Task<StringBuilder> CancelSelectedOrdersAsync()
        {
            // Same snapshot, send and wait flow as SubDeleteAllOrders, but it takes checked rows
            // from the filtered view instead of the whole table.
            StringBuilder error = new StringBuilder();
            await Task.Run(() =>
            {
                //保存每个报价的撤单状态
                ConcurrentDictionary<string, TBookCancelReplyPo> dic = new ConcurrentDictionary<string, TBookCancelReplyPo>();
                //撤单对象集合
                List<OrderCancelRequest> cancelOrdersList = new List<OrderCancelRequest>();
                int count = 0;
                lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
                {
                    // Iterating the view means only rows passing the current filter and search are
                    // considered, even if hidden rows are still checked.
                    foreach (DataRowView drv in MyOrdersDV)
                    {
                        // Same eligibility as the select-all logic: checked, with a visible delete
                        // button and an enabled button flag.
                        if (drv["IsChecked"] != DBNull.Value && (bool)drv["IsChecked"] && ((Visibility)drv["ShowDeleteBtn"] == Visibility.Visible) && (bool)drv["EnabledBtn"])
                        {
                            OrderCancelRequest cancelPo = new OrderCancelRequest();
                            cancelPo.AlgoName = CommonUtils.ConvertToString(drv["AlgoName"]);
                            cancelPo.ClOrdID = CommonUtils.ConvertToString(drv["Key"]);
                            cancelPo.OrderID = CommonUtils.ConvertToString(drv["STCCode"]);
                            cancelPo.Venues = CommonUtils.ConvertToString(drv["Veneues"]);
                            cancelPo.action = CommonUtils.ConvertToString("W");
                            cancelOrdersList.Add(cancelPo);
                            count++;
                        }
                    }
                }
                if (cancelOrdersList != null)
                {
                    // Here the 200 ms pause sits inside the try, so it follows successful sends
                    // only. A failing order is followed at once by the next one.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(
                    delegate (Object o)
                    {
                        foreach (OrderCancelRequest po in cancelOrdersList)
                        {
                            try
                            {
                                TBookCancelReplyPo reply = OrdersHandler.Instance.CancelOrder(po);
                                dic[po.OrderID] = reply;
                                Thread.Sleep(200);
                            }
                            catch (Exception ex)
                            {
                                LogHandler.Error(ex);
                                error.AppendLine("订单号" + po.OrderID + ":" + ex.Message);
                                // A null is stored on failure, so the poll loop still counts this
                                // order as finished.
                                dic[po.OrderID] = null;
                            }
                        }
                    }));
                }
                //阻塞
                while (true)
                {
                    // Polls every 500 ms until one entry per request is present.
                    if (count == dic.Count)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(500);
                }
                //解析结果 订单状态是否是取消
                foreach (KeyValuePair<string, TBookCancelReplyPo> item in dic)
                {
                    string strategyOrderId = item.Key;
                    var reply = item.Value;

                    if (reply != null && !reply.IsSuccess())
                    {
                        error.AppendLine("订单号" + strategyOrderId + ":" + reply.Msg);
                    }
                }
            });
            return error;
        }
        #endregion


        #region 取消勾选

        /// <summary>
        /// Clears the select-all box first and then every visible row's check. Rows hidden by the
        /// filter keep their state.
        /// </summary>
        private void UncheckAll()
        {
            IsAllChecked = false;
            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
            {
                foreach (DataRowView drv in MyOrdersDV)
                {
                    // Each write fires ListChanged, which sets the poller flag, so the counters
                    // catch up on the next tick.
                    drv["IsChecked"] = false;
                }
            }

            IsHiddenMyOrdersOperationGrid = Visibility.Hidden;
        }

        #endregion


        #region 修改订单

        /// <summary>
        /// 调价
        /// </summary>
        private void EditOrder()
        {
            // Opens the price edit window for the selected order. It does nothing without a
            // selection or when a window keyed by this order code already exists.
            if (SelectedItem_MyOrders == null)
            {
                return;
            }

            string stcCode = CommonUtils.ConvertToString(SelectedItem_MyOrders["STCCode"]);
            // The key is "EditOrder-" plus STCCode, so each order can have its own edit window.
            if (m_windowManager.IsExist("EditOrder-" + stcCode))
            {
                return;
            }

            // The quantity carried forward is the remaining amount (Qty minus ExecQty), not the
            // original size.
            NewOrderSingle orderInfo = GetNewOrderSingle(SelectedItem_MyOrders);

            PriceMatchParam param = new PriceMatchParam();
            param.SalesID = orderInfo.SalesID;
            param.SalesName = orderInfo.SalesName;
            param.FolderName = orderInfo.FolderName;

            // Most fields are copied into the parameter object that seeds the edit form. The full
            // order also travels as OldOrder below.
            param.CustomFirmAmount = orderInfo.OrderQty;
            param.OrderId = orderInfo.StrategyOrderId;
            param.RandomNum = orderInfo.VenuesRdmNum;
            param.Side = orderInfo.Side;
            param.Symbol = orderInfo.SecurityID;
            param.SymbolName = orderInfo.Symbol;
            param.WholeFlag = orderInfo.WholeFlag;
            param.NetPrice = orderInfo.NetPrice;
            param.Price = orderInfo.Price;
            param.SettlType = orderInfo.SettlType;
            param.NonfirmTime = orderInfo.FirmToNonTime;
            param.CrossVenues = orderInfo.CrossVenues;
            param.VenuesSelectF = orderInfo.VenuesSelectF;
            param.SelfSelectVenues = orderInfo.SelfSelectVenues;
            param.InstitutionID = orderInfo.InstitutionID;
            param.InstitutionName = orderInfo.InstitutionName;
            param.TraderID = orderInfo.TraderID;
            param.TraderName = orderInfo.TraderName;
            param.Terminal = orderInfo.Terminal;
            param.Info3 = orderInfo.Info3;

            //获取info4
            orderInfo.Info4 = CommonUtils.ConvertToString(SelectedItem_MyOrders["info4"]);
            //Party信息
            orderInfo.PartyID = CommonUtils.ConvertToString(SelectedItem_MyOrders["PartyName"]);
            // Party fields are read from differently named columns: PartyID from PartyName, and
            // PartyName from MyDealer.
            orderInfo.PartyName = CommonUtils.ConvertToString(SelectedItem_MyOrders["MyDealer"]);
            //初始化客户信息
            orderInfo.CounterPartyName = CommonUtils.ConvertToString(SelectedItem_MyOrders["CounterPartyName"]);
            orderInfo.CounterPartyID = CommonUtils.ConvertToString(SelectedItem_MyOrders["CounterPartyID"]);
            orderInfo.VenuesSelectF = CommonUtils.ConvertToString(SelectedItem_MyOrders["VenuesSelectF"]);
            //初始化firm/nonfirm
            if (orderInfo.FirmFlag == "1")
            {
                param.IsFirm = true;
            }
            else
            {
                param.IsFirm = false;
            }

            // Set after the extra row fields (info4, party, counterparty) are copied, so the
            // window receives the completed order.
            param.OldOrder = orderInfo;

            OrderCancelRequest cancelPo = new OrderCancelRequest();
            cancelPo.AlgoName = CommonUtils.ConvertToString(SelectedItem_MyOrders["AlgoName"]);
            cancelPo.ClOrdID = CommonUtils.ConvertToString(SelectedItem_MyOrders["Key"]);
            cancelPo.OrderID = CommonUtils.ConvertToString(SelectedItem_MyOrders["STCCode"]);
            cancelPo.Venues = CommonUtils.ConvertToString(SelectedItem_MyOrders["Veneues"]);
            // Marks this request with action "M". The bulk cancels use "W". The window receives it
            // along with the parameters.
            cancelPo.action = CommonUtils.ConvertToString("M");

            // Shown directly rather than through OpenOnlyOneWindow, so only the IsExist check
            // above limits duplicates.
            UpdatePriceView view = new UpdatePriceView();
            view.orderUpdate(param, cancelPo);
            view.Show();
        }

        #endregion


        #region 处理Idb数据
        private void ProcessIDBData()
        {
            // Reads the selected execution directly. Each execution ID gets its own
            // single-instance window.
            string execId = CommonUtils.ConvertToString(SelectedItem_MyExecutions["ExecID"]);
            if (m_windowManager.IsExist("ProcessIDBData-" + execId))
            {
                return;
            }

            ExecutionReport execRtp = new ExecutionReport();
            execRtp.SecurityID = CommonUtils.ConvertToString(SelectedItem_MyExecutions["SecurityID"]);
            execRtp.Symbol = CommonUtils.ConvertToString(SelectedItem_MyExecutions["Symbol"]);
            execRtp.Price = CommonUtils.ConvertToString(SelectedItem_MyExecutions["LastPx"]);
            execRtp.Side = CommonUtils.ConvertToString(SelectedItem_MyExecutions["Side"]);
            execRtp.OrderQty = CommonUtils.ConvertToString(SelectedItem_MyExecutions["LastQty"]);
            execRtp.TransactTime = CommonUtils.ConvertToString(SelectedItem_MyExecutions["ExecutionTime"]);
            execRtp.ExecID = CommonUtils.ConvertToString(SelectedItem_MyExecutions["ExecID"]);
            execRtp.Venues = CommonUtils.ConvertToString(SelectedItem_MyExecutions["Venues"]);
            //客户账户
            execRtp.CounterPartyName = CommonUtils.ConvertToString(SelectedItem_MyExecutions["CounterPartyName"]);
            execRtp.Info4 = CommonUtils.ConvertToString(SelectedItem_MyExecutions["info4"]);
            execRtp.CounterPartySubName = CommonUtils.ConvertToString(SelectedItem_MyExecutions["CounterPartySubName"]);
            execRtp.OrderID = CommonUtils.ConvertToString(SelectedItem_MyExecutions["OrderID"]);
            execRtp.SettlType = CommonUtils.ConvertToString(SelectedItem_MyExecutions["SettlType"]);
            execRtp.TradeDate = CommonUtils.ConvertToString(SelectedItem_MyExecutions["TradeDate"]);
            // Builds the report from the execution row's columns: LastPx becomes Price, LastQty
            // becomes OrderQty, and ExecutionTime becomes TransactTime.
            ExecuteReplyView view = new ExecuteReplyView(execRtp);

            // Registers the window under "ProcessIDBData-" plus the ID, so the IsExist check above
            // can find it next time.
            m_windowManager.OpenOnlyOneWindow("ProcessIDBData-" + execId, view, null);
        }
        #endregion

        #region 解析order

        /// <summary>
        /// Rebuilds an order message from any orders-style row (live or canceled). Each column is
        /// read as a string, a fresh ClOrdID is taken from the sequence generator, and the security
        /// type is looked up by SecurityID.
        /// </summary>
        private NewOrderSingle GetNewOrderSingle(DataRowView drv)
        {
            string strategyOrderId = CommonUtils.ConvertToString(drv["STCCode"]);
            string securityId = CommonUtils.ConvertToString(drv["SecurityID"]);
            string qty = CommonUtils.ConvertToString(drv["Qty"]);
            string execQty = CommonUtils.ConvertToString(drv["ExecQty"]);
            string price = CommonUtils.ConvertToString(drv["Price"]);
            string netPrice = CommonUtils.ConvertToString(drv["NetPrice"]);
            string settleType = CommonUtils.ConvertToString(drv["SettleType"]);
            string side = CommonUtils.ConvertToString(drv["Side"]);
            string wholeFlag = CommonUtils.ConvertToString(drv["WholeFlag"]);
            string firmFlag = CommonUtils.ConvertToString(drv["FirmFlag"]);
            string crossVenues = CommonUtils.ConvertToString(drv["CrossVenues"]);
            string nonFirmTime = CommonUtils.ConvertToString(drv["NonfirmTime"]);
            string randomNum = CommonUtils.ConvertToString(drv["VenuesRdmNum"]);
            string venuesSelectFlag = CommonUtils.ConvertToString(drv["VenuesSelectF"]);
            string selfSelectVenues = CommonUtils.ConvertToString(drv["SelfSelectVenues"]);
            string venues = CommonUtils.ConvertToString(drv["Veneues"]);
            string venueTypeGW = CommonUtils.ConvertToString(drv["VenueTypeGW"]);
            string algoName = CommonUtils.ConvertToString(drv["AlgoName"]);
            string quantid = CommonUtils.ConvertToString(drv["QuantID"]);
            string timeinforce = CommonUtils.ConvertToString(drv["TimeInForce"]);
            string orderStatus = CommonUtils.ConvertToString(drv["OrderStatus"]);
            string bizType = CommonUtils.ConvertToString(drv["BizType"]);
            string bizTypeID = CommonUtils.ConvertToString(drv["BizTypeID"]);
            string quoteId = CommonUtils.ConvertToString(drv["QuoteID"]);
            string roleId = CommonUtils.ConvertToString(drv["RoleID"]);
            string roleName = CommonUtils.ConvertToString(drv["RoleName"]);
            string symbol = CommonUtils.ConvertToString(drv["Symbol"]);
            string userId = CommonUtils.ConvertToString(drv["UserID"]);
            string instituationId = CommonUtils.ConvertToString(drv["InstitutionID"]);
            string instituationName = CommonUtils.ConvertToString(drv["InstitutionName"]);
            string traderId = CommonUtils.ConvertToString(drv["TraderID"]);
            string traderName = CommonUtils.ConvertToString(drv["TraderName"]);
            string showTrader = CommonUtils.ConvertToString(drv["ShowTrader"]);
            string terminal = CommonUtils.ConvertToString(drv["Terminal"]);
            string info3 = CommonUtils.ConvertToString(drv["Info3"]);
            string salesId = CommonUtils.ConvertToString(drv["SalesID"]);
            string salesName = CommonUtils.ConvertToString(drv["SalesName"]);
            string folderName= CommonUtils.ConvertToString(drv["FolderName"]);



            NewOrderSingle msg = new NewOrderSingle();
            // An unknown security yields an empty SecurityType rather than an error.
            BondsInfoPo po = CommonUtils.GetBondsInfoPoBySecurityID(securityId);
            msg.SecurityType = ((po == null) ? "" : po.SECURITY_TYPE);
            msg.BizType = bizType;
            msg.BizTypeID = bizTypeID;
            msg.QuoteID = quoteId;
            msg.RoleID = roleId;
            msg.RoleName = roleName;
            msg.Symbol = symbol;
            msg.UserID = userId;
            msg.OrdStatus = orderStatus;
            msg.StrategyOrderId = strategyOrderId;
            msg.AlgoName = algoName;
            msg.VenueTypeGW = venueTypeGW;
            msg.Venues = venues;
            // A new client order id every time, so each rebuilt order is distinct from the row it
            // came from.
            msg.ClOrdID = DataTimeSequence.Instance.GetId();

            msg.MarketIndicator = "4";
            msg.OrdType = "2";
            // Remaining quantity. For example, Qty 5000 with ExecQty 2000 gives "3000".
            msg.OrderQty = (CommonUtils.ConvertToDecimal(qty) - CommonUtils.ConvertToDecimal(execQty)).ToString();
            msg.Price = price;
            msg.NetPrice = netPrice;
            msg.SecurityID = securityId;
            msg.RiskManualCk = string.Empty;
            msg.SettlType = settleType;
            msg.Side = side;
            // This client-version terminal string is assigned again further down from the row's
            // Terminal column, and that later value is the one the returned order carries.
            msg.Terminal = string.Format("GARRIZAClient_v{0}", LocalEnv.ServerInfo.Version);
            msg.TimeInForce = timeinforce;
            msg.UserName = LocalEnv.UserInfo.UserName;
            msg.FirmFlag = firmFlag;
            msg.CrossVenues = crossVenues;
            msg.WholeFlag = wholeFlag;
            msg.QuantID = quantid;
            msg.FirmToNonTime = nonFirmTime;
            msg.VenuesRdmNum = randomNum;
            msg.VenuesSelectF = venuesSelectFlag;
            msg.SelfSelectVenues = selfSelectVenues;
            msg.InstitutionID = instituationId;
            msg.InstitutionName = instituationName;
            msg.TraderID = traderId;
            msg.TraderName = traderName;
            msg.ShowTrader = showTrader;
            // Overwrites the earlier Terminal assignment with the row's own value.
            msg.Terminal = terminal;
            msg.Info3 = info3;
            msg.SalesID=salesId;
            msg.SalesName=salesName;
            msg.FolderName=folderName;
            return msg;
        }

        #endregion



        #region 转FIRM/转NONFIRM

        /// <summary>
        /// Gathers the checked non-firm orders (FirmFlag "0") in the filtered view and opens the
        /// conversion window for them. An open "ToFirm" window blocks a second one.
        /// </summary>
        private void OnToFirm()
        {
            if (m_windowManager.IsExist("ToFirm"))
            {
                return;
            }

            Dictionary<string, NewOrderSingle> orderDic = new Dictionary<string, NewOrderSingle>();
            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
            {
                foreach (DataRowView drv in MyOrdersDV)
                {
                    if (drv["IsChecked"] != DBNull.Value && (bool)drv["IsChecked"])
                    {
                        string firmFlag = CommonUtils.ConvertToString(drv["FirmFlag"]);
                        // Only FirmFlag "0" qualifies. Checked rows with any other flag are left
                        // out of the dictionary.
                        if (firmFlag == "0")
                        {
                            NewOrderSingle order = GetNewOrderSingle(drv);

                            string execType = CommonUtils.ConvertToString(drv["ExecType"]);
                            // IDB orders are resubmitted with the MANUAL venue code.
                            if (order.Venues == "IDB")
                            {
                                order.Venues = "MANUAL";
                            }

                            // Keyed by StrategyOrderId, so two rows with the same order code yield
                            // a single entry.
                            orderDic[order.StrategyOrderId] = order;
                        }
                    }
                }
            }

            ConvertFirmOrNonFirmView view = new ConvertFirmOrNonFirmView();
            // The first argument passes the current flag of the collected orders ("0" here, "1" in
            // OnToNonFirm). The window is shown and then registered under its key.
            view.Init("0", orderDic);
            view.Show();
            m_windowManager.OpenOnlyOneWindow("ToFirm", view, null);
        }

        /// <summary>
        /// Mirror of OnToFirm: collects checked firm orders (FirmFlag "1") and opens the
        /// "ToNonFirm" window.
        /// </summary>
        private void OnToNonFirm()
        {
            if (m_windowManager.IsExist("ToNonFirm"))
            {
                return;
            }

            Dictionary<string, NewOrderSingle> orderDic = new Dictionary<string, NewOrderSingle>();
            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
            {
                foreach (DataRowView drv in MyOrdersDV)
                {
                    if (drv["IsChecked"] != DBNull.Value && (bool)drv["IsChecked"])
                    {
                        string firmFlag = CommonUtils.ConvertToString(drv["FirmFlag"]);
                        // Only FirmFlag "1" rows are collected for conversion to non-firm.
                        if (firmFlag == "1")
                        {
                            NewOrderSingle order = GetNewOrderSingle(drv);
                            string execType = CommonUtils.ConvertToString(drv["ExecType"]);
                            if (order.Venues == "IDB")
                            {
                                order.Venues = "MANUAL";
                            }
                            orderDic[order.StrategyOrderId] = order;
                        }
                    }
                }
            }
            ConvertFirmOrNonFirmView view = new ConvertFirmOrNonFirmView();
            // Passes "1", the flag these orders currently have.
            view.Init("1", orderDic);
            view.Show();
            m_windowManager.OpenOnlyOneWindow("ToNonFirm", view, null);
        }

        #endregion


        #region 恢复报价

        /// <summary>
        /// Reopens the quote form for one canceled order, prefilled from its row. Each order code
        /// has at most one resume window.
        /// </summary>
        private void ResumeOrder()
        {
            if (this.SelectedItem_MyCancelOrders == null)
            {
                return;
            }

            string stccode = CommonUtils.ConvertToString(SelectedItem_MyCancelOrders["STCCode"]);
            if (m_windowManager.IsExist("ResumeOrder-" + stccode))
            {
                return;
            }

            // Works on a canceled-orders row, which has the same columns GetNewOrderSingle reads.
            NewOrderSingle order = GetNewOrderSingle(SelectedItem_MyCancelOrders);
            PriceMatchParam param = new PriceMatchParam();

            param.SalesID = order.SalesID;
            param.SalesName = order.SalesName;
            param.FolderName = order.FolderName;

            param.CustomFirmAmount = order.OrderQty;
            param.OrderId = order.StrategyOrderId;
            param.RandomNum = order.VenuesRdmNum;
            param.Side = order.Side;
            param.Symbol = order.SecurityID;
            param.SymbolName = order.Symbol;
            param.WholeFlag = order.WholeFlag;
            param.NetPrice = order.NetPrice;
            param.Price = order.Price;
            param.SettlType = order.SettlType;
            param.NonfirmTime = order.FirmToNonTime;
            param.CrossVenues = order.CrossVenues;
            param.VenuesSelectF = order.VenuesSelectF;
            param.SelfSelectVenues = order.SelfSelectVenues;
            param.InstitutionID = order.InstitutionID;
            param.InstitutionName = order.InstitutionName;
            param.TraderID = order.TraderID;
            param.TraderName = order.TraderName;
            param.Terminal = order.Terminal;
            param.Info3 = order.Info3;

            if (order.FirmFlag == "1")
            {
                param.IsFirm = true;
            }
            else
            {
                param.IsFirm = false;
            }

            // Marks the form as a new quote rather than a price update.
            param.UpdataPrice = false;

            SendPriceView view = new SendPriceView(param);
            // Locks the form to the original side. Side "1" disables the offer button and Side "2"
            // disables the bid button.
            if (order.Side == "1")
            {
                view.OfrBtn.IsEnabled = false;
            }
            else if (order.Side == "2")
            {
                view.BidBtn.IsEnabled = false;
            }
            if (order.FirmFlag == "1")
            {
                view.Search_TextBox.IsEnabled = false;
            }
            else
            {
                view.Search_TextBox.IsEnabled = false;
            }

            // Registered under "ResumeOrder-" plus the order code, matching the IsExist check
            // above.
            m_windowManager.OpenOnlyOneWindow("ResumeOrder-" + stccode, view, null);
        }

        /// <summary>
        /// async void: called from a command, so exceptions are not awaited by any caller. The
        /// button is re-enabled only on the two paths that reach the end.
        /// </summary>
        private async void ResendOrders()
        {
            // 确保只打开一个实例的批量恢复窗口
            if (m_windowManager.IsExist("ResendOrders"))
            {
                return;
            }

            // 置灰按钮, 避免查询数据太慢期间, 排队多个请求
            IsEnabled_Resend = false;

            // 异步查询数据
            List<NewOrderSingle> list = await Sub_ResendOrders();


            // 参数校验
            if (list.Count == 0)
            {
                // Nothing was checked. The user is told, and the button is re-enabled at once.
                CustomMessageBox.Info("请先选中需恢复报价的记录!", "恢复报价");
                IsEnabled_Resend = true;
                return;
            }

            // 构建视图查询数据, 并更新视图
            BatchResendView view = new BatchResendView();
            // The window is loaded with every collected order, then opened under the
            // "ResendOrders" key.
            view.Init(list);

            // 打开新视图
            m_windowManager.OpenOnlyOneWindow("ResendOrders", view, null);

            // 还原按钮
            IsEnabled_Resend = true;
        }

        /// <summary>
        /// Runs on a pool thread and collects, under the canceled-orders lock, every checked row of
        /// the filtered canceled view as a rebuilt order. IDB orders come back with the MANUAL
        /// venue.
        /// </summary>
        private async Task<List<NewOrderSingle>> Sub_ResendOrders()
        {
            List<NewOrderSingle> newOrderSingleList = new List<NewOrderSingle>();
            await Task.Run(() =>
            {
                // The lock is held for the whole scan, so the rows cannot change while they are
                // copied.
                lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyCancelOrders)
                {
                    foreach (DataRowView drv in MyCancelOrdersDV)
                    {
                        if (drv["IsChecked"] != DBNull.Value && (bool)drv["IsChecked"])
                        {
                            NewOrderSingle order = GetNewOrderSingle(drv);
                            if (order.Venues == "IDB")
                            {
                                order.Venues = "MANUAL";
                            }
                            newOrderSingleList.Add(order);
                        }
                    }
                }
            });
           
            return newOrderSingleList;
        }
        #endregion

        /// <summary>
        /// Bound to the orders "select all" box. AdjustAllChkStatus sets it to true only when every
        /// cancellable row is checked.
        /// </summary>
        public bool IsAllChecked
        {
            get { return this._IsAllChecked; }
            set
            {
                if (this._IsAllChecked != value)
                {
                    this._IsAllChecked = value;
                    this.OnPropertyChanged("IsAllChecked");
                }
            }
        }

        private bool _IsAllChecked;
        /// <summary>
        /// Set while CheckBoxAllValueChange writes every row, so the handler below ignores the
        /// burst of events.
        /// </summary>
        private volatile bool _isCheckBoxAllClick;
        /// <summary>
        /// Schedules a recount for row adds, removes and resets, and for changes to the columns
        /// that feed the counters and button states (Side, ShowDeleteBtn, IsChecked, FirmFlag).
        /// </summary>
        private void MyOrdersDV_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (this._isCheckBoxAllClick)
            {
                return;
            }
            // A null PropertyDescriptor covers whole-row changes, which can alter every total.
            if (e.PropertyDescriptor == null)
            {
                this.isAdjustAllChkStatus = true;
            }
            else if (e.PropertyDescriptor != null && (e.PropertyDescriptor.Name == "Side" || e.PropertyDescriptor.Name == "ShowDeleteBtn" || e.PropertyDescriptor.Name == "IsChecked" || e.PropertyDescriptor.Name == "FirmFlag"))
            {
                this.isAdjustAllChkStatus = true;
            }
        }

        /// <summary>
        /// Applies the select-all box to the filtered view: cancellable rows take the new state,
        /// and all other rows are forced to unchecked. It then recounts at once instead of waiting
        /// for the poller.
        /// </summary>
        public void CheckBoxAllValueChange(bool isAllChecked)
        {
            //操作标识
            this._isCheckBoxAllClick = true;
            int count = 0;
            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
            {
                foreach (DataRowView drv in this.MyOrdersDV)
                {
                    // Cancellable means a visible delete button and an enabled button flag. Only
                    // those rows can end up checked by this method.
                    if (drv["ShowDeleteBtn"] != DBNull.Value && ((Visibility)drv["ShowDeleteBtn"] == Visibility.Visible) && (bool)drv["EnabledBtn"])
                    {
                        drv["IsChecked"] = isAllChecked;
                        if (isAllChecked)
                        {
                            count++;
                        }
                    }
                    else
                    {
                        // Rows that cannot be cancelled are unchecked even when "select all" is
                        // on, so bulk actions never include them.
                        drv["IsChecked"] = false;
                    }
                }
            }

            this.CheckedCount4MyOrders = count;
            if (count > 0)
            {
                this.IsHiddenMyOrdersOperationGrid = Visibility.Visible;
            }
            else
            {
                this.IsHiddenMyOrdersOperationGrid = Visibility.Hidden;
            }
            // Cleared before the recount, so edits made after this call are seen by the handler
            // again.
            this._isCheckBoxAllClick = false;

            // Recomputes totals, the select-all state and the firm buttons from the rows just
            // written.
            this.AdjustAllChkStatus();
        }

        /// <summary>
        /// One pass over the filtered orders under the lock counts all rows, bid and offer rows,
        /// cancellable rows and the checked ones among them, and records which firm flags appear
        /// among the checked rows. The bound properties are set from these counts after the lock is
        /// released.
        /// </summary>
        public void AdjustAllChkStatus()
        {
            int totalCount = 0; //符合选项的总个数
            int totalCheckedCount = 0;  //符合选项的勾选个数
            bool isNeedToFirm = false;
            bool isNeedToNonfirm = false;

            // 订单总数
            int totalCount4TotalOrders = 0;

            // 买报价总数 
            int totalCount4BidOrders = 0;

            // 卖报价总数 
            int totalCount4OfrOrders = 0;

            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyOrders)
            {
                foreach (DataRowView drv in this.MyOrdersDV)
                {
                    string strDrvSide = CommonUtils.ConvertToString(drv["Side"]);
                    // Counted for every visible row, cancellable or not.
                    totalCount4TotalOrders++;
                    if (strDrvSide == "1")
                    {
                        totalCount4BidOrders++;
                    }
                    else if (strDrvSide == "2")
                    {
                        totalCount4OfrOrders++;
                    }

                    // Only cancellable rows enter totalCount and can be counted as checked. A
                    // checked row that is not cancellable has no effect on any count here.
                    if (drv["ShowDeleteBtn"] != DBNull.Value && ((Visibility)drv["ShowDeleteBtn"] == Visibility.Visible) && (bool)drv["EnabledBtn"])
                    {
                        totalCount++;
                        if (drv["IsChecked"] != DBNull.Value && (bool)drv["IsChecked"])
                        {
                            totalCheckedCount++;

                            // Any flag other than "1", including empty, counts as non-firm.
                            string firm = CommonUtils.ConvertToString(drv["FirmFlag"]);
                            if (firm == "1")
                            {
                                isNeedToFirm = true;
                            }
                            else
                            {
                                isNeedToNonfirm = true;
                            }
                        }

                    }
                }
            }


            // 设置报价总数
            this.TotalCount4MyOrders = totalCount4TotalOrders;

            //设置买/卖报价总数
            this.TotalCount4MyBidOrders = totalCount4BidOrders;
            this.TotalCount4MyOfrOrders = totalCount4OfrOrders;

            // True only if there is at least one cancellable row and all of them are checked. For
            // example, 3 of 3 gives true, 2 of 3 gives false, and 0 of 0 gives false.
            this.IsAllChecked = (totalCount == totalCheckedCount) && totalCount > 0;
            this.CheckedCount4MyOrders = totalCheckedCount;
            if (totalCheckedCount > 0)
            {
                this.IsHiddenMyOrdersOperationGrid = Visibility.Visible;
            }
            else
            {
                this.IsHiddenMyOrdersOperationGrid = Visibility.Hidden;
            }

            //处理按钮状态
            if (isNeedToFirm)
            {
                // At least one checked firm order makes the to-non-firm action available.
                ToNonfirmBtn_IsEnabled = true;
            }
            else
            {
                ToNonfirmBtn_IsEnabled = false;
            }

            // At least one checked non-firm order makes the to-firm action available. Both buttons
            // can be enabled at once for a mixed selection.
            if (isNeedToNonfirm)
            {
                //转firm
                ToFirmBtn_IsEnabled = true;
            }
            else
            {
                ToFirmBtn_IsEnabled = false;
            }
        }




        public bool IsAllChecked_CancelOrders
        {
            get { return this._IsAllChecked_CancelOrders; }
            set
            {
                if (this._IsAllChecked_CancelOrders != value)
                {
                    this._IsAllChecked_CancelOrders = value;
                    this.OnPropertyChanged("IsAllChecked_CancelOrders");
                }
            }
        }
        private bool _IsAllChecked_CancelOrders;
        private volatile bool _isCheckBoxAllClick_CancelOrders;
        /// <summary>
        /// Sets every row of the filtered canceled view to the given state, with no eligibility
        /// test, while suppressing its own list-change handling. It then recounts the select-all
        /// state.
        /// </summary>
        public void CheckBoxAllValueChange4CancelOrders(bool isAllChecked)
        {
            //操作标识
            this._isCheckBoxAllClick_CancelOrders = true;
            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyCancelOrders)
            {
                foreach (DataRowView drv in this.MyCancelOrdersDV)
                {
                    // Unlike the live-orders version, every visible canceled row is written.
                    drv["IsChecked"] = isAllChecked;
                }
            }


            this._isCheckBoxAllClick_CancelOrders = false;

            this.AdjustAllChkStatus4CancelOrders();
        }
        /// <summary>
        /// 调整checkbox的状态以及处理图层的状态
        /// </summary>
        public void AdjustAllChkStatus4CancelOrders()
        {
            // Starts true and drops to false at the first row that is unchecked or has a null
            // IsChecked.
            bool isAllChecked = true;
            lock (Utils.DataProcesser.MyOrderProcesser.Processer.LockObj_MyCancelOrders)
            {
                foreach (DataRowView drv in this.MyCancelOrdersDV)
                {
                    if (drv["IsChecked"] == DBNull.Value || !(bool)drv["IsChecked"])
                    {
                        isAllChecked = false;
                        break;
                    }
                }

                // An empty view gives false, so the box is not shown as checked when there are no
                // rows.
                this.IsAllChecked_CancelOrders = (isAllChecked && this.MyCancelOrdersDV.Count > 0);
            }
        }

        #region 打开历史页面
        /// <summary>
        /// 打开历史页面
        /// </summary>
        /// <param name="isExecution">是否是成交页面</param>
        public void OpenHistoryPage(bool isExecution)
        {
            // The history page is the plugin with this fixed ID. If the plugin manager does not
            // know it, nothing happens.
            int pluginID = 14003;
            IPlugin plugin = Frame.Common.AppUtils.Application.PluginManager.GetPlugin(pluginID);
            if (plugin == null)
            {
                return;
            }

            //选中历史页面
            if (!TabPageHelper.IsExistTabItem(plugin.Description))
            {
                // The plugin is enabled only when no tab with its description is present.
                Frame.Common.AppUtils.Application.PluginManager.EnablePlugin(pluginID);
            }

            // The sub-view switch acts only on the currently selected tab, and only if that tab
            // hosts a HistoryView.
            if (Frame.Common.AppUtils.Application.Panel.SelectedItem != null && Frame.Common.AppUtils.Application.Panel.SelectedItem is TabItem)
            {
                TabItem tabItem = Frame.Common.AppUtils.Application.Panel.SelectedItem as TabItem;
                if (tabItem.Content is HistoryView)
                {
                    HistoryView historyView = tabItem.Content as HistoryView;
                    if (isExecution)
                    {
                        historyView.SelectDealView();
                    }
                    else
                    {
                        historyView.SelectOrderView();
                    }
                }
            }

        }
        #endregion


        #region 复制
        /// <summary>
        /// 复制STCCode
        /// </summary>
        /// <param name="SelectedItemsList"></param>
        /// <param name="tabName"></param>
        /// <returns></returns>
        public string CopySTCCodeText(IList SelectedItemsList, string tabName)
        {
            // Returns one identifier per selected row, each followed by "\n". Orders and Cancels
            // use STCCode, and Deals uses StrategyOrderID. Any other tab name, or a null or empty
            // list, yields an empty string.
            StringBuilder textBuilder = new StringBuilder();
            if (SelectedItemsList != null && SelectedItemsList.Count > 0)
            {
                foreach (DataRowView rowView in SelectedItemsList)
                {
                    if (tabName.Equals("Orders"))
                    {
                        string STCCode = rowView["STCCode"] as string;
                        textBuilder.Append(STCCode + "\n");
                    }
                    else if (tabName.Equals("Deals"))
                    {
                        // The "as string" cast yields null for a non-string cell, which then adds
                        // just a line break.
                        string StrategyOrderID = rowView["StrategyOrderID"] as string;
                        textBuilder.Append(StrategyOrderID + "\n");
                    }
                    else if (tabName.Equals("Cancels"))
                    {
                        string STCCode = rowView["STCCode"] as string;
                        textBuilder.Append(STCCode + "\n");
                    }
                }
            }
            return textBuilder.ToString();
        }
        /// <summary>
        /// 复制行到剪贴板
        /// </summary>
        /// <param name="SelectedItemsList"></param>
        /// <returns></returns>
        public string CopyRowText(IList SelectedItemsList, string tabName)
        {

            // Formats the selected rows as clipboard text, one line per row. Orders and Cancels
            // give tab-separated display columns. Deals and Ideals give a short side, code, price,
            // quantity and settlement line ending in "#".
            StringBuilder textBuilder = new StringBuilder();
            if (SelectedItemsList != null && SelectedItemsList.Count > 0)
            {
                foreach (DataRowView rowView in SelectedItemsList)
                {
                    if (tabName.Equals("Orders"))
                    {

                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["Side"] as string, "side") + "\t");//方向
                        textBuilder.Append(((rowView["SecurityID"] as string)) + "\t");//证券代码
                        textBuilder.Append((rowView["Symbol"] as string) + "\t");//证券简称
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["SettleType"] as string, "settletype") + "\t");//结算速度
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["FirmFlag"] as string, "firmflag") + "\t");//Firm状态
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["OrderStatus"] as string, "ordstatus") + "\t");//订单状态
                        textBuilder.Append((rowView["ordertype"] as string) + "\t");//报价类型
                        // {0:N4} shows the price with four decimals and group separators. For
                        // example, 101.5 becomes 101.5000.
                        textBuilder.Append(string.Format("{0:N4}", rowView["Price"]) + "\t");//价格
                        textBuilder.Append(Covert(rowView["WholeFlag"], "wholeflag") + "\t");//整笔成交
                        textBuilder.Append(rowView["Qty"]?.ToString() + "\t");//数量
                        textBuilder.Append(NumCovert(rowView["ExecQty"]) + "\t");//成交数量
                        textBuilder.Append((rowView["MyDealer"] as string) + "\t");//交易对手
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["Veneues"] as string, "venues") + "\t");//交易方法
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["CrossVenues"] as string, "CrossVenues") + "\t");//交易方法——跨市场
                        textBuilder.Append((rowView["VenuesSelectDisplay"] as string) + "\t");//交易场所
                        textBuilder.Append((rowView["STCCode"] as string) + "\t");//订单编号
                        textBuilder.Append(TimeUtils.Instance.ToTime(rowView["UpdateTime"] as string) + "\t");//时间
                        textBuilder.Append("\n");

                    }
                    else if (tabName.Equals("Deals"))
                    {
                        // Side "1" prints buy, and any other value prints sell.
                        textBuilder.Append(((rowView["Side"].ToString() == "1") ? "buy" : "sell") + "\t");//买入卖出
                        // Keeps the part of SecurityID before the first '.'. For example, a code
                        // written as 123.X gives 123.
                        string[] secs = rowView["SecurityID"].ToString().Split(new char[]
                        {
                            '.'
                        });
                        textBuilder.Append(secs[0] + "\t");//SecurityID(Name)
                        // The argument is already a string, and string formatting ignores the N4
                        // specifier, so the displayed value follows "y" unchanged.
                        textBuilder.Append(string.Format("y{0:N4}", rowView["LastPx_Display"].ToString()) + "\t");//成交收益率或价格
                        textBuilder.Append(rowView["LastQty"].ToString() + "\t");//数量
                        // Settlement type "1" is written as 0 and every other value as 1. No tab
                        // follows it, and "#" ends the line.
                        textBuilder.Append((rowView["SettlType"].ToString() == "1") ? "0" : "1");//清算速度
                        textBuilder.Append("#");
                        textBuilder.Append("\n");
                    }
                    else if (tabName.Equals("Cancels"))
                    {
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["Side"] as string, "side") + "\t");//方向
                        textBuilder.Append(((rowView["SecurityID"] as string)) + "\t");//证券代码
                        textBuilder.Append((rowView["Symbol"] as string) + "\t");//证券简称
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["SettleType"] as string, "settletype") + "\t");//结算速度
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["FirmFlag"] as string, "firmflag") + "\t");//Firm状态
                        textBuilder.Append(string.Format("{0:N4}", rowView["Price"]) + "\t");//价格
                        textBuilder.Append(Covert(rowView["WholeFlag"], "wholeflag") + "\t");//整笔成交
                        textBuilder.Append(rowView["Qty"]?.ToString() + "\t");//数量
                        textBuilder.Append(NumCovert(rowView["ExecQty"]) + "\t");//成交数量
                        textBuilder.Append((rowView["MyDealer"] as string) + "\t");//交易对手
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["Veneues"] as string, "venues") + "\t");//交易方法
                        textBuilder.Append(ComboSourceUtil.Instance.FindEnum(rowView["CrossVenues"] as string, "CrossVenues") + "\t");//交易方法——跨市场
                        textBuilder.Append((rowView["VenuesSelectDisplay"] as string) + "\t");//交易场所
                        textBuilder.Append((rowView["STCCode"] as string) + "\t");//订单编号
                        textBuilder.Append(TimeUtils.Instance.ToTime(rowView["UpdateTime"] as string) + "\t");//时间
                        textBuilder.Append("\n");
                    }
                    else if (tabName.Equals("Ideals"))
                    {
                        textBuilder.Append(((rowView["Side"].ToString() == "1") ? "buy" : "sell") + "\t");//买入卖出
                        string[] secs = rowView["SecurityID"].ToString().Split(new char[]
                        {
                            '.'
                        });
                        textBuilder.Append(secs[0] + "\t");//SecurityID(Name)
                        textBuilder.Append(string.Format("y{0:N4}", rowView["LastPx_Display"].ToString()) + "\t");//成交收益率或价格
                        textBuilder.Append(rowView["LastQty"].ToString() + "\t");//数量
                        // Ideals map settlement type 1 to "0" and 2 to "1", use the display text
                        // for 3 and 4, and pass any other value through as is.
                        string settletype = "";
                        if (rowView["SettlType"].ToString() == "1")
                        {
                            settletype = "0";
                        }
                        else if (rowView["SettlType"].ToString() == "2")
                        {
                            settletype = "1";
                        }
                        else if (rowView["SettlType"].ToString() == "3" || rowView["SettlType"].ToString() == "4")
                        {
                            settletype = ComboSourceUtil.Instance.FindEnum(rowView["SettlType"] as string, "settletype");
                        }
                        else
                        {
                            settletype = rowView["SettlType"].ToString();
                        }
                        textBuilder.Append(settletype);//清算速度
                        textBuilder.Append("#");
                        textBuilder.Append("\n");
                    }
                }
            }
            return textBuilder.ToString();
        }

        /// <summary>
        /// Turns a comma-separated code list into comma-separated display text, looking up each
        /// trimmed code under the given column name. Empty pieces are dropped, and a null value
        /// gives "".
        /// </summary>
        private string Covert(object value, string parameter)
        {
            if (value != null)
            {
                // RemoveEmptyEntries drops the empty pieces, so "1,,2" yields two lookups.
                string[] flags = value.ToString().Split(Constants.COMMA_CHAR, StringSplitOptions.RemoveEmptyEntries);
                String colName = parameter.ToString();
                StringBuilder sb = new StringBuilder(10);
                foreach (string flag in flags)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(Constants.COMMA_CHAR);
                    }
                    sb.Append(ComboSourceUtil.Instance.FindEnum(flag.Trim(), colName));
                }
                return sb.ToString();
            }

            return "";
        }
        /// <summary>
        /// 数目显示
        /// </summary>
        /// <param name="value">需要转换的数目</param>
        /// <returns>转换后的显示</returns>
        private string NumCovert(object value)
        {
            // Shows a non-zero decimal with four decimals (for example, 1500 becomes 1,500.0000)
            // and a non-zero long or int as plain digits. Zero, null and any other type show "--".
            if (value != null)
            {
                if (value is decimal)
                {
                    decimal dValue = CommonUtils.ConvertToDecimal(value.ToString());
                    if (dValue != 0)
                    {
                        return dValue.ToString("N4");
                    }
                }
                else if (value is long)
                {
                    long lvalue = CommonUtils.ConvertToLong(value.ToString());
                    if (lvalue != 0)
                    {
                        return lvalue.ToString();
                    }
                }
                else if (value is int)
                {
                    int intValue = CommonUtils.ConvertToInt(value.ToString());
                    if (intValue != 0)
                    {
                        return intValue.ToString();
                    }
                }
            }
            // Every branch that does not return a number ends here.
            return "--";
        }

        /// <summary>
        /// 处理字符串的转换，如果是空字符串或null，返回默认值--
        /// </summary>
        /// <param name="value">需要转换的数值</param>
        /// <returns>显示的转换；如果为空，则返回--</returns>
        public object StringConvert(object value)
        {
            // Null and empty-string values become "--". Any other value, including whitespace, is
            // returned as the same object.
            if (value == null || value.ToString() == String.Empty)
            {
                return "--";
            }
            return value;
        }

        #endregion
    }

}
