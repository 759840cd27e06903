/*
 * Models a response envelope with a code, a message, and the client, client update, web and app
 * URLs that ConfInfo.ServerUrl holds.
 */
using FENRARA.Common.Utils;
using System.Drawing.Printing;

namespace FENRARA.Frame.Utils
{
    public class ServerUrl
    {
        public string Code { get; set; }
        public string Msg { get; set; }
        public UrlDetail Data { get; set; }
    }

    public class UrlDetail
    {
        public string Client { get; set; }
        public string ClientUpdate { get; set; }
        public string Web { get; set; }
        public string App { get; set; }
    }
}
