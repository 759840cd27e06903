/*
 * Response holder pairing Code and Errormsg strings with two result lists: Msg of Adbchoices and
 * Msg2 of Adbchoicesvalues. Both lists start empty rather than null, though their setters accept
 * any value, including null.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.HcIty
{
    public class AdbchoicesRes
    {
        private string code;

        private string errormsg;
        private List<Adbchoices> msg = new List<Adbchoices>();
        private List<Adbchoicesvalues> msg2 = new List<Adbchoicesvalues>();

        public string Code
        {
            get { return code; }
            set { code = value; }
        }


        public List<Adbchoices> Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        public List<Adbchoicesvalues> Msg2
        {
            get { return msg2; }
            set { msg2 = value; }
        }

        public string Errormsg
        {
            get { return errormsg; }
            set { errormsg = value; }
        }
    }
}
