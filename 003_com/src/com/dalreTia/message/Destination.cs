/*
 * Destination that rejects any name containing '$', logging it and keeping the previous name,
 * before the base null and length checks run.
 */
using System;
using com.dalreTia.utils;

namespace com.dalreTia.message
{
    public class Destination : BaseDestination
    {
        public Destination() : base()
        {
        }

        public Destination(string szName) : base(szName)
        {
        }

        public override void setName(string szName)
        {
            if (szName != null && szName.IndexOf('$') >= 0)
            {
                CLog.printError(33, 0, "destination name not suppport '$' special character");
                return;
            }

            base.setName(szName);
        }
    };
}
