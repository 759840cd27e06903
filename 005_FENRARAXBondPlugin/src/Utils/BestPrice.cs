using System.Collections.Generic;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// The best price of one side (PriceHandler.GenBestPrice): price, summed size, the venues
    /// quoting it (one name or "多家") and the settlement types seen ("1,2,").
    /// </summary>
    public class BestPrice
    {
        public decimal MDEntryPx { get; set; }
        public long MDEntrySize { get; set; }
        public string BestDisplayVenues { get; set; }
        public List<string> BestVenues { get; set; }
        public string SettlType { get; set; }
    }
}
