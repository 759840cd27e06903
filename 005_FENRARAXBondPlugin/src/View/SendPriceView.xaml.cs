/*
 * Code-behind for a draggable price-sending window that blocks past dates in its date picker.
 * Depending on the constructor, it creates a SendPriceViewModel from a PriceMatchParam or from a
 * security and side, then makes it the DataContext. Text boxes are filtered by their Tag: typed
 * characters must match a pattern, the resulting value must stay in a range, and at most four
 * decimal places are allowed. A Tag "4" box is bounded by the view model's RandomMax. Pasting and
 * spaces are blocked at key-down, and clicking a text block toggles the settlement combo box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Text.RegularExpressions;
using FENRARA.XBond.Plugin.ViewModel;
using FENRARA.XBond.Plugin.CustomeUI;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// SendPriceView.xaml 的交互逻辑
    /// </summary>
    public partial class SendPriceView : Window
    {
        /// <summary>
        /// Set by the two parameterised constructors; the Tag "4" range reads RandomMax from it.
        /// </summary>
        private SendPriceViewModel viewModel;

        public SendPriceView()
        {
            InitializeComponent();
            // Dates before today cannot be picked.
            datePicker.BlackoutDates.AddDatesInPast();
            if (Frame.Utils.LocalEnv.ConfInfo.IsTest)
            {
                // In test configuration the marquee stays visible with 2 units of top padding;
                // otherwise it is collapsed.
                horseRaceLampView.ChangeTextPadding(new Thickness(0, 2, 0, 0));
            }
            else
            {
                horseRaceLampView.Visibility = Visibility.Collapsed;
            }
        }

        public SendPriceView(PriceMatchParam priceMatchParam)
        {
            InitializeComponent();
            datePicker.BlackoutDates.AddDatesInPast();
            Icon = Frame.Utils.LocalEnv.ServerInfo.AppImage;

            //是否展示走马灯
            if (Frame.Utils.LocalEnv.ConfInfo.IsTest)
            {
                // Collapsed whichever way IsTest is set, unlike in the other two constructors.
                horseRaceLampView.Visibility = Visibility.Collapsed;
            }
            else
            {
                horseRaceLampView.Visibility = Visibility.Collapsed;
            }

            viewModel = new SendPriceViewModel();
            // Here Init runs before the model becomes the DataContext.
            viewModel.Init(this, priceMatchParam);
            this.DataContext = viewModel;
        }

        /// <summary>
        /// 发送点价的页面标记
        /// </summary>
        public SendPriceView(string security, bool isBid)
        {
            InitializeComponent();
            datePicker.BlackoutDates.AddDatesInPast();

            if (Frame.Utils.LocalEnv.ConfInfo.IsTest)
            {
                horseRaceLampView.ChangeTextPadding(new Thickness(0, 2, 0, 0));
            }
            else
            {
                horseRaceLampView.Visibility = Visibility.Collapsed;
            }

            Icon = Frame.Utils.LocalEnv.ServerInfo.AppImage;
            viewModel = new SendPriceViewModel();
            viewModel.Init(this, security, isBid);
            this.DataContext = viewModel;

        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// 处理弹窗超出屏幕显示的问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_Button_Click(object sender, RoutedEventArgs e)
        {
            // When MenuDropAlignment is true, drop-downs are right-aligned to their owner, so the
            // PART_Popup in the clicked button's parent Grid is shifted 103 units horizontally; a
            // parent that is not a Grid leaves it unchanged.
            if (SystemParameters.MenuDropAlignment)
            {
                var parent = (sender as Button).Parent;
                if (parent is Grid grid)
                {
                    var _popup = grid.FindName("PART_Popup") as Popup;
                    _popup.HorizontalOffset = 103;
                }
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            string tag = textBox.Tag as string;
            Regex re = null;
            // Tags "1", "3" and "4" take digits only; Tag "2" also takes '.' and '-'.
            if (tag == "1" || tag == "3" || tag == "4")
            {
                re = new Regex("^[0-9]+$");
            }
            else if (tag == "2")
            {
                re = new Regex("^[0-9.-]+$");
            }

            e.Handled = !re.IsMatch(e.Text);

            if (e.Handled) return;

            // Ranges: Tag "1" is 1 to 1000000, Tag "2" is -100 to 9999, Tag "3" is 1 to 120, and
            // Tag "4" is 1 to the view model's RandomMax.
            Int32 max = 1000;
            Int32 min = -1000;
            if (tag == "1")
            {
                max = 1000000;
                min = 1;
            }
            else if (tag == "2")
            {
                max = 9999;
                min = -100;
            }
            else if (tag == "3")
            {
                max = 120;
                min = 1;
            }
            else if (tag == "4")
            {
                max = viewModel.RandomMax;
                min = 1;
            }

            string text = textBox.Text;
            // A second '.' or '-' is refused outright.
            if (text.Contains(".") && e.Text.Equals(".") || text.Contains("-") && e.Text.Equals("-"))
            {
                e.Handled = true;
                return;
            }

            string selectText = textBox.SelectedText;
            decimal value = 0;
            // With all text selected, only the typed text is range-checked and the method returns,
            // skipping the decimal-place check.
            if (selectText.Length == text.Length)//全选的时候 直接判断范围
            {
                if (decimal.TryParse(e.Text, out value))
                {
                    if (value > max || value < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }
            else if (selectText.Length > 0)
            {
                // The selection is replaced by the typed text: "150" with "5" selected and "9"
                // typed is checked as "190", which exceeds the Tag "3" limit of 120.
                string textBefore = text.Substring(0, textBox.SelectionStart);
                string textAfter = text.Substring(textBox.SelectionStart + selectText.Length, text.Length - textBox.SelectionStart - selectText.Length);
                if (decimal.TryParse($"{textBefore}{e.Text}{textAfter}", out value))
                {
                    if (value > max || value < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }
            else
            {
                // With no selection, the typed text goes in at the caret; text that does not
                // parse, such as a lone "-", is let through without a range check.
                int index = textBox.SelectionStart;
                text = text.Insert(index, e.Text);
                if (decimal.TryParse(text, out value))
                {
                    if (value > max || value < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }

            // At most four digits may follow the first '.': "2.5000" passes, while "2.50001" is
            // rejected.
            string[] parts = text.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (parts != null && parts.Length > 1)
            {
                decimal fraction;
                if (decimal.TryParse(parts[1], out fraction))
                {
                    if (parts[1].Length > 4)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the text block opens the settlement combo box if it is closed and closes it
            // if it is open.
            cbSettle.IsDropDownOpen = !cbSettle.IsDropDownOpen;
        }

        private void AmountTxt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+V and Space are swallowed, since pasted text and spaces would not go through
            // the PreviewTextInput filter.
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V))
            {
                e.Handled = true;
            }
            else if (e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
            }
        }
    }
}
