/*
 * Keeps one shared table of today's executions that belong to the signed-in user or to the sales
 * listed for that user. Init builds a queue whose worker is UpdateMyExecutions and subscribes to
 * ExecutionsHandler.OnOwnExecutions. Instance_OnOwnExecutions filters each report by user name and
 * enqueues it. The worker then upserts the row keyed by ExecID under LockObj_MyExecutions and
 * skips reports older than the stored one. A clear signal from BaseHandler runs ResetClear, which
 * repeats Clear then Init on the UI thread.
 */
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using System;
using System.Data;
using System.Windows;

namespace FENRARA.XBond.Plugin.Utils.DataProcesser
{
    /// <summary>
    /// Singleton table of today's own executions (of the user and the sales they stand for), keyed
    /// by ExecID and fed by ExecutionsHandler.OnOwnExecutions through a queue, like its sibling
    /// processers. My trading's executions grid binds to MyExecutionsDT under LockObj_MyExecutions.
    /// </summary>
    public class MyExecutionProcesser
    {
        /// <summary>
        /// The Key column is the primary key and holds the ExecID, so Rows.Find(obj.ExecID) locates
        /// a report's row; ExecID is stored again in its own column.
        /// </summary>
        public const string KEY_FIELD = "Key";
        public const string EXECID_FIELD = "ExecID";
        public const string ORDERID_FIELD = "OrderID";
        public const string STRATEGYORDERID_FIELD = "StrategyOrderID";
        public const string SIDE_FIELD = "Side";
        public const string SECURITYID_FIELD = "SecurityID";
        public const string SYMBOL_FIELD = "Symbol";
        public const string LASTPX_FIELD = "LastPx";
        public const string LASTPX_DISPLAY_FIELD = "LastPx_Display";
        public const string NETPRICE_FIELD = "NetPrice";
        public const string LASTQTY_FIELD = "LastQty";
        public const string SETTLTYPE_FIELD = "SettlType";
        public const string TRADEDATE_FIELD = "TradeDate";
        public const string VENUES_FIELD = "Venues";
        public const string COUNTERPARTYNAME_FIELD = "CounterPartyName";
        public const string COUNTERPARTYSUBNAME_FIELD = "CounterPartySubName";
        public const string INFO4_FIELD = "info4";
        public const string SYNC_STATUS_FIELD = "SyncStatus";
        public const string EXECUTIONTIME_FIELD = "ExecutionTime";
        public const string USERNAME_FIELD = "UserName";

        /// <summary>
        /// Created when the type is first used, so the constructor's registration of
        /// Instance_OnClear with BaseHandler happens exactly once.
        /// </summary>
        private static MyExecutionProcesser proc = new MyExecutionProcesser();

        public static MyExecutionProcesser Processer
        {
            get { return proc; }
        }

        /// <summary>
        /// Stops a second Init from subscribing the handler twice; Clear resets it so the Init
        /// inside ResetClear subscribes again.
        /// </summary>
        private volatile bool isInit = false;
        private DataTable _MyExecutionsDT;
        private ThreadQueue<ExecutionReport> _ProcessMyExecutionsThreadQueue;
        private readonly object lockObj_MyExecutions = new object();

