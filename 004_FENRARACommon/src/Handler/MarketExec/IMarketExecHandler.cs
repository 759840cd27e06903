/*
 * Declares the execution-report contract for market and own executions. Init and SubscribeOrder
 * register ExecutionReport callbacks, and several unsubscribe methods remove them. Queries return
 * TBookOrder or TBookHisDeal results, or lists filtered by owner or security id.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.MarketExec
{
    /// <summary>
    /// 已经成交查询接口类
    /// </summary>
    public interface IMarketExecHandler
    {
        void Init(Action<ExecutionReport> onOrderCallBack);
        void SubscribeOrder(Action<ExecutionReport> onOrderCallBack);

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

        TBookOrder QueryExecOrderForEMS(QueryOrderReq req);
        /// <summary>
        /// Differs from UnSubscribe only in the casing of its name; both take the registered
        /// ExecutionReport callback.
        /// </summary>
        void UnsubscribeOrder(Action<ExecutionReport> onOrderCallBack);
        TBookOrder QueryOrderForEMS(QueryOrderReq req);

        List<ExecutionReport> GetOwnExec();
        List<ExecutionReport> GetMarketExec();
        List<ExecutionReport> GetmarketExecBySecurityID(string securityID);

        void SubscribeOrderBySecurtityIDs(List<string> securitys, Action<ExecutionReport> onOrderCallBack);

        /// <summary>
        /// Takes only the security ids, not the callback given to SubscribeOrderBySecurtityIDs.
        /// </summary>
        void UnsubscribeOrderBySecurtityIDs(List<string> securitys);

        TBookHisDeal QueryExecHisDeal(QueryHisOrderReq req);
    }
}
