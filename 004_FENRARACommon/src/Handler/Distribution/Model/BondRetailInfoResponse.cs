/*
 * List reply for retail searches, plus the BondRetailInfo row that
 * DistributionHandler.RetailSearch returns and that Subscribe caches and relays on pushes. The row
 * raises no change notifications.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace FENRARA.Common.Handler.Distribution.Model
{
    public class BondRetailInfoResponse
    {
        public string code;
        public List<BondRetailInfo> data;
    }

    public class BondRetailInfo
    {
        public int id { get; set; }

        public int bondId { get; set; }

        public string bondShortName { get; set; }
        public string retailChannelName { get; set; }

        public DateTime retailTime { get; set; }

        public string dealer { get; set; }

        public string retailInfo { get; set; }

        public string retailData { get; set; }

        public string retailStatus { get; set; }

        public string updateUser { get; set; }

        public DateTime updateTime { get; set; }


        public decimal amt { get; set; }
        public string bondShortName1 { get; set; }
        public string institution { get; set; }

        public string term { get; set; }

        public decimal yield { get; set; }
        /// <summary>
        /// Visible only when retailStatus is exactly "P"; any other value, null included, gives
        /// Hidden, which still reserves layout space.
        /// </summary>
        public Visibility retailStatusV
        {
            get
            {
                return retailStatus == "P" ? Visibility.Visible : Visibility.Hidden;
            }
        }
    }
}
