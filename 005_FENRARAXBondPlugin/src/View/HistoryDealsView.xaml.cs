/*
 * Code-behind for a paged grid of historical deals whose view model holds the search request and
 * does the fetching. Text typed in the search box goes into the request's execId or
 * counterpartyName, depending on the selected combo box item. Return, a combo box change or a
 * filter panel change resets paging to page 1 and reapplies the filter panel's conditions. A page
 * change clears the view model and requests that page on a thread-pool thread, showing a loading
 * mask through the dispatcher.
 */
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryDealsView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryDealsView : UserControl
    {
        /// <summary>
        /// Created with the control; the Initialized handler makes it the DataContext and hands it
        /// references to this view and the page control.
        /// </summary>
        private HistoryDealsViewModel _viewModel = new HistoryDealsViewModel();
        /// <summary>
        /// True while edits come from keyboard input; the two preview-text handlers set and clear
        /// it, and textBox_TextChanged reads it.
        /// </summary>
        private bool isTypedInput = false;
        private bool isLoad = true;

        public bool IsLoad { get { return this.isLoad; } set { this.isLoad = value; } }
        public HistoryDealsView()
        {
            InitializeComponent();

        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            this.DataContext = this._viewModel;
            this._viewModel.HistoryView = this;
            this._viewModel.PageControl = this.pageControl;

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {


        }

        /// <summary>
        /// Resets to a fresh first page: the view model is cleared before paging moves to 1 and
        /// Init runs.
        /// </summary>
        public void load()
        {
            this._viewModel.clear();
            this.pageControl.Page = 1;
            this._viewModel.Init();
        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A combo box change only refilters when there is search text; textBox is checked for
            // null in case the event fires before the text box is assigned.
            if (this.textBox != null && !string.IsNullOrEmpty(this.textBox.Text))
            {
                FilterCondition();
                this.pageControl.Page = 1;
                this._viewModel.ProcessDealsFilterCondition(this.historyDealsFilter.DealsFilterDic);
            }
        }

        private void FilterCondition()
        {
            String text = this.textBox.Text;

            // Tag "1" searches by execId and "4" by counterpartyName; "2" and "3" clear both
            // fields, and any other tag leaves them unchanged. Each check needs a selected
            // ComboBoxItem.
            if (((ComboBoxItem)this.comboBox.SelectedItem).Tag.ToString().Equals("1"))
            {
                this._viewModel.Request.execId = text;
                this._viewModel.Request.counterpartyName = "";
            }

            if (((ComboBoxItem)this.comboBox.SelectedItem).Tag.ToString().Equals("2"))
            {
                this._viewModel.Request.execId = "";
                this._viewModel.Request.counterpartyName = "";
            }
            if (((ComboBoxItem)this.comboBox.SelectedItem).Tag.ToString().Equals("3"))
            {
                this._viewModel.Request.execId = "";
                this._viewModel.Request.counterpartyName = "";
            }
            if (((ComboBoxItem)this.comboBox.SelectedItem).Tag.ToString().Equals("4"))
            {
                this._viewModel.Request.execId = "";
                this._viewModel.Request.counterpartyName = text;
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FilterCondition();
                this.pageControl.Page = 1;
                this._viewModel.ProcessDealsFilterCondition(this.historyDealsFilter.DealsFilterDic);
            }
        }

        /// <summary>
        /// Only edits made by typing, while isTypedInput is true, update the request fields; text
        /// set from code leaves them as they were. Nothing is sent until Return is pressed.
        /// </summary>
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.isTypedInput == false)
            {
                return;
            }
            // Whitespace-only text clears both search fields instead of going through
            // FilterCondition.
            if (string.IsNullOrEmpty(this.textBox.Text.Trim()))
            {

                this._viewModel.Request.execId = "";
                this._viewModel.Request.counterpartyName = "";
                return;
            }
            FilterCondition();

        }

        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            this.isTypedInput = true;
        }

        private void textBox_PreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            this.isTypedInput = false;
        }



        private void ContentPresenter_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void Executions_dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based numbers; the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void pageControl_PageChanged(object sender, CustomeUI.PageChangedEventArgs e)
        {
            if (e != null)
            {
                this._viewModel.clear();
                // The page control counts from 1 and the view model from 0, so page 3 becomes
                // Index 2.
                this._viewModel.Index = e.Page - 1;
                // The fetch runs on a thread-pool thread so the UI thread is not held; ShowMask
                // marshals itself back to the UI thread.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    ShowMask(true);
                    this._viewModel.RequestMarketExecutions();
                });
            }
        }

        private void historyDealsFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {

            // Any change in the filter panel restarts from page 1 before its conditions are
            // applied.
            this.pageControl.Page = 1;
            this._viewModel.ProcessDealsFilterCondition(this.historyDealsFilter.DealsFilterDic);
        }


        public void ShowMask(bool show)
        {
            // Invoke blocks the caller until the UI thread has applied the visibility, which lets
            // the thread-pool work in pageControl_PageChanged call ShowMask.
            this.loadMask.Dispatcher.Invoke(new Action(() =>
            {
                this.loadMask.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }));
        }
    }
}
