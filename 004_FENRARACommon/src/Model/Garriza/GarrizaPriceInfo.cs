/*
 * Holds one price level row as auto-implemented string properties, a Bid group and an Ofr group,
 * all null until set.
 */
namespace FENRARA.Common.Model.Garriza
{
    public class GarrizaPriceInfo
    {
        public string PriceLevel
        {
            get;
            set;
        }
        public string BondCode
        {
            get;
            set;
        }
        public string BidName
        {
            get;
            set;
        }
        /// <summary>
        /// Amounts and prices are text, so comparing or sorting them as strings places "9.5" after
        /// "10.2"; numeric use needs parsing first.
        /// </summary>
        public string BidAmount
        {
            get;
            set;
        }
        public string BidPrice
        {
            get;
            set;
        }

        public string BidSettle
        {
            get;
            set;
        }
        public string BidTime
        {
            get;
            set;
        }
        public string BidTimeTf
        {
            get;
            set;
        }
        public string OfrPrice
        {
            get;
            set;
        }
        public string OfrAmount
        {
            get;
            set;
        }
        public string OfrName
        {
            get;
            set;
        }
        public string OfrSettle
        {
            get;
            set;
        }
        public string OfrTime
        {
            get;
            set;
        }
        public string OfrTimeTf
        {
            get;
            set;
        }
        /// <summary>
        /// Spelled Firmflag here, differing in case from the firmflag properties of the order and
        /// execution classes.
        /// </summary>
        public string Firmflag
        {
            get;
            set;
        }
    }
}
