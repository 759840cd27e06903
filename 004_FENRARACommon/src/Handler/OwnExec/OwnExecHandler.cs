/*
 * Tracks the user's own order execution reports from EMS. Init attaches a callback once and,
 * guarded by a lock and a flag, subscribes a single handler with ClientApi. That handler drops
 * reports whose gateway venue type is null or equals "CDH" ignoring case, caches the rest by order
 * ID, and passes them to the callbacks. QueryOrderForTBook fetches orders through ClientApi,
 * applies the same venue filter, and refreshes the same cache with the results.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace FENRARA.Common.Handler.OwnExec
{
    public class OwnExecHandler : IOwnExecHandler
    {
        private static IOwnExecHandler server = new OwnExecHandler();

        public static IOwnExecHandler Instance
        {
            get
            {
                return server;
            }
        }

        /// <summary>
        /// 委托缓存
        /// </summary>
        private ConcurrentDictionary<string, ExecutionReport> dic = new ConcurrentDictionary<string, ExecutionReport>();

        private OwnExecHandler() { }

        private event Action<ExecutionReport> OnOrder;
         
        /// <summary>
        /// True once the EMS subscription is made. UnSubscribeAll can set it back to false so the
        /// next Init subscribes again.
        /// </summary>
        private bool isSubscribeForEMS = false;


        public void UnSubscribeAll( bool isSubscribe)
        {
            if (OnOrder != null)
            {
                // Subtracting the event from itself empties the invocation list, detaching every
                // callback at once. The ClientApi subscription is not touched here.
                OnOrder -= OnOrder;
            }
            this.isSubscribeForEMS = isSubscribe;
        }

        public void UnSubscribe(Action<ExecutionReport> onOrderCallBack)
        {
            if (OnOrder != null && onOrderCallBack != null)
            {
                OnOrder -= onOrderCallBack;
            }
        }

        public void Init(Action<ExecutionReport> onOrderCallBack)
        {
            if (onOrderCallBack != null)
            {
                if (OnOrder == null)
                {
                    OnOrder += onOrderCallBack;
                }
                else
                {
                    if (!OnOrder.GetInvocationList().Contains(onOrderCallBack))
                        OnOrder += onOrderCallBack;
                }
            }
            // The lock and the flag keep concurrent Init calls from registering
            // Instance_OnExecuteOrder with ClientApi more than once.
            lock (this)
            {
                if (!this.isSubscribeForEMS)
                {  
                    ClientApi.Instance.subscribeForEMSExecutionReport(Instance_OnExecuteOrder);
                    this.isSubscribeForEMS = true;
                }
               
               
            }
        }

        private void Instance_OnExecuteOrder(ExecutionReport execOrder)
        {
            if (execOrder != null && execOrder.VenueTypeGW != null && !execOrder.VenueTypeGW.ToLower().Equals("CDH".ToLower()))
            {
                // A later report for the same OrderID replaces the cached one.
                dic.AddOrUpdate(execOrder.OrderID, execOrder, (key, value) => execOrder);
                if (OnOrder != null)
                    OnOrder(execOrder);
            } 
        }


        #region 新增风控放行

        public TBookOrder QueryOrderForTBook(QueryOrderReq req)
        {
            TBookOrder result = new TBookOrder();
            TBookOrder queryCallResult = ClientApi.Instance.queryExecOrderForEMS(req);
            result.datas = queryCallResult.datas.Where(execOrder =>
            {
                if (execOrder.VenueTypeGW != null && !execOrder.VenueTypeGW.ToLower().Equals("CDH".ToLower()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }).ToList();
            foreach (ExecutionReport er in result.datas)
            {
                dic.AddOrUpdate(er.OrderID, er, (key, value) => er);
            }
            // Counts the filtered list, so totalSize excludes the dropped "CDH" or null-venue
            // orders.
            result.totalSize = result.datas.Count;
            return result;
        }
        #endregion

    }
}
