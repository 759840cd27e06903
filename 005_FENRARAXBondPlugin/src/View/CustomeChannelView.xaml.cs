/*
 * Filters keystrokes in numeric text boxes, keeps three check boxes mutually exclusive, and raises
 * OnPropertyChange when the user changes the channel choice or the random-number text. Each check
 * box's Checked handler unchecks the other two and resets the selections of lbFirstLevel,
 * lbSecondLevel and lbDirect. The isInit flag is cleared on Loaded. Until then it stops the
 * Checked handlers and the TextChanged handler from raising the event while the markup applies its
 * initial values.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// CustomeChannelView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomeChannelView : UserControl
    {
        public event Action OnPropertyChange;

        private bool isInit = true;

        public CustomeChannelView()
        {
            InitializeComponent();
            Loaded += CustomeChannelView_Loaded;
        }

        private void CustomeChannelView_Loaded(object sender, RoutedEventArgs e)
        {
            isInit = false;
        }

        /// <summary>
        /// Decides per keystroke whether to accept the typed text by building the content the box
        /// would have and checking it; setting e.Handled to true rejects the keystroke.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textbox = sender as TextBox;
            // Only digits, dots and minus signs pass; anything else is rejected before the other
            // checks run.
            Regex re = new Regex("^[0-9.-]+$");
            e.Handled = !re.IsMatch(e.Text);

            if (e.Handled)
            {
                return;
            }

            var tag = textbox.Tag as string;

            // The upper bound comes from the text box's Tag when it parses as an int, otherwise
            // 1000; the lower bound is fixed at -1000.
            int max = 1000;

            if (int.TryParse(tag, out int maxvalue))
            {
                max = maxvalue;
            }

            int min = -1000;

            var text = textbox.Text;

            // A second dot or a second minus sign is refused outright, whatever its position.
            if ((text.Contains(".") && e.Text.Equals(".")) || (text.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;

                return;
            }

            // When the whole text is selected the keystroke replaces it, so the range and
            // precision checks are skipped.
            if (textbox.SelectedText.Length == text.Length)
            {
                return;
            }

            var index = textbox.SelectionStart;

            // Example: text "12.5" with the caret at the end and typed "3" gives "12.53", which
            // lies within ±1000 and is accepted; with Tag "50", text "5" and typed "1", "51"
            // exceeds 50 and is rejected.
            text = text.Insert(index, e.Text);//把这次输入的字符插入到指定位置

            // Text that does not parse, such as a lone "-", skips the range check, so a number can
            // still be typed from its first character.
            if (decimal.TryParse(text, out var value))
            {
                if (value > max || value < min)
                {
                    e.Handled = true;

                    return;
                }
            }

            // At most 8 digits may follow the dot: "1.12345678" plus a typed "9" is rejected.
            var values = text.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            if (values != null && values.Length > 1)
            {
                if (decimal.TryParse(values[1], out var outvalue))
                {
                    if (values[1].Length > 8)
                    {
                        e.Handled = true;

                        return;
                    }
                }
            }
        }

        private void cbDefault_Checked(object sender, RoutedEventArgs e)
        {
            // The event fires here only when a random number is already entered, since default
            // mode depends on it.
            if (cbDefault is CheckBox && cbDefault.IsChecked.Value)
            {
                cbDirection.IsChecked = cbNotOut.IsChecked = false;
                tbRandomNum.IsEnabled = true;
                SetListBoxItemEnable(lbSecondLevel, true);
                SetListBoxItemEnable(lbFirstLevel, true);
                SetListBoxItemEnable(lbDirect, false);

                lbSecondLevel.SelectedIndex = lbFirstLevel.SelectedIndex = -1;
                lbDirect.SelectedIndex = -1;

                if (!isInit)
                {
                    if (!string.IsNullOrEmpty(tbRandomNum.Text))
                    {
                        OnPropertyChange?.Invoke();
                    }
                }
            }
        }

        private void cbDirection_Checked(object sender, RoutedEventArgs e)
        {
            if (cbDirection is CheckBox && cbDirection.IsChecked.Value)
            {
                cbDefault.IsChecked = cbNotOut.IsChecked = false;
                lbSecondLevel.SelectedIndex = lbFirstLevel.SelectedIndex = -1;
                SetListBoxItemEnable(lbSecondLevel, false);
                SetListBoxItemEnable(lbFirstLevel, false);
                SetListBoxItemEnable(lbDirect, true);
                // Direct mode starts with the first lbDirect entry selected.
                lbDirect.SelectedIndex = 0;
                if (!isInit)
                {
                    OnPropertyChange?.Invoke();
                }
            }
        }

        private void cbNotOut_Checked(object sender, RoutedEventArgs e)
        {
            if (cbNotOut is CheckBox && cbNotOut.IsChecked.Value)
            {
                cbDefault.IsChecked = cbDirection.IsChecked = false;
                SetListBoxItemEnable(lbSecondLevel, false);
                SetListBoxItemEnable(lbFirstLevel, false);
                SetListBoxItemEnable(lbDirect, false);
                lbDirect.SelectedIndex = lbSecondLevel.SelectedIndex = lbFirstLevel.SelectedIndex = -1;
                if (!isInit)
                {
                    OnPropertyChange?.Invoke();
                }
            }
        }

        private void SetListBoxItemEnable(ListBox listBox, bool status)
        {
        }

        private void tbRandomNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Random-number edits only matter in default mode, so they raise OnPropertyChange only
            // while cbDefault is checked and after Loaded.
            if (cbDefault.IsChecked.Value)
            {
                if (!isInit)
                {
                    OnPropertyChange?.Invoke();
                }
            }
        }
    }
}
