namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Reply of recognising quote messages. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class MsgDiscernResponse
    {
    }
}
