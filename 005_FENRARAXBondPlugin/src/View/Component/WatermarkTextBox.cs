/*
 * A TextBox subclass that adds a string WaterMark dependency property whose default is the prompt
 * text "请输入文本".
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.Component
{
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WaterMarkProperty;

        static WatermarkTextBox()
        {

            WaterMarkProperty = DependencyProperty.Register("WaterMark", typeof(string), typeof(WatermarkTextBox), new PropertyMetadata("请输入文本"));

            // Overriding the default style key makes WPF look up the theme style keyed by
            // WatermarkTextBox rather than the TextBox style, so that style decides where
            // WaterMark is drawn.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkTextBox), new FrameworkPropertyMetadata(typeof(WatermarkTextBox)));



        }

        /// <summary>
        /// 水印文字
        /// </summary>
        public string WaterMark
        {
            get { return (string)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }
    }
}
