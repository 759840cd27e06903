/*
 * Singleton that hands bond calculation and settlement-date requests to ClientApi and returns the
 * results as they come back. It holds no state, and Instance always returns the one object created
 * by the static initializer.
 */
using FENRARA.Common.Api;
using FENRARA.Common.Model.Cal;

namespace FENRARA.Common.Handler.Cal
{
    public class CalHandler : ICalHandler
    {
        private static ICalHandler calHandler = new CalHandler();
        private CalHandler() { }

        public static ICalHandler Instance
        {
            get { return calHandler; }
        }
        
        public CalResult CalBond(CalReq requst)
        {
            return ClientApi.Instance.calBondForCal(requst);
        }

		/// <summary>
        /// 按周五日期计算起息，结算日
        /// 结算方式T+1/T+2
        /// </summary>
        public CalWeekDateResult calSettlementDate(CalWeekDateReq request)
        {
            return ClientApi.Instance.calSettlementDateForCal(request);
        }
    }
}
