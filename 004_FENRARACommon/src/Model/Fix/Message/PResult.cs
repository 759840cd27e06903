/*
 * Reply object adding RequestID and four Info strings, each starting empty, to the inherited Code
 * and Msg; ToString renders all seven in one bracketed line.
 */
using System;

namespace FENRARA.Common.Model.Fix.Message
{
    public class PResult : BaseReplyPo
    {
        public string RequestID = String.Empty;
        public string Info1 = String.Empty;
        public string Info2 = String.Empty;
        public string Info3 = String.Empty;
        public string Info4 = String.Empty;

        public override String ToString()
        {
            return "PResult [Code=" + Code + ", Msg=" + Msg + ", RequestID=" + RequestID + ",Info1=" + Info1 + ", Info2=" + Info2 + ", Info3=" + Info3 + ", Info4=" + Info4 + "]";

        }
    }
}
