namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Status push of a venue order's QQ notice (garriza.inner.orderstatus.venueqq).
    /// </summary>
    public class VenueQQStatusMQ
    {
        public string OrderID { get; set; }
        public string ClOrdID { get; set; }
    }
}
