/*
 * Code-behind for a draggable point-price window whose constructor creates a SendPointPriceModel,
 * makes it the DataContext and passes it this window with the clicked security, side, price,
 * amount and settlement details. Text boxes are filtered by their Tag: typed characters must match
 * a per-Tag pattern, the resulting value must stay in a per-Tag range and keep at most four
 * decimal places, and pasting and spaces are blocked at key-down.
 */
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// SendPointPriceView.xaml 的交互逻辑
    /// </summary>
    public partial class SendPointPriceView : Window
    {
        private SendPointPriceModel viewModel;

        public SendPointPriceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 发送点价的页面标记
        /// </summary>
        public SendPointPriceView(string security, bool isBid, string clickPrice, string clickAmount, string settle, string netPrice, string source, string wholeflag, bool isFrim)
        {
            InitializeComponent();

            //是否展示走马灯
            if (Frame.Utils.LocalEnv.ConfInfo.IsTest)
            {
                // Collapsed whichever way IsTest is set.
                horseRaceLampView.Visibility = Visibility.Collapsed;
            }
            else
            {
                horseRaceLampView.Visibility = Visibility.Collapsed;
            }

            Icon = Frame.Utils.LocalEnv.ServerInfo.AppImage;
            viewModel = new SendPointPriceModel();
            this.DataContext = viewModel;
            viewModel.Init(this, security, isBid, clickPrice, clickAmount, settle, netPrice, source, wholeflag, isFrim);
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
            // PART_Popup in the clicked button's parent Grid is shifted 103 units horizontally.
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
            // Tag "1" and "3" boxes take digits only; Tag "2" also takes '.' and '-'.
            if (tag == "1" || tag == "3")
            {
                re = new Regex("^[0-9]+$");
            }
            else if (tag == "2")
            {
                re = new Regex("^[0-9.-]+$");
            }

            e.Handled = !re.IsMatch(e.Text);

            if (e.Handled) return;

            // Ranges: Tag "1" is 1 to 1000000, Tag "2" is -100 to 9999, Tag "3" is 1 to 300.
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
                max = 300;
                min = 1;
            }

            string text = textBox.Text;
            // A second '.' or '-' is refused, so "1.5" cannot become "1.5.".
            if (text.Contains(".") && e.Text.Equals(".") || text.Contains("-") && e.Text.Equals("-"))
            {
                e.Handled = true;
                return;
            }

            string selectText = textBox.SelectedText;
            decimal value = 0;
            // The typed text replaces everything, so only it is range-checked: "0" in a Tag "1"
            // box gives 0 < 1 and is rejected.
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
                // The candidate is the text before the selection, then the typed text, then the
                // text after it: "250" with "5" selected and "9" typed is checked as "290".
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
                // The typed text is inserted at the caret: "30" plus "1" at the end gives "301",
                // which is over the Tag "3" limit and rejected; text that does not parse, such as
                // a lone "-", skips the check.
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
            // Only the no-selection path gets here: "1.2345" is kept, while "1.23456" has five
            // decimals and is rejected.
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

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pasted text and spaces would not go through the PreviewTextInput filter, so Ctrl+V
            // and Space are swallowed.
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
