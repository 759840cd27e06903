/*
 * Converts a bool to a Visibility for WPF bindings. True shows the element; false collapses it, or
 * hides it while keeping its layout space when the converter parameter is the text "hidden".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FENRARA.Garriza.Plugin.Framework.Converters
{
    public class Bool2VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isVisible = (bool)value;
            if (parameter != null && parameter.ToString() == "hidden")
                return isVisible ? Visibility.Visible : Visibility.Hidden;
            else
                return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Throws, so bindings that use this converter can only run one way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
