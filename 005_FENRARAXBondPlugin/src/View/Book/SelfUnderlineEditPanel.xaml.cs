/*
 * Code-behind for a self underline edit panel. Numeric boxes are filtered per keystroke by Tag,
 * using a digit pattern, a single '.' and '-', a range and a four-decimal limit. Keyboard edits in
 * QtyTB become a difference that is added to CounterPartQty on the enclosing BookEditView's view
 * model, measured from the old text saved at key down. The SelfCbc user box resets to its first
 * item when its binding raises SourceUpdated, and it drops history users from its list when the
 * drop-down opens.
 */
using FENRARA.Common.Model.Admin;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// SelfUnderlineEditPanel.xaml 的交互逻辑
    /// </summary>
    public partial class SelfUnderlineEditPanel : UserControl
    {
        /// <summary>
        /// 是否手动输入QTY
        /// </summary>
        bool isKeyInput = false;
        /// <summary>
        /// Text of QtyTB as of the last key down or text change, used as the base for the next
        /// difference.
        /// </summary>
        string _oldQty = string.Empty;
        public SelfUnderlineEditPanel()
        {
            InitializeComponent();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string type = tb.Tag as string;
            Regex isNum = null;
            // Tag picks the pattern: digits for 1, 3 and 4, and digits plus '.' and '-' for 2.
            if (type == "1" || type == "3" || type == "4")
            {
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
            // These defaults are kept for Tag 4; Tag 1 allows 1 to 1000000, Tag 2 allows -100 to
            // 9999 and Tag 3 allows 1 to 120.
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
            // Only one '.' and one '-' may be present in the text.
            if ((str.Contains(".") && e.Text.Equals(".")) || (str.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }
            string selectedStr = tb.SelectedText;
            decimal value;
            // With the whole text selected the keystroke replaces everything, so it is checked
            // alone; with Tag 1, typing '0' gives 0 and is refused.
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
                // Builds the text as it will read once the selection is replaced.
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
            str = str.Insert(startIndex, e.Text);
            // Text that does not parse yet, such as a lone '-' or '.', passes this check.
            if (decimal.TryParse(str, out value))
            {
                if (value > max || value < min)
                {
                    e.Handled = true;
                }
            }
            //最多允许输入4位小数
            string[] parts = str.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            // With Tag 2, text '9.9999' plus '9' at the end leaves five fraction digits and is
            // refused.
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
            // Looks up the window that hosts the panel; without one, no total is touched.
            BookEditView topBookEditView = CommonUtils.GetParentObject<BookEditView>(sender);
            if (topBookEditView != null)
            {
                BookEditViewModel bookEditViewModel = topBookEditView.DataContext as BookEditViewModel;
                // Adds new minus old: '500' edited to '50' lowers CounterPartQty by 450.
                bookEditViewModel.CounterPartQty += CommonUtils.ConvertToLong(text) - CommonUtils.ConvertToLong(oldText);
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = (TextBox)sender;
                // For QtyTB only, flags the coming text change as typed and remembers its starting
                // text.
                if (tb.Name == "QtyTB")
                {
                    isKeyInput = true;
                    _oldQty = tb.Text;
                }
            }
            //禁用Ctrl + V黏贴和空格
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V))
            {
                // Ctrl+V is swallowed because paste bypasses PreviewTextInput; space is swallowed
                // below as well.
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
                    // Only flagged changes feed the total, while the flag is cleared and the old
                    // text refreshed on every change.
                    if (isKeyInput)
                    {
                        UpdateQty(textBox, _oldQty, textBox.Text);
                    }
                    isKeyInput = false;
                    _oldQty = textBox.Text;
                }
            }
        }

        private void SelfCbc_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Whenever the binding raises SourceUpdated and items exist, the first item is
            // selected, replacing any earlier choice.
            if (SelfCbc.Items.Count > 0)
            {
                SelfCbc.SelectedIndex = 0;
            }
            
        }

        /// <summary>
        /// Removes users with IsHistory set from the ItemsSource list itself before the drop-down
        /// shows, then refreshes the items. Every holder of that list instance sees the removal.
        /// </summary>
        private void SelfCbc_DropDownOpened(object sender, EventArgs e)
        {
            var list = SelfCbc.ItemsSource as List<StcTbookUsers>;
            if (list != null && list.Count > 0)
            {
                // The history users are collected into a separate list first, because removing
                // from the list while enumerating the Where query would throw.
                List<StcTbookUsers> historyUsers = list.Where(bookUser => bookUser.IsHistory == true).ToList();
                if (historyUsers != null && historyUsers.Count > 0)
                {
                    foreach (var historyUser in historyUsers)
                    {
                        list.Remove(historyUser);
                    }
                    // List<T> raises no change notifications, so the items view is refreshed by
                    // hand.
                    SelfCbc.Items.Refresh();
                }

            }
        }
    }
}
