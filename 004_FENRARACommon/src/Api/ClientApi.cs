/*
 * Wraps one client session's traffic with the messaging servers in a single shared Instance.
 * Request methods serialize a payload to JSON, send it through RequestMessage to a named server
 * with a method name and the session Sid, then unwrap the reply body, returning null or false when
 * no reply or no body comes back. Subscribe methods first add the caller's callback to a private
 * event, skipping null and already-registered delegates, and then subscribe topics on a named
 * server. Pushed messages come back through CEDAToAtsMsg, which decodes the body by destination
 * prefix and raises the matching event. A subscription therefore delivers only when a branch there
 * covers its topics. Sid, UserName and GroupId are read by requests and topic builders, but no
 * method here assigns them.
 */
using System;
using System.Collections.Generic;
using Ats.Foundation.Message;
using Serializer = Ats.Foundation.Message.Serializer;
using FENRARA.Common.Handler.Distribution.Model;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.BookManagement;
using FENRARA.Common.Model.Cal;
using FENRARA.Common.Model.EMS;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.HcIty;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Model.Login;
using FENRARA.Common.Model.ODM;
using FENRARA.Common.Model.Garriza;
using FENRARA.Common.Model.Risk;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using Ats.Foundation.Condition;
using FENRARA.Common.Model.Fix;
using System.Linq;

namespace FENRARA.Common.Api
{
    /// <summary>
    /// Overrides CEDAToAtsMsg from BaseCEDAServer to decode pushed messages and raise this class's
    /// events. Every request and subscription below passes the current Sid, so the values held in
    /// the properties at call time decide which session is used.
    /// </summary>
    public class ClientApi : BaseCEDAServer
    {
        #region 单例
        /// <summary>
        /// Created once by the static field initializer, so every caller of Instance shares the
        /// same events, the transaction topic list and the session properties. A callback
        /// registered from one screen is therefore also raised for pushes that another screen
        /// subscribed.
        /// </summary>
        private static ClientApi clientApi = new ClientApi();
        public static ClientApi Instance
        {
            get { return ClientApi.clientApi; }
        }
        #endregion

        #region 属性
        /// <summary>
        /// Only the exact string "1" turns on debug logging of the high-volume pushes in
        /// CEDAToAtsMsg: market data under "garriza.md.", "garriza.lstagentmd." and "sor.lstmd.",
        /// and SOR execution status. Null, empty or any other value leaves those unlogged. Every
        /// other destination is logged regardless of this setting.
        /// </summary>
        public string EnabledMsgLog { get; set; }//1 字段是开启

        /// <summary>
        /// Session id passed as the last argument of every RequestMessage call and, through the
        /// two-argument SubScribeWithImage overload, of every subscription. UnSubScribe calls do
        /// not take it.
        /// </summary>
        public string Sid { get; set; }
        /// <summary>
        /// Sent in the logout payload and used to build per-user topics: TBook order status, the
        /// per-user system-message channel, and the default risk topic when GroupId is empty.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// When non-empty, replaces UserName as the suffix of the default risk topic in the
        /// one-argument subscribeForRisk.
        /// </summary>
        public string GroupId { get; set; }

        #endregion

        #region 登陆
        /// <summary>
        /// Hands the whole login to LoginHandler.Instance and returns its result unchanged. This
        /// method does not copy anything from the result into Sid, UserName or GroupId.
        /// </summary>
        public Model.Login.LoginResult Login(string username, string password, bool isEncrypt, String host, String port, String protocal, BaseListener loginMsgListener)
        {
            return LoginHandler.Instance.Login(username, password, isEncrypt, host, port, protocal, loginMsgListener);
        }
        #endregion

