/*
 * Declares the trader order contract: Init registers an ExecutionReport callback, UnSubscribe
 * removes it, and UnSubscribeAll takes the user's subscription flag.
 */
using FENRARA.Common.Model.Fix.Message;
using System;
using FENRARA.Common.Model.TBook;

namespace FENRARA.Common.Handler.OwnExec
{
    /// <summary>
    /// 交易员委托查询接口
    /// </summary>
    public interface IOwnExecHandler
    {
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
        void UnSubscribe(Action<ExecutionReport> onOrderCallBack);

        /// <summary>
        /// Same signature as ITBookHandler.QueryOrderForTBook: it takes a QueryOrderReq and returns
        /// a TBookOrder.
        /// </summary>
        TBookOrder QueryOrderForTBook(QueryOrderReq req);
    }
}
