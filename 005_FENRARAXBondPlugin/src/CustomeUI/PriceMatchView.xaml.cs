/*
 * A WPF window that shows a price-match view model, lets the user move it by dragging a text
 * block, sends data grid double-clicks to the view model and filters typing in numeric text boxes.
 * The MsgPo constructor creates the view model, makes it the DataContext and then calls Init with
 * the window and message; the parameterless constructor leaves the view model null. Both closing
 * and unloading call Clear on the view model. Typed digits are checked against a range chosen by
 * each text box's Tag.
 */
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomUI;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// PriceMatchView.xaml 的交互逻辑
    /// </summary>
    public partial class PriceMatchView : Window
    {
        /// <summary>
        /// Set only by the MsgPo constructor, so it stays null for the parameterless one; every use
        /// except the double-click handler checks for null first.
        /// </summary>
        private PriceMatchViewModel _priceMatchViewModel;

        public PriceMatchView()
        {
            InitializeComponent();
            this.Closed += PriceMatchView_Closed;
            this.Unloaded += PriceMatchView_Unloaded;
        }

        /// <summary>
        /// Detaches both window handlers before clearing the view model.
        /// </summary>
        private void PriceMatchView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Closed -= PriceMatchView_Closed;
            this.Unloaded -= PriceMatchView_Unloaded;
            if (_priceMatchViewModel != null)
            {
                _priceMatchViewModel.Clear();
            }
        }

        /// <summary>
        /// Clears the view model, then calls Close on the window itself.
        /// </summary>
        private void PriceMatchView_Closed(object sender, EventArgs e)
        {
            if (_priceMatchViewModel != null)
            {
                _priceMatchViewModel.Clear();
            }
            this.Close();
        }
        public PriceMatchView(MsgPo msg)
        {
            InitializeComponent();
            this.Unloaded += PriceMatchView_Unloaded;
            this.Closed += PriceMatchView_Closed;
            Icon = LocalEnv.ServerInfo.AppImage;
            // The view model is assigned as DataContext before Init runs, so bindings already
            // point at it while it loads the message.
            _priceMatchViewModel = new PriceMatchViewModel();
            this.DataContext = _priceMatchViewModel;
            this._priceMatchViewModel.Init(this, msg);

        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves the whole window while the left button is held on the text block.
            this.DragMove();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tbx = sender as TextBox;
            // Each typed chunk must be one or more digits, otherwise it is rejected here before
            // any range check.
            var reg = new Regex(@"^[0-9]+$");
            e.Handled = !reg.IsMatch(e.Text);
            if (e.Handled)
                return;
            var strInput = string.Empty;
            var tag = tbx.Tag as string;
            int dmin = 0;
            // Tag "1" takes its maximum from OutChannelNum with a minimum of 0; Tag "2" allows 1
            // to 10000000; any other tag keeps 0 to 20, as does an OutChannelNum that fails to
            // parse.
            if (tag.Equals("1"))
            {
                strInput = this._priceMatchViewModel == null ? string.Empty : this._priceMatchViewModel.OutChannelNum;
            }
            else if (tag.Equals("2"))
            {
                strInput = "10000000";
                dmin = 1;
            }
            int dmax = 20;
            int parsedMax = 0;
            if (int.TryParse(strInput, out parsedMax))
            {
                dmax = parsedMax;
            }
            var inputText = tbx.Text;
            if ((inputText.Contains(".") && e.Text.Equals("."))
                || (inputText.Contains("-") && e.Text.Equals("-")))
            {
                //大于1个小数点
                e.Handled = true;
                return;
            }
            //选中的部分
            var strSelect = tbx.SelectedText;
            decimal result = 0;
            // With everything selected the typed text replaces the whole value, so only it is
            // checked; e.g. Tag "2", typing "0" gives 0 < 1 and is rejected.
            if (strSelect.Length == inputText.Length)
            {
                //全选
                if (decimal.TryParse(e.Text, out result))
                {
                    if (result > dmax || result < dmin)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
            {
                if (strSelect.Length > 0)
                {
                    //局部选中 
                    string left = inputText.Substring(0, tbx.SelectionStart);
                    // The candidate value is the text before the selection, the typed text, then
                    // the text after it; "1234" with "23" selected and "9" typed becomes "194".
                    string right = inputText.Substring(tbx.SelectionStart + strSelect.Length, inputText.Length - tbx.SelectionStart - strSelect.Length);
                    //新的字符串
                    if (decimal.TryParse(string.Format("{0}{1}{2}", left, e.Text, right), out result))
                    {
                        if (result > dmax || result < dmin)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else
                {
                    //没有选中
                    int caretIndex = tbx.SelectionStart;//获取光标位置
                    // With no selection the input is inserted at the caret; e.g. Tag "1",
                    // OutChannelNum "5", text "1", typing "2" gives 12 > 5 and is rejected.
                    inputText = inputText.Insert(caretIndex, e.Text);//新的字符串
                    if (decimal.TryParse(inputText, out result))
                    {
                        if (result > dmax || result < dmin)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    // Rejects input that would leave more than eight digits after the first
                    // decimal point.
                    string[] strArr = inputText.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                    if (strArr != null && strArr.Length > 1)
                    {
                        if (decimal.TryParse(strArr[1], out result))                          
                        {
                            if (strArr[1].Length > 8)
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }
            }

        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The && binds tighter than ||, so this blocks Ctrl+V paste, and also Space whether or
            // not Ctrl is held.
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V) || e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
                return;
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Passes the grid's current selection, which may be null, to the view model.
            this._priceMatchViewModel.OnDoubleClick(dataGrid.SelectedItem);
        }

    }
}
