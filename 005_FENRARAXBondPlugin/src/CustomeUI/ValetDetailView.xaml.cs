/*
 * Code-behind for a user control that edits a client deal ticket. The data constructor creates a
 * ValetDetailViewModel, binds it as DataContext and seeds it, and the public getters read the
 * request, flags and chosen quote back from that model. Input handlers filter text before it
 * reaches the boxes: yield entry is held to a signed decimal from -100 to 9999 with at most four
 * decimals, and amount entry to ten letters or digits. A button raises OnDownClick with the
 * control's Tag, and the parameterless constructor arranges for its subscribers to be dropped on
 * unload.
 */
using FENRARA.Common.Model.EMS;
using FENRARA.XBond.Plugin.CustomeUI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// ValetDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class ValetDetailView : UserControl
    {
        /// <summary>
        /// Created only by the data constructor; every getter below reads through it.
        /// </summary>
        private ValetDetailViewModel _valetDetailViewModle;

        public ValetDetailView()
        {
            InitializeComponent();
            // Only this constructor registers the unload hook; the data constructor does not.
            this.Unloaded += ValetDetailView_Unloaded;
        }

        private void ValetDetailView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unhooks itself so it runs once, then clears every OnDownClick subscriber so the
            // control keeps no references to listeners after it leaves the tree.
            this.Unloaded -= ValetDetailView_Unloaded;
            if (this.OnDownClick != null)
            {
                this.OnDownClick = null;
            }
        }

        public ValetDetailView(object comboxData, string price, string goodsCode, string tradeDate, string settleType, string amount)
        {
            InitializeComponent();
            _valetDetailViewModle = new ValetDetailViewModel();
            this.DataContext = _valetDetailViewModle;
            // DataContext is set before Init, and Init receives this control so the model can look
            // up named ComboBoxes such as cbSendPriceType in its XAML.
            _valetDetailViewModle.Init(this, comboxData, price, goodsCode, tradeDate, settleType, amount);
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets a click on the text open or close the cbIDB drop-down by flipping its current
            // state.
            this.cbIDB.IsDropDownOpen = !this.cbIDB.IsDropDownOpen;
        }

        public UpdateOrderReq GetValetInfo()
        {
            return _valetDetailViewModle.GetValetInfo();
        }

        public bool GetPriceCheck()
        {
            return _valetDetailViewModle.PriceCheck;
        }

        public ComboxItemData GetComboxItemData()
        {
            return _valetDetailViewModle.ComboxSelectedItem;
        }

        /// <summary>
        /// 检查 客户成交单 中必要参数
        /// </summary>
        /// <returns></returns>
        public bool CheckInfo()
        {
            return _valetDetailViewModle.Check();
        }

        public event Action<string> OnDownClick;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Passes the Tag as the event argument; a Tag that is not a string arrives as null.
            OnDownClick?.Invoke(this.Tag as string);
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Swallows Ctrl+V and Space. Keyboard paste and spaces do not pass through the
            // PreviewTextInput filters below, so this keeps them from putting unchecked text in
            // the box.
            if (((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V)) || e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
            }
        }

        private void tbYield_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var owner = sender as TextBox;
            string owner_tag = owner.Tag as string;

            // First gate: a chunk containing anything other than digits, '.' or '-' is refused.
            var reg = new System.Text.RegularExpressions.Regex(@"^[0-9.-]+$");
            e.Handled = !reg.IsMatch(e.Text);

            if (e.Handled)
            {
                return;
            }
            int max = 9999;
            int min = -100;
            string old_Text = owner.Text;
            // A second '.' or '-' is refused, judged against the text before the edit.
            if ((old_Text.Contains(".") && e.Text.Equals(".")) || (old_Text.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }

            string selected_val = owner.SelectedText;
            decimal temp_value = 0;

            // When the whole text is selected, the typed chunk replaces it, so only the chunk
            // itself is range-checked; typing '5' over everything is accepted. This path returns
            // before the four-decimal check.
            if (selected_val.Length == old_Text.Length)
            {
                if (decimal.TryParse(e.Text, out temp_value))
                {
                    if (temp_value > max || temp_value < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }

            if (selected_val.Length > 0)
            {
                // A partial selection is spliced out, giving the text before it, then the typed
                // chunk, then the text after it. For '1234' with '23' selected and '9' typed, the
                // candidate is '194'.
                string front_txt = old_Text.Substring(0, owner.SelectionStart);
                string tail_txt = old_Text.Substring(owner.SelectionStart + selected_val.Length, (old_Text.Length - owner.SelectionStart - selected_val.Length));
                if (decimal.TryParse($"{front_txt}{e.Text}{tail_txt}", out temp_value))
                {
                    if (temp_value > max || temp_value < min)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }

            int index = owner.SelectionStart;
            // With no selection, the chunk goes in at the caret. Text that does not parse yet,
            // such as a lone '-', is let through. '999' plus '9' gives 9999 and passes; a further
            // '9' gives 99999 and is refused.
            old_Text = old_Text.Insert(index, e.Text);

            if (decimal.TryParse(old_Text, out temp_value))
            {
                if (temp_value > max || temp_value < min)
                {
                    e.Handled = true;
                    return;
                }
            }

            // Limits decimals to four. Typing '7' at the end of '12.3456' gives '12.34567', whose
            // part after the dot has five digits, so the key is refused.
            string[] txts = old_Text.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (txts != null && txts.Length > 1)
            {
                if (decimal.TryParse(txts[1], out temp_value))
                {
                    if (txts[1].Length > 4)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        private void tbAmount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var owner = sender as TextBox;
            string owner_tag = owner.Tag as string;
            var reg = new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9]+$");
            e.Handled = !reg.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }
            string Content = owner.Text;
            int SelectionStart = owner.SelectionStart;
            // The chunk is inserted at the caret without removing any selected text, and the
            // result may be at most ten characters.
            Content = Content.Insert(SelectionStart, e.Text);
            if (Content.Length > 10)
            {
                e.Handled = true;
                return;
            }
        }

        private void PART_Button_Click(object sender, RoutedEventArgs e)
        {
            // MenuDropAlignment is true when the system aligns menus to the right of their owner.
            // Only then is the popup named PART_Popup, found through the button's parent Grid,
            // moved to a fixed horizontal offset.
            if (SystemParameters.MenuDropAlignment)
            {
                var p = ((Button)sender).Parent as Grid;
                if (p != null)
                {
                    // Bug fix to move new position
                    var popup = p.FindName("PART_Popup") as Popup;
                    popup.HorizontalOffset = 103;
                }
            }
        }

    }
}
