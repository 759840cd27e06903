/*
 * Gives each ListViewItem a background brush that alternates with its row position in the owning
 * ListView, for one-way WPF bindings; converting back is refused.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.Convertor
{
    public class AltBackgroundConverter : IValueConverter
    {
        private Brush odd_ColorBrush;
        private Brush even_ColorBrush;

        public AltBackgroundConverter()
        {
            var cc = new BrushConverter();
            odd_ColorBrush = (Brush)cc.ConvertFromString("#0F0F0F");
            even_ColorBrush = (Brush)cc.ConvertFromString("#141414");
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = (ListViewItem)value;
            var lv = ItemsControl.ItemsControlFromItemContainer(item) as ListView;
            int index = lv.ItemContainerGenerator.IndexFromContainer(item);

            // Index 0 gets the #0F0F0F brush, index 1 the #141414 brush, and index 2 the first one
            // again. The same two brush instances from the constructor serve every row. The value
            // must be a ListViewItem hosted by a ListView.
            return (index % 2 == 0) ? odd_ColorBrush : even_ColorBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
