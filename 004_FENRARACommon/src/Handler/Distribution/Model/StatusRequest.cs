/*
 * Body for DistributionHandler.retailStatus: a record id and a retailStatus string.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class StatusRequest
    {
        public int id { get; set; }


        public string retailStatus { get; set; }
    }
}
