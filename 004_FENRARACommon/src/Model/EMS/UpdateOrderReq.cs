namespace FENRARA.Common.Model.EMS
{
    /// <summary>
    /// Request of EMS updateExecOrder: the order, its price and the valet (customer) details, each
    /// a comma-joined list when several valet rows are given.
    /// </summary>
    public class UpdateOrderReq
    {
        public string OrderId { get; set; }
        public string Price { get; set; }
        public string Info1 { get; set; }
        public string InstitutionID { get; set; }
        public string InstitutionName { get; set; }
        public string TraderID { get; set; }
        public string TraderName { get; set; }
        public string Info2 { get; set; }
        public string Info5 { get; set; }
        public string TradeMethod { get; set; }
        public string Info6 { get; set; }
    }
}
