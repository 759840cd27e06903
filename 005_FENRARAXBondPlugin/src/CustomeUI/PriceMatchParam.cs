/*
 * Carries data only, and neither class has any logic. PriceMatchParam mixes auto-properties with
 * two public fields, OperationType and UpdataPrice; WPF data binding works with properties, not
 * fields. Most members are strings that stay null until set, IsFirm starts false and UpdataPrice
 * starts true, and OldOrder is null unless a caller supplies the order being changed.
 */
using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Fix.Message;
using System.Collections.Generic;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// 五档行情匹配条件
    /// </summary>
    public class PriceMatchParam
    {
        /// <summary>
        /// 操作方式
        /// </summary>
        public string OperationType;

        /// <summary>
        /// 客户ID
        /// </summary>
        public string SalesID { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string SalesName { get; set; }

        public string FolderName { get; set; }

        /// <summary>
        /// 全价标志 1P2F
        /// </summary>
        public string WholeFlag { get; set; }

        public string Symbol { get; set; }

        public string Side { get; set; }

        public string SymbolName { get; set; }

        public string OrderId { get; set; }

        /// <summary>
        /// 随机数
        /// </summary>
        public string RandomNum { get; set; }

        /// <summary>
        /// 开启定报价
        /// </summary>
        public bool IsFirm { get; set; }

        /// <summary>
        /// 自定义定价X万，客户参考量+x万
        /// </summary>
        public string CustomFirmAmount { get; set; }

        /// <summary>
        /// 全价
        /// </summary>
        public string NetPrice { get; set; }

        /// <summary>
        /// 净价
        /// </summary>
        public string Price { get; set; }

        public string SettlType { get; set; }

        public string NonfirmTime { get; set; }

        public string Terminal { get; set; }

        public string Info3 { get; set; }

        public string CrossVenues { get; set; }

        public string VenuesSelectF { get; set; }

        public string VenuesRdmNum { get; set; }

        public string SelfSelectVenues { get; set; }

        public string InstitutionID { get; set; }

        public string InstitutionName { get; set; }

        /// <summary>
        /// 交易员
        /// </summary>
        public string TraderID { get; set; }

        /// <summary>
        /// 交易员名称
        /// </summary>
        public string TraderName { get; set; }

        /// <summary>
        /// 准备修改的老订单
        /// </summary>
        public NewOrderSingle OldOrder { get; set; }

        /// <summary>
        ///是否更新五档行情数据 默认 true
        /// </summary>
        public bool UpdataPrice = true;
    }
    /// <summary>
    /// Groups one order with the other side's order and the prices that go with them, all as public
    /// fields.
    /// </summary>
    public class PriceMatchDetail
    {
        /// <summary>
        /// Both orders are null until the caller assigns them.
        /// </summary>
        public Order order;
        /// <summary>
        /// 对方发单内容
        /// </summary>
        public Order iocOrder;

        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public List<PriceValue> Prices = new List<PriceValue>();
    }
}
