namespace FENRARA.XBond.Plugin.Model.HomePage
{
    /// <summary>
    /// Best price of one side of a bond as the home page shows it: price, summed quantity, and the
    /// T+0, yuan and all-firm flags ("1"/"0").
    /// </summary>
    public class BestPrice1
    {
        public string bestPx { get; set; }
        public int bestQty { get; set; }
        public string bestT0 { get; set; }
        public string bestYuan { get; set; }
        public string isAllFirm { get; set; }
    }
}
