namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Reply of the market-price search. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class MarketPriceSearchRes
    {
    }
}
