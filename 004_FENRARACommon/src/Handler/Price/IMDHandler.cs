/*
 * Declares the market data contract for per-symbol CT and best-price streams. Init subscribes one
 * symbol with both a CT callback and a best-price callback, and the Subscribe/Unsubscribe pairs
 * handle each stream alone, taking the symbol and the callback. Cached snapshots can be read by
 * topic or by security, and GetCtTopic returns a symbol's CT topic string.
 */
using System;
using FENRARA.Common.Model.Fix.Message;

namespace FENRARA.Common.Handler.Price
{
    public interface IMDHandler
    {
        /// <summary>
        /// Takes the symbol and both callbacks; the three-argument UnSubscribe takes the same
        /// arguments.
        /// </summary>
        void Init(string symbol, Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback);

        /// <summary>
        /// 注销
        /// </summary>
        /// <param name="isSubscribe">当前用户配置项，如果已经订阅为false，如果不设置订阅为true，默认为true</param>
        void UnSubscribeAll(bool isSubscribe);

        /// <summary>
        /// 取消注册消息回调
        /// </summary>
        /// <param name="symbol">cusip</param>
        /// <param name="onMDCTPriceCallback">消息订阅时用的回调方法</param>
        void UnSubscribe(string symbol, Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback);

        /// <summary>
        /// Overload without a symbol that takes only the two callbacks.
        /// </summary>
        void UnSubscribe(Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback);

        /// <summary>
        /// 根据topic查询缓存价格
        /// </summary>
        MarketDataSnapshotFullRefresh GetCachePriceByTopic(string topic);

        /// <summary>
        /// 注册最优价格订阅
        /// </summary>
        void SubscribeBest(Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback);

        void SubscribeFull(string symbol, Action<MarketDataSnapshotFullRefresh> onMDPriceCallback);
        
        /// <summary>
        /// Looks up by security, while GetCachePriceByTopic looks up by a full topic string such as
        /// one returned by GetCtTopic.
        /// </summary>
        MarketDataSnapshotFullRefresh GetCacheBestPriceBySecurity(string security);

        /// <summary>
        /// 获取某个债券的CT行情topic
        /// </summary>
        string GetCtTopic(string symbol);

        /// <summary>
        /// 订阅某个债券的CT
        /// </summary>
        void SubscribeCT(string symbol, Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback);

        /// <summary>
        /// 取消订阅
        /// </summary>
        void UnsubscribeCT(string symbol, Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback);

        /// <summary>
        /// 订阅债券的最优行情
        /// </summary>
        void SubscribeBest(string symbol, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback);

        /// <summary>
        /// 客户端取消订阅某个债券的h0h1
        /// </summary>
        void UnsubscribeBest(string symbol, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback);
    }
}
