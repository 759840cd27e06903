/*
 * List reply for bond searches, plus the BondIssueInfo row that DistributionHandler.Search
 * returns. Besides plain issue, rating, tender and winning fields, the row derives WPF Visibility
 * values from its push and note status strings.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace FENRARA.Common.Handler.Distribution.Model
{
    public class BondIssueInfoResponse
    {
        public string code;
        public List<BondIssueInfo> data;
    }

    public class BondIssueInfo
    {
        public int id { get; set; }

        public string securityId { get; set; }

        public string bondShortName { get; set; }
        public string activeStatus { get; set; }

        public string issueStartDate { get; set; }
        public string issueEndDate { get; set; }
        public string issueTerm { get; set; }

        public decimal issueYield { get; set; }

        public decimal issuePrice { get; set; }

        public decimal issueAmount { get; set; }

        public string bondRating { get; set; }
        public string issuerRating { get; set; }
        public string bondIssuer { get; set; }
        public string cuponType { get; set; }
        public string issuerType { get; set; }

        public string issueStatus { get; set; }

        public string paymentDate { get; set; }

        public string primaryDealers { get; set; }

        public string market { get; set; }
        public string tenderMethod { get; set; }

        public string tenderObject { get; set; }

        public decimal winningYield { get; set; }

        public decimal winningPrice { get; set; }

        public decimal limitMultiples { get; set; }

        public decimal totalMultiples { get; set; }

        public decimal winningAmount { get; set; }

        public string pushStatus { get; set; }

        public DateTime pushTime { get; set; }

        public DateTime updateTime { get; set; }

        public string noteStatus { get; set; }

        /// <summary>
        /// pushV1 and pushV2 always take opposite values. A pushStatus of exactly "Y" hides V1 and
        /// shows V2; any other value, null included, shows V1 and hides V2. Hidden still reserves
        /// layout space, unlike Collapsed.
        /// </summary>
        public Visibility pushV1
        {
            get
            {
                return pushStatus == "Y" ? Visibility.Hidden : Visibility.Visible;
            }
        }
        public Visibility pushV2
        {
            get
            {
                return pushStatus == "Y" ? Visibility.Visible : Visibility.Hidden;
            }
        }
        /// <summary>
        /// Same pairing as pushV1 and pushV2, keyed on noteStatus. The class raises no change
        /// notifications, so a binding does not see a later status change on the same object.
        /// </summary>
        public Visibility noteV1
        {
            get
            {
                return noteStatus == "Y" ? Visibility.Hidden : Visibility.Visible;
            }
        }
        public Visibility noteV2
        {
            get
            {
                return noteStatus == "Y" ? Visibility.Visible : Visibility.Hidden;
            }
        }
        public string userId { get; set; }


    }
}
