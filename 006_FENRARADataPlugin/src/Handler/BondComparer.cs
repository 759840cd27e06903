/*
 * Orders keys by the text before their first '-': a shorter prefix sorts first, so "99-x" comes
 * before "100-x", and prefixes of equal length use culture-aware string order.
 */
using System.Collections.Generic;

namespace FENRARA.Data.Plugin.Handler
{
    public class BondComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            string xx = x.Substring(0, x.IndexOf('-'));
            string yy = y.Substring(0, y.IndexOf('-'));
            int length = xx.Length.CompareTo(yy.Length);
            if (length == 0)
            {
                return xx.CompareTo(yy);
            }
            else
            {
                return length;
            }
        }
    }
}
