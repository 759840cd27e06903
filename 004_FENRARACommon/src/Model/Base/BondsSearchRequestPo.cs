namespace FENRARA.Common.Model.Base
{
    /// <summary>
    /// Paging plus modify dates for the bond lists, so a caller can limit the reply to rows changed
    /// since a given date.
    /// </summary>
    public class BondsSearchRequestPo
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int PageNum;
        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize;

        /// <summary>
        /// 债券库更新日期
        /// </summary>
        public string BondModifyDate;

        /// <summary>
        /// 上市债券库更新日期
        /// </summary>
        public string BondListInfoModifyDate;

        /// <summary>
        /// 债券子类型筛选条件
        /// </summary>
        public string[] BondSubtypes;

        /// <summary>
        /// 基本类型计算日期
        /// </summary>
        public string BondMasterModifyDate;
    }
}
