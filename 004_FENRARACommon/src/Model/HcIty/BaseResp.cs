/*
 * Minimal response shape holding Code, Msg and Errormsg as plain strings, each null until set; no
 * logic links the three.
 */
namespace FENRARA.Common.Model.HcIty
{
    public class BaseResp
    {
        private string code;

        private string errormsg;

        private string msg;

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public string Msg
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
