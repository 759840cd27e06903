/*
 * Holds five string auto-properties with no logic, all null until assigned.
 */
namespace FENRARA.Common.Model.Garriza
{
    public class WebParamter
    {
        public string username { get; set; }
        public string sid { get; set; }

        public string ws { get; set; }
        public string web { get; set; }

        public string takerId
        {
            get;
            set;
        }

    }

}
