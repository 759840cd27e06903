/*
 * Search reply with Code, Errormsg, a Count and a Msg list of IDeal. Msg starts as an empty list,
 * while Count is a separate integer that is not derived from the list.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.HcIty
{
    public class DealSearchRes
    {
        private string code;

        private string errormsg;

        private List<IDeal> msg = new List<IDeal>();

        private int count;

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public List<IDeal> Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        public string Errormsg
        {
            get { return errormsg; }
            set { errormsg = value; }
        }

        public int Count
        {
            get { return count; }
            set { count = value; }
        }
    }
}
