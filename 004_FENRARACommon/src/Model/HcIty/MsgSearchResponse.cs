namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Reply of the quote message search. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class MsgSearchResponse
    {
    }
}
