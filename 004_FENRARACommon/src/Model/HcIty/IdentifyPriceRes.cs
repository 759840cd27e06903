/*
 * Holds a response code, a list of result entries and an error message. The list stays null until
 * assigned, so callers must check it before iterating.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.HcIty
{
    public class IdentifyPriceRes
    {
        string code;

        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        List<IdentifyPriceRsltPo> msg;

        public List<IdentifyPriceRsltPo> Msg
        {
            get { return msg; }
            set { msg = value; }
        }
        string errormsg;

        public string Errormsg
        {
            get { return errormsg; }
            set { errormsg = value; }
        }

    }
}
