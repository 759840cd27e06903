/*
 * Code-behind for a grid-based editing panel that filters keystrokes before they reach its text
 * boxes and passes wheel scrolling from the grid on to its ancestors. Numeric boxes choose a
 * character pattern and an allowed range from the string in their Tag. Each keystroke is previewed
 * by building the text it would produce, and it is cancelled when that value leaves the range or
 * has more than four decimal places. Watermark boxes take letters and digits up to ten characters.
 * The key-down handlers refuse Ctrl+V and Space.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;
using System.Text.RegularExpressions;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// BrokerEditSubPanel.xaml 的交互逻辑
    /// </summary>
    public partial class BrokerEditSubPanel : UserControl
    {
        public BrokerEditSubPanel()
        {
            InitializeComponent();
        }
        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The grid's inner ScrollViewer supplies the scroll position tested below.
            ScrollViewer scrollviewer = CommonUtils.FindVisualChild<ScrollViewer>(this.dg);
            // The wheel is passed on when the grid cannot move further in the wheel's direction,
            // or when its content is shorter than its viewport. That means the bottom with a
            // negative Delta (down) or the top with a positive Delta (up).
            if (CommonUtils.IsVerticalScrollBarAtButtom(scrollviewer) && e.Delta < 0 || scrollviewer.VerticalOffset == 0 && e.Delta > 0 || scrollviewer.ExtentHeight < scrollviewer.ActualHeight)
            {
                // A new MouseWheel event is raised on the grid and bubbles up to its ancestors, so
                // the surrounding content can scroll; the original preview event is left
                // unhandled.
                MouseWheelEventArgs wheelArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                wheelArgs.RoutedEvent = UIElement.MouseWheelEvent;
                wheelArgs.Source = sender;
                this.dg.RaiseEvent(wheelArgs);
            }
        }
        /// <summary>
        /// Tag "1", "3" and "4" allow digits only, and "2" also allows dot and minus. Ranges are
        /// 1..1000000 for "1", -100..9999 for "2" and 1..120 for "3"; any other tag keeps
        /// -1000..1000.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var source = sender as TextBox;

            var tag = source.Tag as string;

            Regex reg = null;
            if (tag == "1" || tag == "3" || tag == "4")
            {
                reg = new Regex("^[0-9]+$");
            }
            else if (tag == "2")
            {
                reg = new Regex("^[0-9.-]+$");
            }

            // Setting Handled to true cancels the keystroke; every later step only ever sets it to
            // true.
            e.Handled = !reg.IsMatch(e.Text);

            if (e.Handled) return;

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
            // The dot and minus test looks at the whole current text before any selection is
            // considered, so typing "." over a selection holding the only dot is still refused.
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
                // With everything selected (an empty box also counts, since both lengths are
                // zero), the typed text alone becomes the value. For example, "0" typed into a Tag
                // "1" box gives 0 < 1 and is refused.
                if (decimal.TryParse(e.Text, out newNum))
                {
                    if (newNum > max || newNum < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else if (selectedText.Length > 0)
            {
                //如果选中部分字母则把选中的删掉
                string preStr = oldText.Substring(0, source.SelectionStart);
                // The preview is the text before the selection, the typed text, then the text
                // after it. With "500", the leading "5" selected and "0" typed, it is "000", which
                // parses to 0 and is refused for Tag "1".
                string sufStr = oldText.Substring(source.SelectionStart + selectedText.Length, oldText.Length - source.SelectionStart - selectedText.Length);

                if (decimal.TryParse($"{preStr}{e.Text}{sufStr}", out newNum))
                {
                    if (newNum > max || newNum < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
            {
                //没有选中部分字符串则直接插入
                int index = source.SelectionStart;

                // Inserting at the caret previews the result; text that does not parse, such as a
                // lone "-", skips the range test and is accepted.
                oldText = oldText.Insert(index, e.Text);


                if (decimal.TryParse(oldText, out newNum))
                {
                    if (newNum > max || newNum < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }

                // "1.2345" with "9" typed at the end becomes "1.23459"; its part after the dot has
                // five characters, so it is refused. Only this no-selection path checks decimals.
                var strs = oldText.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

                if (strs != null && strs.Length > 1 && decimal.TryParse(strs[1], out newNum) && strs[1].Length > 4)
                {
                    e.Handled = true;
                    return;
                }


            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This reads as (Ctrl and V) or Space, so Space is blocked whether or not Ctrl is
            // held.
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl)
                || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                && e.KeyboardDevice.IsKeyDown(Key.V) || e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
                return;
            }
        }

        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var source = sender as TextBox;
            var tag = source.Tag as string;

            // Each typed piece must be ASCII letters or digits only.
            Regex reg = new Regex("^[A-Za-z0-9]+$");

            e.Handled = !reg.IsMatch(e.Text);

            if (e.Handled) return;

            String oldText = source.Text;

            int index = source.SelectionStart;

            // The length counts the current text plus the typed text, with nothing removed for a
            // selection, so a full ten-character box refuses input even over selected text.
            oldText = oldText.Insert(index, e.Text);

            if (oldText.Length > 10)
            {
                e.Handled = true;
                return;
            }
        }

        private void WatermarkTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl)
                || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                && e.KeyboardDevice.IsKeyDown(Key.V) || e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
                return;
            }
        }
    }
}
