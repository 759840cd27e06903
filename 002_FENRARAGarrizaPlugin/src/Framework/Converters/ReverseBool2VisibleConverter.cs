/*
 * Inverts a bool for visibility: false shows the element and true collapses it, so it takes no
 * layout space. The value must be a boxed bool, or the cast throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FENRARA.Garriza.Plugin.Framework.Converters
{
    public class ReverseBool2VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isVisible = (bool)value;
            return !isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
