/*
 * Describes one bond row and a search reply wrapping a page of them. Most values, including
 * yields, prices and dates, are strings passed as received. Maturity, modified duration and deal
 * count are nullable decimals that stay null when unset. BondsSearchReplyPo adds the row list and
 * a Total count to BaseReplyPo.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.Base
{
    /// <summary>
    /// 挂牌债券查询返回条件
    /// </summary>
    public class BondsInfoPo
    {
        public string Bond_ID { get; set; }
        public string Bond_Key { get; set; }
        public string bondlistinfo_modify_date { get; set; }
        public string bond_modify_date { get; set; }
        public string delflag { get; set; }
        /// <summary>
        /// A date kept as a nullable decimal, not a DateTime, so any conversion to a calendar date
        /// happens outside this class.
        /// </summary>
        public decimal? Maturity_Date { get; set; }
        public string RemaingingTime { get; set; }
        public string Short_Name { get; set; }
        public string listed_Market { get; set; }
        public string Bond_Subtype { get; set; }
        public string pinYin { get; set; }
        public string pinyin_full { get; set; }
        public string SECURITY_TYPE { get; set; }
        public string Option_Date { get; set; }
        public string Option_Type { get; set; }
        public string Security_Type_Id { get; set; }
        public string Security_Dec { get; set; }
        public string Rating_Current { get; set; }
        public string Full_Name_CN { get; set; }
        public string Full_Name_EN { get; set; }
        public string flag { get; set; }
        public string bondmaster_modify_date { get; set; }
        public string Ent_Cor { get; set; }
        public string Issuer_Rating_Current_NPY { get; set; }
        public string BondType { get; set; }
        public string localBond { get; set; }
        public string province { get; set; }
        public string Is_Municipal { get; set; }
        public string Enterprise { get; set; }
        public string majorproducttype { get; set; } 
        public string register { get; set; }
        /// <summary>
        /// Valuation and closing figures are strings, so numeric use requires parsing by the
        /// caller.
        /// </summary>
        public string valuation_yield { get; set; }
        public string valuation_net_price { get; set; }
        public decimal? Val_Modified_Duration { get; set; }
        public string valuation_date { get; set; }
        public string closing_Price_Yield { get; set; }
        public string closing_Price_Net { get; set; }
        /// <summary>
        /// The count is a nullable decimal, while dealAmount next to it is a string.
        /// </summary>
        public decimal? dealNum { get; set; }
        public string dealAmount { get; set; }      
        public string Issuer_Code { get; set; }
    }
    public class BondsSearchReplyPo:BaseReplyPo
    {
        /// <summary>
        /// Null until assigned; Total is a separate field, not computed from this list's Count.
        /// </summary>
        public List<BondsInfoPo> datas;
        /// <summary>
        /// 查询总条数
        /// </summary>
        public int Total;
    }
}
