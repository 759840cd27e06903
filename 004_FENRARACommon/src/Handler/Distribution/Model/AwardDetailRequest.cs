/*
 * Body for DistributionHandler.InsertButtom: an id, winning yield, price and amount, and a status
 * that is "W" unless the caller sets another.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class AwardDetailRequest
    {
        public int id { get; set; }


        public decimal winningYield { get; set; }

        public decimal winningPriced { get; set; }

        public decimal winningAmount { get; set; }
        public string status { get; set; } = "W";

    }
}
