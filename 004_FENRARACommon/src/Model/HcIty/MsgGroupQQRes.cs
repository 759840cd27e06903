namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Reply of publishing a group chat message. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class MsgGroupQQRes
    {
    }
}
