/*
 * Relays risk-indicator pushes from ClientApi to UI callbacks and keeps the most recent push as a
 * cache. Callbacks join the OnRisk event through Init, which opens one global risk subscription,
 * or through Subscribe, which opens one subscription per topic. Each push lands in
 * Instance_OnRisk, which stores the list and fans it out under a lock. When the subscription
 * already exists, registering again replays the cached list instead of subscribing a second time.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Model.Risk;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FENRARA.Common.Handler.Risk
{
    public class RiskHandler : IRiskHandler
    {
        /// <summary>
        /// Eagerly created singleton; the constructor is private, so Instance is the only way in.
        /// </summary>
        private static IRiskHandler server = new RiskHandler();
        /// <summary>
        /// Read by Init to decide between opening the global subscription and replaying the cache.
        /// </summary>
        private bool isSubscribeForRisk = false;//是否订阅服务端回调

        private event Action<List<RiskIndicator>> OnRisk;
        private List<RiskIndicator> cacheRisk = new List<RiskIndicator>();
        private object _lockObj = new object();
        /// <summary>
        /// Topics already subscribed at ClientApi, so each topic is subscribed once and
        /// unsubscribed once.
        /// </summary>
        private List<string> _subTopic = new List<string>();
        /// <summary>
        /// 构造函数（构造函数是类实例化的时候执行）
        /// </summary>
        private RiskHandler()
        {
        }
        /// <summary>
        /// 属性类型
        /// </summary>
        public static IRiskHandler Instance
        {
            get { return server; }
        }
        /// <summary>
        /// 页面上关闭事件，关闭回掉函数
        /// </summary>
        /// <param name="isSubscribe">标识</param>
        public void UnSubscribeAll(bool isSubscribe)
        {
            if (OnRisk != null)
            {
                OnRisk = null;
            }
            // Passing false makes the next Init subscribe at ClientApi again; passing true makes
            // it replay cacheRisk instead.
            isSubscribeForRisk = isSubscribe;
        }

        /// <summary>
        /// 解除风控回调函数
        /// </summary>
        /// <param name="onRiskCallBack"></param>
        public void UnSubscribe(Action<List<RiskIndicator>> onRiskCallBack)
        {
            if (OnRisk != null && OnRisk.GetInvocationList().Contains(onRiskCallBack))
            {
                OnRisk -= onRiskCallBack;

            }
        }
        /// <summary>
        /// 解除风控回调函数
        /// </summary>
        /// <param name="onRiskCallBack"></param>
        /// <param name="topic"></param>
        public void UnSubscribe(Action<List<RiskIndicator>> onRiskCallBack, string topic)
        {
            if (OnRisk != null && OnRisk.GetInvocationList().Contains(onRiskCallBack))
            {
                OnRisk -= onRiskCallBack;

            }
            // The server-side topic is dropped even if other callbacks remain on OnRisk.
            if (_subTopic.Contains(topic))
            {
                ClientApi.Instance.UnSubScribe("RiskSvr", new string[] { topic });
                _subTopic.Remove(topic);
            }
        }
        public void Subscribe(Action<List<RiskIndicator>> onRiskCallBack, string topic)
        {
            if (onRiskCallBack != null)
            {
                // The invocation-list check keeps a delegate from being added twice, which would
                // call it twice per push.
                if (OnRisk == null || !OnRisk.GetInvocationList().Contains(onRiskCallBack))
                {
                    OnRisk += onRiskCallBack;
                }
            }
            if (!_subTopic.Contains(topic))
            {
               
                ClientApi.Instance.subscribeForRiskNew(Instance_OnRisk,topic);
                _subTopic.Add(topic);
            }
            else
            {
                // The replay reaches every registered callback, not only the new one; before any
                // push it passes the initial empty list.
                Instance_OnRisk(cacheRisk);
            }

        }
        /// <summary>
        /// 初始化客户端动作，连接到服务端，连接以后客户端才可以处理业务。
        /// </summary>
        /// <param name="onRiskCallBack">风控回调函数</param>
        public void Init(Action<List<RiskIndicator>> onRiskCallBack)
        {
            if (onRiskCallBack != null)
            {
                if (OnRisk == null || !OnRisk.GetInvocationList().Contains(onRiskCallBack))
                {
                    OnRisk += onRiskCallBack;
                }
            }
            if (isSubscribeForRisk == false)
            {
                ClientApi.Instance.subscribeForRisk(Instance_OnRisk);//前端
                isSubscribeForRisk = true;
            }
            else
            {
                ////如果已经订阅过了，现在需要取缓存处理数据
                Instance_OnRisk(cacheRisk);
            }
        }

        /// <summary>
        /// The lock keeps the cache swap and the fan-out in one step, so a replay cannot interleave
        /// with a live push.
        /// </summary>
        private void Instance_OnRisk(List<RiskIndicator> risk)
        {
            lock (_lockObj)
            {
                // The list reference is kept as received, not copied.
                cacheRisk = risk;
                OnRisk?.Invoke(risk);
            }

        }
        public RiskHistoryReplyPo queryRisk(RiskHistoryReq req)
        {
            return ClientApi.Instance.queryRiskHistory(req);
        }
    }
}
