/*
 * Shows a dialog listing broker detail rows for one security and side. The dialog is backed by a
 * BrokerDetailListViewModel that is created here and used as the DataContext. The constructor
 * fills the view model from the caller's DataTable, broker and BookEditViewModel, then asks it to
 * load brokers. Checkbox events keep a running count of selected rows, and each row's text boxes
 * filter keystrokes against a numeric range picked by the box's Tag. OK closes the window only
 * when the view model's Finish succeeds, while Cancel disposes the view model and closes without
 * calling Finish.
 */
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// BrokerDetailListView.xaml 的交互逻辑
    /// </summary>
    public partial class BrokerDetailListView : WindowBase
    {
        /// <summary>
        /// One view model per window; it is disposed on Cancel and on a successful OK.
        /// </summary>
        BrokerDetailListViewModel _brokerDetailListViewModel = new BrokerDetailListViewModel();


        public BrokerDetailListView(DataTable targetDatas, BookEditViewModel bookEditViewModel, string broker)
        {
            InitializeComponent();
            _brokerDetailListViewModel.TargetDatas = targetDatas;
            _brokerDetailListViewModel.bookEditViewModel = bookEditViewModel;
            _brokerDetailListViewModel.Broker = broker;
            // bookEditViewModel must not be null, because its SecurityID and Side are read here.
            _brokerDetailListViewModel.SecurityID = bookEditViewModel.SecurityID;
            _brokerDetailListViewModel.Side = bookEditViewModel.Side;
            this.DataContext = _brokerDetailListViewModel;

            // Loading runs after DataContext is set, so whatever LoadBrokers fills is already on
            // the bound object.
            _brokerDetailListViewModel.LoadBrokers();
        }
        
      
        private void Selected_Chk_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (_brokerDetailListViewModel != null)
            {
                _brokerDetailListViewModel.Dispose();
            }
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // If Finish returns false, the dialog stays open and the view model is not disposed,
            // so the user can correct the input and press OK again.
            if (_brokerDetailListViewModel != null && _brokerDetailListViewModel.Finish())
            {
                _brokerDetailListViewModel.Dispose();
                this.Close();
            }
        }

        private void Selected_Chk_Checked(object sender, RoutedEventArgs e)
        {
            // SelectedQty counts the checked rows: each check adds 1 and each uncheck subtracts 1.
            _brokerDetailListViewModel.SelectedQty += 1;
        }

        private void Selected_Chk_Unchecked(object sender, RoutedEventArgs e)
        {
            _brokerDetailListViewModel.SelectedQty -= 1;
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Each text box's DataContext is a DataRowView, and its LeavesQty column caps the
            // value for Tag "1".
            long leavesQty = CommonUtils.ConvertToLong((tb.DataContext as DataRowView)["LeavesQty"].ToString());
            string controlType = tb.Tag as string;
            Regex regex = null;
            // Tag selects the allowed characters: "1", "3" and "4" accept digits only, and "2"
            // also accepts '.' and '-'.
            if (controlType == "1" || controlType == "3" || controlType == "4")
            {
                regex = new Regex("^[0-9]+$");
            }
            else if (controlType == "2")
            {
                regex = new Regex("^[0-9.-]+$");
            }
            // A typed fragment outside the allowed character set is rejected before any range
            // check.
            e.Handled = !regex.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }

            // Range per Tag: "1" is 1 to LeavesQty, "2" is -100 to 9999, "3" is 1 to 120, and "4"
            // or any other Tag is -1000 to 1000.
            long maxVal = 1000;
            int minVal = -1000;
            if (controlType == "1")
            {
                maxVal = leavesQty;
                minVal = 1;
            }
            else if (controlType == "2")
            {
                maxVal = 9999;
                minVal = -100;
            }
            else if (controlType == "3")
            {
                maxVal = 120;
                minVal = 1;
            }
            else if (controlType == "4")
            {
                maxVal = 1000;
                minVal = -1000;
            }

            var oldVal = tb.Text;
            //检测小数点
            if (oldVal.Contains(".") && e.Text.Equals("."))
            {
                // A second decimal point or minus sign is refused, and the later checks can only
                // keep it refused because they only ever set Handled to true.
                e.Handled = true;
            }
            //检测负号
            else if (oldVal.Contains("-") && e.Text.Equals("-"))
            {
                e.Handled = true;
            }

            var selectTxt = tb.SelectedText;
            decimal value;
            // This branch is also taken when the box is empty, since both lengths are zero, and
            // then only the typed text is checked. For example, with Tag "3" a first "0" parses as
            // 0, which is below 1, so it is refused.
            if (selectTxt.Length == oldVal.Length)
            {
                var isNumeric = decimal.TryParse(e.Text, out value);
                if (isNumeric)
                {
                    if (value > maxVal || value < minVal)
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                if (selectTxt.Length > 0)
                {
                    // Rebuilds the text as it would look after the replacement: the part before
                    // the selection, then the typed text, then the part after the selection.
                    string txtData = oldVal.Substring(0, tb.SelectionStart);
                    txtData += e.Text;
                    txtData += oldVal.Substring(tb.SelectionStart + selectTxt.Length, oldVal.Length - tb.SelectionStart - selectTxt.Length);
                    var isNumeric = decimal.TryParse(txtData, out value);
                    if (isNumeric)
                    {
                        if (value > maxVal || value < minVal)
                        {
                            e.Handled = true;
                        }
                    }
                }
                else
                {
                    int caretIndex = tb.SelectionStart;
                    oldVal = oldVal.Insert(caretIndex, e.Text);

                    // Text that does not parse, such as a lone '-', passes through unchecked.
                    // Example with LeavesQty 500 and Tag "1": "45" plus "0" gives 450 and is
                    // accepted, while another "0" gives 4500 and is refused.
                    var isNumeric = decimal.TryParse(oldVal, out value);
                    if (isNumeric)
                    {
                        if (value > maxVal || value < minVal)
                        {
                            e.Handled = true;
                        }
                    }

                    //检测价格精度
                    var ary = oldVal.Split(new string[] { "." }, System.StringSplitOptions.RemoveEmptyEntries);
                    // Limits the fraction to four digits: "1.2345" plus "6" has a five-digit
                    // fraction and is refused. This check runs only when inserting at the caret
                    // with no selection.
                    if (ary != null && ary.Length > 1)
                    {
                        isNumeric = decimal.TryParse(ary[1], out value);
                        if (isNumeric)
                        {
                            if (ary[1].Length > 4)
                            {
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Blocks Ctrl+V paste and Space, which can reach the text box without passing through
            // the PreviewTextInput filter above.
            if (((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V)) || e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
            }
        }
    }
}
