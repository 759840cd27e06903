/*
 * Declares the BaseSvr client contract. Init takes a ClearPo callback, and UnSubscribe takes the
 * callback used at subscription to remove it. The interface also exposes Reset, a party dealer
 * query, and a load-data bool that can be set and subscribed to.
 */
using System;
using FENRARA.Common.Model.Base;

namespace FENRARA.Common.Handler.Base
{
    /// <summary>
    /// BaseSvr
    /// </summary>
    public interface IBaseHandler
    {
        void Init(Action<ClearPo> onClearCallBack);

        /// <summary>
        /// 注销
        /// </summary>
        /// <param name="isSubscribe">当前用户配置项，如果已经订阅为false，如果不设置订阅为true，默认为true</param>
        void UnSubscribeAll(bool isSubscribe);

        /// <summary>
        /// 取消注册消息回调
        /// </summary>
        /// <param name="onClearCallBack">消息订阅时用的回调方法</param>
        void UnSubscribe(Action<ClearPo> onClearCallBack);

        void Reset();

        TPartydealerInfo searchqueryPartyDealerInfoForBase(PartydealerReq request);

        void SetLoadDataStatus(bool loadData);

        void SubscribeLoadDataStatus(Action<bool> onLoadData);
    }
}
