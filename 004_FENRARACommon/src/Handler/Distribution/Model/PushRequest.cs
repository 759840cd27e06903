/*
 * Body for DistributionHandler.push: a record id and a qqCode string.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class PushRequest
    {

        public int id { get; set; }
        public string qqCode { get; set; }
    }
}
