/*
 * Plain market-data row of eight string properties: BondCode, Side, Settlement, Price, Volume,
 * Venues, MdEntryTime and PartyName. Price, Volume and the entry time are held as text with no
 * parsing, so formatting and numeric checks fall to whoever fills or reads the row. Every field
 * starts null.
 */
namespace FENRARA.Common.Model.HcIty
{
    public class BondMdPo
    {
        private string bondCode;
        private string mdEntryTime;
        private string partyName;
        private string price;

        private string side;
        private string settlement;
        private string venues;
        private string volume;

        public string BondCode
        {
            get { return bondCode; }
            set { bondCode = value; }
        }

        public string Side
        {
            get { return side; }
            set { side = value; }
        }

        public string Settlement
        {
            get { return settlement; }
            set { settlement = value; }
        }

        public string Price
        {
            get { return price; }
            set { price = value; }
        }

        public string Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public string Venues
        {
            get { return venues; }
            set { venues = value; }
        }

        public string MdEntryTime
        {
            get { return mdEntryTime; }
            set { mdEntryTime = value; }
        }

        public string PartyName
        {
            get { return partyName; }
            set { partyName = value; }
        }
    }
}
