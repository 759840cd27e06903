using FENRARA.Common.Model.Base;

namespace FENRARA.Common.Model.Cal
{
    /// <summary>
    /// 计算结算日请求构造类
    /// </summary>
    public class CalWeekDateReq
    {
        /// <summary>
        /// T+N，格式：T + 0，T + 3，T + 8
        /// </summary>
        public string settlementType;
        /// <summary>
        /// 系统当前日期，格式：2018 - 01 - 19
        /// </summary>
        public string baseDate;
    }

    /// <summary>
    /// 计算结算日回参构造类
    /// </summary>
    public class CalWeekDateResult : BaseReplyPo
    {
        /// <summary>
        /// 回报数据对象
        /// </summary>
        public WeekInfo Data;
    }

    /// <summary>
    /// 数据
    /// </summary>
    public class WeekInfo
    {
        /// <summary>
        /// 结算类型
        /// </summary>
        public string settlementType;
        /// <summary>
        /// 系统当前日期，格式：2018-01-19
        /// </summary>
        public string baseDate;
        /// <summary>
        /// 匹配到的结算类型
        /// </summary>
        public string settlementType2;
        /// <summary>
        /// 对应的交易日
        /// </summary>
        public string dealDate;
        /// <summary>
        /// 对应的结算日
        /// </summary>
        public string settlementDate;
    }
}
