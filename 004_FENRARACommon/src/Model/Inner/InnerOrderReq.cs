namespace FENRARA.Common.Model.Inner
{
    /// <summary>
    /// Internal fill or cancel notice for one order. Every field is a string exactly as it was
    /// received, including the quantities and prices.
    /// </summary>
    public class  InnerOrderReq
    {
        /// <summary>
        /// ClOrdID
        /// </summary>
        public string ClOrdID;
        /// <summary>
        /// 成交数量
        /// </summary>
        public string LastQty;
        /// <summary>
        /// 成交价格
        /// </summary>
        public string LastPx;
        /// <summary>
        /// 执行类型(EXECTYPE),10-订单已修改,11-部分成交，12-部分撤单,F-成交,4-撤单
        /// </summary>
        public string ExecType;
        /// <summary>
        /// 柜台系统全局唯一的订单ID
        /// </summary>
        public string OrderID;
        /// <summary>
        /// 成交对手方编号
        /// </summary>
        public string CounterPartyID;
        /// <summary>
        /// 成交对手方名称
        /// </summary>
        public string CounterPartyName;
        /// <summary>
        /// 成交对手方的分支机构编号
        /// </summary>
        public string CounterPartySubID;
        /// <summary>
        /// 成交对手方的分支机构名称
        /// </summary>
        public string CounterPartySubName;
        /// <summary>
        /// 发送方名字
        /// </summary>
        public string Lastpartyname;
        /// <summary>
        /// 拒绝原因
        /// </summary>
        public string Rejecterreason;
        /// <summary>
        /// OrderQty
        /// </summary>
        public string OrderQty;
        /// <summary>
        ///StrategyOrderId
        /// </summary>
        public string StrategyOrderId;
        /// <summary>
        /// Plain fields with no defaults, so both are null unless they are set.
        /// </summary>
        public string SettlType;
       public string TradeMethod;//成交方式
    }
}
