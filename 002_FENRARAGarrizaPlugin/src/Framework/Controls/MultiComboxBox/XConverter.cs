/*
 * Exposes converters as static properties for use in bindings, with a new instance built on every
 * access. TrueToFalseConverter negates a boolean in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FENRARA.Garriza.Plugin.Framework.Controls.MultiComboxBox
{

    public sealed class XConverter
    {
        public static System.Windows.Controls.BooleanToVisibilityConverter BooleanToVisibilityConverter => 
            new System.Windows.Controls.BooleanToVisibilityConverter();

        public static TrueToFalseConverter TrueToFalseConverter => new TrueToFalseConverter();
    }

    public sealed class TrueToFalseConverter : IValueConverter
    {
#pragma warning disable CS0108 // 成员隐藏继承的成员；缺少关键字 new
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
#pragma warning restore CS0108 // 成员隐藏继承的成员；缺少关键字 new
        {
            // The cast throws if value is null or not a bool; for example, true becomes false.
            return !(bool)value;
        }
#pragma warning disable CS0108 // 成员隐藏继承的成员；缺少关键字 new
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
#pragma warning restore CS0108 // 成员隐藏继承的成员；缺少关键字 new
        {
            // Only one-way bindings can use this converter, because converting back always throws.
            throw new NotImplementedException();
        }
    }


}
