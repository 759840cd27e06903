/*
 * Singleton front end for bond distribution data: most methods pass their request straight to
 * ClientApi and return its result. Delete and SearchById first wrap a bare id in a DeleteRequest.
 * It also relays pushed BondRetailInfo and BondRetailDetail updates to registered callbacks and
 * keeps the latest of each, so that a repeat subscription for a known topic can replay it. Both
 * relays share one lock and one topic list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENRARA.Common.Api;
using FENRARA.Common.Handler.Distribution.Model;

namespace FENRARA.Common.Handler.Distribution
{
    public class DistributionHandler
    {
        private static DistributionHandler instance = new DistributionHandler();
        public static DistributionHandler Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Topics already subscribed on ClientApi, shared by Subscribe and SubscribeDetail. A topic
        /// string recorded by one of them makes the other skip its ClientApi subscription and
        /// replay its cache instead.
        /// </summary>
        List<string> _subTopic = new List<string>();
        object _lockObj = new object();
        /// <summary>
        /// Both caches start as fresh empty objects, so a replay before any push delivers default
        /// field values rather than null.
        /// </summary>
        private BondRetailInfo cacheRetail = new BondRetailInfo();
        private BondRetailDetail cacheDetail = new BondRetailDetail();
        event Action<BondRetailInfo> OnRetail;
        event Action<BondRetailDetail> OnDetail;

        private DistributionHandler() { }

        public bool ImportTips(string csv)
        {
            return ClientApi.Instance.ImportTips(csv);
        }

        public bool ImportNote(string csv)
        {
            return ClientApi.Instance.ImportNote(csv);
        }

        public FENRARA.Common.Model.BaseReplyPo push(PushRequest request)
        {
            return ClientApi.Instance.push(request);
        }

        public FENRARA.Common.Model.BaseReplyPo note(NoteRequest request)
        {
            return ClientApi.Instance.note(request);
        }

        public bool UpdateActive(BondActiveRequest request)
        {
            return ClientApi.Instance.UpdateActive(request);
        }

        public FENRARA.Common.Model.BaseReplyPo retailStatus(StatusRequest request)
        {
            return ClientApi.Instance.retailStatus(request);
        }

        public FENRARA.Common.Model.HcIty.QQGroupListRes SearchQQGroupList(FENRARA.Common.Model.HcIty.QQGroupListReq req)
        {
            // Returns only the Body of ClientApi's reply to the caller.
            return ClientApi.Instance.OperationQQGroupList(req).Body;
        }

        public List<BondIssueInfo> Search(BondInfoRequest bondIssueInfo)
        {
            return ClientApi.Instance.bondSearch(bondIssueInfo);
        }

        public List<BondRetailInfo> RetailSearch(RetailSearchRequest request)
        {
            return ClientApi.Instance.RetailSearch(request);
        }

        public List<BondRetailDetail> DetailSearch(DetailSearchRequest request)
        {
            return ClientApi.Instance.DetailSearch(request);
        }

        public List<BondRetailDetail> DetailSearch1(DetailSearchRequest1 request)
        {
            return ClientApi.Instance.DetailSearch1(request);
        }


        public List<string> NameSearch()
        {
            return ClientApi.Instance.NameSearch();
        }

        public bool Delete(int id)
        {
            // Delete and SearchById both send the id inside a DeleteRequest; no other field is
            // set.
            DeleteRequest request = new DeleteRequest();
            request.id = id;
            return ClientApi.Instance.DetailDlete(request);
        }

        public bool DetailUpdate(BondRetailDetailRequest request)
        {
            return ClientApi.Instance.DetailUpdate(request);
        }

        public bool InsertTop(AwardRetailRequest request)
        {
            return ClientApi.Instance.InsertTop(request);
        }

        public bool InsertButtom(AwardDetailRequest detailRequest)
        {
            return ClientApi.Instance.InsertButtom(detailRequest);
        }

        public AwardResponse SearchById(int id)
        {
            DeleteRequest request = new DeleteRequest();
            request.id = id;
            return ClientApi.Instance.SearchById(request);
        }

        public bool DetailInsert(BondRetailDetailRequest request)
        {
            return ClientApi.Instance.DetailInsert(request);
        }

        public void Subscribe(Action<BondRetailInfo> onRetailCallBack, string topic)
        {
            if (onRetailCallBack != null)
            {
                // A callback already in the invocation list is skipped, judged by delegate
                // equality, so repeat calls with the same handler do not multiply deliveries.
                if (this.OnRetail == null || !this.OnRetail.GetInvocationList().Contains(onRetailCallBack))
                {
                    this.OnRetail += onRetailCallBack;
                }

            }

            // The first call for a topic subscribes Instance_OnRetail on ClientApi. For example,
            // Subscribe(a, "t") then Subscribe(b, "t") makes one subscription, and the second call
            // replays the cached value to both a and b, since the replay reaches every registered
            // retail callback.
            if (!_subTopic.Contains(topic))
            {
                ClientApi.Instance.subscribeBondRetailInfo(Instance_OnRetail);
                _subTopic.Add(topic);
            }
            else
            {
                Instance_OnRetail(cacheRetail);
            }
        }

        public void SubscribeDetail(Action<BondRetailDetail> onDetailCallBack, string topic)
        {
            if (onDetailCallBack != null)
            {
                if (this.OnDetail == null || !this.OnDetail.GetInvocationList().Contains(onDetailCallBack))
                {
                    this.OnDetail += onDetailCallBack;
                }
            }
            // Same rule as in Subscribe, checked against the same _subTopic list.
            if (!_subTopic.Contains(topic))
            {
                ClientApi.Instance.subscribeBondDetailInfo(Instance_OnDetail);
                _subTopic.Add(topic);
            }
            else
            {
                Instance_OnDetail(cacheDetail);
            }
        }

        private void Instance_OnRetail(BondRetailInfo retail)
        {
            // Caching and delivery both happen under _lockObj, so retail and detail deliveries,
            // whether pushed or replayed, never run at once. Each callback sees the cache already
            // updated, and it runs while the lock is held.
            lock (_lockObj)
            {
                cacheRetail = retail;
                // Copying the event into a local before the null check keeps a removal between the
                // check and the call from nulling it.
                var onRetail = OnRetail;
                if (onRetail == null) return;
                onRetail(retail);
            }
        }

        private void Instance_OnDetail(BondRetailDetail detail)
        {
            lock (_lockObj)
            {
                cacheDetail = detail;
                var onDetail = OnDetail;
                if (onDetail == null) return;
                onDetail(detail);
            }
        }
    }
}
