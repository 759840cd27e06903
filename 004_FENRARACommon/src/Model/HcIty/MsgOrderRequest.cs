namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Request of ordering from a quote message. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class MsgOrderRequest
    {
    }
}