        private MyExecutionProcesser()
        {
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        public object LockObj_MyExecutions
        {
            get { return lockObj_MyExecutions; }
        }

        /// <summary>
        /// 我的成交
        /// </summary>
        public DataTable MyExecutionsDT
        {
            // Builds the table lazily under the same lock the worker uses; code that reads the
            // rows, such as the bound grid, should hold LockObj_MyExecutions too.
            get
            {
                lock (lockObj_MyExecutions)
                {
                    if (_MyExecutionsDT == null)
                    {
                        _MyExecutionsDT = new DataTable();
                        _MyExecutionsDT.Columns.Add(KEY_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(EXECID_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(ORDERID_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(STRATEGYORDERID_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(SIDE_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(SECURITYID_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(SYMBOL_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(LASTPX_FIELD, typeof(decimal));
                        _MyExecutionsDT.Columns.Add(LASTPX_DISPLAY_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(NETPRICE_FIELD, typeof(decimal));
                        _MyExecutionsDT.Columns.Add(LASTQTY_FIELD, typeof(long));
                        _MyExecutionsDT.Columns.Add(SETTLTYPE_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(TRADEDATE_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(VENUES_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(COUNTERPARTYNAME_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(COUNTERPARTYSUBNAME_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(INFO4_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(SYNC_STATUS_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(EXECUTIONTIME_FIELD, typeof(string));
                        _MyExecutionsDT.Columns.Add(USERNAME_FIELD, typeof(string));
                        // Without this key Rows.Find would throw, and the update-in-place path
                        // would not work.
                        _MyExecutionsDT.PrimaryKey = new DataColumn[] { _MyExecutionsDT.Columns[KEY_FIELD] };
                    }
                    return _MyExecutionsDT;
                }
            }
        }

        public void Init()
        {
            if (!isInit)
            {
                // The queue is created once and kept across Clear, which only empties it.
                if (_ProcessMyExecutionsThreadQueue == null)
                {
                    _ProcessMyExecutionsThreadQueue = new ThreadQueue<ExecutionReport>(UpdateMyExecutions);
                }
                ExecutionsHandler.Instance.OnOwnExecutions += Instance_OnOwnExecutions;
                isInit = true;
            }
        }

        public void Clear()
        {
            // Unsubscribing first stops new reports from being queued while the rows and the
            // pending queue are emptied.
            ExecutionsHandler.Instance.OnOwnExecutions -= Instance_OnOwnExecutions;
            lock (lockObj_MyExecutions)
            {
                if (_MyExecutionsDT != null)
                {
                    // Only the rows are removed, so anything bound to MyExecutionsDT keeps the
                    // same table and columns.
                    _MyExecutionsDT.Rows.Clear();
                }
            }
            if (_ProcessMyExecutionsThreadQueue != null)
            {
                _ProcessMyExecutionsThreadQueue.Clear();
            }
            isInit = false;
        }

        /// <summary>
        /// 重置数据: Clear then Init on the UI thread, as MyOrderProcesser does.
        /// </summary>
        public void ResetClear()
        {
            LogHelper.Info("MyExecutionProcesser ResetClear.");
            // BeginInvoke returns at once; Clear and Init run together later on the UI thread, in
            // that order.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Clear();
                Init();
            }));
        }

        private void Instance_OnClear(ClearPo obj)
        {
            // A null signal or any IsClear value other than "Y" leaves the table as it is.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                ResetClear();
            }
        }

        private void Instance_OnOwnExecutions(ExecutionReport obj)
        {
            // Reports that arrive before Init has created the queue are dropped.
            if (_ProcessMyExecutionsThreadQueue != null)
            {
                // The allowed names are rebuilt for every report: the user's sales plus the user's
                // own name. For example, user "a" with sales ["b"] gives ["b", "a"], so a report
                // from "c" is not queued.
                var lst = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);
                lst.Add(LocalEnv.UserInfo.UserName);
                if (lst.Contains(obj.UserName))
                {
                    _ProcessMyExecutionsThreadQueue.Enqueue(obj);
                }
            }
        }

        private void UpdateMyExecutions(ExecutionReport obj)
        {
            lock (lockObj_MyExecutions)
            {
                try
                {
                    DataRow dr = MyExecutionsDT.Rows.Find(obj.ExecID);
                    // Times are compared as text. A stored "10:00:05" against an incoming
                    // "10:00:03" gives a positive result, so the older report is ignored. An equal
                    // or later time overwrites the row.
                    if (dr != null && CommonUtils.ConvertToString(dr[EXECUTIONTIME_FIELD]).CompareTo(obj.TransactTime) > 0)
                    {
                        return;
                    }
                    if (dr == null)
                    {
                        // Key is filled before Rows.Add because a primary-key column does not
                        // accept a null value.
                        dr = MyExecutionsDT.NewRow();
                        dr[KEY_FIELD] = obj.ExecID;
                        MyExecutionsDT.Rows.Add(dr);
                    }
                    dr.SetValue(EXECID_FIELD, obj.ExecID);
                    dr.SetValue(ORDERID_FIELD, obj.OrderID);
                    dr.SetValue(STRATEGYORDERID_FIELD, obj.StrategyOrderId);
                    dr.SetValue(SIDE_FIELD, obj.Side);
                    dr.SetValue(SECURITYID_FIELD, obj.SecurityID);
                    dr.SetValue(SYMBOL_FIELD, obj.Symbol);
                    dr.SetValue(LASTPX_FIELD, obj.LastPx);
                    dr.SetValue(LASTPX_DISPLAY_FIELD, CommonUtils.FormatPrice(obj.LastPx));
                    dr.SetValue(NETPRICE_FIELD, obj.NetPrice);
                    dr.SetValue(LASTQTY_FIELD, obj.LastQty);
                    dr.SetValue(SETTLTYPE_FIELD, obj.SettlType);
                    dr.SetValue(TRADEDATE_FIELD, obj.TradeDate);
                    dr.SetValue(VENUES_FIELD, obj.Venues);
                    dr.SetValue(COUNTERPARTYNAME_FIELD, obj.CounterPartyName);
                    dr.SetValue(COUNTERPARTYSUBNAME_FIELD, obj.CounterPartySubName);
                    dr.SetValue(INFO4_FIELD, obj.Info4);
                    // The SyncStatus column is filled from FirmFlag.
                    dr.SetValue(SYNC_STATUS_FIELD, obj.FirmFlag);
                    // Storing TransactTime here is what the staleness check above compares against
                    // on the next report for the same ExecID.
                    dr.SetValue(EXECUTIONTIME_FIELD, obj.TransactTime);
                    dr.SetValue(USERNAME_FIELD, obj.UserName);
                }
                catch (Exception ex)
                {
                    // A failing report is logged and dropped, and any fields already set on the
                    // row stay. The lock is released when the block exits.
                    LogHelper.Error("MyExecutionProcesser UpdateMyExecutions error", ex);
                }
            }
        }
    }
}
