/*
 * Envelope wrapping one DealResponse in Msg alongside Code and Errormsg strings; Msg is null until
 * assigned, so readers should check it before use.
 */
namespace FENRARA.Common.Model.HcIty
{
    public class DealResponseCode
    {
        private string code;

        private string errormsg;

        private DealResponse msg;

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public DealResponse Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        public string Errormsg
        {
            get { return errormsg; }
            set { errormsg = value; }
        }
    }
}
