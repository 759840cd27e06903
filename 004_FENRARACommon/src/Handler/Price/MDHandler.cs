/*
 * Keeps market data subscriptions per symbol and a cache of the latest snapshots. Two shared
 * events carry the two feeds: CT prices and best ("h0") prices. symbolDic records which topics
 * have already been subscribed through ClientApi, so each topic is subscribed only once; dic holds
 * the last snapshot received per topic. Subscribe methods attach a callback without duplicates,
 * build the topic with ClientApi.getTopic and subscribe it if it is new, with Instance_OnCTPrice
 * or Instance_OnBestPrice as the receiver. Those receivers filter by topic prefix, cache the
 * snapshot and raise the event. Because the events are shared, every callback gets the snapshots
 * of all subscribed symbols on its feed. Unsubscribe methods detach callbacks and forget topics in
 * symbolDic without any ClientApi unsubscribe call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENRARA.Common.Api;
using FENRARA.Common.Utils;
using FENRARA.Common.Model.Fix.Message;
using System.Collections.Concurrent;
using log4net;
using FENRARA.Common.Model;
namespace FENRARA.Common.Handler.Price
{
    public class MDHandler : IMDHandler
    {
        private static IMDHandler server = new MDHandler();

        /// <summary>
        /// 行情缓存
        /// </summary>
        private ConcurrentDictionary<string, MarketDataSnapshotFullRefresh> dic = new ConcurrentDictionary<string, MarketDataSnapshotFullRefresh>();
        /// <summary>
        /// Set of topics already subscribed at ClientApi. Only key presence matters, since every
        /// value added is true.
        /// </summary>
        private Dictionary<string, bool> symbolDic = new Dictionary<string, bool>();

        public static IMDHandler Instance
        {
            get
            {
                return server;
            }
        } 
       

        #region 新的订阅 
         
        private MDHandler() { }

        private event Action<MarketDataSnapshotFullRefresh> OnMDCTPrice;
        private event Action<MarketDataSnapshotFullRefresh> OnMDBestPrice;

        /// <summary>
        /// Detaches all callbacks from both events and empties both caches, so a later Subscribe or
        /// Init call subscribes its topics at ClientApi again.
        /// </summary>
        public void UnSubscribeAll( bool isSubscribe)
        {
            if (OnMDBestPrice != null)
            {
                OnMDBestPrice -= OnMDBestPrice;
            }
            if (OnMDCTPrice != null)
            {
                OnMDCTPrice -= OnMDCTPrice;
            } 
            dic.Clear();
            symbolDic.Clear();  
        }
        
        /// <summary>
        /// This overload removes the callbacks only when one of the symbol's topics (CT or h0, as
        /// Init adds them) is in symbolDic, and forgets both topics.
        /// </summary>
        public void UnSubscribe(string symbol,Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback)
        {
            string h0Topic = ClientApi.Instance.getTopic("garriza.md.", "h0", symbol, string.Empty, string.Empty);
            // The single | makes both Remove calls run; with || the h0 entry would stay whenever
            // the CT entry was found.
            if (symbolDic.Remove(GetCtTopic(symbol)) | symbolDic.Remove(h0Topic))
            {
                // The callbacks are removed from the shared events, so they stop receiving prices
                // for every symbol, not only this one.
                if (onMDCTPriceCallback != null)
                {
                    OnMDCTPrice -= onMDCTPriceCallback;
                }
                if (onMDBestPriceCallback != null)
                {
                    OnMDBestPrice -= onMDBestPriceCallback;
                }
            } 
        }

        /// <summary>
        /// Removes each callback only if it is attached, and leaves symbolDic and the caches as
        /// they are.
        /// </summary>
        public void UnSubscribe(Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback)
        {
            if (onMDCTPriceCallback != null && OnMDCTPrice != null && OnMDCTPrice.GetInvocationList().Contains(onMDCTPriceCallback))
            {
                OnMDCTPrice -= onMDCTPriceCallback;
            }
            if (onMDBestPriceCallback != null && OnMDBestPrice != null && OnMDBestPrice.GetInvocationList().Contains(onMDBestPriceCallback))
            {
                OnMDBestPrice -= onMDBestPriceCallback;
            }
        }
        
        /// <summary>
        /// Adds the listener when it is not null. A null callback adds nothing.
        /// </summary>
        public void SubscribeBest(Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback)
        {
            if (onMDBestPriceCallback != null)
            {
                // Unlike SubscribeBest(symbol, ...), this has no duplicate check and subscribes no
                // topic. Passing the same delegate twice makes it run twice per best price.
                OnMDBestPrice += onMDBestPriceCallback;
            }
        }
         
        /// <summary>
        /// Does nothing when the callback is null. Otherwise it attaches the
        /// callback and subscribes both topics for the symbol through Init.
        /// </summary>
        public void SubscribeFull(string symbol,Action<MarketDataSnapshotFullRefresh> onMDPriceCallback)
        {
            if (onMDPriceCallback != null)
            {
                // The callback joins only the CT event. Init is given null for the best-price
                // callback, so the h0 topic is subscribed but its prices reach this callback only
                // if it was added elsewhere.
                if (OnMDCTPrice == null || !OnMDCTPrice.GetInvocationList().Contains(onMDPriceCallback))
                {
                    OnMDCTPrice += onMDPriceCallback;
                } 
                Init(symbol,onMDPriceCallback,null);
            }  
        }

        public void SubscribeCT(string symbol,Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback)
        {
            if (onMDCTPriceCallback != null)
            {
                if (OnMDCTPrice == null)
                {
                    OnMDCTPrice += onMDCTPriceCallback;
                }
                else
                {
                    // Array.IndexOf on the invocation list is the same membership test as the
                    // Contains used elsewhere: a delegate equal by target and method counts as
                    // present.
                    if (Array.IndexOf(OnMDCTPrice.GetInvocationList(), onMDCTPriceCallback) < 0)
                    {
                        OnMDCTPrice += onMDCTPriceCallback;
                    }
                }
            }
            // The topic is built from the "garriza.md." prefix, the "CT" type and the symbol. The same
            // call is used for lookup, removal and caching, so all three must build it
            // identically.
            string ctTopic = ClientApi.Instance.getTopic("garriza.md.", "CT", symbol, string.Empty, string.Empty);
            // ClientApi.subscribeForMD is called only for a topic not yet in symbolDic. A second
            // subscriber for the same symbol just joins the event.
            if (!symbolDic.ContainsKey(ctTopic))
            {
                List<string> list = new List<string>();
                list.Add(ctTopic);
                ClientApi.Instance.subscribeForMD(list, Instance_OnCTPrice);
                symbolDic.Add(ctTopic,true);
            }
        }

        public void UnsubscribeCT(string symbol, Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback)
        {
             
            if (onMDCTPriceCallback != null && OnMDCTPrice != null && OnMDCTPrice.GetInvocationList().Contains(onMDCTPriceCallback))
            {
                OnMDCTPrice -= onMDCTPriceCallback;
            }
            string ctTopic = ClientApi.Instance.getTopic("garriza.md.", "CT", symbol, string.Empty, string.Empty);
            if (symbolDic.ContainsKey(ctTopic))
            {
                // The topic is forgotten only when no CT callback is left for any symbol, because
                // the event is shared. While one remains, the entry stays and a later SubscribeCT
                // will not subscribe again.
                if(OnMDCTPrice == null || OnMDCTPrice.GetInvocationList().Count()== 0)
                    symbolDic.Remove(ctTopic);
            }
        }

        #region 最优价格
        public void SubscribeBest(string symbol,Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback)
        {
            if (onMDBestPriceCallback != null)
            {
                if (OnMDBestPrice == null)
                {
                    OnMDBestPrice += onMDBestPriceCallback;
                }
                else
                {
                    if (Array.IndexOf(OnMDBestPrice.GetInvocationList(), onMDBestPriceCallback) < 0)
                    {
                        OnMDBestPrice += onMDBestPriceCallback;
                    }
                }
            }
            // Follows the same once-per-topic rule as SubscribeCT, with the h0 topic and
            // Instance_OnBestPrice as the receiver.
            string h0Topic = ClientApi.Instance.getTopic("garriza.md.", "h0", symbol, string.Empty, string.Empty);
            if (!symbolDic.ContainsKey(h0Topic))
            {
                List<string> list = new List<string>();
                list.Add(h0Topic);
                ClientApi.Instance.subscribeForMD(list, Instance_OnBestPrice);
                symbolDic.Add(h0Topic, true);
            }
        }

        public void UnsubscribeBest(string symbol, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback)
        {
            if (onMDBestPriceCallback != null && OnMDBestPrice != null && OnMDBestPrice.GetInvocationList().Contains(onMDBestPriceCallback))
            {
                OnMDBestPrice -= onMDBestPriceCallback;
            }
            string h0Topic = ClientApi.Instance.getTopic("garriza.md.", "h0", symbol, string.Empty, string.Empty);
            if (symbolDic.ContainsKey(h0Topic))
            {
                // Follows the same rule as UnsubscribeCT for the best-price event and the h0
                // topic.
                if (OnMDBestPrice == null || OnMDBestPrice.GetInvocationList().Count() == 0)
                    symbolDic.Remove(h0Topic);
            }
        }

        #endregion
        /// <summary>
        /// Combines SubscribeCT and SubscribeBest: it attaches each non-null callback without
        /// duplicates, then subscribes whichever of the two topics is not yet in symbolDic. Null
        /// callbacks still let the topics be subscribed.
        /// </summary>
        public void Init(string symbol, Action<MarketDataSnapshotFullRefresh> onMDCTPriceCallback, Action<MarketDataSnapshotFullRefresh> onMDBestPriceCallback)
        {
            if (onMDCTPriceCallback != null)
            {
                if (OnMDCTPrice == null)
                {
                    OnMDCTPrice += onMDCTPriceCallback;
                }
                else
                {
                    if (Array.IndexOf(OnMDCTPrice.GetInvocationList(), onMDCTPriceCallback) < 0)
                    {
                        OnMDCTPrice += onMDCTPriceCallback;
                    }
                }
            }
            if (onMDBestPriceCallback != null)
            {
                if (OnMDBestPrice == null)
                {
                    OnMDBestPrice += onMDBestPriceCallback;
                }
                else
                {
                    if (Array.IndexOf(OnMDBestPrice.GetInvocationList(), onMDBestPriceCallback) < 0)
                    {
                        OnMDBestPrice += onMDBestPriceCallback;
                    }
                }
            }

            string ctTopic = ClientApi.Instance.getTopic("garriza.md.", "CT", symbol, string.Empty, string.Empty);
            string h0Topic = ClientApi.Instance.getTopic("garriza.md.", "h0", symbol, string.Empty, string.Empty);
            List<string> list = new List<string>();
            if (!symbolDic.ContainsKey(ctTopic))
            {
                list.Add(ctTopic);
                ClientApi.Instance.subscribeForMD(list, Instance_OnCTPrice);
                symbolDic.Add(ctTopic, true);
            }

            if (!symbolDic.ContainsKey(h0Topic))
            {
                symbolDic.Add(h0Topic, true);
                // Clear removes ctTopic, if it was added above, so the second subscribeForMD call
                // gets only h0Topic.
                list.Clear();
                list.Add(h0Topic);
                ClientApi.Instance.subscribeForMD(list, Instance_OnBestPrice); 
            } 
        }
        #endregion  

        /// <summary>
        /// Used by UnSubscribe(symbol, ...) to build the CT topic with the same arguments as the
        /// subscribe paths, so the symbolDic keys match.
        /// </summary>
        public string GetCtTopic(string symbol)
        {
            string ctTopic = ClientApi.Instance.getTopic("garriza.md.", "CT", symbol, string.Empty, string.Empty);
            return ctTopic;
        }

        private void Instance_OnBestPrice(string topic, MarketDataSnapshotFullRefresh price)
        {
            if (topic.StartsWith("garriza.md.h0"))
            {
                // Keyed by the full topic, so GetCachePriceByTopic and GetCacheBestPriceBySecurity
                // find it when given, or when building, the same topic. A newer snapshot replaces
                // the older one.
                dic.AddOrUpdate(topic, price, (key, value) => price);
                if (OnMDBestPrice != null) OnMDBestPrice(price);
            }
        }

        private void Instance_OnCTPrice(string topic, MarketDataSnapshotFullRefresh price)
        {
            // The check expects lowercase "ct", while the topic is built with "CT". Topics that do
            // not start with "garriza.md.ct" are neither cached nor forwarded.
            if (topic.StartsWith("garriza.md.ct"))
            {
                dic.AddOrUpdate(topic, price, (key, value) => price);
                if (OnMDCTPrice != null) OnMDCTPrice(price);
            }
        }

        public MarketDataSnapshotFullRefresh GetCachePriceByTopic(string topic)
        {
            MarketDataSnapshotFullRefresh price = null;
            // Returns null when the topic was never cached or the cache was cleared by
            // UnSubscribeAll.
            if (dic.ContainsKey(topic))
            {
              dic.TryGetValue(topic, out price);
            }
            return price;
        }

        public MarketDataSnapshotFullRefresh GetCacheBestPriceBySecurity(string security)
        {
            // Builds the h0 topic the way SubscribeBest and Init do, so it finds only prices
            // received on the best-price feed.
            string topic  = ClientApi.Instance.getTopic("garriza.md.", "h0", security, string.Empty, string.Empty);
            MarketDataSnapshotFullRefresh price = null;
            if (dic.ContainsKey(topic))
            {
                dic.TryGetValue(topic, out price);
            }
            return price;
        }
    }
}
