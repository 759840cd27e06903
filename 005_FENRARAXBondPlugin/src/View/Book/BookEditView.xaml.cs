/*
 * Code-behind for a book edit window. It builds a BookEditViewModel from the block number and
 * underline flag and binds it as DataContext. On OK it submits through that view model: an empty
 * result closes the window, and anything else is shown as an error. Numeric text boxes are
 * filtered keystroke by keystroke according to their Tag, which picks a character pattern and an
 * allowed range. Selection and text events that bubble up from the edit panels are routed by
 * control name to commands on the window's view model or on a leg's BookEditItemViewModel.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRARA.Common.Model.Base;
using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// BookEditView.xaml 的交互逻辑
    /// </summary>
    public partial class BookEditView : WindowBase
    {
        /// <summary>
        /// Created once in the constructor; every handler here reads it, and the underline panels
        /// reach it through this window's DataContext.
        /// </summary>
        BookEditViewModel _BookEditViewModel;
        /// <summary>
        /// May be null; it is only used to refresh the history list after a successful submit.
        /// </summary>
        HistoryBookListViewModel _historyBookListViewModel;
        public BookEditView(string blocknum, bool isUnderline = false, HistoryBookListViewModel historyBookListViewModel = null)
        {
            InitializeComponent();
            // The scrolling lamp view is shown, with top padding, only in test configuration and
            // is collapsed otherwise.
            if (LocalEnv.ConfInfo.IsTest)
            {
                horseRaceLampView.ChangeTextPadding(new Thickness(0, 10, 0, 0));
            }
            else
            {
                horseRaceLampView.Visibility = Visibility.Collapsed;
            }
            _BookEditViewModel = new BookEditViewModel(blocknum, isUnderline);            
            DataContext = _BookEditViewModel;
            // Owned by the application's main window until WindowBase_Closing clears the owner
            // again.
            Owner = Application.Current.MainWindow;
            _historyBookListViewModel = historyBookListViewModel;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Submit reports success with a null or empty string and failure with a message to
            // display.
            string ret = _BookEditViewModel.Submit();
            if (string.IsNullOrEmpty(ret))
            {
                // The window closes before the success box appears, which is why that box is given
                // no owner.
                Close();
                CustomMessageBox.Info("提交成功!", null, null);
                if (_historyBookListViewModel != null)
                {
                    _historyBookListViewModel.RefreshDatas();
                }
            }
            else
            {
                // On failure the window stays open and owns the error box.
                CustomMessageBox.Error(ret, null, this);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Tag selects the rules: 1, 3 and 4 allow digits only, and 2 also allows '.' and '-'.
            TextBox tb = sender as TextBox;
            string type = tb.Tag as string;
            Regex isNum = null;
            if (type == "1" || type == "3" || type == "4")
            {
                isNum = new Regex("^[0-9]+$");
            }
            else if (type == "2")
            {
                isNum = new Regex("^[0-9.-]+$");
            }
            // The pattern tests only the newly typed text, not the whole content of the box.
            e.Handled = !isNum.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }
            // Tag 4 keeps these default bounds; Tags 1, 2 and 3 narrow them below.
            int max = 1000;
            int min = -1000;
            if (type == "1")
            {
                //数量是1-1000000
                max = 1000000;
                min = 1;
            }
            else if (type == "2")
            {
                max = 9999;
                min = -100;
            }            
            else if (type == "3")
            {
                //tenor是1-120
                max = 120;
                min = 1;
            }
            //满足基本的正则表达式输入后还要满足更小的边界问题
            string str = tb.Text;
            // A second '.' or '-' is refused outright, so the later parse never sees two of
            // either.
            if ((str.Contains(".") && e.Text.Equals(".")) || (str.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }
            string selectedStr = tb.SelectedText;
            decimal value;
            // With everything selected, the typed text replaces it all and is range-checked by
            // itself; e.g. Tag 3 with '0' typed gives 0, below 1, and is refused.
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
                // With part of the text selected, the text is rebuilt as it would read after the
                // replacement, and that result is range-checked.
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
            // With no selection the text is inserted at the caret: with Tag 3, text '12' and the
            // caret at the end, typing '5' gives 125, above 120, and is refused.
            int startIndex = tb.SelectionStart;
            str = str.Insert(startIndex, e.Text);
            // Text that does not parse as a number yet, such as '-' alone, is let through.
            if (decimal.TryParse(str, out value))
            {
                if (value > max || value < min)
                {
                    e.Handled = true;
                }
            }
            //最多允许输入4位小数
            string[] parts = str.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            // Only this insert path reaches the decimal check: with Tag 2 and text '1.2345',
            // typing '6' yields the fraction '23456' of five digits and is refused.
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

        /// <summary>
        /// Paste does not raise PreviewTextInput, so Ctrl+V is blocked here to keep unfiltered text
        /// out.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //禁用Ctrl + V黏贴和空格
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V))
            {
                e.Handled = true;
            }
            if (e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
            }
        }

        private void SecurityID_AfterSearch(BondsInfoPo bond)
        {
            SwitchBond(bond);
        }

        /// <summary>
        /// Symbol takes the bond's short name, or becomes empty when no bond is given.
        /// </summary>
        private void SwitchBond(BondsInfoPo BondInfo)
        {
            if (_BookEditViewModel != null)
            {
                if (BondInfo != null)
                {
                    _BookEditViewModel.Symbol = BondInfo.Short_Name;
                }
                else
                {
                    _BookEditViewModel.Symbol = string.Empty;
                }
            }
        }

        private void SecurityID_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Emptying the search box also clears Symbol, so the old symbol does not linger.
            if (string.IsNullOrEmpty(SecurityID.SearchText) && _BookEditViewModel != null)
            {
                _BookEditViewModel.Symbol = string.Empty;
            }
        }

        /// <summary>
        /// A panel's type, broker or trade-method box, or a row's trade-method box, hands itself
        /// to its command when its choice changes. The first choice a new panel's binding makes in
        /// the type and broker boxes removes nothing and is passed over.
        /// </summary>
        private void EditPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler sits on a container, so the combo box that actually changed comes from
            // OriginalSource.
            ComboBox cbc = e.OriginalSource as ComboBox;
            // Because && binds tighter than ||, this leaves when the source is not a combo box, or
            // when a type or broker box changes with nothing removed.
            if (cbc == null || e.RemovedItems.Count == 0 && (cbc.Name == "panelTypeCbc" || cbc.Name == "brokerCbc"))
            {
                return;
            }
            if (cbc.Name == "panelTypeCbc")
            {
                _BookEditViewModel.ChangePanelTypeCommand.Execute(cbc);
            }
            else if (cbc.Name == "brokerCbc")
            {
                // Broker changes go to the window's view model. A trade-method box goes to a leg's
                // BookEditItemViewModel, and a row's box reaches it through the DataContext of its
                // enclosing DataGrid.
                _BookEditViewModel.BrokerChangeCommand.Execute(cbc);
            }
            else if (cbc.Name == "comTradeMethod")
            {
                (cbc.DataContext as BookEditItemViewModel).MarketTradeMethodChangeCommand.Execute(cbc);
            }
            else if (cbc.Name == "rowTradeMethodCbc")
            {
                (CommonUtils.GetParentObject<DataGrid>(cbc).DataContext as BookEditItemViewModel).TradeMethodChangeCommand.Execute(null);
            }
        }

        /// <summary>
        /// A row's counterparty name box hands its change to the leg's CPNTextChangeCommand.
        /// </summary>
        private void EditPanel_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = e.OriginalSource as TextBox;
            // Only cpnTB is handled; text changes from other boxes in the panels are ignored.
            if (tb != null && tb.Name == "cpnTB")
            {
                (CommonUtils.GetParentObject<DataGrid>(tb).DataContext as BookEditItemViewModel).CPNTextChangeCommand.Execute(null);
            }
        }

        private void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Drops the main-window owner that was set in the constructor.
            Owner = null;
        }

        private void horseRaceLampView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A single left press drags the window; double clicks are passed over.
            if (e.ClickCount != 2 && e.ButtonState == MouseButtonState.Pressed)
            {
                try
                {
                    // DragMove throws when the left button is no longer down, so any exception
                    // here is swallowed.
                    DragMove();
                }
                catch { }
            }
        }
    }
}
