namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Reply of the group list search and upkeep. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class QQGroupListRes
    {
    }
}
