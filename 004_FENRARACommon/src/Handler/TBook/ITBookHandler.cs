using FENRARA.Common.Model;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.ODM;
using FENRARA.Common.Model.Risk;
using FENRARA.Common.Model.TBook;
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.TBook
{
    /// <summary>
    /// TBook接口功能
    /// </summary>
    public interface ITBookHandler
    {
        /// <summary>
        /// Registers the order and bond callbacks together; they are removed separately with
        /// UnSubscribeOrder and UnSubscribeBond, each needing its own delegate.
        /// </summary>
        void Init(Action<ExecutionReport> onOrderCallBack, Action<List<Bond>> onBondCallBack);
        /// <summary>
        /// Transaction callback for one bond id; remove it with UnSubscribeTranc and the same
        /// delegate.
        /// </summary>
        void InitTrans(Action<TransactionRecordReq> onTrancCallBack, string bondId);
        /// <summary>
        /// 注销
        /// </summary>
        /// <param name="isSubscribe">当前用户配置项，如果已经订阅为false，如果不设置订阅为true，默认为true</param>
        void UnSubscribeAll(bool isSubscribe);
        /// <summary>
        /// 取消注册消息回调
        /// </summary>
        /// <param name="onOrderCallBack">消息订阅时用的回调方法</param>
        void UnSubscribeOrder(Action<ExecutionReport> onOrderCallBack);

        /// <summary>
        /// Removes the delegate that was registered through InitTrans.
        /// </summary>
        void UnSubscribeTranc(Action<TransactionRecordReq> onTrancCallBack);

        /// <summary>
        /// 取消注册消息回调
        /// </summary>
        /// <param name="onBondCallBack">消息订阅时用的回调方法</param>
        void UnSubscribeBond(Action<List<Bond>> onBondCallBack);

        /// <summary>
        /// 根据Cusip查询
        /// </summary>
        List<ExecutionReport> GetOrderBySymbol(string symbol);

        /// <summary>
        /// 取消订单
        /// </summary>
        TBookCancelReplyPo CancelOrder(Model.TBook.OrderCancelRequest cancelPo);

        /// <summary>
        /// 下新订单
        /// </summary>
        PResult PlaceOrder(NewOrderSingle newOrder);

        /// <summary>
        /// 打开关闭
        /// </summary>
        PResult OpenCloseBond(List<BondOperationPo> request);

        /// <summary>
        /// 查询订单
        /// </summary>
        TBookOrder QueryOrderForTBook(QueryOrderReq req);

        /// <summary>
        /// 订阅链接状态
        /// </summary>
        void SubscribeConStatus(Action<List<SessionStatus>> onConStatusCallback);

        /// <summary>
        /// 订阅系統参数
        /// </summary>
        void SubscribeSystemParam(Action<UserSetting> onSystemParamCallback);

        /// <summary>
        /// app更新系統参数
        /// </summary>
        PResult UpdatesystemParas(UserSetting request);

        /// <summary>
        /// 发送行情订阅（xbond)
        /// </summary>
        PResult XBondMDSub(List<MdSecurityIdReq> req);

        /// <summary>
        /// 根据中央交易系统的SecondaryOrderID查询MDEntryID
        /// </summary>
        MdSecurityidsReplyPo queryMDSecurityId(MdSecurityIdReq req);

        /// <summary>
        /// 发送风险参数查询（TBook）
        /// </summary>
        RiskParaReplyPo queryRiskPara(RiskParaReq req);

        /// <summary>
        /// 风险参数更新请求（TBook）
        /// </summary>
        PResult updateRiskPara(RiskParaReq req);

        /// <summary>
        /// 询价交易员下单
        /// </summary>
        PResult updateOrder(NewOrderSingle req);

        /// <summary>
        /// 销售员查询、销售员文件夹查询
        /// </summary>
        TBookSalesRele QuerySalesReleAndFolder(string username);
        /// <summary>
        /// 历史订单查询（已经废弃）
        /// </summary>
        TBookHisOrder QueryHisOrderForTBook(QueryHisOrderReq req);
    }
}
