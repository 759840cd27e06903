/*
 * Paged view of agency message history backed by its own HistoryAgencyViewModel. On initialization
 * the view model becomes the DataContext and receives references to this view and the page
 * control. Search input, filter changes and load() all return to page 1 before the view model
 * refreshes. Page changes fetch data on a thread-pool thread while a loading mask is shown.
 */
using FENRARA.XBond.Plugin.ViewModel;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Threading;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryAgencyView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryAgencyView : UserControl
    {
        public bool IsLoad
        {
            get { return isLoad; }
            set { isLoad = value;}
        }

        private bool isLoad = true;

        HistoryAgencyViewModel _viewModel = new HistoryAgencyViewModel();

        public HistoryAgencyView()
        {
            InitializeComponent();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            this.DataContext = _viewModel;
            _viewModel.HistoryView = this;
            _viewModel.PageControl = pageControl;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        
        public void load()
        {
            _viewModel.clear();
            pageControl.Page = 1;
            _viewModel.Init();
        }

        /// <summary>
        /// Set by PreviewTextInput and cleared by PreviewTextInputUpdate, so TextChanged ignores
        /// text changes that come from no typed characters, such as programmatic sets.
        /// </summary>
        private bool isTypedInput;

        private void historyMsgFilter_MsgFilterDicChanged(object sender, RoutedEventArgs e)
        {
            pageControl.Page = 1;
            _viewModel.ProcessMsgsFilterCondition(historyMsgFilter.AgencyFilterDic);
        }

        private void FilterCondition()
        {
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                pageControl.Page = 1;
                _viewModel.SearchText = textBox.SearchTermTextBox.Text;
            }
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isTypedInput)
            {
                return;
            }
            if (string.IsNullOrEmpty(textBox.SearchText.Trim()))
            {
                // Typed text that trims to empty clears the request's content condition.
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

        private void Msg_dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void pageControl_PageChanged(object sender, CustomeUI.PageChangedEventArgs e)
        {
            if (e != null)
            {
                _viewModel.clear();
                // The view model index is zero-based: page 3 becomes Index 2.
                _viewModel.Index = e.Page - 1;
                // RequestMsg runs off the UI thread, which is why ShowMask marshals through the
                // dispatcher.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    ShowMask(true);
                    _viewModel.RequestMsg();
                }, null);
            }
        }

        private void ContentPresenter_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        public void ShowMask(bool show)
        {
            // Dispatcher.Invoke blocks the calling thread until the visibility change runs on the
            // mask's UI thread.
            loadMask.Dispatcher.Invoke(new Action(() => { loadMask.Visibility = show ? Visibility.Visible : Visibility.Collapsed; }));
        }
    }
}
