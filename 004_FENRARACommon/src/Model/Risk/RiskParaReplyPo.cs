/*
 * RiskParaReplyPo wraps one RiskParaReq in datas, which groups the per-bond, per-user and default
 * parameter sets; all three start null until filled.
 */
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Risk
{
    [Serializable]
    public class RiskParaReplyPo: BaseReplyPo
    {
        public RiskParaReq datas;
    }

    [Serializable]
    public class RiskParaReq: BaseReplyPo
    {
        /// <summary>
        /// 指定风控参数
        /// </summary>
        public List<AppointRiskParameter> appointRiskParameterList;

        /// <summary>
        /// 用户风控参数
        /// </summary>
        public List<PartyPositionRiskParameter> partyPositionRiskParameters;

        /// <summary>
        /// 默认参数
        /// </summary>
        public DefaultRiskParameter defaultRiskParameter;
    }
}
