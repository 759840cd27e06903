/*
 * Sorts MsgPo items newest first by comparing their UpdateTime values in reverse order.
 */
using System;
using System.Collections.Generic;
using FENRARA.XBond.Plugin.CustomUI;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    public class TimeSort : IComparer<MsgPo>
    {
        public int Compare(MsgPo x, MsgPo y)
        {
            return y.UpdateTime.CompareTo(x.UpdateTime);
        }
    }
}
