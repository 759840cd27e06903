/*
 * Code-behind for a user settings window whose DataContext is a UserSettingModel, which the
 * constructor creates and hands the window through Init. Most of the code filters keystrokes into
 * numeric text boxes. PreviewKeyDown blocks paste and Space. PreviewTextInput takes a character
 * pattern and an allowed range from the box's Tag string, then rejects any character that would
 * take the text outside that range or past eight decimal places. Tags "2" and "4" take their upper
 * bound from the model's DefaultSecondItemData and DefaultSecondItemDataBCO counts. Other handlers
 * show a notice box, let the window be dragged by a text block, and absorb the first selection
 * change of two list boxes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System.Text.RegularExpressions;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// UserSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class UserSettingView : Window
    {
        /// <summary>
        /// Created in the constructor and read by TextBox_PreviewTextInput for the upper bounds of
        /// Tags "2" and "4".
        /// </summary>
        private UserSettingModel _userSettingModel;
        /// <summary>
        /// The first lbDirect_SelectionChanged call clears this flag and returns, and later calls
        /// do nothing more; isBCOFirst does the same for lbBCODirect.
        /// </summary>
        private bool isBNCFirst = true;
        private bool isBCOFirst = true;


       
        public UserSettingView()
        {
            InitializeComponent();
            this.Icon = LocalEnv.ServerInfo.AppImage;
            _userSettingModel = new UserSettingModel();
            // Bindings in the XAML resolve against this model, and Init runs after it is already
            // the DataContext.
            this.DataContext = _userSettingModel;
            _userSettingModel.Init(this);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Shows a non-modal box telling the user the action needs an administrator; no setting
            // is changed here.
            Frame.UI.DeleteBoxView view = new Frame.UI.DeleteBoxView() { Title = "提示" };
            view.setWarnMsg("该操作请联系管理员");
            view.Show();
        }

        private void lbDirect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isBNCFirst)
            {
                isBNCFirst = false;
                return;
            }
        }

        /// <summary>
        /// 仅允许输入框输入数字 输入小数位数小于8位数 其他类型为数字（不保证只输入数字 可以输入 21.2.1）
        /// 特殊 可以输入数字 小数 负数
        ///当参数为1的时候，只允许输入1-1000000（一百万）的数字；//隐价张数
        ///当参数为3的时候，只允许输入1-120的数字；//报价有效时间
        ///当参数为2的时候，只允许输入0-二级源个数的数字；//二级源数量 range小于二级源个数
        ///当参数为5或6的时候，只允许输入1-300的数字；
        ///当参数不为其他数字时，只允许输入-1000-1000的数字；//隐价点数（可以小数）
        ///当参数是4的时候 只允许输入0-beo二级源个数的数字；//bco二级源数量 range小于二级源个数
        /// 输入小数 不能大于指定范围
        ///判断框的文本长度是否超过限制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string tag = tb.Tag as string;
            Regex re = null;
            if (tag == "1")
            {
                re = new Regex("^[0-9]+$");
            }
            else if (tag == "2"  || tag == "4")
            {
                re = new Regex("^[0-9.-]+$");
            }
            else if (tag == "3" || tag == "5" || tag == "6")
            {
                re = new Regex("^[0-9]+$");
            }
            else
            {
                re = new Regex("^[0-9.-]+$");
            }
            // Tags 1 through 6 choose their own pattern; any other Tag, including none, accepts
            // digits, "." and "-".
            e.Handled = !re.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }

            // The default range of -1000 to 1000 applies to any Tag not listed below, including a
            // missing Tag.
            int rangeMax = 1000;
            int rangeMin = -1000;
            if (tag == "1")
            {
                rangeMax = 1000000;
                rangeMin = 1;
            }
            else if (tag == "3")
            {
                rangeMax = 120;
                rangeMin = 1;
            }
            else if (tag == "2")
            {
                // The upper bound is the number of second-level items on the model. With a Count
                // of 3, typing "4" into an empty box is rejected, and a null list leaves only 0
                // accepted.
                if (_userSettingModel.DefaultSecondItemData != null)
                {
                    rangeMax = _userSettingModel.DefaultSecondItemData.Count;
                }
                else
                {
                    rangeMax = 0;
                }
                rangeMin = 0;
            }
            else if (tag == "4")
            {
                if (_userSettingModel.DefaultSecondItemDataBCO != null)
                {
                    rangeMax = _userSettingModel.DefaultSecondItemDataBCO.Count;
                }
                else
                {
                    rangeMax = 0;
                }
                rangeMin = 0;
            }
            else if (tag == "5")
            {
                rangeMax = 300;
                rangeMin = 1;
            }
            else if (tag == "6")
            {
                rangeMax = 300;
                rangeMin = 1;
            }
            // A second "." or "-" is refused outright, before any parsing.
            string str = tb.Text;
            if ((str.Contains(".") && e.Text.Equals(".")) || (str.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }
            string selectedStr = tb.SelectedText;
            decimal decimalValue = 0;
            // With the whole text selected, the typed text replaces everything, so only e.Text
            // itself is range-checked.
            if (selectedStr.Length == str.Length)//被选中的文本等于整个字符串
            {
                if (decimal.TryParse(e.Text, out decimalValue))
                {
                    if (decimalValue > rangeMax || decimalValue < rangeMin)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                // Returns without the decimal-place check further down, and the partial-selection
                // branch does the same.
                return;
            }
            else if (selectedStr.Length > 0)//存在选中
            {
                // Builds the text as it would be with the selection replaced: the part before the
                // selection, the typed text, then the part after it.
                string strFirst = str.Substring(0, tb.SelectionStart);
                string strEnd = str.Substring(tb.SelectionStart + selectedStr.Length, str.Length - tb.SelectionStart - selectedStr.Length);
                if (decimal.TryParse(string.Format("{0}{1}{2}", strFirst, e.Text, strEnd), out decimalValue))
                {
                    if (decimalValue > rangeMax || decimalValue < rangeMin)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }

            // With no selection, the character is inserted at the caret. Example with Tag "3":
            // text "12" with the caret at the end plus a typed "5" gives "125", which is above
            // 120, so it is rejected.
            int index = tb.SelectionStart;
            str = str.Insert(index, e.Text);
       
            // If the result does not parse, such as a lone "-" or "1-", no range check applies and
            // the character is allowed.
            if (decimal.TryParse(str, out decimalValue))
            {
                if (decimalValue > rangeMax || decimalValue < rangeMin)
                {
                    e.Handled = true;
                    return;
                }
            }

            // Text after the first "." is limited to eight characters, so "1.12345678" accepts no
            // further digit at its end.
            string[] lenlist = str.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (lenlist != null && lenlist.Length > 1 && decimal.TryParse(lenlist[1], out decimalValue))
            {
                if (lenlist[1].Length > 8)
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void lbBCODirect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isBCOFirst)
            {
                isBCOFirst = false;
                return;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, and any exception it raises is swallowed.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                try
                {
                    DragMove();
                }
                catch { }
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+V and Space are blocked so that text only enters these boxes through the
            // PreviewTextInput filter.
            if (((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V)) ||
                     (e.KeyboardDevice.IsKeyDown(Key.Space)))
            {
                e.Handled = true;
                return;
            }


        }
    }
}
