namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 订单查询返回条件
    /// </summary> 
    public class Order
    { 
        /// <summary>
        /// 预约交易/条件单 null 预约单  1 预约
        /// </summary>
        public string WholeFlag { get; set; }
        /// <summary>
        /// 债券ID
        /// </summary>
        public string Symbol { get; set; } 

        /// <summary>
        /// 买卖方向
        /// </summary>
        public string Side { get; set; }

        /// <summary>
        /// 债券简称
        /// </summary>
        public string SymbolName { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 全净价
        /// </summary>
        public decimal NetPrice { get; set; }

        /// <summary>
        /// 净价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 结算方式
        /// </summary>
        public string SettlType { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public string OrderStatus { get; set; }

        /// <summary>
        /// 下单量
        /// </summary>
        public decimal Qty { get; set; }
        
        /// <summary>
        /// 特别备注，用于OCO订单
        /// </summary>
        public string Info3 { get; set; }

        /// <summary>
        ///  交易来源
        /// </summary>
        public string CrossVenues { get; set; }

        /// <summary>
        ///  tbook网关（单场所）
        /// </summary>
        public string SelfSelectVenues { get; set; }

        /// <summary>
        /// 剩余量
        /// </summary>
        public decimal UnOpenQty { get; set; }
        
        /// <summary>
        ///  fok/ioc的剩余超时时间
        /// </summary>
        public string IocTimeOut { get; set; }

        /// <summary>
        /// 名称:承兑行/交易对手/...
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 交易账户
        /// </summary>
        public string Partysubname { get; set; }

        /// <summary>
        /// 下单量2
        /// </summary>
        public decimal Qty2 { get; set; } 

        /// <summary>
        /// 下单时间
        /// </summary>
        public string TransactTime { get; set; } 

        /// <summary>
        /// 成交量
        /// </summary>
        public decimal CumQty { get; set; }

        /// <summary>
        /// 剩余量
        /// </summary>
        public decimal Surplus { get { return Qty - CumQty; } }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// 机构名称
        /// </summary>
        public string InstitutionName { get; set; } 
    }
}
