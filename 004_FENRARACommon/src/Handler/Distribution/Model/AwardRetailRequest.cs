/*
 * Body for DistributionHandler.InsertTop: an id with winning yield, price and amount and the limit
 * and total multiples, all decimals that are 0 when unset.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class AwardRetailRequest
    {
        public int id { get; set; }


        public decimal winningYield { get; set; }

        public decimal winningPriced { get; set; }

        public decimal winningAmount { get; set; }


        public decimal limitMultiples { get; set; }

        public decimal totalMultiples { get; set; }

    }
}
