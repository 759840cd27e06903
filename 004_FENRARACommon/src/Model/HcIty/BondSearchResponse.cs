/*
 * Search result holding Code, Errormsg, a Count and a Msg list of IBond. Msg starts null, not
 * empty, and Count is set separately, so it need not equal Msg.Count.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.HcIty
{
    public class BondSearchResponse
    {
        private int count;
        private string code;

        private string errormsg;

        private List<IBond> msg;

        public int Count
        {
            get { return count; }
            set { count = value; }
        }


        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public string Errormsg
        {
            get { return errormsg; }
            set { errormsg = value; }
        }

        public List<IBond> Msg
        {
            get { return msg; }
            set { msg = value; }
        }
    }
}
