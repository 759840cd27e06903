/*
 * Code-behind for a market underline edit panel. Its numeric text boxes filter each keystroke by
 * Tag, using a digit pattern, a single '.' and '-', a range and a four-decimal limit. The
 * watermark box accepts up to ten letters or digits. The quantity box works with the enclosing
 * BookEditView: a key press in QtyTB records the text before the edit, and the following
 * TextChanged adds the new-minus-old difference to the window view model's CounterPartQty.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// MarketUnderlineEditPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MarketUnderlineEditPanel : UserControl
    {
        /// <summary>
        /// 是否手动输入QTY
        /// </summary>
        bool isKeyInput = false;
        /// <summary>
        /// Quantity text before the current keyboard edit; it is rewritten on every QtyTB text
        /// change.
        /// </summary>
        string _oldQty = string.Empty;
        public MarketUnderlineEditPanel()
        {
            InitializeComponent();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string type = tb.Tag as string;
            Regex isNum = null;
            if (type == "1" || type == "3" || type == "4")
            {
                // Tags 1, 3 and 4 accept digits only; Tag 2 accepts digits, '.' and '-'.
                isNum = new Regex("^[0-9]+$");
            }
            else if (type == "2")
            {
                isNum = new Regex("^[0-9.-]+$");
            }
            e.Handled = !isNum.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }
            // Tag 4 keeps these bounds; the other tags override them below.
            int max = 1000; int min = -1000;
            if (type == "1")
            {
                //数量是1-1000000
                max = 1000000; min = 1;
            }
            else if (type == "2")
            {
                max = 9999; min = -100;
            }
            else if (type == "3")
            {
                //tenor是1-120
                max = 120; min = 1;
            }
            //满足基本的正则表达式输入后还要满足更小的边界问题
            string str = tb.Text;
            // Refuses a second decimal point or a second minus sign.
            if ((str.Contains(".") && e.Text.Equals(".")) || (str.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }
            string selectedStr = tb.SelectedText;
            decimal value;
            // With all text selected, the typed text alone becomes the new value, so only it is
            // checked.
            if (selectedStr.Length == str.Length)
            {
                if (decimal.TryParse(e.Text, out value))
                {
                    if (value > max || value < min)
                    {
                        e.Handled = true;
                    }
                }
                return;
            }
            if (selectedStr.Length > 0)
            {
                // With a partial selection, the typed text is spliced over the selection and the
                // result is range-checked.
                string strBefore = str.Substring(0, tb.SelectionStart);
                string strAfter = str.Substring(tb.SelectionStart + selectedStr.Length, str.Length - tb.SelectionStart - selectedStr.Length);
                string lead = string.Format("{0}{1}{2}", strBefore, e.Text, strAfter);
                if (decimal.TryParse(lead, out value))
                {
                    if (value > max || value < min)
                    {
                        e.Handled = true;
                    }
                }
                return;
            }
            int startIndex = tb.SelectionStart;
            // With Tag 1, text '100000' and the caret at the end, typing '0' gives 1000000 and is
            // still allowed; one more '0' would be refused.
            str = str.Insert(startIndex, e.Text);
            if (decimal.TryParse(str, out value))
            {
                if (value > max || value < min)
                {
                    e.Handled = true;
                }
            }
            //最多允许输入4位小数
            string[] parts = str.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            // With Tag 2, text '0.1234' and '5' typed at the end, the fraction has five digits and
            // the keystroke is refused.
            if (parts != null && parts.Length > 1)
            {
                if (decimal.TryParse(parts[1], out value))
                {
                    if (parts[1].Length > 4)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void UpdateQty(TextBox sender, string oldText, string text)
        {
            // Only a panel hosted inside a BookEditView changes anything; elsewhere this call does
            // nothing.
            BookEditView topBookEditView = CommonUtils.GetParentObject<BookEditView>(sender);
            if (topBookEditView != null)
            {
                BookEditViewModel bookEditViewModel = topBookEditView.DataContext as BookEditViewModel;
                // Only the change is applied, so edits in several panels add up: old '100' and new
                // '1000' raise CounterPartQty by 900.
                bookEditViewModel.CounterPartQty += CommonUtils.ConvertToLong(text) - CommonUtils.ConvertToLong(oldText);
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = (TextBox)sender;
                // Marks the next QtyTB text change as coming from the keyboard and stores the text
                // it starts from.
                if (tb.Name == "QtyTB")
                {
                    isKeyInput = true;
                    _oldQty = tb.Text;
                }
            }
            //禁用Ctrl + V黏贴和空格
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V))
            {
                e.Handled = true;
            }
            if (e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
            }
        }

        private void QtyTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;
                if (textBox.Name == "QtyTB")
                {
                    // Changes with no preceding key press, such as a binding update, skip the
                    // total but still refresh the stored old text.
                    if (isKeyInput)
                    {
                        UpdateQty(textBox, _oldQty, textBox.Text);
                    }
                    isKeyInput = false;
                    _oldQty = textBox.Text;
                }
            }
        }

        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string type = tb.Tag as string;
            Regex isNum = null;
            // Each typed chunk must consist of ASCII letters or digits.
            isNum = new Regex("^[A-Za-z0-9]+$");
            e.Handled = !isNum.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }

            //满足基本的正则表达式输入后还要满足更小的边界问题
            string str = tb.Text;
            int startIndex = tb.SelectionStart;
            str = str.Insert(startIndex, e.Text);
            // The text is inserted at the caret and capped at ten characters; with ten already
            // present, any typed character is refused.
            if (str.Length > 10)
            {
                e.Handled = true;
                return;
            }
        }

        private void WatermarkTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //禁用Ctrl + V黏贴和空格
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V))
            {
                // Paste skips the text-input check, so Ctrl+V is blocked here, and space is
                // blocked as well.
                e.Handled = true;
            }
            if (e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
            }
        }
    }
}
