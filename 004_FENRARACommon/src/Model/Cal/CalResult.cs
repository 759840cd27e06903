using FENRARA.Common.Model.Base;

namespace FENRARA.Common.Model.Cal
{
    /// <summary>
    /// 计算收益率、净价请求构造类
    /// </summary>
    public class CalReq
    {
        /// <summary>
        /// 债券
        /// </summary>
        public string SecurityID { get; set; }
        /// <summary>
        /// 计算收益率/净价
        /// </summary>
        public string CalType { get; set; }
        /// <summary>
        /// 结算日
        /// </summary>
        public string SettlementDate { get; set; }
        /// <summary>
        /// 收益率/净价
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 结算方式
        /// </summary>
        public string SettlType { get; set; }
        /// <summary>
        /// 交易日
        /// </summary>
        public string Tradedate { get; set; }
        /// <summary>
        /// 计算类型
        /// </summary>
        public string CalPath { get; set; }
    }

    /// <summary>
    /// 计算收益率、净价回参构造类
    /// </summary>
    public class CalResult : BaseReplyPo
    {
        /// <summary>
        /// 回报数据对象
        /// </summary>
        public CalData Data;
        /// <summary>
        /// 提供的数据
        /// </summary>
        public string ReqData;
    }

    /// <summary>
    /// 数据
    /// </summary>
    public class CalData
    {
        /// <summary>
        /// 收益率
        /// </summary>
        public decimal Yield { get; set; }
        /// <summary>
        /// 净价
        /// </summary>
        public decimal CleanPrice { get; set; }
    }
}
