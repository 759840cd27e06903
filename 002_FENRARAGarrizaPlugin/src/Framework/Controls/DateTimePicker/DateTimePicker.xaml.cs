/*
 * Shows a picked date-time string in textBlock1 and mirrors it into the DatePickTime dependency
 * property. The icon button toggles the popup. When it opens, a new TDateTimeView seeded with the
 * current text goes inside, and its DateTimeOK callback writes the result to both text and
 * property, then closes the popup. The border colour follows the mouse.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.Garriza.Plugin.Framework.Controls.DateTimePicker
{
    /// <summary>
    /// DateTimePicker.xaml 的交互逻辑
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(DateTimePicker), "DateTimePicker.bmp")]
    public partial class DateTimePicker : UserControl
    {

        /// <summary>
        /// It is registered without metadata or a change callback, so later changes to it do not
        /// reach textBlock1; only the Loaded handler copies it across.
        /// </summary>
        public static readonly DependencyProperty DatePickTimeProperty
            = DependencyProperty.Register("DatePickTime", typeof(string), typeof(DateTimePicker));
        public string DatePickTime
        {
            get { return (string)GetValue(DatePickTimeProperty); }
            set { SetValue(DatePickTimeProperty, value); }
        }

        public DateTimePicker()
        {
            InitializeComponent();
        }

        public DateTimePicker(string txt) : this()
        {
        }

        private void iconButton1_Click(object sender, RoutedEventArgs e)
        {
            if (popChioce.IsOpen)
            {
                popChioce.IsOpen = false;
                return;
            }
            var ctrl = new TDateTimeView(textBlock1.Text);
            ctrl.DateTimeOK += (string dateTimeStr) =>
            {
                textBlock1.Text = dateTimeStr;
                DatePickTime = textBlock1.Text;
                popChioce.IsOpen = false;
            };
            popChioce.Child = ctrl;
            popChioce.IsOpen = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The empty-text check keeps a value already chosen through the popup from being
            // replaced by the property.
            if (String.IsNullOrEmpty(textBlock1.Text) && !String.IsNullOrEmpty(DatePickTime))
            {
                textBlock1.Text = DatePickTime;
            }
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#03BF7B"));
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#494861"));
        }
    }
}
