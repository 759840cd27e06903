using System.Collections.Generic;

namespace FENRARA.Common.Model.Base
{
    /// <summary>
    /// Partydealer信息  查询结果实体类
    /// </summary>
    public class TPartydealerInfo
    {
        /// <summary>
        /// 查询成功或失败
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// partydealer信息集
        /// </summary>
        public List<DealerInfo> Datas { get; set; }
         
    }

    /// <summary>
    /// 交易员
    /// </summary>
    public class DealerInfo
    {
        /// <summary>
        /// 交易员地址
        /// </summary>
        public string ADDRESS { get; set; }
   
        /// <summary>
        /// 交易员编码
        /// </summary>
        public string DEALER_ID { get; set; }
        /// <summary>
        /// 交易员名称
        /// </summary>
        public string DEALER_NAME { get; set; }
        /// <summary>
        /// 交易员邮箱
        /// </summary>
        public string EMAIL { get; set; }
        /// <summary>
        /// 交易员传真
        /// </summary>
        public string FAX { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 所属机构代码
        /// </summary>
        public string PARTY_CODE6 { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string PARTY_NAME { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string TELE { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string UPDATE_TIME { get; set; }
    }
}
