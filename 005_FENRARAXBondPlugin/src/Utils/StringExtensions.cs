using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// Extension forms of the CommonUtils conversions and tree walk, as the callers write them.
    /// </summary>
    public static class StringExtensions
    {
        public static string ConvertTimeFormat(this string time)
        {
            return CommonUtils.ConvertTimeFormat(time);
        }

        public static decimal? ConvertToDecimalOrNull(this string obj)
        {
            return CommonUtils.ConvertToDecimalOrNull(obj);
        }

        public static T GetParentObject<T>(this DataGridRow row) where T : FrameworkElement
        {
            return CommonUtils.GetParentObject<T>(row);
        }
    }
}
