/*
 * Filter body for DistributionHandler.Search: a user id, issue start and end date strings, and
 * string arrays for rating, term, coupon type, issuer, issuer type and issue status. It also has
 * NotIn arrays for rating, issuer and issuer type; arrays left unset are null.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class BondInfoRequest
    {

        public string[] issuerRatingNotIn { get; set; }

        public string userId { get; set; }

        public string issueStartDate { get; set; }
        public string issueEndDate { get; set; }
        public string[] issuerRatingList { get; set; }

        public string[] issueTerm { get; set; }

        public string[] cuponType { get; set; }

        public string[] bondIssuer { get; set; }


        public string[] bondIssuerNotIn { get; set; }

        public string[] issuerType { get; set; }

        public string[] issuerTypeNotIn { get; set; }

        public string[] issueStatus { get; set; }


    }
}
