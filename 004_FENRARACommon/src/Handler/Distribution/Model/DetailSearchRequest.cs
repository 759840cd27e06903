/*
 * Body for DistributionHandler.DetailSearch, holding only bondShortName.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class DetailSearchRequest
    {
        public string bondShortName { get; set; }
    }
}
