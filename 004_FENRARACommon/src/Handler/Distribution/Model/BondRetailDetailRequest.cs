/*
 * Body for DistributionHandler.DetailUpdate and DetailInsert, carrying a detail's identity, tender
 * values and winning values. Unlike the other members, bondRetailInfoId is a public field rather
 * than a property; DateTime members left unset hold DateTime.MinValue.
 */
using System;

namespace FENRARA.Common.Handler.Distribution.Model
{
    public class BondRetailDetailRequest
    {
        public int id { get; set; }

        public int bondId { get; set; }

        public string bondShortName { get; set; }
        public string tenderInstitution { get; set; }
        public string tenderDealer { get; set; }

        public decimal tenderYield { get; set; }

        public decimal tenderAmount { get; set; }

        public DateTime tenderTime { get; set; }
        public string status { get; set; }

        public decimal winningYield { get; set; }

        public decimal winningPrice { get; set; }

        public decimal winningAmount { get; set; }

        public DateTime updateTime { get; set; }

        public int bondRetailInfoId;

    }
}
