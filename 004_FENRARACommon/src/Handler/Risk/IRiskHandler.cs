/*
 * Declares risk indicator subscriptions that deliver List<RiskIndicator>, with Init and Subscribe
 * registering callbacks, two UnSubscribe overloads removing them, and a risk history query.
 */
using FENRARA.Common.Model.Risk;
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.Risk
{
    /// <summary>
    /// Risk接口
    /// </summary>
    public interface IRiskHandler
    {
        /// <summary>
        /// 注销
        /// </summary>
        /// <param name="isSubscribe">当前用户配置项，如果已经订阅为false，如果不设置订阅为true，默认为true</param>
        void UnSubscribeAll(bool isSubscribe);

        void Init(Action<List<RiskIndicator>> onRiskCallBack);

        void UnSubscribe(Action<List<RiskIndicator>> onRiskCallBack);

        //更新风险参数的历史
        RiskHistoryReplyPo queryRisk(RiskHistoryReq req);

        /// <summary>
        /// Topic-scoped overload that pairs with Subscribe, which takes the same callback and
        /// topic.
        /// </summary>
        void UnSubscribe(Action<List<RiskIndicator>> onRiskCallBack, string topic);

        void Subscribe(Action<List<RiskIndicator>> onRiskCallBack, string topic);
    }
}
