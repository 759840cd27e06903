namespace FENRARA.Common.Model.Risk
{
    /// <summary>
    /// 风控参数 指标列表
    /// </summary>
    public class AppointRiskParameter
    {
        /// <summary>
        /// 债券代码
        /// </summary>
        public string securityId;
        /// <summary>
        /// 债券简称
        /// </summary>
        public string shortName;

        /// <summary>
        /// 债券类型
        /// </summary>
        public string securityType;
        /// <summary>
        /// 交易量-最小交易规模
        /// </summary>
        public string qtyMin;
        /// <summary>
        /// 交易量-最大交易规模
        /// </summary>
        public string qtyMax;
        /// <summary>
        /// 买入价差
        /// </summary>
        public string bid;
        /// <summary>
        /// 卖出价差
        /// </summary>
        public string ofr;
        /// <summary>
        /// 买断离点数
        /// </summary>
        public string dropAwayFromBid;
        /// <summary>
        /// 卖出段离点数
        /// </summary>
        public string dropAwayFromOfr;
        /// <summary>
        /// 交易量-本方买入市场深度
        /// </summary>
        public string marketBid;
        /// <summary>
        /// 交易量-本方卖出市场深度
        /// </summary>
        public string marketOfr;
        /// <summary>
        /// The update marker is held as raw text. No format for it is enforced here.
        /// </summary>
        public string update;
    }
}
