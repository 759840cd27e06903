namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Price or trade push of the trade server (bond.price.out, bond.trade.out). Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class TradeSvrMQ
    {
    }
}
