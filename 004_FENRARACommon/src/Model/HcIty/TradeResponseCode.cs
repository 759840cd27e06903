namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Reply of TradeOperate. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class TradeResponseCode
    {
    }
}
