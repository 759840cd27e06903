using System;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Risk
{
    /// <summary>
    /// Marked Serializable together with RiskMsg, so the whole reply, including its list, can go
    /// through serializers that need that attribute.
    /// </summary>
    [Serializable]
    public class RiskHistoryReplyPo: BaseReplyPo
    {
        /// <summary>
        /// totalSize is the total count of records on the server, used for paging. Datas holds only
        /// the current page and may be null.
        /// </summary>
        public int totalSize;
        public List<RiskMsg> Datas;
    }

    /// <summary>
    /// One record from the risk-check history. Prices, quantity and yield are decimals; all other
    /// fields are strings exactly as received.
    /// </summary>
    [Serializable]
    public class RiskMsg
	{
		/// <summary>
		/// 客户端订单编号，唯一标识
		/// </summary>
		public string clordid; 
		/// <summary>
		/// createtime and crossvenues are passed through as text with no parsing here.
		/// </summary>
		public string createtime; 
		public string crossvenues; 
		/// <summary>
		/// 币种
		/// </summary>
		public string currency; 
		/// <summary>
		/// 是否请求实盘报价，true：实盘主动报价；false：线上主动报价
		/// </summary>
		public string firmflag; 
		/// <summary>
		/// 风控指标
		/// </summary>
		public string indicator; 
		/// <summary>
		/// 风控报价是否允许，true：允许报价；false：不允许报价
		/// </summary>
		public string indicatorlimitvalue; 
		/// <summary>
		/// 风控拒绝是有该字段来源请忽略
		/// </summary>
		public string indicatorsource; 
		/// <summary>
		/// 风控指标值
		/// </summary>
		public string indicatorvalue; 
        /// <summary>
        /// 机构ID
        /// </summary>
        public string institutionid;
        /// <summary>
		/// 机构名称
		/// </summary>
		public string institutionname; 
		/// <summary>
		/// 市场指示符
		/// </summary>
		public string marketindicator; 
		/// <summary>
		/// 行情查询ID
		/// </summary>
		public string mdReqid; 
		/// <summary>
		/// 债券名称
		/// </summary>
		public string name; 
		/// <summary>
		/// DOWN净价
		/// </summary>
		public decimal netprice; 
		/// <summary>
		/// GW3订单号
		/// </summary>
		public string orderid; 
		/// <summary>
		/// 报价数量（万元）
		/// </summary>
		public decimal orderqty; 
		/// <summary>
		/// 报价类型：edx 电子，voice 语音，ipg 创新
		/// </summary>
		public string ordtype; 
		/// <summary>
		/// 订单所属交易账户姓名
		/// </summary>
		public string partyname; 
        /// <summary>
        /// 订单所属交易账户ID
        /// </summary>
        public string partysubid;
        /// <summary>
		/// 订单所属交易账户
		/// </summary>
		public string partysubname; 
		/// <summary>
		/// DOWN全价
		/// </summary>
		public decimal price; 
		/// <summary>
		/// 报出方订单编号
		/// </summary>
		public string quantid; 
		/// <summary>
		/// 报出方报价编号
		/// </summary>
		public string quoteid; 
		/// <summary>
		/// 结果说明
		/// </summary>
		public string remark; 
		/// <summary>
		/// 风控状态
		/// </summary>
		public string result; 
		/// <summary>
		/// 是否强制风控
		/// </summary>
		public string riskmanualck; 
		/// <summary>
		/// 不通过原因
		/// </summary>
		public string rule; 
		/// <summary>
		/// 债券代码
		/// </summary>
		public string securityid; 
		/// <summary>
		/// 用户选做交易场所
		/// </summary>
		public string selfselectvenues; 
		/// <summary>
		/// 债券结算速度标志
		/// </summary>
		public string settltype; 
		/// <summary>
		/// 报价方向
		/// </summary>
		public string side; 
		/// <summary>
		/// 债券代码
		/// </summary>
		public string symbol; 
		/// <summary>
		/// 债券类型
		/// </summary>
		public string symboltype; 
		/// <summary>
		/// IP地址与端口
		/// </summary>
		public string terminal; 
		/// <summary>
		/// 有效期指示
		/// </summary>
		public string timeinforce; 
		/// <summary>
		/// 交易日期
		/// </summary>
		public string tradedate; 
		/// <summary>
		/// 交易员ID
		/// </summary>
		public string traderid; 
		/// <summary>
		/// 交易员名称
		/// </summary>
		public string tradername; 
		/// <summary>
		/// 业务类型，1：现券即期， 4：远期
		/// </summary>
		public string type; 
		/// <summary>
		/// 订单更新时间
		/// </summary>
		public string updatetime; 
		/// <summary>
		/// 用户ID
		/// </summary>
		public string userid; 
		/// <summary>
		/// 用户名称
		/// </summary>
		public string username; 
		/// <summary>
		/// 到期时间
		/// </summary>
		public string validuntitime; 
		/// <summary>
		/// 本方所属交易场所列表
		/// </summary>
		public string venues; 
		/// <summary>
		/// 随机数
		/// </summary>
		public string venuesrdmnum; 
		/// <summary>
		/// 用户是否选择交易对手
		/// </summary>
		public string venuesselectf; 
		/// <summary>
		/// VenueTypeGW
		/// </summary>
		public string venuetypegw; 
		/// <summary>
		/// 报价方用户标识
		/// </summary>
		public string venueusersid; 
		/// <summary>
		/// 是否全量成交
		/// </summary>
		public string wholeflag;
		/// <summary>
		/// 到期收益率
		/// </summary>
		public decimal @yield;
    }
}
