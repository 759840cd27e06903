/*
 * Holds a bond identifier and a venue as two string properties over private fields, both null
 * until set.
 */
namespace FENRARA.Common.Model.Garriza
{
    public class QQHistoryReq
    {
        private string bondid;
        private string venue;
        public string Bondid
        {
            get { return bondid; }
            set { bondid = value; }
        }
        public string Venue
        {
            get { return venue; }
            set { venue = value; }
        }
    }

}
