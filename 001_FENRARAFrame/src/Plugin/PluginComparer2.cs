/*
 * Orders plugins by descending Tag, the reverse of PluginComparer, returning 1 when x has the
 * smaller Tag.
 */
using System.Collections.Generic;

namespace FENRARA.Frame.Plugin
{
    /// <summary>
    /// 插件排序  降序
    /// </summary>
    public class PluginComparer2 : IComparer<IPlugin>
    {
        public int Compare(IPlugin x, IPlugin y)
        {
            int r = 0;

            // For example, Tags 2 and 5 give 1, so the Tag-5 plugin sorts first.
            if (x.Tag < y.Tag)
            {
                r = 1;
            }

            if (x.Tag > y.Tag)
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
