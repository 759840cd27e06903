/*
 * Plain holder of five settable values with no behavior: amt, bondShortName, institution, term and
 * yield, the same names BondRetailInfo carries among its fields.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class InfoContent
    {
        public decimal amt
        {
            get; set;
        }
        public string bondShortName
        {
            get; set;
        }
        public string institution
        {
            get; set;
        }
        public string term
        {
            get; set;
        }
        public decimal yield
        {
            get; set;
        }
    }
}
