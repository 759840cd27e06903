namespace FENRARA.Common.Model.HcIty
{
    /// <summary>
    /// Request of a venue's web QQ status. Its fields travel as JSON; no caller reads them.
    /// </summary>
    public class VenueQQStatusReq
    {
    }
}
