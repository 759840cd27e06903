/*
 * Gives callers one shared entry point for trade, deal, bond search, market price, quote message
 * and venue QQ operations. Each request method passes its argument straight to the client API
 * singleton and returns the reply unchanged. Six feeds (trade server prices, group quote messages,
 * venue QQ, send QQ, base send QQ and venue QQ status) each pair a private event with a subscribe
 * method and a private forwarder. The subscribe method adds the caller's listener to the event and
 * registers the forwarder with the client API. The forwarder raises the event with each message it
 * is called with.
 */
using Ats.Foundation.Condition;
using Ats.Foundation.Message;
using FENRARA.Common.Api;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.HcIty;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Model.TBook;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.HcIty
{
    public class HcItyHandler
    {
        /// <summary>
        /// Created once when the class is initialised. The private constructor keeps Instance as
        /// the only object, so all subscribers share the same events.
        /// </summary>
        private static HcItyHandler server = new HcItyHandler();
        private HcItyHandler() { }
        public static HcItyHandler Instance { get { return server; } }

        public AtsMsg<TradeResponseCode> TradeOperate(TradeRequest req)
        {
            return ClientApi.Instance.TradeOperate(req);
        }
        public AtsMsg<DealResponseCode> DealOperate(DealRequest req)
        {
            return ClientApi.Instance.DealOperate(req);
        }
        public AtsMsg<BondSearchResponse> BondSearchOperate(IBondExtn req)
        {
            return ClientApi.Instance.BondSearchOperate(req);
        }
        /// <summary>
        /// Each search has two overloads, one taking a generic Condition and the other a BondParam.
        /// Both reach client API methods of the same name, so the static type of the argument picks
        /// which one runs.
        /// </summary>
        public AtsMsg<MarketPriceSearchRes> SearchMarketPrice(Condition co)
        {
            return ClientApi.Instance.SearchMarketPrice(co);
        }
        public AtsMsg<MarketPriceSearchRes> SearchMarketPrice(BondParam co)
        {
            return ClientApi.Instance.SearchMarketPrice(co);
        }
        public AtsMsg<DealSearchRes> SearchDeal(Condition co)
        {
            return ClientApi.Instance.SearchDeal(co);
        }
        public AtsMsg<DealSearchRes> SearchDeal(BondParam co)
        {
            return ClientApi.Instance.SearchDeal(co);
        }

        public AtsMsg<AdbchoicesRes> SearchAdbc()
        {
            return ClientApi.Instance.SearchAdbc();
        }
        /// <summary>
        /// Multicast listeners for trade server prices. The event is private, so listeners can only
        /// be added through SubscribePrice and none can be removed from outside.
        /// </summary>
        private event System.Action<TradeSvrMQ> OnTradeSvrPrice;

        /// <summary>
        /// A null _onData adds nothing but still registers the forwarder, and the forwarder is
        /// handed to the client API again on every call. Adding the same delegate twice makes it
        /// run twice per message, since += does not check for duplicates.
        /// </summary>
        public void SubscribePrice(System.Action<TradeSvrMQ> _onData)
        {
            if (_onData != null)
            {
                OnTradeSvrPrice += _onData;
            }
            ClientApi.Instance.SubscribeTradeSvrPrice(OnMessage_TradeSvr_Price);
        }

        /// <summary>
        /// The null-conditional call turns a message that arrives before any listener is added into
        /// a no-op instead of a NullReferenceException.
        /// </summary>
        private void OnMessage_TradeSvr_Price(TradeSvrMQ mq)
        {
            OnTradeSvrPrice?.Invoke(mq);
        }


        private event System.Action<List<StcQuoteMessage>> OnGroupQQMsg;

        public void SubscribeQQMsg(System.Action<List<StcQuoteMessage>> _onData)
        {
            if (_onData != null)
            {
                OnGroupQQMsg += _onData;
            }
            ClientApi.Instance.SubscribeGroupQQMsg(OnMessage_GroupQQMsg);
        }

        private void OnMessage_GroupQQMsg(List<StcQuoteMessage> mq)
        {
            OnGroupQQMsg?.Invoke(mq);
        }

        /// <summary>
        /// Takes the same MsgGroupQQPo as PublichQQMsgToBondRetailSvr; the two differ only in which
        /// client API method receives it.
        /// </summary>
        public AtsMsg<MsgGroupQQRes> PublichQQMsg(MsgGroupQQPo po)
        {
            return ClientApi.Instance.PublichQQMsg(po);
        }  
        public AtsMsg<MsgGroupQQRes> PublichQQMsgToBondRetailSvr(MsgGroupQQPo po)
        {
            return ClientApi.Instance.PublichQQMsgToBondRetailSvr(po);
        }  
        /// <summary>
        /// SearchQQGroupList and SaveQQGroupList send req to the same OperationQQGroupList call, so
        /// whether a list is read or saved has to be expressed in the request, not by the method
        /// chosen here.
        /// </summary>
        public AtsMsg<QQGroupListRes> SearchQQGroupList(QQGroupListReq req)
        {
            return ClientApi.Instance.OperationQQGroupList(req);
        }
        public AtsMsg<IdentifyPriceRes> IdentifyBondPrice(IdentifyPriceReq req)
        {
            return ClientApi.Instance.IdentifyPriceList(req);
        }
        public AtsMsg<QQGroupListRes> SaveQQGroupList(QQGroupListReq req)
        {
            return ClientApi.Instance.OperationQQGroupList(req);
        }
        public AtsMsg<MsgSearchResponse> MsgSearch(MsgSearchRequest req)
        {
            return ClientApi.Instance.MsgSearch(req);
        }

        public AtsMsg<MsgReplyResponse> MsgOperateReply(MsgReplyRequest req)
        {
            return ClientApi.Instance.MsgOperateReply(req);
        }

        public AtsMsg<MsgIgnoreResponse> MsgOperateIgnore(MsgIgnoreRequest req)
        {
            return ClientApi.Instance.MsgOperateIgnore(req);
        }

        public AtsMsg<MsgOrderResponse> MsgOperateOrder(MsgOrderRequest req)
        {
            return ClientApi.Instance.MsgOperateOrder(req);
        }

        public AtsMsg<MsgDiscernResponse> MsgDiscern(List<StcQuoteMessage> req)
        {
            return ClientApi.Instance.MsgDiscern(req);
        }
        public AtsMsg<MsgHistoryResponse> MsgHistory(MsgHistoryRequest req)
        {
            return ClientApi.Instance.MsgHistory(req);
        }

        /// <summary>
        /// Unlike most methods here, the reply is a bare VenueQQStatusResp rather than an AtsMsg
        /// wrapper.
        /// </summary>
        public VenueQQStatusResp RequestVenueQQStatus(VenueQQStatusReq req)
        {
            return ClientApi.Instance.VenueQQStatus(req);
        }    
        
        public BaseResp ManualSendQQ(VenueQQMQ req)
        {
            return ClientApi.Instance.ManualSendQQ(req);
        }


        /// <summary>
        /// Follows the SubscribePrice pattern: the listener is added only when non-null, and the
        /// forwarder is registered with the client API on every call.
        /// </summary>
        private event System.Action<VenueQQMQ> OnVenueQQMsg;
        public void SubscribeVenueQQ(System.Action<VenueQQMQ> _onData)
        {
            if (_onData != null)
            {
                OnVenueQQMsg += _onData;
            }
            ClientApi.Instance.SubscribeVenueQQ(OnMessage_OnVenueQQMsg);
        }
        private void OnMessage_OnVenueQQMsg(VenueQQMQ mq)
        {
            OnVenueQQMsg?.Invoke(mq);
        }

        private event System.Action<SendQQMQ> OnSendQQMQ;
        public void SubscribeSendQQ(System.Action<SendQQMQ> _onData)
        {
            if (_onData != null)
            {
                OnSendQQMQ += _onData;
            }
            ClientApi.Instance.SubscribeSendQQ(OnMessage_OnSendQQ);
        }
        private void OnMessage_OnSendQQ(SendQQMQ mq)
        {
            OnSendQQMQ?.Invoke(mq);
        }

        private event System.Action<BaseSendQQ> OnBaseSendQQMQ;
        public void SubscribeBaseSendQQ(System.Action<BaseSendQQ> _onData)
        {
            if (_onData != null)
            {
                OnBaseSendQQMQ += _onData;
            }
            ClientApi.Instance.SubscribeBaseSendQQ(OnMessage_OnBaseSendQQ);
        }
        private void OnMessage_OnBaseSendQQ(BaseSendQQ mq)
        {
            OnBaseSendQQMQ?.Invoke(mq);
        }

        private event Action<VenueQQStatusMQ> OnVenueQQStatusMsg;
        public void SubscribeVenueQQStatus(System.Action<VenueQQStatusMQ> _onData)
        {
            if (_onData != null)
            {
                OnVenueQQStatusMsg += _onData;
            }
            ClientApi.Instance.SubscribeVenueStatusQQ(OnMessage_OnVenueQQStatusMsg);
        }
        private void OnMessage_OnVenueQQStatusMsg(VenueQQStatusMQ mq)
        {
            OnVenueQQStatusMsg?.Invoke(mq);
        }
    }
}
