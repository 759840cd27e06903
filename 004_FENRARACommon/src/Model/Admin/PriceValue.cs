using System;

namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 报价查询返回条件
    /// </summary> 
    public class PriceValue
    {
        /// <summary>
        /// 固定的行情报价ID,用于展示不同交易方式对应不同报价的展示
        /// </summary>
        public string MDReqId { get; set; }

        /// <summary>
        /// 收益率
        /// </summary>
        public decimal Value { get; set; }

        /// <summary>
        /// 报价ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 交易所，为英文缩写,用于 tbook隔离场所逻辑
        /// </summary>
        public string VenueGW { get; set; }

        /// <summary>
        /// 交易所，为中文名称，用于展示和搜索，搜索时需要包含：交易所英文缩写和交易所中文名称
        /// </summary>
        public string Venue { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 报价日期
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 报价时间
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 数量的内部类型，等同 Qty，用于流动性指示
        /// </summary>
        private decimal lQty { get; set; }

        /// <summary>
        /// 结算类型
        /// </summary>
        public string SettlType { get; set; }

        /// <summary>
        /// 清算方式
        /// </summary>
        public string ClearingMethod { get; set; }

        /// <summary>
        /// 或有条款
        /// </summary>
        public string DeliveryType { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public string QuoteTransType { get; set; }

        /// <summary>
        /// 报价方所属交易账户
        /// </summary>
        public string PartySubID { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public Int32 SN { get; set; }

        /// <summary>
        /// 外部数量，等同 Qty，用于流动性指示
        /// </summary>
        private decimal eQty { get; set; }

        /// <summary>
        /// 收益率
        /// </summary>
        public decimal Yield { get; set; }

        /// <summary>
        /// 净价
        /// </summary>
        public decimal NetPrice { get; set; }

        /// <summary>
        /// 交易对手
        /// </summary>
        public string CounterPartySubID { get; set; }

        /// <summary>
        /// 是否显示匿名交易对手
        /// </summary>
        public string BargainFlag { get; set; }

        /// <summary>
        /// oco指令标识  null/空 单指令  OCO   -- oco指令
        /// </summary>
        public string OCOFlag { get; set; }

        /// <summary>
        /// 是否为限价单  true 限价单
        /// </summary>
        public bool IsFirmFlag { get; set; }

        /// <summary>
        /// 内部原因文字展示
        /// </summary>
        public string InternalFlag { get; set; }

        /// <summary>
        /// 对方账户名称
        /// </summary>
        public string CounterPartySubName { get; set; }
        /// <summary>
        /// 报价是否被禁用
        /// </summary>
        public bool isForbit { get; set; }

        /// <summary>
        ///  预约标记 null 预约单  1 预约
        /// </summary>
        public string WholeFlag { get; set; }

        /// <summary>
        /// 债券ID
        /// </summary>
        public string Securityid { get; set; }

        /// <summary>
        /// 买卖方向  1  B   ，   2  S
        /// </summary>
        public string Side { get; set; }

        /// <summary>
        /// 报价
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 分配量/成交量
        /// </summary>
        public string LastQty { get; set; } 
        
    }


}
