/*
 * Body for DistributionHandler.DetailSearch1: bond name, tender institution and dealer, start and
 * end date strings, and a status that is "W" unless set.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class DetailSearchRequest1
    {
        public string bondShortName { get; set; }

        public string tenderInstitution { get; set; }

        public string tenderDealer { get; set; }

        public string endDate { get; set; }

        public string startDate { get; set; }

        public string status { get; set; } = "W";
    }
}
