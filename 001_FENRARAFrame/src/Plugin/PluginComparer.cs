/*
 * Orders plugins by ascending Tag, returning -1, 0 or 1. PluginBroadCast uses it to fix the
 * notification order.
 */
using System.Collections.Generic;

namespace FENRARA.Frame.Plugin
{
    /// <summary>
    /// 插件排序  升序
    /// </summary>
    public class PluginComparer : IComparer<IPlugin>
    {
        public int Compare(IPlugin x, IPlugin y)
        {
            int r = 0;

            // For example, Tags 5 and 2 give 1, so the Tag-5 plugin sorts after the Tag-2 one.
            if (x.Tag > y.Tag)
            {
                r = 1;
            }

            if (x.Tag < y.Tag)
            {
                r = -1;
            }

            if (x.Tag == y.Tag)
            {
                r = 0;
            }

            return r;
        }

    }
}
