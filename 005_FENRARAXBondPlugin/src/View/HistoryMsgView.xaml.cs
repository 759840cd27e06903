/*
 * Code-behind for the history message view: it binds a view model and hands it this view and the
 * pager, then turns search, filter and paging events into view-model calls. Paging clears the view
 * model, turns the one-based page into a zero-based Index and runs RequestMsg on a thread-pool
 * thread after showing the loading mask. The isTypedInput flag is set and cleared by the two
 * preview handlers and gates the text-changed handler.
 */
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using CefSharp.Wpf;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryMsgView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryMsgView : UserControl
    {
        /// <summary>
        /// True after PreviewTextInput, false after the handler wired as PreviewTextInputUpdate;
        /// textBox_TextChanged does nothing while it is false.
        /// </summary>
        private bool isTypedInput = false;

        private HistoryMsgViewModel _viewModel = new HistoryMsgViewModel();
        private bool isLoad = true;

        public bool IsLoad
        {
            get { return isLoad; }
            set { isLoad = value; }
        }

        public HistoryMsgView()
        {
            InitializeComponent();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            this.DataContext = this._viewModel;
            // Back-references let the view model reach this view and the pager directly.
            this._viewModel.HistoryView = this;
            this._viewModel.PageControl = this.pageControl;

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public void load() {
            // The view model is cleared before the pager goes back to page 1 and Init runs.
            this._viewModel.clear();
            this.pageControl.Page = 1;
            this._viewModel.Init();
        }

        private void ContentPresenter_MouseEnter(object sender, MouseEventArgs e)
        {
           
        }

        private void FilterCondition()
        {
            
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the search: back to page 1, then SearchText is taken from the inner
            // SearchTermTextBox.
            if (e.Key == Key.Return)
            {
                this.pageControl.Page = 1;
                this._viewModel.SearchText = textBox.SearchTermTextBox.Text;
            }
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isTypedInput)
            {
                return;
            }
            // When typing leaves the box blank or whitespace-only, contentP2 is emptied so the
            // next request carries no text condition.
            if (string.IsNullOrEmpty(textBox.SearchText.Trim()))
            {
                _viewModel.Request.contentP2 = "";
                return;
            }
            FilterCondition();
        }

        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            isTypedInput = true;
        }

        private void textBox_PreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            isTypedInput = false;
        }

        private void historyMsgFilter_MsgFilterDicChanged(object sender, RoutedEventArgs e)
        {
            this.pageControl.Page = 1;
            this._viewModel.ProcessMsgsFilterCondition(this.historyMsgFilter.MsgFilterDic);
        }

        private void Msg_dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Header shows the one-based row position: index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void pageControl_PageChanged(object sender, PageChangedEventArgs e)
        {

            if (e != null)
            {
                this._viewModel.clear();
                // The pager is one-based and Index zero-based, so page 3 gives Index 2.
                this._viewModel.Index = e.Page - 1;
                ThreadPool.QueueUserWorkItem(o =>
                {
                    ShowMask(true);
                    this._viewModel.RequestMsg();
                });
            }
        }

        public void ShowMask(bool show)
        {
            // Dispatcher.Invoke runs the change on the mask's UI thread and waits, so this can be
            // called from the thread-pool worker above.
            loadMask.Dispatcher.Invoke(new System.Action(() =>
            {
                loadMask.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }));
        }
    }
}
