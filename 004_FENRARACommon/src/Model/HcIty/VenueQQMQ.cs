namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// QQ notice of a venue order: pushed on garriza.inner.venueqq and sent by hand with
    /// ManualSendQQ.
    /// </summary>
    public class VenueQQMQ
    {
        public string Venue { get; set; }
        public string Content { get; set; }
        public string OrderID { get; set; }
        public string ClOrdID { get; set; }
    }
}
