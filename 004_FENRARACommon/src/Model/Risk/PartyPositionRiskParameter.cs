/*
 * Carries one account's exposure limits as strings; stcAccount, userName and both interest-rate
 * extreme values start empty, the rest start null.
 */
namespace FENRARA.Common.Model.Risk
{
    /// <summary>
    /// 风险指标 方向性敞口
    /// </summary>
    public class PartyPositionRiskParameter
    {
        public string stcAccount = "";
        public string userName = "";
        public string dept;
        public string interestRateLongExtremeValue = "";
        public string interestRateShortExtremeValue = "";
        public string creditExtremeValue;
        public string update;
    }
}
