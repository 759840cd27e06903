/*
 * Turns market-data pushes for a security into throttled callbacks for two feeds: the "h0" topic
 * and the "CT" topic. It also offers helpers that filter quote entries and build a best-price
 * summary. Each register method subscribes with MDHandler, stores the caller's delegate under a
 * topic key and marks that topic dirty; the MDHandler handlers here only mark topics dirty again.
 * A background thread started by the singleton's constructor wakes every 200 ms, reads each dirty
 * topic's cached snapshot from MDHandler and invokes the stored delegates, so a burst of updates
 * to one topic becomes at most one callback per pass. GenBestPrice takes entries such as those
 * from GetPriceList, plus a value from GetBestBidPrice or GetBestOfrPrice, whose empty-list
 * results it recognises.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace FENRARA.XBond.Plugin.Utils
{
    using FENRARA.Common.Api;
    using FENRARA.Common.Handler.Base;
    using FENRARA.Common.Handler.Price;
    using FENRARA.Common.Model.Base;
    using FENRARA.Common.Model.Fix.Message;
    using FENRARA.Common.Utils;
    using FENRARA.Frame.Utils;
    using FENRARA.XBond.Plugin.ViewModel.Data;

    public class PriceHandler
    {
        /// <summary>
        /// Eagerly created singleton: type initialization runs the private constructor, so the
        /// polling thread is already running when Instance is first read.
        /// </summary>
        static PriceHandler server = new PriceHandler();
        public static PriceHandler Instance
        {
            get { return server; }
        }

        /// <summary>
        /// Runs UpdatePrice. It is a background thread, so it does not keep the process alive on
        /// exit.
        /// </summary>
        private Thread _updatePriceThread;

        /// <summary>
        /// Registers Instance_OnClear with BaseHandler, then starts the polling loop, which runs
        /// for the life of the process.
        /// </summary>
        private PriceHandler()
        {
            BaseHandler.Instance.Init(Instance_OnClear);

            if (_updatePriceThread == null)
            {
                _updatePriceThread = new Thread(UpdatePrice);
                _updatePriceThread.IsBackground = true;
                _updatePriceThread.Start();
            }

        }

        private void Instance_OnClear(ClearPo obj)
        {
            LogHandler.Info("PriceHandler Clear");
            if (obj != null)
            {
                if ("Y".Equals(obj.IsClear))
                {
                }
            }
        }

        // 报价订阅
        public void RegisterH0Price(string securityID, Action<MarketDataSnapshotFullRefresh> H0PriceCallBack)
        {
            // The topic string keys both dictionaries and is also passed to GetCachePriceByTopic,
            // so it must match the key MDHandler caches snapshots under, or callbacks never fire.
            string topic = ClientApi.Instance.getTopic("garriza.md.", "h0", securityID, string.Empty, string.Empty);

            lock (topic)
            {
                // Subscribes on every call, even when the topic already has callbacks;
                // Instance_OnMDPrice is the handler given here and removed again in
                // UnregisterH0Price.
                MDHandler.Instance.SubscribeBest(securityID, Instance_OnMDPrice);

                // 回调事件
                if (H0PriceCallBack != null)
                {
                    // A missing or emptied entry is reset to null and the callback is combined
                    // onto it. Otherwise the invocation list is searched, so registering the same
                    // delegate twice does not make it fire twice per update.
                    if (!_UpdateH0CallbackDic.ContainsKey(topic) || _UpdateH0CallbackDic[topic] == null)
                    {
                        Action<MarketDataSnapshotFullRefresh> newAction = null;
                        _UpdateH0CallbackDic.AddOrUpdate(topic, newAction, (key, value) => newAction);
                        _UpdateH0CallbackDic[topic] += H0PriceCallBack;
                    }
                    else if (Array.IndexOf(_UpdateH0CallbackDic[topic].GetInvocationList(), H0PriceCallBack) < 0)
                    {
                        _UpdateH0CallbackDic[topic] += H0PriceCallBack;
                    }
                }

                // Marks the topic dirty so the next polling pass hands any already cached snapshot
                // to the new callback without waiting for a fresh market update.
                _UpdateH0PricesDic.AddOrUpdate(topic, true, (key, value) => true);
            }
        }
        public void UnregisterH0Price(string securityID, Action<MarketDataSnapshotFullRefresh> H0PriceCallBack)
        {
            string topic = ClientApi.Instance.getTopic("garriza.md.", "h0", securityID, string.Empty, string.Empty);
            lock (topic)
            {
                if (_UpdateH0CallbackDic.ContainsKey(topic))
                {
                    // Delegate.Remove drops the last matching occurrence and yields null once no
                    // delegates remain; removing a delegate that was never added leaves the entry
                    // unchanged.
                    _UpdateH0CallbackDic[topic] = (Action<MarketDataSnapshotFullRefresh>)Delegate.Remove(_UpdateH0CallbackDic[topic], H0PriceCallBack);
                }

                // Unsubscribes from MDHandler only once no callbacks remain for the topic. The
                // dirty flag is left as is, and the polling loop skips a null entry through the
                // null-conditional invoke.
                if (!_UpdateH0CallbackDic.ContainsKey(topic) || _UpdateH0CallbackDic[topic] == null)
                {
                    MDHandler.Instance.UnsubscribeBest(securityID, Instance_OnMDPrice);
                }
            }
        }

        public void RegisterCTPrice(string securityID, Action<MarketDataSnapshotFullRefresh> CTPriceCallBack)
        {
            // Same registration scheme as RegisterH0Price, but for the "CT" topic, the CT
            // dictionaries and Instance_OnCTPrice.
            string topic = ClientApi.Instance.getTopic("garriza.md.", "CT", securityID, string.Empty, string.Empty);
            lock (topic)
            {
                MDHandler.Instance.SubscribeCT(securityID, Instance_OnCTPrice);

                // 回调事件
                if (CTPriceCallBack != null)
                {
                    if (!_UpdateCTCallbackDic.ContainsKey(topic) || _UpdateCTCallbackDic[topic] == null)
                    {
                        Action<MarketDataSnapshotFullRefresh> newAction = null;
                        _UpdateCTCallbackDic.AddOrUpdate(topic, newAction, (key, value) => newAction);
                        _UpdateCTCallbackDic[topic] += CTPriceCallBack;
                    }
                    else if (Array.IndexOf(_UpdateCTCallbackDic[topic].GetInvocationList(), CTPriceCallBack) < 0)
                    {
                        _UpdateCTCallbackDic[topic] += CTPriceCallBack;
                    }
                }

                _UpdateCTPricesDic.AddOrUpdate(topic, true, (key, value) => true);
            }
        }
        public void UnregisterCTPrice(string securityID, Action<MarketDataSnapshotFullRefresh> CTPriceCallBack)
        {
            string topic = ClientApi.Instance.getTopic("garriza.md.", "CT", securityID, string.Empty, string.Empty);
            lock (topic)
            {
                // The CT unsubscribe happens only when the topic already had an entry and removing
                // this callback emptied it.
                if (_UpdateCTCallbackDic.ContainsKey(topic))
                {
                    _UpdateCTCallbackDic[topic] = (Action<MarketDataSnapshotFullRefresh>)Delegate.Remove(_UpdateCTCallbackDic[topic], CTPriceCallBack);
                    LogHelper.Info("PriceHandler _UpdateCTCallbackDic:" + topic);

                    if (_UpdateCTCallbackDic[topic] == null)
                    {
                        LogHelper.Info("MDHandler.Instance.UnsubscribeCT:" + securityID);
                        MDHandler.Instance.UnsubscribeCT(securityID, Instance_OnCTPrice);
                    }
                }
            }
        }

        // 更新数据
        private void UpdatePrice()
        {
            // Runs forever on the background thread. Enumerating a ConcurrentDictionary while
            // handlers set flags is allowed, and a flag set mid-pass may be seen in this pass or
            // the next.
            while (true)
            {
                foreach (KeyValuePair<string, bool> item in _UpdateH0PricesDic)
                {
                    string topic = item.Key;
                    if (item.Value)
                    {
                        // Locks the interned topic, the same object Instance_OnMDPrice locks. An
                        // update arriving during the callbacks therefore sets its flag only after
                        // this block clears it, so it is delivered on the next pass instead of
                        // lost.
                        lock (String.Intern(topic))
                        {
                            // 回调方法
                            MarketDataSnapshotFullRefresh marketDataSnapshot = MDHandler.Instance.GetCachePriceByTopic(topic);
                            // The flag is cleared afterwards even when there was no callback or no
                            // cached snapshot, so such a topic waits for the next market update.
                            if (_UpdateH0CallbackDic.ContainsKey(topic) && marketDataSnapshot != null)
                            {
                                try
                                {
                                    // A failing subscriber is logged and swallowed so the loop
                                    // keeps running, but one throwing delegate skips the rest of
                                    // that invocation list for this pass.
                                    _UpdateH0CallbackDic[topic]?.Invoke(marketDataSnapshot);
                                }
                                catch (Exception ex)
                                {
                                    LogHandler.Info("PriceHandler H0 callback error " + topic + ": " + ex);
                                }
                            }

                            // 更新状态
                            _UpdateH0PricesDic.AddOrUpdate(topic, false, (key, value) => false);
                        }
                    }
                }

                foreach (KeyValuePair<string, bool> item in _UpdateCTPricesDic)
                {
                    string topic = item.Key;
                    if (item.Value)
                    {
                        // EnabledMsgLog equal to "1" turns on per-update diagnostic logging for
                        // the CT feed, including each entry's time and price.
                        if (ClientApi.Instance.EnabledMsgLog == "1")
                        {
                            LogHandler.Info($"TBook行情 有更新 " + topic);
                        }
                        lock (String.Intern(topic))
                        {
                            // 回调方法
                            MarketDataSnapshotFullRefresh marketDataSnapshot = MDHandler.Instance.GetCachePriceByTopic(topic);
                            if (_UpdateCTCallbackDic.ContainsKey(topic) && marketDataSnapshot != null)
                            {
                                if (ClientApi.Instance.EnabledMsgLog == "1")
                                {
                                    LogHandler.Info($"TBook行情 Callback  " + topic);
                                    foreach (var entry in marketDataSnapshot.NoMDEntries)
                                    {
                                        LogHelper.Info($"Security:{marketDataSnapshot.SecurityID}, time:{entry.MDEntryTime}, price:{entry.MDEntryPx}");
                                    }
                                }
                                try
                                {
                                    // As with h0, subscriber exceptions are logged and the loop
                                    // continues with the next topic.
                                    _UpdateCTCallbackDic[topic]?.Invoke(marketDataSnapshot);
                                }
                                catch (Exception ex)
                                {
                                    LogHandler.Info("PriceHandler CT callback error " + topic + ": " + ex);
                                }

                                // 更新状态
                                _UpdateCTPricesDic.AddOrUpdate(topic, false, (key, value) => false);
                            }
                        }
                    }
                }
                // The pause bounds callback frequency. For example, ten updates to one topic
                // within 200 ms produce a single callback carrying the latest cached snapshot.
                Thread.Sleep(200);
            }
        }

        //订阅有更新
        private void Instance_OnMDPrice(MarketDataSnapshotFullRefresh obj)
        {
            // Only raises the dirty flag. The snapshot itself is read later from MDHandler's
            // cache, so this handler does little work for its caller.
            string topic = ClientApi.Instance.getTopic("garriza.md.", "h0", obj.SecurityID, string.Empty, string.Empty);
            lock (string.Intern(topic))
            {
                _UpdateH0PricesDic.AddOrUpdate(topic, true, (key, value) => true);
            }
        }

        //订阅有更新
        private void Instance_OnCTPrice(MarketDataSnapshotFullRefresh obj)
        {
            string topic = ClientApi.Instance.getTopic("garriza.md.", "CT", obj.SecurityID, string.Empty, string.Empty);
            lock (string.Intern(topic))
            {
                _UpdateCTPricesDic.AddOrUpdate(topic, true, (key, value) => true);
            }
        }



        /// <summary>
        /// Feeds a snapshot through the same path as a real update, marking its topic dirty for the
        /// next pass.
        /// </summary>
        public void TestOnMDPrice(MarketDataSnapshotFullRefresh obj)
        {
            Instance_OnMDPrice(obj);
        }

        public void TestOnCTPrice(MarketDataSnapshotFullRefresh obj)
        {
            Instance_OnCTPrice(obj);
        }




        /// <summary>
        /// 报价更新状态及回调
        /// </summary>
        private ConcurrentDictionary<string, bool> _UpdateCTPricesDic = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Dirty flags per topic: true means the cached snapshot should be pushed on the next
        /// polling pass. Entries are never removed, only reset to false.
        /// </summary>
        private ConcurrentDictionary<string, bool> _UpdateH0PricesDic = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Multicast callbacks per topic; null means the topic currently has no subscribers.
        /// </summary>
        private ConcurrentDictionary<string, Action<MarketDataSnapshotFullRefresh>> _UpdateCTCallbackDic = new ConcurrentDictionary<string, Action<MarketDataSnapshotFullRefresh>>();
        private ConcurrentDictionary<string, Action<MarketDataSnapshotFullRefresh>> _UpdateH0CallbackDic = new ConcurrentDictionary<string, Action<MarketDataSnapshotFullRefresh>>();

        /// <summary>
        /// Reads MDHandler's cache directly, without registering anything or triggering callbacks.
        /// </summary>
        public MarketDataSnapshotFullRefresh GetCacheCTPrice(string securityID)
        {
            string topic = ClientApi.Instance.getTopic("garriza.md.", "CT", securityID, string.Empty, string.Empty);

            return MDHandler.Instance.GetCachePriceByTopic(topic);
        }
        public MarketDataSnapshotFullRefresh GetCacheH0Price(string securityID)
        {
            string topic = ClientApi.Instance.getTopic("garriza.md.", "h0", securityID, string.Empty, string.Empty);

            return MDHandler.Instance.GetCachePriceByTopic(topic);
        }


        /// <summary>
        /// 获取指定类型、结算方式的报价List
        /// </summary>
        /// <param name="gNoMDEntriesList"></param>
        /// <param name="side"></param>
        /// <param name="settlType">可以多值组合，多值用逗号隔开，如：T0,T1</param>
        /// <returns></returns>
        public List<MarketDataSnapshotFullRefresh.GNoMDEntries> GetPriceList(List<MarketDataSnapshotFullRefresh.GNoMDEntries> gNoMDEntriesList, string side, string settlType)
        {
            // settlType must be non-null because Split is called on it. An empty string, or one of
            // only commas, yields no tokens, which selects all three groups.
            string[] settlTypeArr = settlType.Split(Constants.COMMA_CHAR, StringSplitOptions.RemoveEmptyEntries);

            List<MarketDataSnapshotFullRefresh.GNoMDEntries> priceList = new List<MarketDataSnapshotFullRefresh.GNoMDEntries>();
            if (gNoMDEntriesList != null)
            {
                // T0 maps to SettlType "1", T1 to "2" or "3", and Yuan to every other value. With
                // no filter, each entry of the given side is returned once, grouped in that order.
                // "T1,Yuan" keeps entries whose SettlType is not "1"; an unknown token such as "X"
                // alone gives an empty list.
                if (settlTypeArr.Length == 0 || settlTypeArr.Contains("T0"))
                {
                    var t0PriceList = gNoMDEntriesList.Where(item => item.MDEntryType == side && item.SettlType == "1");
                    if (t0PriceList != null)
                    {
                        priceList.AddRange(t0PriceList);
                    }
                }


            }
            if (gNoMDEntriesList != null)
            {
                if (settlTypeArr.Length == 0 || settlTypeArr.Contains("T1"))
                {
                    var t1PriceList = gNoMDEntriesList.Where(item => item.MDEntryType == side && (item.SettlType == "2" || item.SettlType == "3"));
                    if (t1PriceList != null)
                    {
                        priceList.AddRange(t1PriceList);
                    }
                }

            }
            if (gNoMDEntriesList != null)
            {
                if (settlTypeArr.Length == 0 || settlTypeArr.Contains("Yuan"))
                {
                    var yuanPriceList = gNoMDEntriesList.Where(item => item.MDEntryType == side && item.SettlType != "1" && item.SettlType != "2" && item.SettlType != "3");
                    if (yuanPriceList != null)
                    {
                        priceList.AddRange(yuanPriceList);
                    }
                }
            }
            return priceList;
        }

        /// <summary>
        /// 从价格List中获取最优的买价
        /// </summary>
        /// <param name="bidPriceList"></param>
        /// <returns></returns>
        public decimal GetBestBidPrice(List<MarketDataSnapshotFullRefresh.GNoMDEntries> bidPriceList)
        {
            // Starts at decimal.MaxValue (all 96 mantissa bits set, positive) and keeps the
            // smallest parsed MDEntryPx. An empty list returns decimal.MaxValue, which
            // GenBestPrice treats as no price. For 101.2 and 100.9 the result is 100.9.
            decimal bestBidPrice = new decimal(-1, -1, -1, false, 0);
            foreach (var item in bidPriceList)
            {
                if (CommonUtils.ConvertToDecimal(item.MDEntryPx) < bestBidPrice)
                {
                    bestBidPrice = CommonUtils.ConvertToDecimal(item.MDEntryPx);
                }
            }
            return bestBidPrice;
        }
        /// <summary>
        /// 从价格List中获取最优的卖价
        /// </summary>
        /// <param name="ofrPriceList"></param>
        /// <returns></returns>
        public decimal GetBestOfrPrice(List<MarketDataSnapshotFullRefresh.GNoMDEntries> ofrPriceList)
        {
            // Starts at decimal.MinValue and keeps the largest parsed price. An empty list returns
            // decimal.MinValue, the other value GenBestPrice rejects. For 101.2 and 100.9 the
            // result is 101.2.
            decimal bestOfrPrice = new decimal(-1, -1, -1, true, 0);
            foreach (var item in ofrPriceList)
            {
                if (CommonUtils.ConvertToDecimal(item.MDEntryPx) > bestOfrPrice)
                {
                    bestOfrPrice = CommonUtils.ConvertToDecimal(item.MDEntryPx);
                }
            }
            return bestOfrPrice;
        }
        /// <summary>
        /// 生成BestPrice
        /// </summary>
        /// <param name="priceList"></param>
        /// <param name="bestPrice">买价或卖价</param>
        /// <returns></returns>
        public BestPrice GenBestPrice(IEnumerable<MarketDataSnapshotFullRefresh.GNoMDEntries> priceList, decimal bestPrice)
        {
            // Returns null for an empty list or for either empty-list result of the best-price
            // methods. Count() enumerates the sequence, so a lazy query is evaluated here and
            // again below.
            if (priceList == null || priceList.Count() == 0
               || bestPrice == new decimal(-1, -1, -1, true, 0)
               || bestPrice == new decimal(-1, -1, -1, false, 0))
            {
                return null;
            }
            BestPrice bestPriceObj = new BestPrice();
            // Exact decimal equality picks the entries at the best level. If none match, an empty
            // BestPrice object rather than null is returned.
            var defaultPriceList = priceList.Where(item => CommonUtils.ConvertToDecimal(item.MDEntryPx) == bestPrice);
            if (defaultPriceList != null && defaultPriceList.Count() > 0)
            {
                long bestPriceQty = 0;
                string bestVenuesTxt = "-";
                int indexCount = 0;
                string firstVenues = string.Empty;
                int sameVenuesCount = 0;

                StringBuilder settleTypeStrBuilder = new StringBuilder();
                List<string> bestVenues = new List<string>();

                // Over the entries at the best price, this totals sizes, collects distinct venues
                // in first-seen order and builds a comma-terminated list of distinct settlement
                // types. Types "2", "3", "2" give "2,3,". The duplicate check is a substring test
                // on the text built so far.
                foreach (var item in defaultPriceList)
                {
                    indexCount++;
                    if (indexCount == 1) { firstVenues = item.Venues; }

                    bestPriceQty += CommonUtils.ConvertToLong(item.MDEntrySize);

                    if (item.Venues.ToUpper() == firstVenues) { sameVenuesCount++; }

                    if (!bestVenues.Contains(item.Venues))
                    {
                        bestVenues.Add(item.Venues);
                    }

                    if (!string.IsNullOrEmpty(item.SettlType) && !settleTypeStrBuilder.ToString().Contains(item.SettlType))
                    {
                        settleTypeStrBuilder.Append(item.SettlType + ",");
                    }
                }

                // One entry, or all entries counted as the first venue, shows that venue; a mix
                // shows "多家". The "-" default survives only when no entry was seen, and then the
                // fields stay unset.
                if (indexCount == 1)
                {
                    bestVenuesTxt = firstVenues;
                }
                else if (indexCount > 1)
                {
                    if (sameVenuesCount == indexCount)
                    {
                        bestVenuesTxt = firstVenues;
                    }
                    else
                    {
                        bestVenuesTxt = "多家";
                    }
                }
                if (bestVenuesTxt != "-")
                {
                    bestPriceObj.BestDisplayVenues = bestVenuesTxt;
                    bestPriceObj.BestVenues = bestVenues;
                    bestPriceObj.MDEntrySize = bestPriceQty;
                    bestPriceObj.MDEntryPx = bestPrice;
                    bestPriceObj.SettlType = settleTypeStrBuilder.ToString();
                }
            }
            return bestPriceObj;
        }
    }
}
