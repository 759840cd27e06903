/*
 * A plain data holder with only auto-implemented string properties and no logic, so each value is
 * kept exactly as the filling code sets it. Any property never set stays null.
 */
namespace FENRARA.Common.Model.Export
{
    /// <summary>
    /// One exported CSV row of the history screens (deals, orders, risks, messages, agency); every
    /// column is text.
    /// </summary>
    public class ExportPo
    {
        /// <summary>
        /// ClOrdID, Orderid, RefOrderID and StrategyOrderId are separate properties; filling one
        /// never fills another.
        /// </summary>
        public string ClOrdID { get; set; }
        public string Content { get; set; }
        public string ContentType { get; set; }
        public string CounterPartyName { get; set; }
        public string CounterPartySubName { get; set; }
        public string Createtime { get; set; }
        public string CrossVenues { get; set; }
        public string ExecID { get; set; }
        public string ExecQty { get; set; }
        /// <summary>
        /// Date and time are split into two strings, and nothing here checks or parses either, so
        /// their format is whatever the filler writes.
        /// </summary>
        public string ExecutionDate { get; set; }
        public string ExecutionTime { get; set; }
        public string FirmFlag { get; set; }
        public string FolderName { get; set; }
        public string HeaderTitle { get; set; }
        public string Indicator { get; set; }
        public string Indicatorlimitvalue { get; set; }
        public string Indicatorsource { get; set; }
        public string Indicatorvalue { get; set; }
        /// <summary>
        /// Prices and quantities are held as text, so no rounding or number format is applied here;
        /// the given string is kept as is.
        /// </summary>
        public string LastPx { get; set; }
        public string LastQty { get; set; }
        public string Level { get; set; }
        public string MyDealer { get; set; }
        public string NetPrice { get; set; }
        public string Orderid { get; set; }
        public string OrderStatus { get; set; }
        public string Presult { get; set; }
        public string Price { get; set; }
        public string Ptime { get; set; }
        public string Qty { get; set; }
        public string RefOrderID { get; set; }
        public string Remark { get; set; }
        public string Result { get; set; }
        public string SalesID { get; set; }
        public string SecurityID { get; set; }
        public string SettlType { get; set; }
        public string Side { get; set; }
        public string Source { get; set; }
        public string STCCode { get; set; }
        public string StrategyOrderId { get; set; }
        public string Symbol { get; set; }
        public string TimeInForce { get; set; }
        public string Tradedate { get; set; }
        public string Type { get; set; }
        public string UpdateDate { get; set; }
        public string UpdateTime { get; set; }
        /// <summary>
        /// Veneues and VenuesSelectDisplay are independent strings; setting one leaves the other
        /// unchanged.
        /// </summary>
        public string Veneues { get; set; }
        public string VenuesSelectDisplay { get; set; }
    }
}
