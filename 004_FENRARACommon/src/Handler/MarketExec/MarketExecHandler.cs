/*
 * Keeps execution reports and historical deals received from the client API for the EMS, and
 * relays execution and order reports to listeners. Execution reports arrive through Init's
 * one-time feed subscription or through QueryExecOrderForEMS and land in a cache keyed by order
 * ID. That cache feeds GetOwnExec, GetMarketExec and GetmarketExecBySecurityID, which split it on
 * whether the gateway venue type is CDH. Order reports are not cached: SubscribeOrder and
 * SubscribeOrderBySecurtityIDs register listeners globally or per security, and Instance_OnOrder
 * sends each report to both. UnSubscribeAll resets the listeners, the execution cache and both
 * subscription flags.
 */
using Ats.Foundation.Condition;
using Ats.Foundation.Message;
using FENRARA.Common.Api;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using FENRARA.Common.Model.Garriza;

namespace FENRARA.Common.Handler.MarketExec
{
    public class MarketExecHandler  : IMarketExecHandler
    {
        private static IMarketExecHandler server = new MarketExecHandler();
        private MarketExecHandler() { }
        public static IMarketExecHandler Instance { get { return server; } }
        /// <summary>
        /// There is one flag per feed. Once a flag is true, Init or SubscribeOrder skips the client
        /// API subscription, and only UnSubscribeAll sets the flags back.
        /// </summary>
        bool isSubscribeForEMS = false;
        bool isSubscribeOrderForEMS = false;
        private ConcurrentDictionary<string, GarrizaMdtTakerExecorders> hisDealDic = new ConcurrentDictionary<string, GarrizaMdtTakerExecorders>();
        private ConcurrentDictionary<string, ExecutionReport> dic = new ConcurrentDictionary<string, ExecutionReport>();
        private ConcurrentDictionary<string, ExecutionReport> dicOrder = new ConcurrentDictionary<string, ExecutionReport>();
        /// <summary>
        /// Per-security listeners keyed by SecurityID. Each value is a multicast delegate that may
        /// hold several callbacks.
        /// </summary>
        private ConcurrentDictionary<String, Action<ExecutionReport>> securitysdic = new ConcurrentDictionary<string, Action<ExecutionReport>>();

        private event System.Action<ExecutionReport> OnExecOrder;
        private event System.Action<ExecutionReport> OnOrder;
        public void UnSubscribeAll(bool isSubscribe)
        {
            if (OnExecOrder != null)
            {
                OnExecOrder = null;
            }
            if (OnOrder != null)
            {
                OnOrder = null;
            }
            dic.Clear();
            // hisDealDic and securitysdic are left as they are. Both flags take the argument, so
            // false allows the feeds to be subscribed again and true blocks it.
            isSubscribeForEMS = isSubscribeOrderForEMS = isSubscribe;
            
        }

        public void UnSubscribe(Action<ExecutionReport> onOrderCallBack)
        {
            if (OnExecOrder != null)
            {
                OnExecOrder -= onOrderCallBack;
            }
        }

        public void Init(Action<ExecutionReport> onOrderCallBack)
        {
            if (onOrderCallBack != null)
            {
                if(OnExecOrder==null)
                {
                    OnExecOrder += onOrderCallBack;
                }
                else
                {
                    // Array.IndexOf uses delegate equality (same target and method), so a callback
                    // that is already registered is not added a second time.
                    if(Array.IndexOf(OnExecOrder.GetInvocationList(), onOrderCallBack) < 0)
                    {
                        OnExecOrder += onOrderCallBack;
                    }
                }
            }
            if (!isSubscribeForEMS)
            {
                // Double-checked lock: the outer test avoids locking once subscribed, and the
                // inner test stops two threads that both saw false from subscribing twice.
                lock (this)
                {
                    if (!isSubscribeForEMS)
                    {
                        ClientApi.Instance.subscribeForEMSExecutionReport(Instance_OnExecuteOrder);

                        isSubscribeForEMS = true;
                    }
                }
            }
        }

       

        public TBookOrder QueryExecOrderForEMS(QueryOrderReq req)
        {
           var order= ClientApi.Instance.queryExecOrderForEMS(req);
            if (order!=null&&order.datas!=null&&order.datas.Count>0)
            {
                foreach(var er in order.datas)
                {
                    dic.AddOrUpdate(er.OrderID, er, (key, value) => er);
                }
            }

            return order;
        }


        public List<ExecutionReport> GetOwnExec()
        {
            // VenueTypeGW is lower-cased before the comparison, so "CDH", "cdh" and "Cdh" all
            // count as market and are excluded here. A null VenueTypeGW throws
            // NullReferenceException.
            return dic.Values.Where(execOrder =>
            {
                if (!execOrder.VenueTypeGW.ToLower().Equals("CDH".ToLower()))
                {
                    return true;
                }
                return false;
            }).ToList();
        }

