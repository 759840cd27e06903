using FENRARA.Common.Model.Cal;

namespace FENRARA.Common.Handler.Cal
{
    /// <summary>
    /// CalServer计算相关的服务
    /// </summary>
    public interface ICalHandler
    {
        /// <summary>
        /// 承销商计算请求
        /// </summary>
        CalResult CalBond(CalReq requst);

        /// <summary>
        /// 查询日期
        /// </summary>
        CalWeekDateResult calSettlementDate(CalWeekDateReq request);
    }
}
