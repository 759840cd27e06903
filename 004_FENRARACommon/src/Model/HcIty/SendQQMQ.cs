namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Push of garriza.send.qq. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class SendQQMQ
    {
    }
}