        #region 返回
        public Model.Fix.Message.LoginResult Logout()
        {
            // Builds the logout payload from a dictionary, so the current UserName and Sid are
            // sent exactly as they are when Logout is called. clientType and loginType are fixed
            // to "client" and "PC".
            string data = MsgHelper.Serializer(new Dictionary<string, Object>()
            {
                { "method","logout" },
                { "userName",this.UserName },
                {"sid" ,this.Sid},
                {   "clientType", "client"},
                {"loginType","PC" }
            });
            // Sent to ValidationServer on the SYS.ATS.LOGIN method. The reply is decoded as the
            // Fix.Message LoginResult type, which is a different type from the Login.LoginResult
            // that Login returns.
            AtsMsg<Model.Fix.Message.LoginResult> msg = RequestMessage<Model.Fix.Message.LoginResult>("ValidationServer", "SYS.ATS.LOGIN", data, "JSON", Sid);
            // The null-check pattern used by most requests in this class: a missing reply and a
            // reply without a body both return null, so callers cannot tell those two cases apart.
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region EMS
        #region 订阅

        /// <summary>
        /// Raised by CEDAToAtsMsg for destinations starting with "garriza.ems.e." or
        /// "sor.orderstatus.e.". The argument is null when the pushed body was empty, because the
        /// body is passed on with an as cast.
        /// </summary>
        private event Action<ExecutionReport> OnEMSExecOrder;
        /// <summary>
        /// Shared by both subscribeForEMSOrderReport overloads and raised for every destination
        /// starting with "garriza.ems.v.", whether the push came from the broad wildcard or from a
        /// per-security topic.
        /// </summary>
        private event Action<ExecutionReport> OnEMSOrder;
        /// <summary>
        /// EMS维护执行员成交消息
        /// </summary>
        public void subscribeForEMSExecutionReport(Action<ExecutionReport> onEMSOrderCallBack)
        {
            // A null callback skips registration, but the topics are still subscribed. Pushes then
            // arrive and raise whatever handlers are already registered.
            if (null != onEMSOrderCallBack)
            {
                // GetInvocationList is only read when the event already has handlers. Contains
                // compares delegates by method and target, so an equal delegate is added only
                // once. No method in this class removes a handler, so callbacks stay registered
                // after topics are unsubscribed.
                if (null == OnEMSExecOrder || OnEMSExecOrder.GetInvocationList().Contains(onEMSOrderCallBack) == false)
                {
                    OnEMSExecOrder += onEMSOrderCallBack;
                }
            }
            // Both wildcards are subscribed on SorSvr, and pushes from either prefix end up in
            // OnEMSExecOrder.
            string[] topics= {"sor.orderstatus.e.**", "garriza.ems.e.**" };
            SubScribeWithImage(topics, "SorSvr");
        }
        /// <summary>
        /// EMS维护委托员委托消息
        /// </summary>
        public void subscribeForEMSOrderReport(Action<ExecutionReport> onEMSOrderCallBack)
        {
            if (null != onEMSOrderCallBack)
            {
                if (null == OnEMSOrder || OnEMSOrder.GetInvocationList().Contains(onEMSOrderCallBack) == false)
                {
                    OnEMSOrder += onEMSOrderCallBack;
                }
            }
            // Pushes on "garriza.ems.v." are sent to OnEMSOrder, which is a different event from the
            // execution reports above.
            string[] topics = { "garriza.ems.v.**" };
            SubScribeWithImage(topics, "EMSSvr");
        }

        #endregion

        #region 委托查询
        /// <summary>
        /// Queries execution orders on SorSvr's sor.execution.query. queryOrderForEMS below sends
        /// the same QueryOrderReq type to EMSSvr's orderQuery instead, and both decode the reply as
        /// TBookOrder.
        /// </summary>
        public TBookOrder queryExecOrderForEMS(QueryOrderReq reqquest)
        {
            string data = MsgHelper.Serializer(reqquest);
            AtsMsg<TBookOrder> msg = this.RequestMessage<TBookOrder>("SorSvr", "sor.execution.query", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 委托查询
        public TBookOrder queryOrderForEMS(QueryOrderReq reqquest)
        {
            string data = MsgHelper.Serializer(reqquest);
            AtsMsg<TBookOrder> msg = this.RequestMessage<TBookOrder>("EMSSvr", "orderQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 委托操作
        /// <summary>
        /// Sends the order update to EMSSvr on updateExecOrder and returns its PResult, or null
        /// when no reply or no body comes back.
        /// </summary>
        public PResult updateOrderForEMS(UpdateOrderReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("EMSSvr", "updateExecOrder", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 日历
        /// <summary>
        /// Settlement-date calculation is served by EMSSvr's calSettlementDate, not by CalSvr,
        /// which handles calBondForCal.
        /// </summary>
        public CalWeekDateResult calSettlementDateForCal(CalWeekDateReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<CalWeekDateResult> msg = this.RequestMessage<CalWeekDateResult>("EMSSvr", "calSettlementDate", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 订阅ISIN
        /// <summary>
        /// Builds one wildcard topic per security ID. For example, "X1" becomes "garriza.ems.v.**.X1".
        /// An empty list subscribes nothing.
        /// </summary>
        public void subscribeForEMSOrderReport(List<string> seccurityIDList, Action<ExecutionReport> onEMSOrderCallBack)
        {
            // Shares OnEMSOrder with the parameterless overload, so a callback registered through
            // either overload receives pushes from both the broad and the per-security topics.
            if (null != onEMSOrderCallBack)
            {
                if (null == OnEMSOrder || OnEMSOrder.GetInvocationList().Contains(onEMSOrderCallBack) == false)
                {
                    OnEMSOrder += onEMSOrderCallBack;
                }
            }

            List<string> topics = new List<string>();
            // A null list throws here, after the callback has already been registered.
            foreach (string isin in seccurityIDList)
            {
                string topic = "garriza.ems.v.**." + isin;

                topics.Add(topic);
            }
            if (topics.Count > 0)
            {
                SubScribeWithImage(topics.ToArray(), "EMSSvr");
            }
        }
        /// <summary>
        /// EMS取消订阅ISIN
        /// </summary>
        public void unsubscribeForEMSOrderReport(List<string> securityIDList)
        {
            // Rebuilds exactly the topics that the list overload subscribed, so the same IDs must
            // be passed to remove them. An empty list still calls UnSubScribe with a zero-length
            // array. OnEMSOrder keeps its callbacks.
            string[] topics = new string[securityIDList.Count];
            int i = 0;
            foreach (string isin in securityIDList)
            {
                string topic = "garriza.ems.v.**." + isin;
                topics[i] = topic;
                i++;
            }

            this.UnSubScribe("EMSSvr", topics);
        }
        #endregion

        #endregion

        #region TBook
        #region 订阅
        /// <summary>
        /// Raised for destinations starting with "sor.orderstatus.s.", which are the per-user TBook
        /// order-status pushes.
        /// </summary>
        private event Action<ExecutionReport> OnTBookOrder;
        /// <summary>
        /// 订阅排队推送
        /// </summary>
        public void subscribeForTBook(Action<ExecutionReport> OnOrderCallBack)
        {
            if (null != OnOrderCallBack)
            {
                if (null == OnTBookOrder || OnTBookOrder.GetInvocationList().Contains(OnOrderCallBack) == false)
                {
                    OnTBookOrder += OnOrderCallBack;
                }
            }
            List<string> topics = new List<string>();
            // Per-user wildcard. For UserName "u1" this gives "sor.orderstatus.s.u1.*.**". A null
            // UserName gives "sor.orderstatus.s..*.**", because string concatenation treats null
            // as empty.
            topics.Add("sor.orderstatus.s." + UserName + ".*.**");
            SubScribeWithImage(topics.ToArray(), "SorSvr");
        }
        /// <summary>
        /// Receives CDHSvr pushes whose destination starts with "garriza.cdh.d." or
        /// "garriza.cdh.wd.".
        /// </summary>
        private event Action<TransactionRecordReq> OnTBookTranc;
        public void subscribeForTranc(Action<TransactionRecordReq> onTrancCallBack, string bondId)
        {
            if (null != onTrancCallBack)
            {
                if (null == OnTBookTranc || OnTBookTranc.GetInvocationList().Contains(onTrancCallBack) == false)
                {
                    OnTBookTranc += onTrancCallBack;
                }
            }
            // The topic list is emptied on each call without unsubscribing the previous pair.
            // After a second call, unSubscribeForTranc only covers the topics from that latest
            // call.
            TrancTopic.Clear();
            // A null or empty bondId subscribes both wildcard feeds. Otherwise bond "B1" gives
            // "garriza.cdh.d.B1" and "garriza.cdh.wd.B1".
            if (string.IsNullOrEmpty(bondId))
            {
                TrancTopic.Add("garriza.cdh.d.**");
                TrancTopic.Add("garriza.cdh.wd.**");
            }
            else
            {
                TrancTopic.Add("garriza.cdh.d." + bondId);
                TrancTopic.Add("garriza.cdh.wd." + bondId);
            }


            SubScribeWithImage(TrancTopic.ToArray(), "CDHSvr");

        }

        /// <summary>
        /// Holds the topics of the latest subscribeForTranc call. The field is initialized at
        /// construction, so it exists before either method runs, even though it is declared after
        /// its first use.
        /// </summary>
        private List<string> TrancTopic = new List<string>();
        public void unSubscribeForTranc()
        {
            // Unsubscribes whatever the latest subscribeForTranc stored. The list is not cleared
            // here, so a second call sends the same topics again, and a call before any
            // subscription sends an empty array.
            this.UnSubScribe("CDHSvr", this.TrancTopic.ToArray());
        }
        /// <summary>
        /// Raised for destinations starting with "garriza.tbook.mm.xbond". The callback gets a list
        /// even when the server pushed a single object, because CEDAToAtsMsg wraps it first.
        /// </summary>
        private event Action<List<Bond>> OnBond;
        public void subscribeBondForTBook(Action<List<Bond>> onBondCallback)
        {
            if (null != onBondCallback)
            {
                if (null == OnBond || OnBond.GetInvocationList().Contains(onBondCallback) == false)
                {
                    OnBond += onBondCallback;
                }
            }
            // The same name serves as the request method in OpenCloseBondForTBook on the same
            // TBookSvr.
            string[] topics = { "garriza.tbook.mm.xbond" };
            SubScribeWithImage(topics, "TBookSvr", this.Sid);
        }
        #endregion
        #region 开关债
        public PResult OpenCloseBondForTBook(List<BondOperationPo> request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("TBookSvr", "garriza.tbook.mm.xbond", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #region 取消委托
        /// <summary>
        /// Withdrawals go to SorSvr's sor.order.withdraw, although TBook orders are placed and
        /// replaced on TBookSvr.
        /// </summary>
        public TBookCancelReplyPo cancelOrderForTBook(Model.TBook.OrderCancelRequest cancelPo)
        {
            string data = MsgHelper.Serializer(cancelPo);
            AtsMsg<TBookCancelReplyPo> msg = this.RequestMessage<TBookCancelReplyPo>("SorSvr", "sor.order.withdraw", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 下单
        /// <summary>
        /// Places the order on TBookSvr's garriza.tbook.o.n. placeOrderForGarriza sends the same
        /// NewOrderSingle type to SorSvr instead.
        /// </summary>
        public PResult placeOrderForTBook(NewOrderSingle newOrder)
        {
            string data = MsgHelper.Serializer(newOrder);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("TBookSvr", "garriza.tbook.o.n", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 查询
        /// <summary>
        /// Searches orders on SorSvr's sor.order.search with the same request and reply types as
        /// the EMS queries.
        /// </summary>
        public TBookOrder queryOrderForTBook(QueryOrderReq reqquest)
        {
            string data = MsgHelper.Serializer(reqquest);
            AtsMsg<TBookOrder> msg = this.RequestMessage<TBookOrder>("SorSvr", "sor.order.search", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 查询销售变更原因和银行账户代码
        public TBookSalesRele querySalesReleAndFolder(String username)
        {
            // The username string itself is handed to the serializer as the whole payload, not
            // wrapped in an object.
            string data = MsgHelper.Serializer(username);
            AtsMsg<TBookSalesRele> msg = this.RequestMessage<TBookSalesRele>("TBookSvr", "querySalesRele", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 接口连接状态订阅
        /// <summary>
        /// Raised for destinations starting with "garriza.tbook.t.". A single pushed object is
        /// wrapped in brackets before decoding, so the callback receives a list.
        /// </summary>
        private event Action<List<SessionStatus>> OnTBookConStatus;
        public void subscribeForTBookConStatus(Action<List<SessionStatus>> onStatusCallback)
        {
            if (null != onStatusCallback)
            {
                if (null == OnTBookConStatus || OnTBookConStatus.GetInvocationList().Contains(onStatusCallback) == false)
                {
                    OnTBookConStatus += onStatusCallback;
                }
            }
            string[] topics = { "garriza.tbook.t.*" };
            SubScribeWithImage(topics, "TBookSvr", this.Sid);
        }
        /// <summary>
        /// Raised only for the two exact systemparas destinations that CEDAToAtsMsg compares with
        /// Equals.
        /// </summary>
        private event Action<UserSetting> OnSystemParam;
        public void subscribeForTBookSystemParam(Action<UserSetting> onSystemParamCallback)
        {
            if (null != onSystemParamCallback)
            {
                if (null == OnSystemParam || OnSystemParam.GetInvocationList().Contains(onSystemParamCallback) == false)
                {
                    OnSystemParam += onSystemParamCallback;
                }
            }
            // CEDAToAtsMsg only decodes destinations equal to "garriza.tbook.systemparas.*" or
            // "garriza.tbook.systemparas.all". Other suffixes under this wildcard reach no callback.
            string[] topics = { "garriza.tbook.systemparas.*" };
            SubScribeWithImage(topics, "TBookSvr", this.Sid);
        }
        /// <summary>
        /// Sends the same UserSetting type that OnSystemParam delivers, to TBookSvr's
        /// systemParasUpdate.
        /// </summary>
        public PResult updatesystemParas(UserSetting request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("TBookSvr", "systemParasUpdate", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #region  替代
        /// <summary>
        /// Replaces an order on TBookSvr's garriza.tbook.o.r, next to garriza.tbook.o.n, which is
        /// used for placing.
        /// </summary>
        public PResult repalceOrderForTBook(NewOrderSingle request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("TBookSvr", "garriza.tbook.o.r", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #endregion

        #region MD行情----
        /// <summary>
        /// The first argument is the push destination, so one callback can tell the subscribed
        /// instruments apart.
        /// </summary>
        private event Action<string, MarketDataSnapshotFullRefresh> OnMDPrice;
        public void subscribeForMD(List<string> rics, Action<string, MarketDataSnapshotFullRefresh> onMDPriceCallback)
        {
            if (null != onMDPriceCallback)
            {
                if (null == OnMDPrice || OnMDPrice.GetInvocationList().Contains(onMDPriceCallback) == false)
                {
                    OnMDPrice += onMDPriceCallback;
                }
            }
            // The rics are used directly as topics. Dispatch only reaches OnMDPrice for
            // destinations starting with "garriza.md.", and the callback receives the destination
            // string as its first argument. A null list throws.
            SubScribeWithImage(rics.ToArray(), "MDSvr", this.Sid);
        }
        #endregion

        #region Base
        #region 债券搜索
        /// <summary>
        /// Searches bonds on BaseSvr's garriza.base.search and returns null when no reply or no
        /// body arrives.
        /// </summary>
        public BondsSearchReplyPo SearchBonds(BondsSearchRequestPo request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<BondsSearchReplyPo> msg = this.RequestMessage<BondsSearchReplyPo>("BaseSvr", "garriza.base.search", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion


        #region 清除
        /// <summary>
        /// Public, unlike the other events, so outside code can also add handlers directly and
        /// bypass the duplicate check in SubscribeBaseClear.
        /// </summary>
        public event Action<ClearPo> OnClear;
        public void SubscribeBaseClear(Action<ClearPo> onClearCallback)
        {
            if (null != onClearCallback)
            {
                if (null == OnClear || OnClear.GetInvocationList().Contains(onClearCallback) == false)
                {
                    OnClear += onClearCallback;
                }
            }
            // The destination must equal "garriza.base.clear" exactly for the body to be decoded
            // as ClearPo and for OnClear to be raised.
            SubScribeWithImage(new List<String>() { "garriza.base.clear" }.ToArray(), "BaseSvr");
        }
        #endregion

        #region partydealer查询
        public TPartydealerInfo searchqueryPartyDealerInfoForBase(PartydealerReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Party-dealer lookup on BaseSvr's queryPartyDealerInfo.
            AtsMsg<TPartydealerInfo> msg = this.RequestMessage<TPartydealerInfo>("BaseSvr", "queryPartyDealerInfo", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #endregion

        #region Admin 

        #region 查询账户和组
        public STCUserReplyPo stcUserAndGroupsQuery()
        {
            // The query takes no parameters, so an empty JSON object is sent as the payload.
            string data = "{}";
            AtsMsg<STCUserReplyPo> msg = this.RequestMessage<STCUserReplyPo>("AdminSvr", "accountAndGroupsQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 发送消息
        public PResult systemMessageForAdmin(SystemMessageReq request)
        {
            string data = MsgHelper.Serializer(request);
            // New system messages go to garriza.admin.message. Updates and searches use the
            // garriza.sc.a.* methods below.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("AdminSvr", "garriza.admin.message", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 修改消息
        public PResult updateSystemMessageForAdmin(SystemMessageReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Update and batch update share garriza.sc.a.u and differ only in the payload type
            // that is serialized.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("AdminSvr", "garriza.sc.a.u", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        public PResult batchUpdateSystemMessageForAdmin(TBatchMsgReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("AdminSvr", "garriza.sc.a.u", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 查询消息
        public TQueryMessage searchSystemMessageForAdmin(SystemMessageReq request)
        {
            string data = MsgHelper.Serializer(request);
            // This search uses garriza.sc.a.s. searchSystemMessageForAdminmvt sends the same
            // request type to garriza.sc.a.smvt.
            AtsMsg<TQueryMessage> msg = this.RequestMessage<TQueryMessage>("AdminSvr", "garriza.sc.a.s", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #region 查询消息
        public TQueryMessage searchSystemMessageForAdminmvt(SystemMessageReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<TQueryMessage> msg = this.RequestMessage<TQueryMessage>("AdminSvr", "garriza.sc.a.smvt", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 系统消息推送
        /// <summary>
        /// Raised for any destination starting with "garriza.sc.sysMessage.", so pushes on the
        /// per-user channel and on the "all" channel reach the same callbacks.
        /// </summary>
        private event Action<List<TTbookSystemMessage>> OnAdminMsg;
        public void subscribeSystemMessageForAdmin(Action<List<TTbookSystemMessage>> onAdminMsg)
        {
            if (null != onAdminMsg)
            {
                if (null == OnAdminMsg || OnAdminMsg.GetInvocationList().Contains(onAdminMsg) == false)
                {
                    OnAdminMsg += onAdminMsg;
                }
            }
            // Subscribes both the user's own channel and the shared "all" channel. For example,
            // user "u1" gets "garriza.sc.sysMessage.u1" and "garriza.sc.sysMessage.all".
            string[] topics = { string.Format("{0}{1}", "garriza.sc.sysMessage.", UserName), string.Format("{0}{1}", "garriza.sc.sysMessage.", "all") };
            SubScribeWithImage(topics, "AdminSvr", this.Sid);
        }
        #endregion

        #region 角色配置页 
        #region 账户角色
        public TUsersQuery usersQuery()
        {
            string data = "{}";
            // Account-role listing uses an empty JSON object as payload.
            AtsMsg<TUsersQuery> msg = this.RequestMessage<TUsersQuery>("AdminSvr", "usersQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 查询角色
        public TRolesQuery rolesQuery()
        {
            // The payload is the plain text rolesQuery, not a JSON object, although the format
            // argument still says JSON.
            string data = "rolesQuery";
            AtsMsg<TRolesQuery> msg = this.RequestMessage<TRolesQuery>("AdminSvr", "rolesQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 角色可见页面
        public TMdtRoleModulesQuery roleModulesQuery()
        {
            string data = "{}";
            // Role-visible pages come from garriza.roleModules, with an empty object as payload.
            AtsMsg<TMdtRoleModulesQuery> msg = this.RequestMessage<TMdtRoleModulesQuery>("AdminSvr", "garriza.roleModules", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 角色修改增加
        public TRoleUpdate roleUpdate(RoleUpdateReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Role creation and edit both go through roleUpdate and return a TRoleUpdate.
            AtsMsg<TRoleUpdate> msg = this.RequestMessage<TRoleUpdate>("AdminSvr", "roleUpdate", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #endregion

        #region 权限配置页
        #region 查询页面操作
        public TModulesQuery modulesQuery()
        {
            // As in rolesQuery, the payload is the bare method name as text.
            string data = "modulesQuery";
            AtsMsg<TModulesQuery> msg = this.RequestMessage<TModulesQuery>("AdminSvr", "modulesQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #region 页面操作
        public TModulesActionQuery modulesActionQuery()
        {
            string data = "{}";
            // Page actions are listed with an empty object as payload.
            AtsMsg<TModulesActionQuery> msg = this.RequestMessage<TModulesActionQuery>("AdminSvr", "modulesActionQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #region 新建模板
        public PResult rolesModulesActionUpdate(RolesModulesActionUpdateReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Writes the role, module and action mapping to rolesModulesActionUpdate.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("AdminSvr", "rolesModulesActionUpdate", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        #endregion
        #region 查询模块权限
        public TRoleModulesActionQuery roleModulesActionQuery(RoleModulesActionQueryReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Reads the module permissions for the role described in the request.
            AtsMsg<TRoleModulesActionQuery> msg = this.RequestMessage<TRoleModulesActionQuery>("AdminSvr", "roleModulesActionQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion 
        #region 用户查看角色和组
        public PResult userRoleUpdate(UserRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // Sends the UserRequest to AdminSvr's userRoleUpdate and returns only a PResult.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("AdminSvr", "userRoleUpdate", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #endregion  

        #region STC查询账户
        public STCUserReplyPo stcUserQuery()
        {
            string data = "{}";
            // Same reply type as stcUserAndGroupsQuery, but sent to accountInfoQuery.
            AtsMsg<STCUserReplyPo> msg = this.RequestMessage<STCUserReplyPo>("AdminSvr", "accountInfoQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region Counterparty
        public CounterpartyReplyPo counterpartyQuery(CounterpartyReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Counterparty lookup uses the app.counterparty method on AdminSvr.
            AtsMsg<CounterpartyReplyPo> msg = this.RequestMessage<CounterpartyReplyPo>("AdminSvr", "app.counterparty", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #region 主组
        public PResult homeGroupUpdate(HomeGroupUpdateReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Home-group changes go to homeGroupUpdate; homeGroupQuery below reads them from
            // queryHomeGroup.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("AdminSvr", "homeGroupUpdate", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        #endregion
        #region 主组
        public HomeGroupReplyPo homeGroupQuery()
        {
            string data = "{}";
            AtsMsg<HomeGroupReplyPo> msg = this.RequestMessage<HomeGroupReplyPo>("AdminSvr", "queryHomeGroup", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 主组tenor
        public PResult homeGroupSecurityidsUpdate(HomeGroupSecurityidsUpdateReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Updates the home group's security IDs on homeSecurityidsUpdate;
            // homeGroupSecurityIdsQuery reads them back from homeGroupSecurityidsQuery.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("AdminSvr", "homeSecurityidsUpdate", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        #endregion

        #region 主组主题查询
        public HomeGroupSecurityidsReplyPo homeGroupSecurityIdsQuery()
        {
            string data = "{}";
            AtsMsg<HomeGroupSecurityidsReplyPo> msg = this.RequestMessage<HomeGroupSecurityidsReplyPo>("AdminSvr", "homeGroupSecurityidsQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #endregion

        #region CalText
        public CalResult calBondForCal(CalReq request)
        {
            string data = MsgHelper.Serializer(request);
            // Bond calculation goes to CalSvr's garriza.broker.calbond.
            AtsMsg<CalResult> msg = this.RequestMessage<CalResult>("CalSvr", "garriza.broker.calbond", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region INNER维护
        #region 订阅

        /// <summary>
        /// Raised for destinations starting with "garriza.inner.canal", with the body decoded as
        /// one ExecutionReport.
        /// </summary>
        private event Action<ExecutionReport> OnInnerOrder;

        public void subscribeForInner(Action<ExecutionReport> OnOrderCallBack)
        {
            if (null != OnOrderCallBack)
            {
                if (null == OnInnerOrder || OnInnerOrder.GetInvocationList().Contains(OnOrderCallBack) == false)
                {
                    OnInnerOrder += OnOrderCallBack;
                }
            }
            // A single fixed topic, subscribed on INNERSvr with the session Sid.
            List<string> topics = new List<string>() { "garriza.inner.canal" };

            SubScribeWithImage(topics.ToArray(), "INNERSvr", this.Sid);
        }

        #endregion

        #region 委托查询
        public List<ExecutionReport> queryInnerOrderForInner(QueryOrderReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<TBookOrder> msg = this.RequestMessage<TBookOrder>("INNERSvr", "queryInnerOrder", data, "JSON", this.Sid);
            // Unwraps one level deeper than most queries. It returns the datas list and gives null
            // when the reply, its body or datas is missing.
            if (msg != null && msg.Body != null && msg.Body.datas != null)
            {
                return msg.Body.datas;
            }
            return null;

        }
        #endregion

        #region 成交
        public PResult transactionForInner(InnerOrderReq request)
        {
            string data = MsgHelper.Serializer(request);
            // The inner order actions send the same InnerOrderReq payload to INNERSvr under
            // different method names: transaction, cancelOrder, fakTransaction and fakCancel.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("INNERSvr", "transaction", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 撤销机构
        public PResult cancelOrderForInner(InnerOrderReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("INNERSvr", "cancelOrder", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region FAK成交
        public PResult fakTransactionForInner(InnerOrderReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("INNERSvr", "fakTransaction", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region FAK撤销
        public PResult fakCancelForInner(InnerOrderReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("INNERSvr", "fakCancel", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #endregion

        #region Risk

        #region 订阅
        /// <summary>
        /// Shared by all three risk subscribe methods and raised for destinations starting with
        /// "garriza.risk.r.".
        /// </summary>
        private event Action<List<RiskIndicator>> OnRisk;
        public void subscribeForRisk(Action<List<RiskIndicator>> onRiskCallback)
        {
            if (null != onRiskCallback)
            {
                if (null == OnRisk || OnRisk.GetInvocationList().Contains(onRiskCallback) == false)
                {
                    OnRisk += onRiskCallback;
                }
            }
            // The risk topic is per group when GroupId is set, otherwise per user. For example,
            // GroupId "g7" gives "garriza.risk.r.g7".
            string[] topics = { string.Format("{0}{1}", "garriza.risk.r.", string.IsNullOrEmpty(GroupId) ? this.UserName : GroupId) };
            SubScribeWithImage(topics, "RiskSvr", this.Sid);
        }
        /// <summary>
        /// A null or empty suffix gives the bare prefix "garriza.risk.r." as the topic.
        /// </summary>
        public void subscribeForRisk(Action<List<RiskIndicator>> onRiskCallback, string topic)
        {
            if (null != onRiskCallback)
            {

                if (null == OnRisk || OnRisk.GetInvocationList().Contains(onRiskCallback) == false)
                {
                    OnRisk += onRiskCallback;
                }
            }
            // The caller supplies only the suffix after "garriza.risk.r.".
            string[] topics = { string.Format("{0}{1}", "garriza.risk.r.", topic) };
            SubScribeWithImage(topics, "RiskSvr", this.Sid);
        }
        public void subscribeForRiskNew(Action<List<RiskIndicator>> onRiskCallback, string topic)
        {
            if (null != onRiskCallback)
            {
                if (null == OnRisk || OnRisk.GetInvocationList().Contains(onRiskCallback) == false)
                {
                    OnRisk += onRiskCallback;
                }
            }
            // The caller supplies the full topic. Only destinations starting with "garriza.risk.r."
            // reach OnRisk.
            string[] topics = { string.Format("{0}", topic) };
            SubScribeWithImage(topics, "RiskSvr", this.Sid);
        }
        #endregion

        #region 获取订阅主题
        /// <summary>
        /// Example: topic "garriza.md.", gw "GW", pair "A.B", tenor "1M", type "X" gives
        /// "garriza.md.gw.AB1MX=gw". A null gw throws.
        /// </summary>
        public string getTopic(string topic, string gw, string pair, string tenor, string type)
        {
            return topic + gw.ToLower() + "." + getRic(gw, pair, tenor, type);
        }
        #endregion
        #region 获取RIC
        /// <summary>
        /// Dots are removed only from the pair. A null tenor or type adds nothing, and a null or
        /// empty pair becomes empty. For a null pair, a null tenor, type "X" and gw "GW", the
        /// result is "X=gw".
        /// </summary>
        public string getRic(string gw, string pair, string tenor, string type)
        {
            if (string.IsNullOrEmpty(pair))
            {
                pair = string.Empty;
            }
            // gw is lowercased after the equals sign and is required; a null gw throws at ToLower.
            return string.Format("{0}{1}{2}={3}", pair.Replace(".", ""), tenor == null ? "" : tenor, type, gw.ToLower());
        }
        #endregion


        /// <summary>
        /// Forwards the current Sid, so the two-argument subscriptions above use whatever session
        /// is set at call time.
        /// </summary>
        public void SubScribeWithImage(string[] topics, string svrId)
        {
            SubScribeWithImage(topics, svrId, this.Sid);
        }
        #endregion 

        #region 消息返回解析方法方法重写
        /// <summary>
        /// Decodes every pushed message and routes it to the matching event. FldEncode (5) is the
        /// zip flag (1 means gzip), FldParaValue1 (3) is the body text, and FldSendTime (7) is the
        /// send time. Missing fields leave the defaults. Body stays null when the text is empty or
        /// no prefix matches, and callbacks are then invoked with null.
        /// </summary>
        public override AtsMsg<object> CEDAToAtsMsg(com.dalreTia.message.Message msg)
        {
            // The message is created before the null check. A null input returns this empty
            // message, and no events are raised.
            AtsMsg<object> atmsg = AtsMsgHelper.CreateAtsMessage<object>();
            if (msg != null)
            {
                string s = "";
                bool isZip = false;
                string type = "JSON";
                // haseField returns nonzero when the field is present. Only an encode value of
                // exactly 1 selects the gzip read, so a missing field or any other value reads
                // plain text.
                if (msg.MessageBody.haseField(com.dalreTia.message.MessageRecord.FldEncode) != 0)
                {
                    isZip = (msg.MessageBody.getInt(com.dalreTia.message.MessageRecord.FldEncode) == 1);
                }
                // Without a body field, s stays empty and no Body is set. The logging, the send
                // time and the event dispatch below still run.
                if (msg.MessageBody.haseField(com.dalreTia.message.MessageRecord.FldParaValue1) != 0)
                {
                    if (isZip)
                    {
                        s = msg.MessageBody.getGZIPString(com.dalreTia.message.MessageRecord.FldParaValue1);
                    }
                    else
                    {
                        s = msg.MessageBody.getString(com.dalreTia.message.MessageRecord.FldParaValue1);
                    }
                }
                if (!string.IsNullOrEmpty(s))
                {
                    if (type == "JSON" || type == "JSONLIST")
                    {
                        // First decode chain. It picks the body type from the destination, and the
                        // first matching prefix wins. The dispatch chain below must pick the same
                        // type for the same prefix, because callbacks receive Body through an as
                        // cast and a mismatch yields null.
                        if (msg.Destination.StartsWith("garriza.ems.e.")
                            || (msg.Destination.StartsWith("sor.orderstatus.s."))
                            || msg.Destination.StartsWith("garriza.ems.v.")
                            || msg.Destination.StartsWith("sor.orderstatus.e.")
                            || msg.Destination.StartsWith("garriza.inner.canal"))
                        {
                            atmsg.Body = MsgHelper.Deserialize<ExecutionReport>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.tbook.mm.xbond"))
                        {
                            // A body that does not start with "[" is wrapped, so the list
                            // deserializer accepts both a single object and an array. For example,
                            // "{...}" becomes "[{...}]".
                            if (!s.StartsWith("["))
                            {
                                s = "[" + s + "]";
                            }
                            atmsg.Body = MsgHelper.Deserialize<List<Bond>>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.md."))
                        {
                            // Matches only pushes under "garriza.md.". The other market-data
                            // prefixes further down decode to the same type but feed different
                            // events.
                            atmsg.Body = MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.Equals("garriza.base.clear"))
                        {
                            atmsg.Body = MsgHelper.Deserialize<ClearPo>(s, Serializer.MsgSerializerType.JSON);
                        }
                        //订阅连接状态（包括验证服，路由，NPM等）
                        else if (msg.Destination.StartsWith("garriza.tbook.t."))
                        {
                            // Connection-status pushes get the same single-object wrapping as bond
                            // pushes.
                            if (!s.StartsWith("["))
                            {
                                s = "[" + s + "]";
                            }
                            atmsg.Body = MsgHelper.Deserialize<List<SessionStatus>>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.sc.sysMessage."))
                        {
                            // System-message pushes are wrapped the same way, so OnAdminMsg always
                            // receives a list when a body arrived.
                            if (!s.StartsWith("["))
                            {
                                s = "[" + s + "]";
                            }
                            atmsg.Body = MsgHelper.Deserialize<List<TTbookSystemMessage>>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.Equals("garriza.base.clear"))
                        {
                            atmsg.Body = MsgHelper.Deserialize<ClearPo>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.Equals("garriza.tbook.systemparas.*") || msg.Destination.Equals("garriza.tbook.systemparas.all"))
                        {
                            atmsg.Body = MsgHelper.Deserialize<UserSetting>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.risk.r."))
                        {
                            // Risk pushes are decoded directly as a list, with no bracket
                            // wrapping, so a single-object body would not match the list type.
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<List<RiskIndicator>>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.rmq.blocknum.execorders"))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<List<ExecutionReport>>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("bond.price.out") || msg.Destination.StartsWith("bond.trade.out"))
                        {
                            // Price and trade outputs share TradeSvrMQ and the OnTradeSvr event.
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<TradeSvrMQ>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("fenrara.qq.msg.") || msg.Destination.StartsWith("fenrara.wx.msg."))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<List<StcQuoteMessage>>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.inner.venueqq"))
                        {
                            // "garriza.inner.venueqq" and "garriza.inner.orderstatus.venueqq" are
                            // distinct prefixes, as are "garriza.send.qq" and
                            // "garriza.base.send.qq", so the branch order does not let one shadow
                            // the other.
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<VenueQQMQ>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.send.qq"))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<SendQQMQ>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.base.send.qq"))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<BaseSendQQ>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.inner.orderstatus.venueqq"))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<VenueQQStatusMQ>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("sor.md."))
                        {
                            // "sor.md.", "sor.lstmd.", "garriza.lstagentmd." and "sor.mm.ap." all
                            // decode to MarketDataSnapshotFullRefresh, but each raises its own
                            // event in the dispatch chain.
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("sor.lstmd."))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.lstagentmd."))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("sor.mm.ap."))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<MarketDataSnapshotFullRefresh>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.cdh.d.") || msg.Destination.StartsWith("garriza.cdh.wd."))
                        {
                            // Transaction records from both CDH prefixes decode to
                            // TransactionRecordReq.
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<TransactionRecordReq>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.bond.retail.info"))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<BondRetailInfo>(s, Serializer.MsgSerializerType.JSON);
                        }
                        else if (msg.Destination.StartsWith("garriza.bond.retail.detail"))
                        {
                            atmsg.Body = Ats.Foundation.Message.MsgHelper.Deserialize<BondRetailDetail>(s, Serializer.MsgSerializerType.JSON);
                        }
                    }
                }
                // Logs every push at debug level except the high-volume market-data and SOR
                // execution-status ones. Those are logged only when EnabledMsgLog is "1".
                if (!msg.Destination.StartsWith("garriza.md.")
                    && !msg.Destination.Equals("sor.orderstatus.e.**")
                    && !msg.Destination.StartsWith("sor.orderstatus.e.")
                    && !msg.Destination.StartsWith("garriza.lstagentmd.")
                    && !msg.Destination.StartsWith("sor.lstmd.")
                    )
                {
                    // The logged body is the text after decompression, and it is empty when the
                    // body field was missing.
                    LogHelper.Debug("topic:{0}, body:{1}", msg.Destination, s);
                }
                else
                {
                    if (!string.IsNullOrEmpty(EnabledMsgLog) && EnabledMsgLog == "1")
                    {
                        LogHelper.Debug("topic:{0}, body:{1}", msg.Destination, s);
                    }
                }

                // The send time is copied as a string only when the field exists. Otherwise the
                // header keeps the value it had when the message was created.
                if (msg.MessageBody.haseField(com.dalreTia.message.MessageRecord.FldSendTime) != 0)
                {
                    atmsg.Header.SendTime = msg.MessageBody.getString(com.dalreTia.message.MessageRecord.FldSendTime);
                }

                #region 人工维护-主订阅
                // Dispatch chain with one else-if per destination family, so each push raises at
                // most one event. It runs even when Body is null, and then null is passed to the
                // callbacks.
                if (msg.Destination.StartsWith("garriza.ems.e.")
                    || msg.Destination.StartsWith("sor.orderstatus.e."))
                {
                    // Both the SorSvr execution-status feed and the EMS execution feed reach
                    // OnEMSExecOrder.
                    OnEMSExecOrder?.Invoke(atmsg.Body as ExecutionReport);
                }
                else if (msg.Destination.StartsWith("sor.orderstatus.s."))
                {
                    OnTBookOrder?.Invoke(atmsg.Body as ExecutionReport);
                }
                else if (msg.Destination.StartsWith("garriza.tbook.mm.xbond"))
                {
                    OnBond?.Invoke(atmsg.Body as List<Bond>);
                }
                else if (msg.Destination.StartsWith("garriza.md."))
                {
                    // Passes the full destination together with the snapshot, so a callback knows
                    // which instrument updated.
                    OnMDPrice?.Invoke(msg.Destination, atmsg.Body as MarketDataSnapshotFullRefresh);
                }
                else if (msg.Destination.Equals("garriza.base.clear"))
                {
                    OnClear?.Invoke(atmsg.Body as ClearPo);
                }

                else if (msg.Destination.StartsWith("garriza.tbook.t."))
                {
                    OnTBookConStatus?.Invoke(atmsg.Body as List<SessionStatus>);
                }
                else if (msg.Destination.StartsWith("garriza.sc.sysMessage."))
                {
                    OnAdminMsg?.Invoke(atmsg.Body as List<TTbookSystemMessage>);
                }
                #endregion
                #region Base 维护-订阅
                else if (msg.Destination.Equals("garriza.base.clear"))
                {
                    OnClear?.Invoke(atmsg.Body as ClearPo);
                }
                #endregion
                #region EMS维护
                else if (msg.Destination.StartsWith("garriza.ems.v."))
                {
                    // Per-security EMS topics such as "garriza.ems.v.**.X1" produce destinations
                    // under this prefix and reach OnEMSOrder here.
                    OnEMSOrder?.Invoke(atmsg.Body as ExecutionReport);
                }
                #endregion
                #region TBook维护
                else if (msg.Destination.Equals("garriza.tbook.systemparas.*") || msg.Destination.Equals("garriza.tbook.systemparas.all"))
                {
                    OnSystemParam?.Invoke(atmsg.Body as UserSetting);
                }
                #endregion
                #region Inner维护
                else if (msg.Destination.StartsWith("garriza.inner.canal"))
                {
                    OnInnerOrder?.Invoke(atmsg.Body as ExecutionReport);
                }
                #endregion
                #region Risk维护
                else if (msg.Destination.StartsWith("garriza.risk.r."))
                {
                    OnRisk?.Invoke(atmsg.Body as List<RiskIndicator>);
                }
                else if (msg.Destination.StartsWith("garriza.rmq.blocknum.execorders"))
                {
                    // Block exec-order pushes carry a list of ExecutionReport, unlike the single
                    // reports delivered to the EMS and inner events.
                    OnBlockOrder?.Invoke(atmsg.Body as List<ExecutionReport>);
                }
                else if (msg.Destination.StartsWith("bond.price.out") || msg.Destination.StartsWith("bond.trade.out"))
                {
                    OnTradeSvr?.Invoke(atmsg.Body as TradeSvrMQ);
                }
                else if (msg.Destination.StartsWith("fenrara.qq.msg.") || msg.Destination.StartsWith("fenrara.wx.msg."))
                {
                    OnGroupQQMsg?.Invoke(atmsg.Body as List<StcQuoteMessage>);
                }
                else if (msg.Destination.StartsWith("garriza.inner.venueqq"))
                {
                    OnVenueQQ?.Invoke(atmsg.Body as VenueQQMQ);
                }
                else if (msg.Destination.StartsWith("garriza.send.qq"))
                {
                    OnSendQQMQ?.Invoke(atmsg.Body as SendQQMQ);
                }
                else if (msg.Destination.StartsWith("garriza.base.send.qq"))
                {
                    OnBaseSendQQMQ?.Invoke(atmsg.Body as BaseSendQQ);
                }
                else if (msg.Destination.StartsWith("garriza.inner.orderstatus.venueqq"))
                {
                    OnVenueStatusQQ?.Invoke(atmsg.Body as VenueQQStatusMQ);
                }
                else if (msg.Destination.StartsWith("sor.md."))
                {
                    // Each market-data prefix raises a different event: "sor.md." raises
                    // OnBondPriceMsg, "sor.lstmd." raises OnQQPriceMsg, "garriza.lstagentmd."
                    // raises OnGJPriceMsg and "sor.mm.ap." raises OnGTPriceMsg.
                    OnBondPriceMsg?.Invoke(atmsg.Body as MarketDataSnapshotFullRefresh);
                }
                else if (msg.Destination.StartsWith("sor.lstmd."))
                {
                    OnQQPriceMsg?.Invoke(atmsg.Body as MarketDataSnapshotFullRefresh);
                }
                else if (msg.Destination.StartsWith("garriza.lstagentmd."))
                {
                    OnGJPriceMsg?.Invoke(atmsg.Body as MarketDataSnapshotFullRefresh);
                }
                else if (msg.Destination.StartsWith("sor.mm.ap."))
                {
                    OnGTPriceMsg?.Invoke(atmsg.Body as MarketDataSnapshotFullRefresh);
                }
                else if (msg.Destination.StartsWith("garriza.cdh.d.") || msg.Destination.StartsWith("garriza.cdh.wd."))
                {
                    // Transaction pushes reach the callbacks registered through subscribeForTranc.
                    OnTBookTranc?.Invoke(atmsg.Body as TransactionRecordReq);
                }
                else if (msg.Destination.StartsWith("garriza.bond.retail.info"))
                {
                    OnRetail?.Invoke(atmsg.Body as BondRetailInfo);
                }
                else if (msg.Destination.StartsWith("garriza.bond.retail.detail"))
                {
                    OnDetail?.Invoke(atmsg.Body as BondRetailDetail);
                }
                #endregion
            }
            // The caller receives the decoded message after the events have been raised.
            return atmsg;
        }
        #endregion

        #region XBond行情
        public PResult XBondMDSub(List<MdSecurityIdReq> req)
        {
            string data = MsgHelper.Serializer(req);
            // Sends the security-ID list to MDSvr on garriza.md.p.n and returns its PResult.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("MDSvr", "garriza.md.p.n", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public MdSecurityidsReplyPo queryMDSecurityId(MdSecurityIdReq reqquest)
        {
            string data = MsgHelper.Serializer(reqquest);
            // Looks up MD security IDs on MDSvr's mdSecurityIdQuery.
            AtsMsg<MdSecurityidsReplyPo> msg = this.RequestMessage<MdSecurityidsReplyPo>("MDSvr", "mdSecurityIdQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 风控参数
        public RiskParaReplyPo queryRiskPara(RiskParaReq req)
        {
            string data = MsgHelper.Serializer(req);
            // Risk parameters are read on queryRiskParas and written on updateRiskParas with the
            // same RiskParaReq type. History comes from queryRiskLog.
            AtsMsg<RiskParaReplyPo> msg = this.RequestMessage<RiskParaReplyPo>("RiskSvr", "queryRiskParas", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public PResult updateRiskPara(RiskParaReq req)
        {
            string data = MsgHelper.Serializer(req);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("RiskSvr", "updateRiskParas", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public RiskHistoryReplyPo queryRiskHistory(RiskHistoryReq req)
        {
            string data = MsgHelper.Serializer(req);
            AtsMsg<RiskHistoryReplyPo> msg = this.RequestMessage<RiskHistoryReplyPo>("RiskSvr", "queryRiskLog", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region Block管理
        /// <summary>
        /// Raised for destinations starting with "garriza.rmq.blocknum.execorders".
        /// </summary>
        private event Action<List<ExecutionReport>> OnBlockOrder;

        public BlockQueryReplyPo SorExecAckQuery(SorExecAckQueryParas request)
        {
            string data = MsgHelper.Serializer(request);
            // The block-management calls all go to RMQSvr, each under its own method name.
            AtsMsg<BlockQueryReplyPo> msg = this.RequestMessage<BlockQueryReplyPo>("RMQSvr", "sorExecAckQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public BlockQueryReplyPo BlockQuery(BlockQueryReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<BlockQueryReplyPo> msg = this.RequestMessage<BlockQueryReplyPo>("RMQSvr", "blockQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public BlockNumQueryPo BlockNumQuery(BlockNumQueryReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<BlockNumQueryPo> msg = this.RequestMessage<BlockNumQueryPo>("RMQSvr", "blockNumQuery", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public PResult BlockUpdate(List<ExecutionReport> request)
        {
            string data = MsgHelper.Serializer(request);
            // Turns every "{," in the serialized text into "{". For example, "{,\"a\":1}" becomes
            // "{\"a\":1}", and text without that sequence is sent unchanged.
            data = data.Replace("{,", "{");
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("RMQSvr", "blockUpdate", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public PResult BlockDelete(BlockDeleteReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("RMQSvr", "blockDelete", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public PResult BlockReSend(BlockReSendReq request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("RMQSvr", "blockReSend", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }

        public void SubscribeExecOrdersForBlock(Action<List<ExecutionReport>> onBlockOrderCallback)
        {
            if (null != onBlockOrderCallback)
            {
                if (null == OnBlockOrder || OnBlockOrder.GetInvocationList().Contains(onBlockOrderCallback) == false)
                {
                    OnBlockOrder += onBlockOrderCallback;
                }
            }
            string[] topics = { "garriza.rmq.blocknum.execorders" };
            // One fixed topic on RMQSvr. Its pushes reach OnBlockOrder as a list.
            SubScribeWithImage(topics, "RMQSvr", this.Sid);
        }
        #endregion

        #region BondRetail 查询
        public List<BondIssueInfo> bondSearch(BondInfoRequest bondIssueInfo)
        {
            string data = MsgHelper.Serializer(bondIssueInfo);
            AtsMsg<BondIssueInfoResponse> msg = this.RequestMessage<BondIssueInfoResponse>("BondRetailSvr", "garriza.bond.issue.search", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                // Unwraps to the data list of the reply, and the rest of the response wrapper is
                // discarded.
                return msg.Body.data;
            }
            return null;
        }
        #endregion

        #region BondRetail 父类查询
        //零售查询
        public List<BondRetailInfo> RetailSearch(RetailSearchRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // Parent-level retail search, returning only the data list of the reply.
            AtsMsg<BondRetailInfoResponse> msg = this.RequestMessage<BondRetailInfoResponse>("BondRetailSvr", "garriza.bond.retail.search", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.data;
            }
            return null;
        }
        #endregion

        #region BondRetail 子类查询
        public List<BondRetailDetail> DetailSearch(DetailSearchRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // DetailSearch and DetailSearch1 call the same garriza.bond.detail.search method with
            // different request types.
            AtsMsg<BondRetailDetailResponse> msg = this.RequestMessage<BondRetailDetailResponse>("BondRetailSvr", "garriza.bond.detail.search", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.data;
            }
            return null;
        }

        public List<BondRetailDetail> DetailSearch1(DetailSearchRequest1 request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<BondRetailDetailResponse> msg = this.RequestMessage<BondRetailDetailResponse>("BondRetailSvr", "garriza.bond.detail.search", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.data;
            }
            return null;
        }
        #endregion

        #region BondRetail配置 债项简称
        public List<String> NameSearch()
        {
            // The short-name query takes no parameters, so an empty object is sent.
            string data = "{}";

            AtsMsg<BondNameResponse> msg = this.RequestMessage<BondNameResponse>("BondRetailSvr", ApiConsts.Topic_bond_name, data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                // ToList copies the data into a new list. A body whose data is null throws here
                // instead of returning null.
                return msg.Body.data.ToList();
            }
            return null;
        }
        #endregion


        #region BondRetail配置管理 有效性
        public bool UpdateActive(BondActiveRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // The method name comes from ApiConsts rather than a literal.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", ApiConsts.Topic_bond_active, data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                // Reduced to a bool: IsSuccess on the reply body, or false when no body arrived,
                // so a missing reply and a failed update look the same to the caller.
                return msg.Body.IsSuccess();
            }
            return false;
        }
        #endregion

        #region BondRetail配置页(父界面新增)
        public bool InsertTop(AwardRetailRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // Parent rows go to garriza.bond.retail.tenor. InsertButtom sends child rows to
            // garriza.bond.detail.tenor.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", "garriza.bond.retail.tenor", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.IsSuccess();
            }
            return false;
        }

        //子界面新增
        public bool InsertButtom(AwardDetailRequest request)
        {
            string data = MsgHelper.Serializer(request);
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", "garriza.bond.detail.tenor", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.IsSuccess();
            }
            return false;
        }
        #endregion

        #region BondRetail配置页(删除)
        public bool DetailDlete(DeleteRequest delete)
        {
            string data = MsgHelper.Serializer(delete);
            // Deletion returns the same success flag as the inserts and uses the method name from
            // ApiConsts.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", ApiConsts.Topic_bond_detail_delete, data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.IsSuccess();
            }
            return false;
        }
        #endregion 

        #region BondRetail编辑框(只查询新发)
        public AwardResponse SearchById(DeleteRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // Uses the DeleteRequest type as the payload for a lookup by id and returns the whole
            // AwardResponse.
            AtsMsg<AwardResponse> msg = this.RequestMessage<AwardResponse>("BondRetailSvr", "garriza.bond.issue.idsearch", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region BondRetail编辑框(子新增)
        public bool DetailInsert(BondRetailDetailRequest delete)
        {
            string data = MsgHelper.Serializer(delete);
            // Child insert and child update send the same BondRetailDetailRequest type to
            // different ApiConsts method names.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", ApiConsts.Topic_bond_detail_insert, data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.IsSuccess();
            }
            return false;
        }
        #endregion

        #region BondRetail编辑框(子修改)
        public bool DetailUpdate(BondRetailDetailRequest delete)
        {
            string data = MsgHelper.Serializer(delete);
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", ApiConsts.Topic_bond_detail_update, data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.IsSuccess();
            }
            return false;
        }
        #endregion 

        #region BondRetail 增量推送

        #region 订阅
        /// <summary>
        /// Raised for destinations starting with "garriza.bond.retail.info".
        /// </summary>
        private event Action<BondRetailInfo> OnRetail;
        public void subscribeBondRetailInfo(Action<BondRetailInfo> OnRetailCallback)
        {
            if (null != OnRetailCallback)
            {
                if (null == OnRetail || OnRetail.GetInvocationList().Contains(OnRetailCallback) == false)
                {
                    OnRetail += OnRetailCallback;
                }
            }
            string[] topics = { "garriza.bond.retail.info" };
            SubScribeWithImage(topics, "BondRetailSvr", this.Sid);
        }
        #endregion 

        #region 子界面推送
        /// <summary>
        /// Raised for destinations starting with "garriza.bond.retail.detail". Both retail push
        /// subscriptions are on BondRetailSvr.
        /// </summary>
        private event Action<BondRetailDetail> OnDetail;
        public void subscribeBondDetailInfo(Action<BondRetailDetail> OnRetailCallback)
        {
            if (null != OnRetailCallback)
            {
                if (null == OnDetail || OnDetail.GetInvocationList().Contains(OnRetailCallback) == false)
                {
                    OnDetail += OnRetailCallback;
                }
            }
            string[] topics = { "garriza.bond.retail.detail" };
            SubScribeWithImage(topics, "BondRetailSvr", this.Sid);
        }
        #endregion 
        #endregion

        #region BondRetail 父界面按钮

        #region 下载
        #region 下载推送
        public BaseReplyPo push(PushRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // Returns the whole BaseReplyPo, unlike the bool-returning retail methods, so the
            // caller can inspect the reply itself.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", "garriza.bond.issue.push", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #endregion
        #region 属性状态
        #region 状态修改
        public BaseReplyPo retailStatus(StatusRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // Status changes go to garriza.bond.retail.status and return the raw reply body.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", "garriza.bond.retail.status", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #endregion
        #region 摘要
        #region 摘要解析
        public BaseReplyPo note(NoteRequest request)
        {
            string data = MsgHelper.Serializer(request);
            // Note parsing goes to garriza.bond.issue.note.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", "garriza.bond.issue.note", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #endregion

        #region 导入
        #region 导入摘要子文件
        public bool ImportTips(string str)
        {
            // The caller's string is sent unchanged as the payload, with no serializing, so it
            // must already be in the form the server expects.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", "garriza.bond.issue.importtips", str, "JSON", this.Sid);

            if (msg != null && msg.Body != null)
            {
                return msg.Body.IsSuccess();
            }
            return false;
        }

        #endregion

        #region 导入增量推送
        public bool ImportNote(string str)
        {
            // Same unserialized pass-through as ImportTips, but on garriza.bond.issue.importnote.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("BondRetailSvr", "garriza.bond.issue.importnote", str, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body.IsSuccess();
            }
            return false;
        }
        #endregion
        #endregion

        #endregion


        #region 订阅行情
        /// <summary>
        /// 订阅国债行情
        /// </summary>
        private event Action<MarketDataSnapshotFullRefresh> OnGTPriceMsg;
        /// <summary>
        /// The caller's topics are subscribed on SorSvr as given. Only destinations starting with
        /// "sor.mm.ap." reach OnGTPriceMsg.
        /// </summary>
        public void subscribeForGarrizaGT(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (null != _onData)
            {
                if (null == OnGTPriceMsg || OnGTPriceMsg.GetInvocationList().Contains(_onData) == false)
                {
                    OnGTPriceMsg += _onData;
                }
            }
            SubScribeWithImage(topics, "SorSvr");
        }

        /// <summary>
        /// 订阅跨市场行情
        /// </summary>
        private event Action<MarketDataSnapshotFullRefresh> OnGJPriceMsg;
        /// <summary>
        /// Subscribed on MDSvr, and only "garriza.lstagentmd." destinations reach OnGJPriceMsg.
        /// unSubscribeForGarrizaGJ also uses MDSvr.
        /// </summary>
        public void subscribeForGarrizaGJ(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (null != _onData)
            {
                if (null == OnGJPriceMsg || OnGJPriceMsg.GetInvocationList().Contains(_onData) == false)
                {
                    OnGJPriceMsg += _onData;
                }
            }
            SubScribeWithImage(topics, "MDSvr");
        }

        /// <summary>
        /// 企业债自动生成的行情
        /// </summary>
        private event Action<MarketDataSnapshotFullRefresh> OnQQPriceMsg;
        /// <summary>
        /// Subscribed on SorSvr, and only destinations starting with "sor.lstmd." reach
        /// OnQQPriceMsg.
        /// </summary>
        public void subscribeForGarrizaQQ(string[] topics, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (null != _onData)
            {
                if (null == OnQQPriceMsg || OnQQPriceMsg.GetInvocationList().Contains(_onData) == false)
                {
                    OnQQPriceMsg += _onData;
                }
            }
            SubScribeWithImage(topics, "SorSvr");
        }

        /// <summary>
        /// 交易所的行情,
        /// </summary>
        private event Action<MarketDataSnapshotFullRefresh> OnBondPriceMsg;
        public void subscribeForGarrizaBond(string topic, Action<MarketDataSnapshotFullRefresh> _onData)
        {
            if (null != _onData)
            {
                if (null == OnBondPriceMsg || OnBondPriceMsg.GetInvocationList().Contains(_onData) == false)
                {
                    OnBondPriceMsg += _onData;
                }
            }

            // For topic "B1" the subscription is "sor.md.B1". unSubscribeForGarrizaBond builds the
            // same string, so the same argument must be passed to remove it.
            var topics = new string[] { $"sor.md.{topic}" };
            SubScribeWithImage(topics, "SorSvr");
        }
        #endregion

        #region 公用请求
        #region GARRIZA
        #region QQ历史行情查询
        public QQHistoryResp RequestQQHistory(QQHistoryReq req)
        {
            string data = MsgHelper.Serializer(req);
            // QQ history comes from SorSvr's sor.mdhis.query. RequestGJHistory sends the same
            // request type to MDSvr's garriza.lstagentmdhis.q.
            AtsMsg<QQHistoryResp> msg = this.RequestMessage<QQHistoryResp>("SorSvr", "sor.mdhis.query", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 跨市场历史行情查询
        public QQHistoryResp RequestGJHistory(QQHistoryReq req)
        {
            string data = MsgHelper.Serializer(req);
            AtsMsg<QQHistoryResp> msg = this.RequestMessage<QQHistoryResp>("MDSvr", "garriza.lstagentmdhis.q", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 请求询价
        /// <summary>
        /// 请求询价
        /// </summary>
        public BaseReplyPo ReqBondPrice(List<GarrizaPriceInfoReq> req)
        {
            string data = MsgHelper.Serializer(req);
            // Sends the list of price requests to SorSvr's sor.quote.request.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("SorSvr", "sor.quote.request", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 下单
        /// <summary>
        /// 下单
        /// </summary>
        public PResult placeOrderForGarriza(NewOrderSingle newOrder)
        {
            string data = MsgHelper.Serializer(newOrder);
            // Same NewOrderSingle type as placeOrderForTBook, but sent to SorSvr's
            // sor.order.request.
            AtsMsg<PResult> msg = this.RequestMessage<PResult>("SorSvr", "sor.order.request", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion
        #endregion 主funcs

        #region 订阅取消订阅
        public void unSubscribeForGarrizaQQ(string[] topics)
        {
            // Each unsubscribe uses the same server as its matching subscribe: SorSvr for QQ, GT
            // and bond topics, MDSvr for GJ. Registered callbacks stay in their events.
            this.UnSubScribe("SorSvr", topics);
        }
        public void unSubscribeForGarrizaGT(string[] topics)
        {
            this.UnSubScribe("SorSvr", topics);
        }
        public void unSubscribeForGarrizaGJ(string[] topics)
        {
            this.UnSubScribe("MDSvr", topics);
        }
        public void unSubscribeForGarrizaBond(string topic)
        {
            this.UnSubScribe("SorSvr", new string[] { $"sor.md.{topic}" });
        }
        #endregion

        #region 计算器计算 
        /// <summary>
        /// 计算器计算
        /// </summary>
        public GarrizaBondAcsRstMsg ReqCalcu(GarrizaPriceInfoReq req)
        {
            // Default result when no reply arrives: rstCode "10000", with all other fields at
            // their defaults.
            GarrizaBondAcsRstMsg result = new GarrizaBondAcsRstMsg
            {
                rstCode = "10000"
            };

            string data = MsgHelper.Serializer(req);
            AtsMsg<GarrizaBondAcsRstMsg> ret = this.RequestMessage<GarrizaBondAcsRstMsg>("MnlpSvr", "mcp.calculate", data, "JSON", this.Sid);
            // When a reply arrives, its body replaces the default if present, and the header code
            // always overwrites rstCode. For example, a reply with header code "0" and no body
            // returns the default object with rstCode "0".
            if (ret != null)
            {
                if (ret.Body != null)
                {
                    result = ret.Body;
                }
                result.rstCode = ret.Header.Code;
            }

            return result;
        }
        #endregion


        #region 历史委托查询
        public TBookHisOrder queryHisOrderForTBook(QueryHisOrderReq reqquest)
        {
            // The caller's request object is changed in place: dashes and slashes are stripped
            // from both dates, so "a-b/c" becomes "abc". A null date throws.
            reqquest.startDate = reqquest.startDate.Replace("-", "").Replace("/", "");
            reqquest.endDate = reqquest.endDate.Replace("-", "").Replace("/", "");
            string data = MsgHelper.Serializer(reqquest);
            AtsMsg<TBookHisOrder> msg = this.RequestMessage<TBookHisOrder>("SorSvr", "sor.hisorder.search", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 历史成交查询
        public TBookHisDeal queryExecHisDeal(QueryHisOrderReq reqquest)
        {
            // Same in-place date normalization as queryHisOrderForTBook before querying
            // sor.hisdeal.query.
            reqquest.startDate = reqquest.startDate.Replace("-", "").Replace("/", "");
            reqquest.endDate = reqquest.endDate.Replace("-", "").Replace("/", "");
            string data = MsgHelper.Serializer(reqquest);
            AtsMsg<TBookHisDeal> msg = this.RequestMessage<TBookHisDeal>("SorSvr", "sor.hisdeal.query", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 界面消息的时间改变 查询
        public TQueryMessage searchSystemMessageForTbook(SystemMessageReq request)
        {
            SystemMessageReq newreq = new SystemMessageReq();
            newreq.begintime = request.begintime;
            newreq.endtime = request.endtime;
            string data = MsgHelper.Serializer(request);
            // Sent to garriza.sc.a.smvt, the same method as searchSystemMessageForAdminmvt.
            AtsMsg<TQueryMessage> msg = this.RequestMessage<TQueryMessage>("AdminSvr", "garriza.sc.a.smvt", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion


        #region 图表
        public GarrizaChartResp SelectChartData(GarrizaChartReq req)
        {
            string data = MsgHelper.Serializer(req);
            // Chart data comes from BondSpreadSvr's data.manage.query.
            AtsMsg<GarrizaChartResp> msg = this.RequestMessage<GarrizaChartResp>("BondSpreadSvr", "data.manage.query", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }


        #endregion

        #region 信用
        public TCustCreditPos queryPartyCredit(string strParty)
        {
            // The payload is assembled by concatenation with single-quoted keys; action is
            // queryPartyCredit and status is fixed to '3'.
            string data = "{'action':'queryPartyCredit','party':'" + strParty + "','status':'3'}";
            AtsMsg<TCustCreditPos> msg = this.RequestMessage<TCustCreditPos>("AdminSvr", "garriza.partyCredit", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 返回partyid和par
        public TAllPartyInfo queryAllPartyInfo(string strParty)
        {
            // A fixed payload on the same garriza.partyCredit method as queryPartyCredit; the
            // server tells the two apart by the action key.
            string data = "{'action':'queryAllPartyInfo'}";
            AtsMsg<TAllPartyInfo> msg = this.RequestMessage<TAllPartyInfo>("AdminSvr", "garriza.partyCredit", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 历史下载界面返回BondId
        public TransactionRecordInfo queryAllBondId(GarrizaTrademkt req)
        {
            string data = MsgHelper.Serializer(req);
            // Sent to AdminSvr's garriza.trademkt.a and decoded as TransactionRecordInfo.
            AtsMsg<TransactionRecordInfo> msg = this.RequestMessage<TransactionRecordInfo>("AdminSvr", "garriza.trademkt.a", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion

        #region 打点
        public BaseReplyPo sendRecord(OperationRecordReq reqquest)
        {
            string data = MsgHelper.Serializer(reqquest);
            // Operation records go to garriza.record on AdminSvr.
            AtsMsg<BaseReplyPo> msg = this.RequestMessage<BaseReplyPo>("AdminSvr", "garriza.record", data, "JSON", this.Sid);
            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }
            return null;
        }
        #endregion


        #region RETUIL推送数据-债券价格
        #region 订阅
        /// <summary>
        /// Raised for destinations starting with "bond.price.out" or "bond.trade.out".
        /// </summary>
        private event Action<TradeSvrMQ> OnTradeSvr;
        public void SubscribeTradeSvrPrice(Action<TradeSvrMQ> _onTradeSvr)
        {
            if (null != _onTradeSvr)
            {
                if (null == OnTradeSvr || OnTradeSvr.GetInvocationList().Contains(_onTradeSvr) == false)
                {
                    OnTradeSvr += _onTradeSvr;
                }
            }
            // Only the price topic is subscribed on TradeSvr. Pushes under "bond.trade.out" also
            // route to OnTradeSvr when they arrive.
            string[] topics = { "bond.price.out" };
            SubScribeWithImage(topics, "TradeSvr", this.Sid);
        }
        #endregion
        #endregion

        #region 用户、组群
        #region QQ汇通
        #region 订阅
        private event Action<List<StcQuoteMessage>> OnGroupQQMsg;
        public void SubscribeGroupQQMsg(Action<List<StcQuoteMessage>> _onData)
        {
            if (null != _onData)
            {
                if (null == OnGroupQQMsg || OnGroupQQMsg.GetInvocationList().Contains(_onData) == false)
                {
                    OnGroupQQMsg += _onData;
                }
            }
            // One wildcard per chat-channel prefix, both routed to OnGroupQQMsg as a list of
            // StcQuoteMessage.
            string[] topics = { "fenrara.qq.msg.**", "fenrara.wx.msg.**" };
            SubScribeWithImage(topics, "TradeSvr", this.Sid);
        }
        #endregion
        #endregion
        #endregion

        #region 通知-推送
        #region VenueQQ推送数据
        #region 订阅
        private event Action<VenueQQMQ> OnVenueQQ;
        public void SubscribeVenueQQ(Action<VenueQQMQ> _onData)
        {
            if (null != _onData)
            {
                if (null == OnVenueQQ || OnVenueQQ.GetInvocationList().Contains(_onData) == false)
                {
                    OnVenueQQ += _onData;
                }
            }
            // Subscribed on TradeSvr, and only destinations starting with "garriza.inner.venueqq"
            // reach OnVenueQQ.
            string[] topics = { "garriza.inner.venueqq" };
            SubScribeWithImage(topics, "TradeSvr", this.Sid);
        }
        #endregion
        #endregion

        #region Send推送数据
        #region 订阅
        private event Action<SendQQMQ> OnSendQQMQ;
        public void SubscribeSendQQ(Action<SendQQMQ> _onData)
        {
            if (null != _onData)
            {
                if (null == OnSendQQMQ || OnSendQQMQ.GetInvocationList().Contains(_onData) == false)
                {
                    OnSendQQMQ += _onData;
                }
            }
            // Unlike the other push subscriptions in this region, this one is on BondRetailSvr.
            string[] topics = { "garriza.send.qq" };
            SubScribeWithImage(topics, "BondRetailSvr", this.Sid);
        }
        #endregion
        #endregion
        #region 接口类推送数据
        #region 订阅
        private event Action<BaseSendQQ> OnBaseSendQQMQ;
        public void SubscribeBaseSendQQ(Action<BaseSendQQ> _onData)
        {
            if (null != _onData)
            {
                if (null == OnBaseSendQQMQ || OnBaseSendQQMQ.GetInvocationList().Contains(_onData) == false)
                {
                    OnBaseSendQQMQ += _onData;
                }
            }
            // On TradeSvr, and routed by the "garriza.base.send.qq" prefix to OnBaseSendQQMQ.
            string[] topics = { "garriza.base.send.qq" };
            SubScribeWithImage(topics, "TradeSvr", this.Sid);
        }
        #endregion
        #endregion
        #region 接口类推送数据
        #region 订阅
        private event Action<VenueQQStatusMQ> OnVenueStatusQQ;
        public void SubscribeVenueStatusQQ(Action<VenueQQStatusMQ> _onData)
        {
            if (null != _onData)
            {
                if (null == OnVenueStatusQQ || OnVenueStatusQQ.GetInvocationList().Contains(_onData) == false)
                {
                    OnVenueStatusQQ += _onData;
                }
            }
            // On TradeSvr, and routed by the "garriza.inner.orderstatus.venueqq" prefix to
            // OnVenueStatusQQ.
            string[] topics = { "garriza.inner.orderstatus.venueqq" };
            SubScribeWithImage(topics, "TradeSvr", this.Sid);
        }
        #endregion
        #endregion

        #endregion

        #region 行情中心查询
        public AtsMsg<TradeResponseCode> TradeOperate(TradeRequest req)
        {
            string data = MsgHelper.Serializer(req);
            // Returns the raw AtsMsg, so callers must handle a null reply and read Header and Body
            // themselves. The TradeSvr query methods below follow the same pattern.
            return this.RequestMessage<TradeResponseCode>("TradeSvr", "bond.price.request", data, "JSON", this.Sid);
        }
        #endregion

        #region 成交中心查询
        public AtsMsg<DealResponseCode> DealOperate(DealRequest req)
        {
            string data = MsgHelper.Serializer(req);
            // Deal operations go to bond.trade.request on TradeSvr.
            return this.RequestMessage<DealResponseCode>("TradeSvr", "bond.trade.request", data, "JSON", this.Sid);
        }
        #endregion


        #region 债券搜索
        public AtsMsg<BondSearchResponse> BondSearchOperate(IBondExtn req)
        {
            // The payload is whatever object implements IBondExtn, serialized as it is.
            string data = MsgHelper.Serializer(req);
            return this.RequestMessage<BondSearchResponse>("TradeSvr", "bond.search.request", data, "JSON", this.Sid);
        }
        #endregion
        #region 行情查询
        public AtsMsg<MarketPriceSearchRes> SearchMarketPrice(Condition co)
        {
            // The two overloads send different payload types to the same
            // bond.marketprice.search.request method.
            string data = MsgHelper.Serializer(co);
            return this.RequestMessage<MarketPriceSearchRes>("TradeSvr", "bond.marketprice.search.request", data, "JSON", this.Sid);
        }
        public AtsMsg<MarketPriceSearchRes> SearchMarketPrice(BondParam co)
        {
            string data = MsgHelper.Serializer(co);
            return this.RequestMessage<MarketPriceSearchRes>("TradeSvr", "bond.marketprice.search.request", data, "JSON", this.Sid);
        }
        #endregion

        #region 成交查询
        public AtsMsg<DealSearchRes> SearchDeal(Condition co)
        {
            string data = MsgHelper.Serializer(co);
            // The two overloads send a Condition or a BondParam to the same
            // bond.deal.search.request method.
            return this.RequestMessage<DealSearchRes>("TradeSvr", "bond.deal.search.request", data, "JSON", this.Sid);
        }
        public AtsMsg<DealSearchRes> SearchDeal(BondParam co)
        {
            string data = MsgHelper.Serializer(co);
            return this.RequestMessage<DealSearchRes>("TradeSvr", "bond.deal.search.request", data, "JSON", this.Sid);
        }
        #endregion

        #region 搜索ADBC机构选项列表
        public AtsMsg<AdbchoicesRes> SearchAdbc()
        {
            // The payload is the literal text content, not a JSON object.
            string data = "content";
            return this.RequestMessage<AdbchoicesRes>("AdminSvr", "adbc.search.request", data, "JSON", this.Sid);
        }
        #endregion

        #region 发送群聊消息
        public AtsMsg<MsgGroupQQRes> PublichQQMsg(MsgGroupQQPo co)
        {
            string data = MsgHelper.Serializer(co);
            // Same method name as PublichQQMsgToBondRetailSvr, which sends to BondRetailSvr
            // instead of TradeSvr.
            return this.RequestMessage<MsgGroupQQRes>("TradeSvr", "bond.price.channel.qq.request", data, "JSON", this.Sid);
        }
        #endregion
        #region BondRetail发送群聊消息
        public AtsMsg<MsgGroupQQRes> PublichQQMsgToBondRetailSvr(MsgGroupQQPo co)
        {
            string data = MsgHelper.Serializer(co);
            return this.RequestMessage<MsgGroupQQRes>("BondRetailSvr", "bond.price.channel.qq.request", data, "JSON", this.Sid);
        }
        #endregion

        #region 群组列表维护
        public AtsMsg<QQGroupListRes> OperationQQGroupList(QQGroupListReq req)
        {
            string data = MsgHelper.Serializer(req);
            // Group-list maintenance goes to stc.bond.channel.request.
            return this.RequestMessage<QQGroupListRes>("TradeSvr", "stc.bond.channel.request", data, "JSON", this.Sid);
        }
        #endregion

        #region 成绩查询功能
        public AtsMsg<MsgSearchResponse> MsgSearch(MsgSearchRequest req)
        {
            string data = MsgHelper.Serializer(req);
            // Reads untreated quote messages from stc.quote.message.untreated.
            return this.RequestMessage<MsgSearchResponse>("TradeSvr", "stc.quote.message.untreated", data, "JSON", this.Sid);
        }
        #endregion

        #region 应答功能
        public AtsMsg<MsgReplyResponse> MsgOperateReply(MsgReplyRequest req)
        {
            string data = MsgHelper.Serializer(req);
            // Reply, ignore and order actions on a quote message each use their own
            // stc.quote.message method: response, ignor and order.
            return this.RequestMessage<MsgReplyResponse>("TradeSvr", "stc.quote.message.response", data, "JSON", this.Sid);
        }
        #endregion
        #region 忽略功能
        public AtsMsg<MsgIgnoreResponse> MsgOperateIgnore(MsgIgnoreRequest req)
        {
            string data = MsgHelper.Serializer(req);
            return this.RequestMessage<MsgIgnoreResponse>("TradeSvr", "stc.quote.message.ignor", data, "JSON", this.Sid);
        }
        #endregion
        #region 下单功能
        public AtsMsg<MsgOrderResponse> MsgOperateOrder(MsgOrderRequest req)
        {
            string data = MsgHelper.Serializer(req);
            return this.RequestMessage<MsgOrderResponse>("TradeSvr", "stc.quote.message.order", data, "JSON", this.Sid);
        }
        #endregion
        #region pom发送群聊消息,识别报价
        public AtsMsg<MsgDiscernResponse> MsgDiscern(List<StcQuoteMessage> req)
        {
            // Sends a list of chat messages to stc.quote.message.bondprice.
            string data = MsgHelper.Serializer(req);
            return this.RequestMessage<MsgDiscernResponse>("TradeSvr", "stc.quote.message.bondprice", data, "JSON", this.Sid);
        }
        #endregion
        #region 历史记录
        public AtsMsg<MsgHistoryResponse> MsgHistory(MsgHistoryRequest req)
        {
            string data = MsgHelper.Serializer(req);
            // Message history comes from stc.quote.message.history.
            return this.RequestMessage<MsgHistoryResponse>("TradeSvr", "stc.quote.message.history", data, "JSON", this.Sid);
        }
        #endregion

        #region 找价功能
        public AtsMsg<IdentifyPriceRes> IdentifyPriceList(IdentifyPriceReq req)
        {
            string data = MsgHelper.Serializer(req);
            // Price identification goes to stc.price.identify.request.
            return this.RequestMessage<IdentifyPriceRes>("TradeSvr", "stc.price.identify.request", data, "JSON", this.Sid);
        }
        #endregion

        #region 查询Venue的webqq状态
        public VenueQQStatusResp VenueQQStatus(VenueQQStatusReq req)
        {

            string data = MsgHelper.Serializer(req);
            // Venue status uses the null-unwrap pattern instead of returning the raw AtsMsg like
            // its neighbours.
            AtsMsg<VenueQQStatusResp> msg = this.RequestMessage<VenueQQStatusResp>("TradeSvr", "stc.bond.venuesqq.status.request", data, "JSON", this.Sid);

            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }

            return null;
        }
        #endregion
        #region 手动发送报价内容
        public BaseResp ManualSendQQ(VenueQQMQ req)
        {

            string data = MsgHelper.Serializer(req);
            // Takes the same VenueQQMQ type that OnVenueQQ delivers and sends it to
            // stc.execute.manual.request.
            AtsMsg<BaseResp> msg = this.RequestMessage<BaseResp>("TradeSvr", "stc.execute.manual.request", data, "JSON", this.Sid);

            if (msg != null && msg.Body != null)
            {
                return msg.Body;
            }

            return null;
        }
        #endregion
        #endregion
    }
}
