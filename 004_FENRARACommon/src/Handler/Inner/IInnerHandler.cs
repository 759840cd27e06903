using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Model.TBook;
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.Inner
{
    /// <summary>
    /// InnerServer
    /// </summary>
    public interface IInnerHandler
    {
        /// <summary>
        /// Registers the order callback; UnSubscribeOrder needs the same delegate instance to
        /// remove it.
        /// </summary>
        void Init(Action<ExecutionReport> onOrderCallBack);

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
        /// 查询委托单
        /// </summary>
        List<ExecutionReport> QueryInnerOrderForInner(QueryOrderReq request);

        /// <summary>
        /// 引擎交易
        /// </summary>
        PResult TransactionOrder(InnerOrderReq request);
        /// <summary>
        /// 引擎交易撤单
        /// </summary>
        PResult CancelOrder(InnerOrderReq request);

        /// <summary>
        /// 引擎交易
        /// </summary>
        PResult FakTransactionOrder(InnerOrderReq request);

        /// <summary>
        /// 引擎交易撤单
        /// </summary>
        PResult FakCancelOrder(InnerOrderReq request);
    }
}
