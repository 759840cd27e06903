namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Request of TradeOperate. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class TradeRequest
    {
    }
}
