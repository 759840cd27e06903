namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Request of the quote message reply. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class MsgReplyRequest
    {
    }
}