        public List<ExecutionReport> GetMarketExec()
        {
            return dic.Values.Where(execOrder =>
            {
                if (execOrder.VenueTypeGW.ToLower().Equals("CDH".ToLower()))
                {
                    return true;
                }
                return false;
            }).ToList();
        }

        public List<ExecutionReport> GetmarketExecBySecurityID(string SecurityID)
        {
            // Matches the argument against each report's Symbol, case-sensitively, not against its
            // SecurityID field.
            return dic.Values.Where(execOrder =>
            {
                if (execOrder.VenueTypeGW.ToLower().Equals("CDH".ToLower())&& execOrder.Symbol.Equals(SecurityID))
                {
                    return true;
                }
                return false;
            }).ToList();
        }


        private void Instance_OnExecuteOrder(ExecutionReport execOrder)
        {
            if (execOrder != null)
            {
                // The newest report for an order ID replaces the previous one, so the cache holds
                // only the latest state of each order.
                dic.AddOrUpdate(execOrder.OrderID, execOrder, (key, value) => execOrder);
                OnExecOrder?.Invoke(execOrder);
            }
        }


        public TBookOrder QueryOrderForEMS(QueryOrderReq req)
        {
            return ClientApi.Instance.queryOrderForEMS(req);
        }

        public void SubscribeOrderBySecurtityIDs(List<string> securitys, Action<ExecutionReport> onOrderCallBack)
        {
            if(onOrderCallBack != null)
            {
                // securitys must not be null. A new security gets the callback as its only
                // listener; an existing one gets it appended unless it is already present.
                foreach (var s in securitys)
                {
                    if (!securitysdic.ContainsKey(s))
                    {
                        securitysdic[s] = onOrderCallBack;
                    }
                    else
                    {
                        if (Array.IndexOf(securitysdic[s].GetInvocationList(), onOrderCallBack) < 0)
                        {
                            securitysdic[s] += onOrderCallBack;
                        }
                    }
                }
            }
            // Unlike SubscribeOrder, this reaches the client API on every call, with the full
            // list, whether or not a callback was given.
            lock (this)
            {
                ClientApi.Instance.subscribeForEMSOrderReport(securitys, Instance_OnOrder);
            }

        }

        public void UnsubscribeOrderBySecurtityIDs(List<string> securitys)
        {

            // All callbacks for each listed security are dropped at once; the global OnOrder
            // listeners are not touched.
            foreach (var s in securitys)
            {
                if (securitysdic.ContainsKey(s))
                {
                    Action<ExecutionReport> action;
                    securitysdic.TryRemove(s,out action);
                    
                }
            }
            ClientApi.Instance.unsubscribeForEMSOrderReport(securitys);
            
        }

        public void SubscribeOrder(Action<ExecutionReport> onOrderCallBack)
        {
            if (onOrderCallBack != null)
            {
                if (OnOrder == null)
                {
                    OnOrder += onOrderCallBack;
                }
                else
                {
                    if (Array.IndexOf(OnOrder.GetInvocationList(), onOrderCallBack) < 0)
                    {
                        OnOrder += onOrderCallBack;
                    }
                }
            }
            if (!isSubscribeOrderForEMS)
            {
                lock (this)
                {
                    if (!isSubscribeOrderForEMS)
                    {
                        ClientApi.Instance.subscribeForEMSOrderReport(Instance_OnOrder);
                        isSubscribeOrderForEMS = true;
                    }
                }
            }
        }

        private void Instance_OnOrder(ExecutionReport order)
        {
            if (order != null)
            {

                // A report whose SecurityID has per-security listeners goes to them first and then
                // to every global OnOrder listener, so a callback registered both ways runs twice.
                if (securitysdic.ContainsKey(order.SecurityID))
                {
                    securitysdic[order.SecurityID]?.Invoke(order);
                }
                OnOrder?.Invoke(order);
            }
        }

        public void UnsubscribeOrder(Action<ExecutionReport> onOrderCallBack)
        {
            if (OnOrder != null)
            {
                OnOrder -= onOrderCallBack;
            }
        }

        public TBookHisDeal QueryExecHisDeal(QueryHisOrderReq req)
        {
            var order = ClientApi.Instance.queryExecHisDeal(req);
            if (order != null && order.datas != null && order.datas.Count > 0)
            {
                foreach (var er in order.datas)
                {
                    // Historical deals are keyed by their lower-case orderid field. They are kept
                    // apart from the execution cache and are not touched by UnSubscribeAll.
                    hisDealDic.AddOrUpdate(er.orderid, er, (key, value) => er);
                }
            }

            return order;
        }
    }
}
