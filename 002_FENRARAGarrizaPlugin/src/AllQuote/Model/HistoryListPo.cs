/*
 * Holds one historical quote record as nine string properties, each a plain get/set over its own
 * private field. None of them validates, converts or raises a change notification, so prices,
 * volumes and times stay in whatever text form the caller assigns.
 */
namespace FENRARA.Garriza.Plugin.AllQuote.Model {
    public class HistoryListPo {

        private string maturityTerm;

        public string MaturityTerm {
            get { return maturityTerm; }
            set { maturityTerm = value; }
        }
        private string code;

        public string Code {
            get { return code; }
            set { code = value; }
        }
        private string shortName;

        public string ShortName {
            get { return shortName; }
            set { shortName = value; }
        }

        /// <summary>
        /// Price and Vol are strings rather than numbers, so any arithmetic or numeric sorting on
        /// them needs parsing first; null or empty text is stored exactly as given.
        /// </summary>
        private string price;

        public string Price {
            get { return price; }
            set { price = value; }
        }
        private string bondType;

        public string BondType {
            get { return bondType; }
            set { bondType = value; }
        }
        private string side;

        public string Side {
            get { return side; }
            set { side = value; }
        }
        private string source;

        public string Source {
            get { return source; }
            set { source = value; }
        }
        private string vol;

        public string Vol {
            get { return vol; }
            set { vol = value; }
        }
        private string updateTime;

        public string UpdateTime {
            get { return updateTime; }
            set { updateTime = value; }
        }

    }
}
