/*
 * Keeps one long-lived table of cross orders, one row per OrderID, fed from two sources: the
 * user's own executions and EMS order reports. Each source passes a filter on the current user and
 * their sales list, then goes through its own ThreadQueue. Own executions are written under
 * DetailDvLockObj. EMS reports are handed to the WPF dispatcher and also track, per
 * StrategyOrderId, a block number for each venue and a 0/1 warning flag that is raised through
 * OnWarningOrders. Init must run before reports are accepted, and a market clear runs Clear and
 * then Init.
 */
using FENRARA.Common.Handler;
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.MarketExec;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;

namespace FENRARA.XBond.Plugin.Utils.DataProcesser
{
    /// <summary>
    /// Used as a singleton through Processer; the private constructor registers the market clear
    /// callback with BaseHandler.
    /// </summary>
    public class CrossOrdersProcesser
    {
        #region 事件

        //EMS有效订单状态预警事件
        private Action<string> _OnWarningOrders;

        /// <summary>
        /// Guards only combining and removing delegates; the replay in add reads warningStatusDic
        /// without this lock.
        /// </summary>
        private readonly object m_OnWarningOrdersEventLock = new object();

        public event Action<string> OnWarningOrders
        {
            add
            {
                lock (this.m_OnWarningOrdersEventLock)
                {
                    _OnWarningOrders += value;
                }

                // A new subscriber is replayed every known batch id on a pool thread, so it can
                // catch up on warning states set before it subscribed. Only the new subscriber
                // gets these calls.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // Enumerating the ConcurrentDictionary does not block writers, so ids added or
                    // changed during the replay may or may not be included.
                    foreach (var item in warningStatusDic)
                    {
                        value?.Invoke(item.Key);
                    }
                });
            }
            remove
            {
                lock (this.m_OnWarningOrdersEventLock)
                {
                    _OnWarningOrders -= value;
                }
            }
        }

        #endregion
        #region 字段

        //操作状态
        public const string STATUS_FIELD = "Status";
        //订单编号
        public const string ORDERID_FIELD = "OrderID";
        //来源
        public const string VENUES_FIELD = "Venues";
        //价格
        public const string PRICE_FIELD = "Price";
        //价格展示
        public const string DISPLAY_PRICE_FIELD = "Price_Display";
        //全价
        public const string NETPRICE_FIELD = "NetPrice";
        //数量
        public const string QTY_FIELD = "Qty";
        //编辑全价
        public const string EDIT_NETPRICE_FIELD = "Edit_NetPrice";
        //显示按钮
        public const string DISPLAYBTN_FIELD = "DisplayBtn";
        //cloid
        public const string CLORDID_FIELD = "ClOrdID";
        //批量id
        public const string STRATEGYORDERID_FIELD = "StrategyOrderId";
        //时间
        public const string TRANSACTTIME_FIELD = "TransactTime";
        //组合挂单更新批次
        public const string BLOCK_NUM = "blocknum";

        #endregion
        #region 属性

        /// <summary>
        /// Created eagerly with the type, so the clear callback is registered on first use of
        /// Processer.
        /// </summary>
        private static CrossOrdersProcesser proc = new CrossOrdersProcesser();

        public static CrossOrdersProcesser Processer
        {
            get
            {
                return proc;
            }
        }

        /// <summary>
        /// Set by Init and reset by Clear, so Init subscribes to the handlers only once per
        /// Clear/Init cycle.
        /// </summary>
        private volatile bool isInit = false;

        //订单数据表  长时间存缓存
        private DataTable _CrossDt;

        //成交处理
        private ThreadQueue<ExecutionReport> _ProcessEmsOrdersThreadQueue;

        //市场成交处理
        private ThreadQueue<ExecutionReport> _ProcessMyExecutionThreadQueue;

        /// <summary>
        /// Maps batch id to 0 or 1, the OR of ConvertWarningStatus over that batch's reports or
        /// rows. It is read by GetWarningStatusByStrategyOrderID and replayed to new subscribers.
        /// </summary>
        private ConcurrentDictionary<string, int> warningStatusDic = new ConcurrentDictionary<string, int>();

        //存储批量Id 组合下来源对应的批次
        private Dictionary<string, int> blocknumDic = new Dictionary<string, int>();

        /// <summary>
        /// Only the keys matter; values are null. A batch id recorded by
        /// RemoveDataRowByStrategyOrderId makes every later EMS report with that id be dropped, and
        /// Clear leaves these entries in place.
        /// </summary>
        private Dictionary<string, string> cancelStcIDDic = new Dictionary<string, string>();

        //缓存中订单详情数据同步锁
        private object detailDvLockObj = new object();

        #endregion
        #region 构造函数

        private CrossOrdersProcesser()
        {
            //清空市场
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        ~CrossOrdersProcesser()
        {
            Dispose();
        }

        #endregion

        #region 函数


        /// <summary>
        /// 锁
        /// </summary>
        public object DetailDvLockObj
        {
            get
            {
                return detailDvLockObj;
            }
        }

        /// <summary>
        /// 详情数据
        /// </summary>
        public DataTable CrossDt
        {
            get
            {
                // Built on first access with OrderID as primary key, so Rows.Find(OrderID) works
                // and adding a second row with the same OrderID throws. The getter itself takes no
                // lock.
                if (_CrossDt == null)
                {
                    _CrossDt = new DataTable();
                    _CrossDt.Columns.Add(STATUS_FIELD, typeof(String));
                    _CrossDt.Columns.Add(ORDERID_FIELD, typeof(String));
                    _CrossDt.Columns.Add(VENUES_FIELD, typeof(String));
                    _CrossDt.Columns.Add(DISPLAY_PRICE_FIELD, typeof(String));
                    _CrossDt.Columns.Add(PRICE_FIELD, typeof(Decimal));
                    _CrossDt.Columns.Add(NETPRICE_FIELD, typeof(Decimal));
                    _CrossDt.Columns.Add(QTY_FIELD, typeof(long));
                    _CrossDt.Columns.Add(EDIT_NETPRICE_FIELD, typeof(Decimal));
                    _CrossDt.Columns.Add(DISPLAYBTN_FIELD, typeof(String));
                    _CrossDt.Columns.Add(CLORDID_FIELD, typeof(String));
                    _CrossDt.Columns.Add(STRATEGYORDERID_FIELD, typeof(String));
                    _CrossDt.Columns.Add(TRANSACTTIME_FIELD, typeof(String));
                    _CrossDt.Columns.Add(BLOCK_NUM, typeof(String));
                    _CrossDt.PrimaryKey = new DataColumn[] { _CrossDt.Columns[ORDERID_FIELD] };
                }
                return _CrossDt;
            }

        }




        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Queues are created only when null, so after Clear the same queues are reused, and
            // after Dispose they are built again.
            if (!isInit)
            {
                if (_ProcessMyExecutionThreadQueue == null)
                {
                    _ProcessMyExecutionThreadQueue = new ThreadQueue<ExecutionReport>(UpdateMyExecutions);
                }

                if (_ProcessEmsOrdersThreadQueue == null)
                {
                    _ProcessEmsOrdersThreadQueue = new ThreadQueue<ExecutionReport>(UpdateEmsOrders);
                }

                // Both queues exist before the handlers are attached; the handlers still check
                // their queue for null before enqueuing.
                ExecutionsHandler.Instance.OnOwnExecutions += Instance_OnOwnExecutions;
                MarketExecHandler.Instance.SubscribeOrder(Instance_OnEmsOrders);
                isInit = true;
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Unsubscribing first keeps new reports from being queued while the table and queues
            // are emptied.
            ExecutionsHandler.Instance.OnOwnExecutions -= Instance_OnOwnExecutions;
            MarketExecHandler.Instance.UnsubscribeOrder(Instance_OnEmsOrders);
            lock (detailDvLockObj)
            {
                if (_CrossDt != null)
                {
                    _CrossDt.Rows.Clear();
                }
            }

            if (_ProcessMyExecutionThreadQueue != null)
            {
                _ProcessMyExecutionThreadQueue.Clear();
            }

            if (_ProcessEmsOrdersThreadQueue != null)
            {
                _ProcessEmsOrdersThreadQueue.Clear();
            }

            // Lets a following Init subscribe again.
            isInit = false;
        }

        public void Dispose()
        {
            // Clear unsubscribes and empties the table and queues. The rest drops the objects
            // themselves, so the next CrossDt access builds a fresh table and Init builds fresh
            // queues.
            Clear();

            lock (detailDvLockObj)
            {
                if (_CrossDt != null)
                {
                    _CrossDt.Clear();
                    _CrossDt.Dispose();
                    _CrossDt = null;
                }
            }

            if (_ProcessMyExecutionThreadQueue != null)
            {
                _ProcessMyExecutionThreadQueue.Clear();
                _ProcessMyExecutionThreadQueue.Dispose();
                _ProcessMyExecutionThreadQueue = null;
            }

            if (_ProcessEmsOrdersThreadQueue != null)
            {
                _ProcessEmsOrdersThreadQueue.Clear();
                _ProcessEmsOrdersThreadQueue.Dispose();
                _ProcessEmsOrdersThreadQueue = null;
            }
        }

        /// <summary>
        /// 清空处理
        /// </summary>
        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("CrossOrderProcesser Clear");
            // Only IsClear "Y" resets anything. Clear then Init are posted to the WPF dispatcher,
            // so they run in that order on the UI thread, the same thread that applies EMS
            // reports.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    Clear();
                    Init();
                }));
            }
        }

        /// <summary>
        /// 处理交易员订单
        /// </summary>
        private void Instance_OnOwnExecutions(ExecutionReport obj)
        {
            if (_ProcessMyExecutionThreadQueue != null)
            {
                // Keeps only reports whose UserName is the current user or one of the names
                // returned by GetSales for that user; all others are dropped before queueing.
                var lst = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);
                lst.Add(LocalEnv.UserInfo.UserName);
                if (lst.Contains(obj.UserName))
                {
                    _ProcessMyExecutionThreadQueue.Enqueue(obj);
                }

            }
        }

        private void UpdateMyExecutions(ExecutionReport obj)
        {
            // Holds DetailDvLockObj for the whole update. An exception is logged and does not
            // leave this method, so a bad report is skipped.
            lock (detailDvLockObj)
            {
                try
                {
                    Sub_UpdateMyExecutions(obj);
                }
                catch (Exception ex)
                {
                    LogHandler.Error("CrossOrdersProcesser UpdateMyExecutions error", ex);
                }
            }
        }

        private void Sub_UpdateMyExecutions(ExecutionReport obj)
        {
            //订单号
            DataRow dr = CrossDt.Rows.Find(obj.OrderID);

            if (dr != null)
            {
                // Out-of-order guard by string comparison: stored "10:00:05" against incoming
                // "10:00:03" compares greater than zero, so the older report is ignored. This only
                // orders correctly when both strings use the same format.
                if (CommonUtils.ConvertToString(dr[TRANSACTTIME_FIELD]).CompareTo(obj.TransactTime) > 0)
                {
                    return;
                }
            }

            if (dr == null)
            {
                // Rows created from executions start as "已成交". Later executions never touch
                // STATUS_FIELD, but an EMS report for the same OrderID can overwrite it.
                dr = CrossDt.NewRow();
                dr[ORDERID_FIELD] = obj.OrderID;
                dr[STATUS_FIELD] = "已成交";
                dr[STRATEGYORDERID_FIELD] = obj.StrategyOrderId;
                CrossDt.Rows.Add(dr);
            }

            //来源
            dr[VENUES_FIELD] = obj.Venues;
            // Composite text BlockNum:OrdStatus:ExecType:TimeInForce, for example BlockNum 3,
            // OrdStatus 2, ExecType F, TimeInForce 0 gives "3:2:F:0".
            dr[BLOCK_NUM] = obj.BlockNum + ":" + obj.OrdStatus + ":" + obj.ExecType + ":" + obj.TimeInForce;
            //价格
            dr[DISPLAY_PRICE_FIELD] = CommonUtils.FormatPrice(obj.Yield);
            // The price columns come from Yield here but from Price in the EMS path.
            dr[PRICE_FIELD] = CommonUtils.ConvertToDecimal(obj.Yield);
            //全价
            dr[NETPRICE_FIELD] = CommonUtils.ConvertToDecimal(obj.NetPrice);
            dr[EDIT_NETPRICE_FIELD] = CommonUtils.ConvertToDecimal(obj.NetPrice);
            // Quantity is this fill's LastQty, whereas the EMS path writes OrderQty into the same
            // column.
            dr[QTY_FIELD] = CommonUtils.ConvertToLong(obj.LastQty);
            dr[DISPLAYBTN_FIELD] = Visibility.Collapsed;
            dr[CLORDID_FIELD] = obj.ClOrdID;
            dr[TRANSACTTIME_FIELD] = obj.TransactTime;
        }

        /// <summary>
        /// 处理交易系统订单(EMS订单)
        /// </summary>
        public void Instance_OnEmsOrders(ExecutionReport obj)
        {
            if (_ProcessEmsOrdersThreadQueue != null)
            {
                // Same user and sales-list filter as for own executions.
                var lst = SalesFolderSourceUtil.Instance.GetSales(LocalEnv.UserInfo.UserName);
                lst.Add(LocalEnv.UserInfo.UserName);
                if (lst.Contains(obj.UserName))
                {
                    _ProcessEmsOrdersThreadQueue.Enqueue(obj);
                }

            }
        }
        private void UpdateEmsOrders(ExecutionReport obj)
        {
            // BeginInvoke returns at once, so the queue thread is not held up; reports are applied
            // on the UI thread in the order they were posted.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                Sub_UpdateEmsOrders(obj);
            }));


        }

        private void Sub_UpdateEmsOrders(ExecutionReport obj)
        {
            try
            {
                // Batches removed through RemoveDataRowByStrategyOrderId are ignored from then on.
                lock (cancelStcIDDic)
                {
                    if (cancelStcIDDic.ContainsKey(obj.StrategyOrderId))
                    {
                        return;
                    }
                }
                // Block numbers are tracked per venue and batch, for example "ODM-B1". A newer
                // block on one venue still clears rows of the batch on all venues, because the
                // Select below filters only on StrategyOrderId.
                string key = string.Format("{0}-{1}", obj.Venues, obj.StrategyOrderId);
                var batchId = obj.StrategyOrderId;

                //批次处理
                var bNeedClear = false;
                var blockNum = CommonUtils.ConvertToInt(obj.BlockNum);
                var tmp_blockNum = 0;
                // On the first report for a key the number is recorded and tmp_blockNum stays 0. A
                // higher number replaces it and sets bNeedClear. An equal or lower one leaves it,
                // with tmp_blockNum holding the stored value. For example, with 2 stored, 3
                // triggers a clear, and 1 gives 1 < 2, marking a report from an older block.
                lock (blocknumDic)
                {
                    if (blocknumDic.ContainsKey(key))
                    {
                        tmp_blockNum = blocknumDic[key];
                        if (blockNum > tmp_blockNum)
                        {
                            bNeedClear = true;
                            blocknumDic[key] = blockNum;
                        }
                    }
                    else
                    {
                        blocknumDic[key] = blockNum;
                    }
                }


                DataRow dr = CrossDt.Rows.Find(obj.OrderID);
                // An unknown order is kept only when its status is N, 0 or 1, or when its status
                // is 4, 8 or C with TimeInForce 0 and a block not older than the stored one. For
                // example, "8" with TimeInForce 0 and block 3 against stored 2 is added as a row;
                // the same report with TimeInForce 1 is dropped.
                if (obj.OrdStatus != "N"
                            && obj.OrdStatus != "0"
                            && obj.OrdStatus != "1"
                            && ((obj.OrdStatus != "4"
                            && obj.OrdStatus != "8"
                            && obj.OrdStatus != "C") ||
                            (obj.TimeInForce != "0" || blockNum < tmp_blockNum))
                            && dr == null)
                {
                    return;
                }

                // Every table and warning-flag change below happens under DetailDvLockObj.
                lock (DetailDvLockObj)
                {
                    //需要清理操作
                    if (bNeedClear)
                    {
                        //清空上一批次的操作状态
                        warningStatusDic[batchId] = 0;
                        // Quotes in the id are doubled, as DataTable filter expressions require
                        // inside a string literal.
                        var clearLst = CrossDt.Select(string.Format("StrategyOrderId = '{0}'", batchId.Replace("'", "''")));
                        List<DataRow> lstCancel = new List<DataRow>();
                        foreach (DataRow item in clearLst)
                        {
                            string tmpStatus = CommonUtils.ConvertToString(item[STATUS_FIELD]);
                            // Rows whose display text is not "新增", "正常", "部分成交" or "已成交" are
                            // removed when a newer block arrives.
                            if (tmpStatus != "新增"
                                && tmpStatus != "正常"
                                && tmpStatus != "部分成交"
                                && tmpStatus != "已成交")
                            {
                                //清理撤销
                                lstCancel.Add(item);
                            }
                            else
                            {
                                // None of the four kept texts maps to 1, so after this loop the
                                // batch flag is 0 until the current report is OR-ed in below.
                                warningStatusDic[batchId] = warningStatusDic[batchId] | ConvertWarningStatus(tmpStatus);
                            }

                        }

                        foreach (var item in lstCancel)
                        {
                            CrossDt.Rows.Remove(item);
                        }
                        CrossDt.AcceptChanges();
                    }

                    //订单已失效
                    if (dr != null &&
                        obj.OrdStatus != "N"
                            && obj.OrdStatus != "0" && obj.OrdStatus != "1"
                            && ((obj.OrdStatus != "4" && obj.OrdStatus != "8" && obj.OrdStatus != "C") || (obj.TimeInForce != "0" || blockNum < tmp_blockNum))
                        )
                    {
                        //移除订单
                        CrossDt.Rows.Remove(dr);

                        warningStatusDic[batchId] = 0;
                        var clearLst = CrossDt.Select(string.Format("StrategyOrderId = '{0}'", batchId.Replace("'", "''")));
                        foreach (DataRow item in clearLst)
                        {
                            string tmpStatus = CommonUtils.ConvertToString(item[STATUS_FIELD]);
                            warningStatusDic[batchId] = warningStatusDic[batchId] | ConvertWarningStatus(tmpStatus);
                        }

                        CrossDt.AcceptChanges();

                        return;
                    }

                    // OrderID and StrategyOrderId are set only when the row is created; later
                    // reports do not change them.
                    if (dr == null)
                    {
                        dr = CrossDt.NewRow();
                        dr[ORDERID_FIELD] = obj.OrderID;
                        dr[STRATEGYORDERID_FIELD] = obj.StrategyOrderId;
                        CrossDt.Rows.Add(dr);
                    }

                    //来源
                    dr[VENUES_FIELD] = obj.Venues;
                    dr[BLOCK_NUM] = obj.BlockNum + ":" + obj.OrdStatus + ":" + obj.ExecType + ":" + obj.TimeInForce;

                    #region 操作状态
                    // The display text comes from ComboSourceUtil for the OrdStatus code; the
                    // block clear and the rebuild above later read this text.
                    dr[STATUS_FIELD] = ComboSourceUtil.Instance.FindEnum(obj.OrdStatus, "ordstatus");
                    if (obj.OrdStatus.Equals("0") || obj.OrdStatus.Equals("1"))
                    {
                        if (obj.ExecType == "6") //如果正在撤单中，显示撤销中
                        {
                            dr[STATUS_FIELD] = "撤销中";
                        }
                    }
                    #endregion

                    //价格
                    dr[DISPLAY_PRICE_FIELD] = CommonUtils.FormatPrice(obj.Price);
                    dr[PRICE_FIELD] = CommonUtils.ConvertToDecimal(obj.Price);
                    //全价
                    dr[NETPRICE_FIELD] = CommonUtils.ConvertToDecimal(obj.NetPrice);
                    dr[EDIT_NETPRICE_FIELD] = CommonUtils.ConvertToDecimal(obj.NetPrice);
                    //数量
                    dr[QTY_FIELD] = CommonUtils.ConvertToLong(obj.OrderQty);
                    dr[CLORDID_FIELD] = obj.ClOrdID;

                    // The action button is shown only for venue "ODM" while the status is 0 or 1.
                    if (obj.Venues == "ODM")
                    {
                        if (obj.OrdStatus.Equals("0") || obj.OrdStatus.Equals("1"))
                        {
                            dr[DISPLAYBTN_FIELD] = Visibility.Visible;
                        }
                        else
                        {
                            dr[DISPLAYBTN_FIELD] = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        dr[DISPLAYBTN_FIELD] = Visibility.Collapsed;
                    }

                    CrossDt.AcceptChanges();

                    //组合下批量预警
                    if (!warningStatusDic.ContainsKey(batchId))
                    {
                        // The first report of a batch sets the flag from its raw OrdStatus, for
                        // example "8" gives 1.
                        warningStatusDic[batchId] = ConvertWarningStatus(obj.OrdStatus);
                    }
                    else
                    {
                        // Once a batch holds 1, later normal reports keep it 1 until a block clear
                        // or a removal rebuilds it. Subscribers are then called with the batch id
                        // on the UI thread while DetailDvLockObj is still held.
                        warningStatusDic[batchId] = warningStatusDic[batchId] | ConvertWarningStatus(obj.OrdStatus);
                    }

                    //预警
                    _OnWarningOrders?.Invoke(batchId);
                }


            }
            catch (Exception ex)
            {
                // The report is lost after logging; no row or flag change is rolled back.
                LogHandler.Error("CrossOrdersProcesser UpdateEmsOrders error", ex);
            }
        }

        /// <summary>
        /// 转化为预警状态
        /// </summary>
        /// <returns>0 正常-新增and部分成交  1 异常-撤销中and已撤销and已拒绝 </returns>
        private int ConvertWarningStatus(string status)
        {
            // Returns 1 for the raw codes C, 8 and 4 and for the texts "异常", "撤销中", "已撤销" and
            // "已拒绝", and 0 for anything else, including null. This lets it read both raw OrdStatus
            // values and STATUS_FIELD texts.
            var returnvalue = 0;

            //撤销中
            if (status == "C"
                || status == "8"
                || status == "4"
                || status == "异常"
                || status == "撤销中"
                || status == "已撤销"
                || status == "已拒绝")
            {
                returnvalue = 1;
            }

            return returnvalue;
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public void RemoveDataRowByStrategyOrderId(string strategyOrderID)
        {
            lock (cancelStcIDDic)
            {
                // The id is recorded before the rows are removed, so EMS reports applied after
                // this point cannot re-add rows for the batch.
                cancelStcIDDic[strategyOrderID] = null;
            }

            lock (DetailDvLockObj)
            {
                // Removes rows of the batch from both sources, since execution rows also carry
                // StrategyOrderId.
                var removeLst = CrossDt.Select(string.Format("StrategyOrderId = '{0}'", strategyOrderID.Replace("'", "''")));
                foreach (DataRow item in removeLst)
                {
                    CrossDt.Rows.Remove(item);
                }
            }

            //清空上一批次的操作状态
            if (warningStatusDic.ContainsKey(strategyOrderID))
            {
                int removeValue = 0;
                // Afterwards GetWarningStatusByStrategyOrderID returns 0 for this id, and new
                // subscribers are not replayed it.
                warningStatusDic.TryRemove(strategyOrderID, out removeValue);
            }

            //清空批量记录操作状态
            lock (blocknumDic)
            {
                // Keys have the form venue-batch, so a substring match catches the batch's entry
                // for every venue.
                var keyLst = blocknumDic.Keys.Where(key => key.Contains(strategyOrderID)).ToList();
                if (keyLst != null && keyLst.Count > 0)
                {
                    foreach (var key in keyLst)
                    {
                        blocknumDic.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// 查询操作状态
        /// </summary>
        /// <returns>0 正常 1 预警</returns>
        public int GetWarningStatusByStrategyOrderID(string strategyOrderID)
        {
            int returnValue = 0;
            // An unknown id reads as 0.
            if (warningStatusDic.ContainsKey(strategyOrderID))
            {
                returnValue = warningStatusDic[strategyOrderID];
            }

            return returnValue;
        }

        #endregion
    }
}
