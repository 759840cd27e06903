using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace FENRARA.WpfUtils
{
    /// <summary>
    /// Colours a lock or public level: set (non-zero, non-empty, true) in red, unset in grey.
    /// </summary>
    public class OpenStatusConverter : IValueConverter
    {
        public static readonly OpenStatusConverter Instance = new OpenStatusConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ValueText.IsSet(value) ? Brushes.Red : Brushes.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// true gives Visible, anything else Collapsed.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public static readonly BoolToVisibilityConverter Instance = new BoolToVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }

    /// <summary>
    /// Shows an amount in 万 (1e4) or 亿 (1e8) units; text that is not a number is shown as it is.
    /// </summary>
    public class AmountConverter : IValueConverter
    {
        public static readonly AmountConverter Instance = new AmountConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal d;
            if (value == null || !decimal.TryParse(value.ToString(), out d))
            {
                return value == null ? string.Empty : value.ToString();
            }
            if (Math.Abs(d) >= 100000000m)
            {
                return (d / 100000000m).ToString("0.##") + "亿";
            }
            if (Math.Abs(d) >= 10000m)
            {
                return (d / 10000m).ToString("0.##") + "万";
            }
            return d.ToString("0.##");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Hides (Collapsed) a null, empty or zero value.
    /// </summary>
    public class HideZeroConverter : IValueConverter
    {
        public static readonly HideZeroConverter Instance = new HideZeroConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ValueText.IsSet(value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Term in years: OneDecimalCountInstance shows it with one decimal, FeColorInstance colours
    /// terms of a year or more blue and shorter ones black.
    /// </summary>
    public class YearConvert : IValueConverter
    {
        public static readonly YearConvert OneDecimalCountInstance = new YearConvert(false);
        public static readonly YearConvert FeColorInstance = new YearConvert(true);

        private readonly bool color;

        private YearConvert(bool color)
        {
            this.color = color;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal d = 0;
            bool isNumber = value != null && decimal.TryParse(value.ToString(), out d);
            if (color)
            {
                return isNumber && d >= 1m ? Brushes.Blue : Brushes.Black;
            }
            return isNumber ? d.ToString("0.0") : (value == null ? string.Empty : value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Market logo for a source; no logos are shipped, so it gives no image.
    /// </summary>
    public class SourceToImageConverter : IValueConverter
    {
        public static readonly SourceToImageConverter Instance = new SourceToImageConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    internal static class ValueText
    {
        /// <summary>
        /// False for null, empty text, "0", zero numbers and false.
        /// </summary>
        public static bool IsSet(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            decimal d;
            string s = value.ToString();
            if (decimal.TryParse(s, out d))
            {
                return d != 0;
            }
            return !string.IsNullOrEmpty(s);
        }
    }
}
