/*
 * Body for DistributionHandler.UpdateActive: a record id with an activeStatus string.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class BondActiveRequest
    {
        public int id { get; set; }


        public string activeStatus { get; set; }
    }
}
