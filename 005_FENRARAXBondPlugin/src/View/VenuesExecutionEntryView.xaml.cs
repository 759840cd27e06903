/*
 * Code-behind for a confirmation window for a venue execution order, built from an ExecutionReport
 * and two flags that are passed to a VenuesExecutionEntryViewModel through Init. In test
 * configuration horseRaceLampView stays visible and tbHide is collapsed; otherwise the reverse.
 * Numeric boxes are filtered the same way as in the settings window, with a Tag-driven range and
 * at most four decimal places, and paste and Space are blocked. The amount box accepts only
 * letters and digits up to ten characters, and a drop-down button shifts its popup when menus drop
 * right-aligned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System.Text.RegularExpressions;
using FENRARA.Common.Model.Fix.Message;

/*
 * 场所执行订单确认界面
 */
namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// VenuesExecutionEntryView.xaml 的交互逻辑
    /// </summary>
    public partial class VenuesExecutionEntryView : Window
    {
        private VenuesExecutionEntryViewModel _venuesExecutionEntryViewModel;

        /// <summary>
        /// Leaves the window without a DataContext, since only the other constructor creates the
        /// view model.
        /// </summary>
        public VenuesExecutionEntryView()
        {
            InitializeComponent();
        }

        public VenuesExecutionEntryView(ExecutionReport order, bool isCancel, bool isFromCancel)
        {
            InitializeComponent();
            if(LocalEnv.ConfInfo.IsTest)
            {
                tbHide.Visibility = Visibility.Collapsed;
                horseRaceLampView.ChangeTextPadding(new Thickness(0, 1, 0, 0));
            }
            else
            {
                tbHide.Visibility = Visibility.Visible;
                horseRaceLampView.Visibility = Visibility.Collapsed;
            }
            this.Icon = LocalEnv.ServerInfo.AppImage;
            
            _venuesExecutionEntryViewModel = new VenuesExecutionEntryViewModel();
            this.DataContext = _venuesExecutionEntryViewModel;
            // The view model is already the DataContext when Init receives the window, the order
            // and the two cancel flags.
            _venuesExecutionEntryViewModel.Init(this, order, isCancel, isFromCancel);
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string tag = tb.Tag as string;
            // Digits, "." and "-" are accepted by default, and Tag "2" accepts digits only.
            Regex re = new Regex("^[0-9.-]+$");
            if (!string.IsNullOrEmpty(tag) && tag == "2")
            {
                re = new Regex("^[0-9]+$");
            }
            e.Handled = !re.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }
            int rangeMax = 1000;
            int tagValue;
            int rangeMin = -1000;
            // A numeric Tag becomes the upper bound, so Tag "500" gives a range of -1000 to 500.
            // Tags "1" and "2" are then overridden below, and a non-numeric or missing Tag keeps
            // -1000 to 1000.
            if (int.TryParse(tag, out tagValue))
            {
                rangeMax = tagValue;
            }
            if(!string.IsNullOrEmpty(tag) && tag == "1")
            {
                rangeMax = 10000;
                rangeMin = -100;
            }
            else if(!string.IsNullOrEmpty(tag) && tag == "2")
            {
                rangeMin = 0;
                rangeMax = 1000000;
            }

            string str = tb.Text;
            // A second "." or "-" is refused before any parsing.
            if ((str.Contains(".") && e.Text.Equals(".")) || (str.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }

            string selectedStr = tb.SelectedText;
            decimal decimalValue = 0;
            // Replacing the whole text checks only the typed text, and replacing part of it checks
            // the spliced result. Neither branch reaches the decimal-place check.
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
                return;
            }
            else if (selectedStr.Length > 0)//存在选中
            {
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

            int index = tb.SelectionStart;
            // Example with Tag "1": text "9999" with the caret at the end plus a typed "9" gives
            // "99999", which is above 10000, so it is rejected.
            str = str.Insert(index, e.Text);

            if (decimal.TryParse(str, out decimalValue))
            {
                if (decimalValue > rangeMax || decimalValue < rangeMin)
                {
                    e.Handled = true;
                    return;
                }
            }

            // Text after the first "." may hold at most four characters, so "12.3456" takes no
            // more digits at its end.
            string[] lenlist = str.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (lenlist != null && lenlist.Length > 1 && decimal.TryParse(lenlist[1], out decimalValue))
            {
                if (lenlist[1].Length > 4)
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Paste and Space are blocked so that text only gets in through the PreviewTextInput
            // filter above.
            if (((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V)) || 
                (e.KeyboardDevice.IsKeyDown(Key.Space)))
            {
                e.Handled = true;
                return;
            }
        }

        private void PART_Button_Click(object sender, RoutedEventArgs e)
        {

            // MenuDropAlignment is true when the system drops menus to the right-hand side, and
            // only then is the popup offset changed.
            if (System.Windows.SystemParameters.MenuDropAlignment)
            {

                Grid parent = ((Button)sender).Parent as Grid;

                if (parent != null)
                {

                    // The popup is found by name from the button's parent Grid, and its
                    // HorizontalOffset is set to 103 device-independent pixels.
                    Popup popup = parent.FindName("PART_Popup") as Popup;

                    popup.HorizontalOffset = 103;

                }

            }

        }
        /// <summary>
        /// 仅允许输入0-9 a-z A-Z，长度不超过10
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbAmount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            Regex re = new Regex("^[A-Za-z0-9]+$");

            e.Handled = !re.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }
            // The typed text is inserted at the caret while any selected text still counts, and
            // the result may not exceed ten characters.
            string str = tb.Text;

            int index = tb.SelectionStart;
            str = str.Insert(index, e.Text);
            if (str.Length > 10)
            {
                e.Handled = true;
                return;
            }
          
        }
    }
}
