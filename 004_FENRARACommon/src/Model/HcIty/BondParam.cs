/*
 * Search criteria object whose properties each wrap one private field without adding logic.
 * Multi-choice criteria are string lists that start empty. Asks, Bids, Price and Tradedate are
 * two-element string arrays, while Code, PriceType, PublishYear and Trader are single strings.
 * PageIndex and PageSize are integers. Nothing here checks that the criteria are consistent with
 * each other, so a consumer must interpret and validate them.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.HcIty
{
    public class BondParam
    {
        /// <summary>
        /// Asks, Bids, Price and Tradedate all start as two-element arrays with both slots null;
        /// callers fill the slots by index, and an unset slot stays null.
        /// </summary>
        private string[] asks = new string[2];

        private string[] bids = new string[2];

        private List<string> bondClass = new List<string>();

        private List<string> bondRating = new List<string>();
        private string code;
        private List<string> cityInvestment = new List<string>();
        private List<string> coupontype = new List<string>();
        private List<string> cumRights = new List<string>();

        private List<string> exchange = new List<string>();
        private List<string> guarantee = new List<string>();
        private List<string> issuerRating = new List<string>();
        private List<string> maturityDate = new List<string>();
        /// <summary>
        /// Both default to 0, and nothing here checks that they are positive, so a consumer must
        /// guard against a zero page size.
        /// </summary>
        private int pageIndex;
        private int pageSize;
        private List<string> perpetual = new List<string>();
        private string[] price = new string[2];


        private string priceType;
        private List<string> publisher = new List<string>();
        private string publishYear;

        /// <summary>
        /// Unlike the other arrays, status has no initializer and stays null until Status is
        /// assigned, so readers must check for null before indexing it.
        /// </summary>
        private string[] status;


        private string[] tradedate = new string[2];

        private string trader;

        /// <summary>
        /// Each list property returns the live list, so adding through the getter changes this
        /// object; the setter swaps the reference and accepts null.
        /// </summary>
        public List<string> BondClass
        {
            get { return bondClass; }
            set { bondClass = value; }
        }

        public List<string> Exchange
        {
            get { return exchange; }
            set { exchange = value; }
        }

        public List<string> MaturityDate
        {
            get { return maturityDate; }
            set { maturityDate = value; }
        }

        public List<string> Coupontype
        {
            get { return coupontype; }
            set { coupontype = value; }
        }

        public List<string> BondRating
        {
            get { return bondRating; }
            set { bondRating = value; }
        }

        public List<string> IssuerRating
        {
            get { return issuerRating; }
            set { issuerRating = value; }
        }

        public List<string> Guarantee
        {
            get { return guarantee; }
            set { guarantee = value; }
        }

        public List<string> CityInvestment
        {
            get { return cityInvestment; }
            set { cityInvestment = value; }
        }

        public List<string> CumRights
        {
            get { return cumRights; }
            set { cumRights = value; }
        }

        public List<string> Perpetual
        {
            get { return perpetual; }
            set { perpetual = value; }
        }

        /// <summary>
        /// Price holds its two slots as strings rather than numbers, so parsing them and ordering
        /// one against the other are left to the consumer.
        /// </summary>
        public string[] Price
        {
            get { return price; }
            set { price = value; }
        }

        public string PriceType
        {
            get { return priceType; }
            set { priceType = value; }
        }

        public List<string> Publisher
        {
            get { return publisher; }
            set { publisher = value; }
        }

        public string PublishYear
        {
            get { return publishYear; }
            set { publishYear = value; }
        }

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public string[] Status
        {
            get { return status; }
            set { status = value; }
        }

        public string Trader
        {
            get { return trader; }
            set { trader = value; }
        }

        /// <summary>
        /// Setting Bids or Asks replaces the array outright, and nothing enforces the two-slot
        /// length after that.
        /// </summary>
        public string[] Bids
        {
            get { return bids; }
            set { bids = value; }
        }

        public string[] Asks
        {
            get { return asks; }
            set { asks = value; }
        }


        public string[] Tradedate
        {
            get { return tradedate; }
            set { tradedate = value; }
        }

        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }


        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
    }
}
