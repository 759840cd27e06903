/*
 * Code-behind for a dialog that shows an ioc order and a counterparty order and takes an amend
 * quantity, with its logic held in NofirmViewModel. Init passes the window and both orders to the
 * view model. The handlers here keep the quantity box to digits within 1 and the view model's
 * LimitAmount, block paste and space, and let the window be dragged.
 */
using FENRARA.Common.Model.Admin;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// 用于取消Non-firm状态 NofirmView.xaml 的交互逻辑
    /// </summary>
    public partial class NofirmView : Window
    {
        private NofirmViewModel _nofirmViewModel;

        public NofirmView()
        {
            InitializeComponent();
            _nofirmViewModel = new NofirmViewModel();
            this.DataContext = _nofirmViewModel;
        }

        /// <summary>
        /// Call this before the window is shown; the view model gets the window itself along with
        /// both orders.
        /// </summary>
        public void Init(Order iocOrder,Order partyOrder)
        {
            _nofirmViewModel.Init(this,iocOrder, partyOrder);
        }

        /// <summary>
        /// Checks each typed chunk against the text it would produce. Anything that is not all
        /// digits is rejected first by the regex.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            var options = textBox.Tag;
            //1.检查输入字符  utils
            var regexObj = new Regex(@"^[0-9]+$");
            e.Handled = !regexObj.IsMatch(e.Text);
            if (e.Handled)
                return;

            //2.修改AmendQty  在[1,Available量]之间
            int max = (int)_nofirmViewModel.LimitAmount;
            int min = 1;

            string bondText = textBox.Text;
            if ((bondText.Contains(".") && e.Text.Equals(".")) ||
                (bondText.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }
            string selectedText = textBox.SelectedText;
            decimal amendQty = default(decimal);
            // Whole text selected: typing replaces everything, so only the new text is
            // range-checked. With a max of 500, typing "0" over "123" gives 0, which is below 1
            // and rejected.
            if (selectedText.Length == bondText.Length)
            {
                if (decimal.TryParse(e.Text, out amendQty))
                {
                    if (amendQty > max || amendQty < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }
            else if (selectedText.Length > 0)
            {
                // Partial selection: the candidate is the text before the selection, then the new
                // text, then the text after the selection.
                string beforeOption = bondText.Substring(0, textBox.SelectionStart);
                string afterOption = bondText.Substring(textBox.SelectionStart + selectedText.Length, bondText.Length - textBox.SelectionStart - selectedText.Length);
                if (decimal.TryParse(beforeOption + e.Text + afterOption, out amendQty))
                {
                    if (amendQty > max || amendQty < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }
            else
            {
                // No selection: the new text is inserted at the caret. With a max of 500, "45"
                // plus "0" at the end gives 450 and is accepted, while "45" plus "00" gives 4500
                // and is rejected.
                int selectionStart = textBox.SelectionStart;
                bondText = bondText.Insert(selectionStart, e.Text);
                if (decimal.TryParse(bondText, out amendQty))
                {
                    if (amendQty > max || amendQty < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                //3.小数位不超过4位
                string[] splitArr = bondText.Split(new string[] { ".", }, System.StringSplitOptions.RemoveEmptyEntries);
                // More than four digits after the decimal point are rejected.
                if (splitArr != null && splitArr.Length > 1)
                {
                    if (decimal.TryParse(splitArr[1], out amendQty))
                    {
                        if (splitArr[1].Length > 4)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocks Ctrl+V with either Ctrl key, and Space, so only typed text checked by the filter
        /// above enters the box.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //4.限制粘贴和空格
            if (((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                && e.KeyboardDevice.IsKeyDown(Key.V)) || e.KeyboardDevice.IsKeyDown(Key.Space))
                e.Handled = true;
        }
        /// <summary>
        /// DragMove lets the window be moved by pressing the left button on any part of it that
        /// does not handle the press itself.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
