/*
 * Reply header fields; IsSuccess is true only when Code is exactly "0000", and a null Code gives
 * false.
 */
using System;


namespace FENRARA.Common.Model
{
    public class BaseReplyPo
    {
        public string Code;
        public string Msg;
        public int? IsAll;

        public Boolean IsSuccess()
        {
            return "0000".Equals(Code);
        }

    }
}
