/*
 * Caches the trading day's execution reports and fans them out to subscribers. A report whose
 * VenueTypeGW is non-null and not "CDH" in any letter case is stored as an own execution keyed by
 * OrderID; every other report is stored as a market execution keyed by ExecID. Reports arrive from
 * two sources: the live callback that init hands to MarketExecHandler, and paged history queries
 * run on pool threads. Both sources share the same caches and per-key locks. New subscribers get
 * the matching cache replayed, and a clear signal with IsClear "Y" empties the own and market
 * caches and runs init again.
 */
using FENRARA.Common.Handler.Base;
using FENRARA.Common.Handler.MarketExec;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using static FENRARA.XBond.Plugin.Utils.DataProcesser.MyExecutionProcesser;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private, so every caller shares
    /// one set of caches and subscriber lists.
    /// </summary>
    public class ExecutionsHandler
    {
        /// <summary>
        /// Serializes add and remove of _OnOwnExecutions so that concurrent subscriptions cannot
        /// lose each other's handlers.
        /// </summary>
        private readonly object m_OnOwnExecutionsEventLock = new object();

        public event Action<ExecutionReport> OnOwnExecutions
        {
            add
            {
                lock (m_OnOwnExecutionsEventLock)
                {
                    // A handler already in the invocation list is not added again, so it is not
                    // called twice per report; the replay below is still queued either way.
                    if (_OnOwnExecutions == null || !_OnOwnExecutions.GetInvocationList().Contains(value))
                    {
                        _OnOwnExecutions += value;
                    }
                }
                // Replays every cached own execution on a pool thread, only to the handler just
                // added.
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    // ConcurrentDictionary enumeration does not throw under concurrent writes, so
                    // live reports keep flowing during the replay, and the new handler may see one
                    // report both live and replayed, in either order.
                    foreach (var item in _CacheOwnExecutions)
                    {
                        value?.Invoke(item.Value);
                    }
                });
            }
            remove
            {
                lock (m_OnOwnExecutionsEventLock)
                {
                    _OnOwnExecutions -= value;
                }
            }
        }

        private readonly object m_OnMarketExecutionsEventLock = new object();

        public event Action<ExecutionReport> OnMarketExecutions
        {
            add
            {
                lock (m_OnMarketExecutionsEventLock)
                {
                    // Unlike OnOwnExecutions there is no duplicate check, so a handler added twice
                    // is invoked twice per report and gets two replays.
                    _OnMarketExecutions += value;
                }
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    foreach (var item in _CacheMarketExecutions)
                    {
                        value?.Invoke(item.Value);
                    }
                });
            }
            remove
            {
                lock (m_OnMarketExecutionsEventLock)
                {
                    _OnMarketExecutions -= value;
                }
            }
        }

        private readonly object m_OnTransactionRecordEventLock = new object();

        public event Action<TransactionRecordReq> OnTransactionRecord
        {
            add
            {
                lock (m_OnTransactionRecordEventLock)
                {
                    _OnTransactionRecord += value;
                }
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    foreach (var item in _CacheTransactionRecord)
                    {
                        value?.Invoke(item.Value);
                    }
                });
            }
            remove
            {
                lock (m_OnTransactionRecordEventLock)
                {
                    _OnTransactionRecord -= value;
                }
            }
        }

        private ConcurrentDictionary<string, TransactionRecordReq> _CacheTransactionRecord = new ConcurrentDictionary<string, TransactionRecordReq>();

        /// <summary>
        /// Market executions keyed by ExecID; for each ExecID it holds the report with the latest
        /// TransactTime seen so far.
        /// </summary>
        private ConcurrentDictionary<string, ExecutionReport> _CacheMarketExecutions = new ConcurrentDictionary<string, ExecutionReport>();

        /// <summary>
        /// Own executions keyed by OrderID; a later report for the same OrderID always replaces the
        /// earlier one, with no time check.
        /// </summary>
        private ConcurrentDictionary<string, ExecutionReport> _CacheOwnExecutions = new ConcurrentDictionary<string, ExecutionReport>();
        private Action<ExecutionReport> _OnOwnExecutions;
        private Action<ExecutionReport> _OnMarketExecutions;
        private Action<TransactionRecordReq> _OnTransactionRecord;

        /// <summary>
        /// Runs once, when the static server field is initialized, and hands Instance_OnClear to
        /// BaseHandler independently of init.
        /// </summary>
        private ExecutionsHandler()
        {

            BaseHandler.Instance.Init(Instance_OnClear);
        }
        /// <summary>
        /// Stops init from registering and querying twice; Instance_OnClear sets it back to false
        /// so the next init call does both again.
        /// </summary>
        volatile bool isInit = false;
        /// <summary>
        /// Registers the live callback, then queues the history query; RequestMarketExecutions
        /// returns at once because its work runs on a pool thread, and the flag is set after both
        /// calls.
        /// </summary>
        public void init()
        {
            if (!isInit)
            {
                MarketExecHandler.Instance.Init(Instance_OnExecOrder);
                this.RequestMarketExecutions();
                isInit = true;
            }
        }
        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("ExecutionsHandler Clear");
            // Only an exact, case-sensitive "Y" triggers the reset; a null ClearPo or any other
            // value only logs.
            if (obj != null && "Y".Equals(obj.IsClear))
            {
                _CacheMarketExecutions.Clear();
                _CacheOwnExecutions.Clear();
                // isInit must be cleared before init, or the init call below would do nothing and
                // the emptied caches would not be reloaded from history.
                isInit = false;
                Processer.ResetClear();
                init();
            }
            
        }

        private void Instance_OnExecOrder(ExecutionReport obj)
        {
            // Both sides are lowercased, so "cdh", "CDH" and "Cdh" all route to the market branch;
            // a null VenueTypeGW also goes there, so an own execution needs a non-null venue type
            // other than CDH.
            if (obj.VenueTypeGW != null && !obj.VenueTypeGW.ToLower().Equals("CDH".ToLower()))
            {
                // String.Intern maps equal ids to one process-wide string object, so every lock on
                // the same OrderID, here and in the paged queries, serializes against the others.
                lock (String.Intern(obj.OrderID))
                {
                    _CacheOwnExecutions.AddOrUpdate(obj.OrderID, obj, (key, value) => { return obj; });
                }

                // Subscribers run after the lock is released, on the thread that delivered the
                // report.
                this._OnOwnExecutions?.Invoke(obj);
            }
            else
            {
                lock (String.Intern(obj.ExecID))
                {
                    //当前可能是过期数据
                    if (_CacheMarketExecutions.ContainsKey(obj.ExecID))
                    {
                        // A cached report whose TransactTime compares greater wins, and the
                        // incoming one is dropped with no event; equal times replace. For example,
                        // with 10:05 cached, an incoming 10:03 is dropped, while an incoming 10:05
                        // or 10:07 replaces the cached report and fires the event.
                        if (_CacheMarketExecutions[obj.ExecID].TransactTime.CompareTo(obj.TransactTime) > 0)
                        {
                            return;
                        }
                    }
                    _CacheMarketExecutions.AddOrUpdate(obj.ExecID, obj, (key, value) => { return obj; });
                }
                this._OnMarketExecutions?.Invoke(obj);
            }
        }

        /// <summary>
        /// Sends a report through exactly the same routing, caching and events as a live report.
        /// </summary>
        public void TestOnExecOrder(ExecutionReport obj)
        {
            this.Instance_OnExecOrder(obj);
        }
        /// <summary>
        /// Created during type initialization, so the constructor's clear registration happens the
        /// first time the type is used.
        /// </summary>
        private static ExecutionsHandler server = new ExecutionsHandler();
        public static ExecutionsHandler Instance
        {
            get
            {
                return server;
            }
        }


        /// <summary>
        /// Queues a paged query of today's executions in status 1 or 2 with no user filter, and
        /// pushes each row through the same routing and staleness rule as Instance_OnExecOrder; it
        /// returns before any page is fetched.
        /// </summary>
        public void RequestMarketExecutions()
        {
            ThreadPool.QueueUserWorkItem((o) =>
               {
                   try
                   {
                       var req = new QueryOrderReq();
                       // The window is the server's calendar day from DateTimeEx.ServerTime,
                       // written as yyyyMMdd, running from 00:00:00.000 to 23:59:59.999.
                       var cdt = DateTimeEx.ServerTime.ToString("yyyyMMdd");
                       req.dealTimeBegin = cdt + " 00:00:00.000";
                       req.dealTimeEnd = cdt + " 23:59:59.999";
                       req.orderStatus = "1,2";

                       int pageNum = 0; // 当前页码
                       // Pages of 2000 start at page 0. For example, 4500 rows take pages 0, 1 and
                       // 2 (2000, 2000 and 500 rows). Exactly 4000 rows need a third request, and
                       // its empty page ends the loop.
                       req.pageSize = 2000; // 数据量
                       bool hasMorePages = true; //是否继续分页


                       // Paging ends on a null reply, a page with null datas, or a short page.
                       while (hasMorePages)
                       {
                           req.pageNum = pageNum;
                           var reply = MarketExecHandler.Instance.QueryExecOrderForEMS(req);
                           if (reply == null)
                           {
                               hasMorePages = false;
                               break;
                           }
                           if (reply != null)
                           {
                               if (reply.datas != null)
                               {
                                   foreach (var item in reply.datas)
                                   {
                                       if (item.VenueTypeGW != null && !item.VenueTypeGW.ToLower().Equals("CDH".ToLower()))
                                       {
                                           lock (String.Intern(item.OrderID))
                                           {
                                               _CacheOwnExecutions.AddOrUpdate(item.OrderID, item, (key, value) => { return item; });
                                           }
                                           this._OnOwnExecutions?.Invoke(item);
                                       }
                                       else
                                       {
                                           lock (String.Intern(item.ExecID))
                                           {
                                               if (_CacheMarketExecutions.ContainsKey(item.ExecID))
                                               {
                                                   if (_CacheMarketExecutions[item.ExecID].TransactTime.CompareTo(item.TransactTime) > 0)
                                                   {
                                                       // continue leaves the lock block, which releases the
                                                       // lock, and skips both the cache write and the event
                                                       // for this stale row.
                                                       continue;
                                                   }
                                               }
                                               _CacheMarketExecutions.AddOrUpdate(item.ExecID, item, (key, value) => { return item; });
                                           }
                                           this._OnMarketExecutions?.Invoke(item);
                                       }

                                   }

                                   if (reply.datas.Count < req.pageSize)
                                   {
                                       hasMorePages = false;
                                   }
                                   else
                                   {
                                       pageNum++;
                                   }
                               }
                               else
                               {
                                   hasMorePages = false;
                               }
                           }

                       }
                   }
                   catch (Exception ex)
                   {
                       // Any exception, from the query or from a subscriber, ends paging; rows
                       // already handled stay cached, and later pages are not fetched.
                       LogHelper.Error("RequestExecutions", ex);
                   }
               });
        }

        /// <summary>
        /// Same paging and routing as RequestMarketExecutions, but filtered to
        /// LocalEnv.UserInfo.UserName, with both bounds set to the bare date in yyyy-MM-dd form.
        /// </summary>
        public void RequestOwnExecutions()
        {
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    var req = new QueryOrderReq();
                    var cdt = DateTimeEx.ServerTime.ToString("yyyy-MM-dd");
                    req.dealTimeBegin = cdt;
                    req.dealTimeEnd = cdt;
                    req.userName = LocalEnv.UserInfo.UserName;
                    req.orderStatus = "1,2";

                    int pageNum =0; // 当前页码
                    req.pageSize = 2000; // 数据量
                    bool hasMorePages = true; //是否继续分页


                    while (hasMorePages)
                    {
                        req.pageNum = pageNum;
                        var reply = MarketExecHandler.Instance.QueryExecOrderForEMS(req);
                        if (reply == null)
                        {
                            hasMorePages = false;
                            break;
                        }
                        if (reply != null)
                        {
                            if (reply.datas != null)
                            {
                                foreach (var item in reply.datas)
                                {
                                    if (item.VenueTypeGW != null && !item.VenueTypeGW.ToLower().Equals("CDH".ToLower()))
                                    {
                                        lock (String.Intern(item.OrderID))
                                        {
                                            _CacheOwnExecutions.AddOrUpdate(item.OrderID, item, (key, value) => { return item; });
                                        }
                                        this._OnOwnExecutions?.Invoke(item);
                                    }
                                    else
                                    {
                                        lock (String.Intern(item.ExecID))
                                        {
                                            if (_CacheMarketExecutions.ContainsKey(item.ExecID))
                                            {
                                                if (_CacheMarketExecutions[item.ExecID].TransactTime.CompareTo(item.TransactTime) > 0)
                                                {
                                                    continue;
                                                }
                                            }
                                            _CacheMarketExecutions.AddOrUpdate(item.ExecID, item, (key, value) => { return item; });
                                        }
                                        this._OnMarketExecutions?.Invoke(item);
                                    }

                                }

                                if (reply.datas.Count < req.pageSize)
                                {
                                    hasMorePages = false;
                                }
                                else
                                {
                                    pageNum++;
                                }
                            }
                            else
                            {
                                hasMorePages = false;
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error("RequestExecutions", ex);
                }
            });
        }
    }
}
