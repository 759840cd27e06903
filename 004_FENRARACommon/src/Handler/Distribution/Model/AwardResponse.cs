/*
 * Reply shape returned by DistributionHandler.SearchById: a code string and a single Award in
 * data, both held as public fields.
 */
using System;

namespace FENRARA.Common.Handler.Distribution.Model
{
    public class AwardResponse
    {
        public string code;
        public Award data;
    }


    /// <summary>
    /// One bond issue with its award outcome: issue identity and schedule strings, push and note
    /// status strings, and decimal winning yield, price, multiples and amount. Decimals left unset
    /// are 0, and updateTime defaults to DateTime.MinValue.
    /// </summary>
    public class Award
    {
        public string bondIssuer { get; set; }
        public string bondShortName { get; set; }
        public string cuponType { get; set; }
        public int id { get; set; }

        public decimal issueAmount { get; set; }

        public string issueEndDate { get; set; }
        public string issueStartDate { get; set; }
        public string issueStatus { get; set; }
        public string issueTerm { get; set; }

        public string issuerType { get; set; }
        public string noteStatus { get; set; }
        public string pushStatus { get; set; }
        public string securityId { get; set; }

        public DateTime updateTime { get; set; }


        public string primaryDealers { get; set; }
        public string tenderMethod { get; set; }

        public string tenderObject { get; set; }

        public decimal winningYield { get; set; }

        public decimal winningPrice { get; set; }

        public decimal limitMultiples { get; set; }

        public decimal totalMultiples { get; set; }

        public decimal winningAmount { get; set; }

    }
}
