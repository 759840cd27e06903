namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Reply of ignoring a quote message. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class MsgIgnoreResponse
    {
    }
}
