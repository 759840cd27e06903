/*
 * Extends the bond record with a coupon-rate range kept as strings and a page size and index, none
 * of which are checked or applied here.
 */
namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// 可质押式回购--面上债券
    /// </summary>
    public class IBondExtn : IBond
    {
        private string _startCoupon;
        private string _endCoupin;
        /// <summary>
        /// PageSize and PageIndex are non-nullable ints, so unset values read as 0.
        /// </summary>
        private int _pageSize;
        private int _pageIndex;
        /// <summary>
        /// 最低票面利率
        /// </summary>
        public string StartCoupon { get => _startCoupon; set => _startCoupon = value; }
        /// <summary>
        /// 最高票面利率
        /// </summary>
        public string EndCoupon { get => _endCoupin; set => _endCoupin = value; }
        /// <summary>
        /// 每页显示多少条
        /// </summary>
        public int PageSize { get => _pageSize; set => _pageSize = value; }
        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex { get => _pageIndex; set => _pageIndex = value; }
    }
}
