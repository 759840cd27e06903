/*
 * Declares price subscriptions for GJ, QQ, bond and GT market data, each with a matching
 * unsubscribe that takes the same topic form and callback. It also declares request-and-reply
 * calls for bond price details, QQ and GJ history, order placement, calculation and chart data.
 */
using FENRARA.Common.Model;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Garriza;
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.Garriza
{
    /// <summary>
    /// Price subscriptions, history queries and order placement for the SOR and garriza services.
    /// </summary>
    public interface ITGarrizaHandler
    {
        void SubscribeGJPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData);

        void SubscribeQQPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData);

        /// <summary>
        /// Unlike the other three subscriptions, this one takes a single topic string, and
        /// UnSubscribeBondPriceMsg takes the same string.
        /// </summary>
        void SubscribeBondPriceMsg(string strTopic, Action<MarketDataSnapshotFullRefresh> _onData);

        void SubscribeGTPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData);

        /// <summary>
        /// 债券详情
        /// </summary>
        BaseReplyPo RequestBondPrice(List<GarrizaPriceInfoReq> req);

        QQHistoryResp RequestQQHistory(QQHistoryReq req);

        /// <summary>
        /// Shares QQHistoryReq and QQHistoryResp with RequestQQHistory; only the method separates
        /// GJ from QQ history.
        /// </summary>
        QQHistoryResp RequestGJHistory(QQHistoryReq req);

        /// <summary>
        /// Places an order, whose topic appears to be Topic_stc_md_garriza_placeOrder.
        /// </summary>
        PResult PlaceOrder(NewOrderSingle order);

        void UnSubscribeQQPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData);
        void UnSubscribeGJPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData);
        void UnSubscribeBondPriceMsg(string strTopic, Action<MarketDataSnapshotFullRefresh> _onData);
        void UnSubscribeGTPriceMsg(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData);

        GarrizaBondAcsRstMsg ReqCalcuMsg(GarrizaPriceInfoReq req);
        GarrizaChartResp SelectChartData(GarrizaChartReq req);
    }
}
