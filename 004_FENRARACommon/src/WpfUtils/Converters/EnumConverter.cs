using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace FENRARA.WpfUtils.Converters
{
    /// <summary>
    /// Shows an enum value by its Description attribute when it has one, else by its name; any
    /// other value by its text.
    /// </summary>
    public class EnumConverter : IValueConverter
    {
        public static readonly EnumConverter Instance = new EnumConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is Enum)
            {
                var field = value.GetType().GetField(value.ToString());
                var attrs = field == null ? null : (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return attrs[0].Description;
                }
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
