namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 交易债券立即成交包库信息对象
    /// </summary>
    public class TCounterparty
    {
        /// <summary>
        /// 交易代表机构代码
        /// </summary>
        public string takerID { get; set; }
        /// <summary>
        /// 报价代表机构代码
        /// </summary>
        public string makerID{ get; set; }
         
        /// <summary>
        /// 报价机构简称
        /// </summary> 
        public string shortName { get; set; } 

        /// <summary>
        /// 报价机构简称(中文)
        /// </summary> 
        public string shortNameCn { get; set; } 


        /// <summary>
        /// 报价机构全称
        /// </summary> 
        public string fullName { get; set; } 

        /// <summary>
        /// 报价机构全称(中文)
        /// </summary> 
        public string fullNameCn { get; set; } 

        /// <summary>
        /// 备注
        /// </summary> 
        public string variety { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary> 
        public string updateTime { get; set; } 
    }

}
