/*
 * Code-behind for an editing panel with filtered numeric text boxes and a book-user combo box. The
 * text-input handler applies per-Tag character patterns, value ranges and a four-decimal limit to
 * the text each keystroke would produce. Ctrl+V and Space are cancelled on key-down. The combo box
 * jumps to its first item when SourceUpdated reaches it. On opening, it drops history entries from
 * its bound list before showing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FENRARA.Common.Model.Admin;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// IDBUnderlineEditPanel.xaml 的交互逻辑
    /// </summary>
    public partial class IDBUnderlineEditPanel : UserControl
    {
        public IDBUnderlineEditPanel()
        {
            InitializeComponent();
        }

        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            var source = sender as TextBox;

            var tag = source.Tag as string;

            // Digits only for Tag "1", "3" and "4"; digits, "." and "-" for Tag "2".
            Regex reg = null;
            if (tag == "1" || tag == "3" || tag == "4")
            {
                reg = new Regex("^[0-9]+$");
            }
            else if (tag == "2")
            {
                reg = new Regex("^[0-9.-]+$");
            }
            e.Handled = !reg.IsMatch(e.Text);

            if (e.Handled) return;

            // These are the limits for any other tag. Tag "1" allows 1..1000000, "2" allows
            // -100..9999 and "3" allows 1..120.
            int max = 1000;
            int min = -1000;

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
            // Repeat "." or "-" is rejected against the full current text before the selection is
            // taken into account.
            string oldText = source.Text;

            //如果已经存在【.】则不允许输入【.】
            if (oldText.Contains(".") && e.Text.Equals(".") ||
                //如果已经存在【-】则不允许输入【-】
                    oldText.Contains("-") && e.Text.Equals("-"))
            {
                e.Handled = true;
                return;
            }

            string selectedText = source.SelectedText;

            decimal newNum = 0;

            //如果全选则直接替换
            if (selectedText.Length == oldText.Length)
            {
                // A full selection (or empty box) is replaced outright, so only the typed text is
                // range-checked.
                if (decimal.TryParse(e.Text, out newNum)) {
                    if (newNum > max || newNum < min) { 
                        e.Handled = true;
                        return;
                    }
                }
            }
            else if (selectedText.Length > 0)
            {
                //如果选中部分字母则把选中的删掉
                string preStr = oldText.Substring(0, source.SelectionStart);
                // For "250" with "5" selected and "9" typed, the preview is "290".
                string sufStr = oldText.Substring(source.SelectionStart + selectedText.Length, oldText.Length - source.SelectionStart - selectedText.Length);
          
                if(decimal.TryParse($"{preStr}{e.Text}{sufStr}", out newNum))
                {
                    if (newNum > max || newNum < min) {
                        e.Handled = true;
                        return;
                    }
                }



            }
            else {
                //没有选中部分字符串则直接插入
                int index = source.SelectionStart;

                oldText = oldText.Insert(index, e.Text);


                // Unparseable previews such as "-" skip the range test and are accepted.
                if(decimal.TryParse(oldText, out newNum))
                {
                    if (newNum > max || newNum < min) {
                        e.Handled = true;
                        return;
                    }
                }

                var strs = oldText.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

                // More than four characters after the dot are refused, and only when nothing is
                // selected.
                if(strs!=null && strs.Length>1 && decimal.TryParse(strs[1],out newNum) && strs[1].Length > 4)
                {
                    e.Handled = true;
                    return;
                }


            }
        }

        private void TextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Evaluates as (Ctrl and V) or Space.
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl)
                || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                && e.KeyboardDevice.IsKeyDown(Key.V) || e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
                return;
            }
        }

        private void idbCbc_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // An empty list leaves the selection as it is.
            if (this.idbCbc.Items.Count > 0)
                this.idbCbc.SelectedIndex = 0;
        }

        private void idbCbc_DropDownOpened(object sender, EventArgs e)
        {
            // Only a List<StcTbookUsers> source is pruned; any other source type gives null and
            // nothing changes.
            var itemSource = this.idbCbc.ItemsSource as List<StcTbookUsers>;
            if (itemSource != null && itemSource.Count > 0)
            {
                // The matches are copied to their own list first, because removing from itemSource
                // while enumerating a Where query over it would throw.
                var historyStcTbookUsers = itemSource.Where(bookUser => bookUser.IsHistory).ToList();
                if (historyStcTbookUsers != null && historyStcTbookUsers.Count > 0)
                {
                    foreach (var stcTbookUser in historyStcTbookUsers)
                    {
                        // Entries are removed from the bound list itself, so they stay gone for
                        // later openings and for any other holder of that list.
                        itemSource.Remove(stcTbookUser);
                    }
                    // A plain List raises no change notifications, so Items.Refresh makes the
                    // combo box rebuild its items from the pruned list.
                    this.idbCbc.Items.Refresh();
                }
            }

        }
    }
}
