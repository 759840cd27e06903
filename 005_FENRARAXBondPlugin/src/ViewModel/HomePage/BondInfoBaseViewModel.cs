/*
 * Supplies one shared, stateless converter instance that templates bind through to show a price or
 * volume cell as display text; conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FENRARA.XBond.Plugin.ViewModel.HomePage
{
    /// <summary>
    /// Holds the converter HomePageTabControl's "EXT_PXtoVol(-)" template names: the bound value
    /// as text, "-" when there is none.
    /// </summary>
    public class BondInfoBaseViewModel
    {
        public static readonly IValueConverter PXtoVolConvertInstance = new PXtoVolConverter();

        private class PXtoVolConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Null and DBNull both count as missing. An empty string falls through to the dash
                // as well, so 101.5 shows "101.5" while DBNull or "" shows "-".
                var text = value == null || value == DBNull.Value ? null : value.ToString();
                return string.IsNullOrEmpty(text) ? "-" : text;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // A two-way binding that tries to write the text back throws here.
                throw new NotSupportedException();
            }
        }
    }
}
