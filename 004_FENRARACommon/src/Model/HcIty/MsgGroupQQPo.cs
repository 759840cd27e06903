namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// A group chat message to publish. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class MsgGroupQQPo
    {
    }
}
