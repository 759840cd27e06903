using System.Collections.Generic;

namespace FENRARA.Common.Model.TBook
{
    /// <summary>
    /// Settings loaded for one user. The lists may be null when they are absent from the received
    /// data, so check them before use.
    /// </summary>
    public class UserSetting
    {

        /// <summary>
        /// GW系统交易场所列表
        /// </summary>
        public List<Venue> systemVenue;
        /// <summary>
        /// 用户交易场所列表
        /// </summary>
        public List<UserVenue> userVenue;
        /// <summary>
        /// 用户默认交易数量
        /// </summary>
        public string userQty;
        /// <summary>
        /// The two timeout values are kept as text. A caller must parse them, and must handle empty
        /// or non-numeric input itself.
        /// </summary>
        public string idbOrderTimeOut;
        public string userNofirmIOCTimeOut;
    }

    /// <summary>
    /// A venue entry configured for one user. Apart from Level and Seq, every flag and duration
    /// here is a string.
    /// </summary>
    public class UserVenue
    {
        /// <summary>
        /// 选做时长(s)
        /// </summary>
        public string firmtonontime { get; set; }

        /// <summary>
        /// 随机数
        /// </summary>
        public string venuesrdmnum { get; set; }

        /// <summary>
        /// 用户是否可选价格平台
        /// </summary>
        public string selfselectvenues { get; set; }

        /// <summary>
        /// 用户是否可选报价方
        /// </summary>
        public string venuesselectf { get; set; }

        /// <summary>
        /// 现券、远期、质押式质押融券
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 分层标签 选做1 选报价2 询价3
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 原始数据中的序列编号
        /// </summary>
        public int Seq { get; set; }
    }

    /// <summary>
    /// A venue defined by the system. Here sn holds the tier tag and level holds the source
    /// sequence number. These are the opposite names to the ones UserVenue uses for the same
    /// meanings.
    /// </summary>
    public class Venue
    {
        /// <summary>
        /// 分层标签 选做1 选报价2 询价3
        /// </summary>
        public int sn;

        /// <summary>
        /// 交易场所ID
        /// </summary>
        public string venue;
        /// <summary>
        /// 交易场所名称
        /// </summary>
        public string name;
        /// <summary>
        /// 交易场所类型
        /// </summary>
        public string type;
        /// <summary>
        /// 与GW定义的VenueTypeGW的映射关系
        /// </summary>
        public string venuetypegw;
        /// <summary>
        /// 重要性级别(越大越重要)
        /// </summary>
        public int weight;

        /// <summary>
        /// 原始数据中的序列编号
        /// </summary>
        public int level;
    }
}
