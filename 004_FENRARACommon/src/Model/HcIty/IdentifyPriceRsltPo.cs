/*
 * Holds one result entry entirely as strings: an operation, two yields, a side, a bond id, a
 * volume, a settlement value and the related text. Numbers such as the yields and the volume are
 * kept exactly as received, so callers must parse them and handle failures. Every field starts as
 * null.
 */
namespace FENRARA.Common.Model.HcIty
{
    public class IdentifyPriceRsltPo
    {
        string operation;

        public string Operation
        {
            get { return operation; }
            set { operation = value; }
        }
        string yield;

        public string Yield
        {
            get { return yield; }
            set { yield = value; }
        }
        /// <summary>
        /// Yield2 is a second yield slot independent of Yield; nothing here orders or relates the
        /// two.
        /// </summary>
        string yield2;

        public string Yield2
        {
            get { return yield2; }
            set { yield2 = value; }
        }
        string side;

        public string Side
        {
            get { return side; }
            set { side = value; }
        }
        string bond_id;

        public string Bond_id
        {
            get { return bond_id; }
            set { bond_id = value; }
        }
        string volume;

        public string Volume
        {
            get { return volume; }
            set { volume = value; }
        }
        string settlement;

        public string Settlement
        {
            get { return settlement; }
            set { settlement = value; }
        }
        string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

    }
}
