/*
 * Builds a spinner control in code from a text box and a two-row column of repeat buttons, all
 * around one decimal dependency property. Every write to NumericValue, whether from a binding, a
 * button or typed text, first passes through Clamp as the coerce step. The change callback then
 * rewrites the text, so the box shows the stored, clamped value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// A decimal box with up/down buttons: NumericValue (two-way bindable) steps by Increment and
    /// stays within MinValue..MaxValue.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        /// <summary>
        /// Coercion runs before the change callback, so ShowValue only sees clamped values.
        /// Bindings flow both ways unless a binding says otherwise.
        /// </summary>
        public static readonly DependencyProperty NumericValueProperty =
            DependencyProperty.Register("NumericValue", typeof(decimal), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((NumericUpDown)d).ShowValue(), (d, v) => ((NumericUpDown)d).Clamp((decimal)v)));

        /// <summary>
        /// Changing a bound re-coerces the value: lowering MaxValue to 5 while the value is 8 sets
        /// it to 5. The defaults are the decimal limits, which means no bound.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(decimal), typeof(NumericUpDown),
                new PropertyMetadata(decimal.MinValue, (d, e) => d.CoerceValue(NumericValueProperty)));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(decimal), typeof(NumericUpDown),
                new PropertyMetadata(decimal.MaxValue, (d, e) => d.CoerceValue(NumericValueProperty)));

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(0.0001m));

        private readonly TextBox _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public NumericUpDown()
        {
            var up = new RepeatButton { Content = "▲", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            var down = new RepeatButton { Content = "▼", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            // A repeat button keeps firing Click while it is held and steps once per repeat; a
            // step past a bound stops at the bound.
            up.Click += (s, e) => NumericValue = NumericValue + Increment;
            down.Click += (s, e) => NumericValue = NumericValue - Increment;
            // Typed text becomes the value only on focus loss or Return, not on each keystroke.
            _text.LostFocus += (s, e) => ReadText();
            _text.KeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Return) ReadText(); };

            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(buttons, 1);
            grid.Children.Add(_text);
            grid.Children.Add(buttons);
            Content = grid;
            // The default of 0 raises no change callback, so the text is filled once here.
            ShowValue();
        }

        public decimal NumericValue
        {
            get { return (decimal)GetValue(NumericValueProperty); }
            set { SetValue(NumericValueProperty, value); }
        }

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public decimal Increment
        {
            get { return (decimal)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        /// <summary>
        /// Max is applied last, so if MinValue exceeds MaxValue the result is MaxValue: with 10 and
        /// 5, the value 7 becomes 10 and then 5. The method returns object because a coerce
        /// callback must.
        /// </summary>
        private object Clamp(decimal value)
        {
            return Math.Min(Math.Max(value, MinValue), MaxValue);
        }

        private void ReadText()
        {
            if (decimal.TryParse(_text.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var value))
            {
                NumericValue = value;
            }
            // Runs even after a good parse, because an equal value raises no change. Typing 007
            // over 7 leaves the value as it is, and only this call rewrites the text to 7. Text
            // that does not parse is replaced by the current value the same way.
            ShowValue();
        }

        private void ShowValue()
        {
            _text.Text = NumericValue.ToString(CultureInfo.CurrentCulture);
        }
    }
}
