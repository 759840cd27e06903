/*
 * Holds user, venue, bond identifier and price values as plain accessors over private fields;
 * price is a decimal defaulting to 0.
 */
namespace FENRARA.Common.Model.Garriza
{
    public class GarrizaPriceInfoReq
    {
        private string username;
        private string venues;
        private string bondid;
        private string _bond_id;

        private decimal _price;

        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        public string Venues
        {
            get { return venues; }
            set { venues = value; }
        }
        public string Bondid
        {
            get { return bondid; }
            set { bondid = value; }
        }

        /// <summary>
        /// bond_id has its own field, separate from Bondid; setting one leaves the other unchanged.
        /// </summary>
        public string bond_id
        {
            get { return _bond_id; }
            set { _bond_id = value; }
        }

        public decimal price
        {
            get { return _price; }
            set { _price = value; }
        }
    }
}
