/*
 * Tracks orders from the client API's inner order feed and relays them to listeners, and forwards
 * inner transaction and cancel requests unchanged. Init adds a listener and subscribes to the feed
 * once. Each incoming report then updates a cache keyed by order ID before listeners are called.
 * QueryInnerOrderForInner fills the same cache, and UnSubscribeAll empties the listeners and the
 * cache together.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Model.TBook;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FENRARA.Common.Handler.Inner
{
    public class InnerHandler:IInnerHandler
    {
        private static IInnerHandler server= new InnerHandler();
        private InnerHandler() { }
        public static IInnerHandler Instance { get { return server; } }
        /// <summary>
        /// Cache keyed by OrderID. The feed keeps a report only while its OrdStatus is "0", but
        /// QueryInnerOrderForInner stores every queried report whatever its status.
        /// </summary>
        private ConcurrentDictionary<string, ExecutionReport> dic = new ConcurrentDictionary<string, ExecutionReport>();
        private event System.Action<ExecutionReport> OnOrder;
        bool isSubscribeForInnerOrder = false;
        public void Init(Action<ExecutionReport> onOrderCallBack)
        {
            if (onOrderCallBack != null)
            {
                // Contains compares delegates by target and method, so registering the same
                // callback twice adds it only once.
                if (OnOrder == null|| !OnOrder.GetInvocationList().Contains(onOrderCallBack))
                {
                    OnOrder += onOrderCallBack;
                }
                
            }
            if (!isSubscribeForInnerOrder)
            {
                ClientApi.Instance.subscribeForInner(Instance_OnOrder);
                isSubscribeForInnerOrder = true;
            }
        }
        private void Instance_OnOrder(ExecutionReport order)
        {
            // Interning gives one string object per distinct order ID, so reports for the same
            // order are handled one at a time while different orders can run in parallel. A null
            // OrderID makes string.Intern throw.
            lock (string.Intern(order.OrderID))
            {
                if (order.OrdStatus == "0")
                {
                    dic.AddOrUpdate(order.OrderID, order, (key, value) => order);
                }
                else
                {
                    //订单完成剔除
                    ExecutionReport report;
                    dic.TryRemove(order.OrderID, out report);
                }
                // Listeners run inside the lock, so a slow listener delays the next report for
                // that same order ID.
                OnOrder?.Invoke(order);
            }
        }

        public void UnSubscribeAll(bool isSubscribe)
        {
            if(OnOrder != null)
            {
                OnOrder = null;
            }
            dic.Clear();
            // Passing false lets the next Init subscribe to the feed again; passing true stops
            // Init from subscribing. No client API call is made here.
            isSubscribeForInnerOrder = isSubscribe;
        }

        public void UnSubscribeOrder(Action<ExecutionReport> onOrderCallBack)
        {
            if (onOrderCallBack != null&& OnOrder!=null)
            {
                OnOrder -= onOrderCallBack;
            }
        }

        public List<ExecutionReport> QueryInnerOrderForInner(QueryOrderReq request)
        {
            List<ExecutionReport> reports = ClientApi.Instance.queryInnerOrderForInner(request);
            if (reports!=null&& reports.Count>0)
            {
                foreach (var er in reports)
                {
                    dic.AddOrUpdate(er.OrderID, er, (key, value) => er);
                }
            }
            return reports;
        }

        public PResult TransactionOrder(InnerOrderReq request)
        {
            return ClientApi.Instance.transactionForInner(request);
        }

        public PResult CancelOrder(InnerOrderReq request)
        {
            return ClientApi.Instance.cancelOrderForInner(request);
        }

        public PResult FakTransactionOrder(InnerOrderReq request)
        {
            return ClientApi.Instance.fakTransactionForInner(request);
        }

        public PResult FakCancelOrder(InnerOrderReq request)
        {
            return ClientApi.Instance.fakCancelForInner(request);
        }
    }
}
