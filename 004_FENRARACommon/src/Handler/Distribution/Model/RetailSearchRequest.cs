/*
 * Body for DistributionHandler.RetailSearch: channel name, retail status and bond short name
 * strings, each null when not set.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class RetailSearchRequest
    {
        public string retailChannelName { get; set; }
        public string retailStatus { get; set; }

        public string bondShortName { get; set; }

    }
}
