/*
 * Wraps ClientApi for the Garriza market feeds and requests behind one shared instance. Each of
 * the four price channels (GT, GJ, QQ, Bond) keeps its own private event. A subscribe call adds
 * the caller's listener once and registers that channel's private forwarder with ClientApi for the
 * given topics; the forwarder then relays every incoming snapshot to all listeners of the channel.
 * Because one event serves all topics of a channel, a listener receives messages for every topic
 * subscribed on that channel, not only the topics passed with it. Unsubscribe calls remove the
 * listener if it is present and always pass the topics on to ClientApi. The remaining methods
 * forward requests to ClientApi and return its reply unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Price;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Utils;

namespace FENRARA.Common.Handler.Garriza
{
    public class TGarrizaHandler : ITGarrizaHandler
    {
        /// <summary>
        /// Created when the class is first used. The private constructor leaves Instance as the
        /// only way to reach it, so all callers share the four events.
        /// </summary>
        private static ITGarrizaHandler server = new TGarrizaHandler();

        private TGarrizaHandler()
        { }
        public static ITGarrizaHandler Instance
        {
            get
            {
                return server;
            }
        }

        #region GT 事件订阅

        /// <summary>
        /// Holds the GT listeners. It is null while none are attached, which is why each use is
        /// guarded.
        /// </summary>
        private event Action<MarketDataSnapshotFullRefresh> OnGTPriceMsg;
        /// <summary>
        /// The listener is added at most once, but subscribeForGarrizaGT is called on every call, even
        /// when _onData is null or the topics are already subscribed.
        /// </summary>
        public void SubscribeGTPriceMsg(string[] strTopic, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (_onData != null)
            {
                // GetInvocationList cannot be called on a null event, so the empty case is handled
                // separately before the duplicate check.
                if (OnGTPriceMsg == null)
                {
                    OnGTPriceMsg += _onData;
                }
                else if (!OnGTPriceMsg.GetInvocationList().Contains(_onData))
                {
                    OnGTPriceMsg += _onData;
                }
            }
            ClientApi.Instance.subscribeForGarrizaGT(strTopic, OnMessage_GTPriceMsg);
        }


        /// <summary>
        /// Registered with ClientApi as the GT callback. It relays each snapshot to the GT
        /// listeners and drops it while there are none.
        /// </summary>
        private void OnMessage_GTPriceMsg(MarketDataSnapshotFullRefresh mq)
        {
            if (OnGTPriceMsg != null)
                OnGTPriceMsg(mq);
        }
        #endregion

        #region 固金 事件订阅
        private event Action<MarketDataSnapshotFullRefresh> OnGJPriceMsg;
        /// <summary>
        /// Follows the same pattern as SubscribeGTPriceMsg for the GJ channel: the listener is
        /// added only if it is not already attached, and the ClientApi subscription is made on
        /// every call, including with a null listener.
        /// </summary>
        public void SubscribeGJPriceMsg(string[] strTopic, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (_onData != null)
            {
                if (OnGJPriceMsg == null)
                {
                    OnGJPriceMsg += _onData;
                }
                else if (!OnGJPriceMsg.GetInvocationList().Contains(_onData))
                {
                    OnGJPriceMsg += _onData;
                }
            }
            ClientApi.Instance.subscribeForGarrizaGJ(strTopic, OnMessage_GJPriceMsg);
        }

        private void OnMessage_GJPriceMsg(MarketDataSnapshotFullRefresh mq)
        {
            if (OnGJPriceMsg != null)
                OnGJPriceMsg(mq);
        }
        #endregion

        #region QQ 事件订阅

        private event Action<MarketDataSnapshotFullRefresh> OnQQPriceMsg;
        public void SubscribeQQPriceMsg(string[] strTopic, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (_onData != null)
            {
                if (OnQQPriceMsg == null)
                {
                    OnQQPriceMsg += _onData;
                }
                else if (!OnQQPriceMsg.GetInvocationList().Contains(_onData))
                {
                    OnQQPriceMsg += _onData;
                }
            }
            ClientApi.Instance.subscribeForGarrizaQQ(strTopic, OnMessage_QQPriceMsg);
        }


        private void OnMessage_QQPriceMsg(MarketDataSnapshotFullRefresh mq)
        {
            if (OnQQPriceMsg != null)
                OnQQPriceMsg(mq);
        }
        #endregion

        #region 现券  事件订阅
        private event Action<MarketDataSnapshotFullRefresh> OnBondPriceMsg;
        /// <summary>
        /// Takes one topic string rather than an array, unlike the other three channels. Otherwise
        /// it adds the listener once and subscribes the Bond forwarder on every call.
        /// </summary>
        public void SubscribeBondPriceMsg(string strTopic, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (_onData != null)
            {
                if (OnBondPriceMsg == null)
                {
                    OnBondPriceMsg += _onData;
                }
                else if (!OnBondPriceMsg.GetInvocationList().Contains(_onData))
                {
                    OnBondPriceMsg += _onData;
                }
            }
            ClientApi.Instance.subscribeForGarrizaBond(strTopic, OnMessage_BondPriceMsg);
        }

        /// <summary>
        /// Invoked by ClientApi for every Bond topic subscribed through this handler, and does
        /// nothing while no listener is attached.
        /// </summary>
        private void OnMessage_BondPriceMsg(MarketDataSnapshotFullRefresh mq)
        {
            if (OnBondPriceMsg != null)
                OnBondPriceMsg(mq);
        }
        #endregion

        #region 请求 QQ 历史
        public QQHistoryResp RequestQQHistory(QQHistoryReq req)
        {
            return ClientApi.Instance.RequestQQHistory(req);
        }
        #endregion

        #region 请求 固金 历史
        /// <summary>
        /// Uses the same request and response types as the QQ history call and differs only in the
        /// ClientApi method it calls.
        /// </summary>
        public QQHistoryResp RequestGJHistory(QQHistoryReq req)
        {
            return ClientApi.Instance.RequestGJHistory(req);
        }
        #endregion

        #region 询价 
        public BaseReplyPo RequestBondPrice(List<GarrizaPriceInfoReq> req)
        {
            return ClientApi.Instance.ReqBondPrice(req);
        }
        #endregion

        #region 下单
        /// <summary>
        /// Returns ClientApi's result as is; no checks are made on the order here.
        /// </summary>
        public PResult PlaceOrder(NewOrderSingle order)
        {
            return ClientApi.Instance.placeOrderForGarriza(order);
        }
        #endregion

        #region 取消 订阅

        /// <summary>
        /// Removes the listener only when it is attached, then unsubscribes the topics at ClientApi
        /// in every case, even when other QQ listeners are still attached.
        /// </summary>
        public void UnSubscribeQQPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (_onData != null)
            {
                if (OnQQPriceMsg != null)
                {
                    if (OnQQPriceMsg.GetInvocationList().Contains(_onData))
                    {
                        OnQQPriceMsg -= _onData;
                    }
                }
            }
            ClientApi.Instance.unSubscribeForGarrizaQQ(topics);
        }

        public void UnSubscribeGJPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (_onData != null)
            {
                if (OnGJPriceMsg != null)
                {
                    if (OnGJPriceMsg.GetInvocationList().Contains(_onData))
                    {
                        OnGJPriceMsg -= _onData;
                    }
                }
            }
            ClientApi.Instance.unSubscribeForGarrizaGJ(topics);
        }

        public void UnSubscribeGTPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (_onData != null)
            {
                if (OnGTPriceMsg != null)
                {
                    if (OnGTPriceMsg.GetInvocationList().Contains(_onData))
                    {
                        OnGTPriceMsg -= _onData;
                    }
                }
            }
            ClientApi.Instance.unSubscribeForGarrizaGT(topics);
        }

        /// <summary>
        /// The Bond variant folds the null and membership checks into one condition. The topic is
        /// passed to ClientApi whatever the outcome.
        /// </summary>
        public void UnSubscribeBondPriceMsg(string strTopic, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (_onData != null)
            {
                if (OnBondPriceMsg != null && OnBondPriceMsg.GetInvocationList().Contains(_onData))
                {
                    OnBondPriceMsg -= _onData;
                }
            }
            ClientApi.Instance.unSubscribeForGarrizaBond(strTopic);
        }
        #endregion

        #region 1.9 请求展示
        /// <summary>
        /// 测算
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public GarrizaBondAcsRstMsg ReqCalcuMsg(GarrizaPriceInfoReq req)
        {
            return ClientApi.Instance.ReqCalcu(req);
        }
        /// <summary>
        /// 走势图
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public GarrizaChartResp SelectChartData(GarrizaChartReq req)
        {
            return ClientApi.Instance.SelectChartData(req);
        }
        #endregion

    }
}
