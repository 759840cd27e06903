/*
 * Singleton that keeps today's EMS execution reports per security and pushes them to registered
 * callbacks. RegistEMSOrdersBySecurityID reference-counts each caller and callback pair; the first
 * callback for a security goes through StartSecurity, which stores it, queues a paged background
 * query of today's orders and subscribes to live reports. Both sources pass through
 * Instance_OnEmsOrder, which keeps only the newest BlockNum per StrategyOrderId, caches each
 * report by OrderID and invokes the security's multicast callback. Later callbacks receive a
 * replay of the cache, and unregistering the last one drops that security's cache entries and
 * block numbers and unsubscribes. A clear notification from BaseHandler empties the caches and
 * restarts every security that still has callbacks.
 */
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.MarketExec;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace FENRARA.XBond.Plugin.Utils
{
    class EmsOrdersHandler
    {
        /// <summary>
        /// Created eagerly when the type is first used; the constructor hooks the clear
        /// notification, so that hook is in place before any registration.
        /// </summary>
        private static EmsOrdersHandler server = new EmsOrdersHandler();
        /// <summary>
        /// Volatile so the flag written by init and by the clear handler is seen by other threads
        /// without locking.
        /// </summary>
        volatile bool isInit = false;

        /// <summary>
        /// Keyed by SecurityID; each value is a multicast delegate combining every callback
        /// attached for that security, and the presence of a key is what marks the security as
        /// subscribed.
        /// </summary>
        private ConcurrentDictionary<string, Action<ExecutionReport>> _UpdateEmsOrderCallbackDic = new ConcurrentDictionary<string, Action<ExecutionReport>>();

        /// <summary>
        /// 记录每个Securityid的报单的注册数量
        /// </summary>
        private ConcurrentDictionary<string, int> registerCountDic = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// 缓存Ems报单，以securityId 为索引
        /// </summary>
        private ConcurrentDictionary<string, ExecutionReport> _CacheEmsOrders = new ConcurrentDictionary<string, ExecutionReport>();//历史成交的订单

        /// <summary>
        /// 记录报单对应母订单的BlockNum
        /// </summary>
        private ConcurrentDictionary<string, int> blocknumDic = new ConcurrentDictionary<string, int>();

        private EmsOrdersHandler()
        {
            // Routes BaseHandler clear events to Instance_OnClear for the lifetime of the
            // singleton.
            BaseHandler.Instance.Init(Instance_OnClear);
        }

        public void init()
        {
            if (!isInit)
            {
                isInit = true;// 不加限制，初始化多次的话，行情首次会收到多次处理，放在外面重复第几次再调时才调用，由调用放注册中心来保证
            }
        }

        /// <summary>
        /// 清空时，重新请求该通知的行情，避免通知断开的情况下，重新连接后，得不到最新的数据
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("EmsOrdersHandler Clear");
            // Only an IsClear value of "Y" resets anything; a null object or any other value is
            // just logged.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                if (_CacheEmsOrders != null)
                {
                    _CacheEmsOrders.Clear();
                }
                if (blocknumDic != null)
                {
                    blocknumDic.Clear();
                }
                // The callbacks are copied before Clear so each security can be restarted
                // afterwards; registerCountDic is left untouched, so reference counts survive the
                // clear.
                var olddic = _UpdateEmsOrderCallbackDic.ToDictionary(x => x.Key, x => x.Value);
                _UpdateEmsOrderCallbackDic.Clear();
                if (olddic != null && olddic.Count > 0)
                {
                    foreach (var kv in olddic)
                    {
                        // Locks the same interned security string that RegistEMSOrdersBySecurityID
                        // locks, so a restart and a new registration for that security do not
                        // interleave.
                        lock (string.Intern(kv.Key))
                        {
                            // Restores the whole multicast delegate, queues a fresh query of
                            // today's orders and resubscribes to live reports.
                            StartSecurity(kv.Key, kv.Value);
                        }
                    }
                }
                isInit = false;//用于重新请求逻辑
                init();
            }
        }

        private void Instance_OnEmsOrder(ExecutionReport obj)
        {
            // Reports for securities with no callbacks are dropped; this includes query pages that
            // arrive after the security was unregistered.
            if (!_UpdateEmsOrderCallbackDic.ContainsKey(obj.SecurityID))
            {
                return;
            }
            //只处理相同母订单的BlockNum，且只处理相同的母订单最新的BlockNum,在EMS上，报单的母订单，可以相同，并且BlockNum也可以相同，但显示时需要区分
            //历史数据补偿已经有方法处理类似的结果了，投行EMS上的报单较多，如果这儿在缓存的话，需要考虑缓存溢出问题。
            bool isUpdateBlockNum = false;
            // BlockNum handling per strategy order, for example with 3 cached: an incoming 5
            // stores 5 and evicts the cached reports of that order; an incoming 2 is discarded; an
            // incoming 3 is accepted without eviction, because only a strictly smaller number
            // returns.
            int cachedBlockNum;
            int blockNum = CommonUtils.ConvertToInt(obj.BlockNum);
            if (blocknumDic.TryGetValue(obj.StrategyOrderId, out cachedBlockNum))
            {
                if (cachedBlockNum.CompareTo(blockNum) < 0)
                {
                    blocknumDic[obj.StrategyOrderId] = blockNum;
                    isUpdateBlockNum = true;
                }
                else if (cachedBlockNum.CompareTo(blockNum) > 0)//母订单相同但小于等于缓存的BlockNum的，直接丢弃处理。
                {
                    return;
                }
            }
            else
            {
                blocknumDic[obj.StrategyOrderId] = blockNum;
            }
            // Eviction and insertion happen under a lock on the interned OrderID string, so two
            // reports for the same order are applied one after the other.
            var lockobj = string.Intern(obj.OrderID);
            lock (lockobj)
            {
                if (isUpdateBlockNum)
                {
                    // Removes every cached report of the strategy order, including those with
                    // other OrderIDs; removing from a ConcurrentDictionary while enumerating it
                    // does not throw.
                    foreach (var kv in _CacheEmsOrders.Where(item => item.Value.StrategyOrderId == obj.StrategyOrderId))
                    {
                        ExecutionReport res = null;
                        _CacheEmsOrders.TryRemove(kv.Key, out res);
                    }
                }
                // A later report for the same OrderID replaces the earlier one, so the cache holds
                // one report per order.
                _CacheEmsOrders.AddOrUpdate(obj.OrderID, obj, (key, value) => { return obj; });
            }

            Action<ExecutionReport> callBack;
            // The delegate is read again after caching because it may have been removed in
            // between; TryGetValue and the null-conditional call then skip the invocation.
            if (_UpdateEmsOrderCallbackDic.TryGetValue(obj.SecurityID, out callBack))
            {
                callBack?.Invoke(obj);
            }
        }

        public static EmsOrdersHandler Instance
        {
            get
            {
                return server;
            }
        }

        private void RequestEmsOrders(string securityId)
        {
            // Runs on the thread pool so registration returns at once; the results go through
            // Instance_OnEmsOrder alongside live reports.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    QueryOrderReq qry = new QueryOrderReq();
                    // Begin and end are the same server-time date, limiting the query to today's
                    // orders.
                    string date = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");
                    //只查询当天订单，不做状态过滤（订阅的是全部信息，根据OrderStatus 来判断订单的状态）的订单
                    qry.dealTimeBegin = date;
                    qry.dealTimeEnd = date;
                    qry.securityid = securityId;
                    // Pages start at 0 with 2000 rows each; for 4500 orders, pages 0 and 1 return
                    // 2000 and page 2 returns 500, which stops the loop, while exactly 4000 orders
                    // needs one more query that returns an empty page.
                    int pageNum = 0;
                    qry.pageSize = 2000;
                    bool isPage = true;
                    while (isPage)
                    {
                        qry.pageNum = pageNum;
                        TBookOrder reply = MarketExecHandler.Instance.QueryOrderForEMS(qry);
                        if (reply == null)
                        {
                            isPage = false;
                        }
                        else
                        {
                            if (reply != null && reply.datas != null)
                            {
                                foreach (ExecutionReport item in reply.datas)
                                {
                                    Instance_OnEmsOrder(item);
                                }
                                if (reply.datas.Count < qry.pageSize)
                                {
                                    isPage = false;
                                }
                                else
                                {
                                    pageNum++;
                                }
                            }
                            else
                            {
                                isPage = false;
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    // A failure ends the query, but reports already handled stay cached and
                    // delivered.
                    FENRARA.Common.Utils.LogHelper.Error("RequestOrders", e);
                }
            });
        }

        /// <summary>
        /// Sets the security's callbacks, queries its orders and subscribes its live reports.
        /// </summary>
        private void StartSecurity(string securityID, Action<ExecutionReport> callBack)
        {
            // Assignment replaces any delegate already stored for this security.
            _UpdateEmsOrderCallbackDic[securityID] = callBack;
            //接收行情通知时，可能行情已经被Remove了，需要重新请求。
            RequestEmsOrders(securityID);
            // Both the queued query and the live subscription can deliver the same order; caching
            // by OrderID keeps one entry for it, and the write that happens last wins.
            MarketExecHandler.Instance.SubscribeOrderBySecurtityIDs(new List<string>() { securityID }, Instance_OnEmsOrder);
        }

        public void RegistEMSOrdersBySecurityID(string securityID, Action<ExecutionReport> callBack)
        {
            if (!string.IsNullOrEmpty(securityID) && callBack != null)
            {
                // Reference-count key: security, the target's ToString text and identity hash, and
                // the method name.
                string regkey = string.Format(@"{0}#{1}#{2}#{3}", securityID, callBack.Target, RuntimeHelpers.GetHashCode(callBack.Target), callBack.Method.Name);
                // The count rises even when this callback is already attached, so registering the
                // same pair twice needs two unregister calls before it is detached.
                if (!registerCountDic.ContainsKey(regkey))
                {
                    registerCountDic[regkey] = 0;
                }
                registerCountDic[regkey]++;

                string lockkey = string.Intern(securityID);
                bool isLockTaken = false;
                try
                {
                    // The ref flag lets the finally block release the monitor only when it was
                    // actually taken.
                    Monitor.Enter(lockkey, ref isLockTaken);
                    if (!_UpdateEmsOrderCallbackDic.ContainsKey(securityID))
                    {
                        StartSecurity(securityID, callBack);
                    }
                    else if (Array.IndexOf(_UpdateEmsOrderCallbackDic[securityID].GetInvocationList(), callBack) < 0)
                    {
                        _UpdateEmsOrderCallbackDic[securityID] += callBack;

                        //立刻将他要的行情推送过去
                        var orders = _CacheEmsOrders.Where(item => item.Value.SecurityID == securityID);
                        if (orders != null)
                        {
                            foreach (KeyValuePair<string, ExecutionReport> kv in orders)
                            {
                                //防止订阅后，回调方法内，因注销后缓存不存在引发bug
                                callBack?.Invoke(kv.Value);
                            }
                        }
                    }
                }
                finally
                {
                    if (isLockTaken)
                    {
                        Monitor.Exit(lockkey);
                    }
                }
            }
        }

        public void UnregistEMSOrderBySecurityID(string securtityID, Action<ExecutionReport> callBack)
        {
            if (!string.IsNullOrEmpty(securtityID) && callBack != null)
            {
                // Must build the same key as registration, so the callback has to come from the
                // same target instance with the same method name.
                string regkey = string.Format(@"{0}#{1}#{2}#{3}", securtityID, callBack.Target, RuntimeHelpers.GetHashCode(callBack.Target), callBack.Method.Name);
                if (!registerCountDic.ContainsKey(regkey))
                {//没有注册过，直接跳出
                    return;
                }
                // For a pair registered twice, the first call leaves a count of 1 and returns, and
                // the second reaches 0 and detaches.
                registerCountDic[regkey]--;
                if (registerCountDic[regkey] > 0)
                {
                    //还有其他地方注册了该方法，则不进行取消注册。
                    return;
                }
                int res = 0;
                registerCountDic.TryRemove(regkey, out res);

                if (_UpdateEmsOrderCallbackDic.ContainsKey(securtityID))
                {
                    // Subtraction removes the last matching entry from the invocation list, and
                    // removing the only entry leaves null.
                    _UpdateEmsOrderCallbackDic[securtityID] -= callBack;
                }
                // This reads the indexer directly, so the security is expected to still have an
                // entry here; a missing key throws KeyNotFoundException.
                if (_UpdateEmsOrderCallbackDic[securtityID] == null || _UpdateEmsOrderCallbackDic[securtityID].GetInvocationList().Count() == 0)
                {
                    Action<ExecutionReport> removedCallback = null;
                    _UpdateEmsOrderCallbackDic.TryRemove(securtityID, out removedCallback);

                    // The block numbers of the evicted strategy orders are dropped too, so a later
                    // registration does not discard reports whose BlockNum is below a stale cached
                    // one.
                    List<string> strategyids = new List<string>();
                    foreach (KeyValuePair<string, ExecutionReport> item in _CacheEmsOrders.Where(item => item.Value.SecurityID == securtityID))
                    {
                        ExecutionReport cache = null;
                        _CacheEmsOrders.TryRemove(item.Key, out cache);
                        if (cache != null && !strategyids.Contains(cache.StrategyOrderId))
                        {
                            strategyids.Add(cache.StrategyOrderId);
                        }
                    }
                    foreach (string stgid in strategyids)
                    {
                        int bnum = 0;
                        blocknumDic.TryRemove(stgid, out bnum);
                    }

                    // The live subscription ends only once no callback remains for the security.
                    MarketExecHandler.Instance.UnsubscribeOrderBySecurtityIDs(new List<string>() { securtityID });
                }

            }
        }
    }
}
