/*
 * History risk tab that pairs a HistoryRiskFilter, a search box with a field combo box, a paged
 * data grid and a loading mask with a HistoryRiskViewModel set as its data context. Queries go
 * through ProcessMsgsFilterCondition with the filter's dictionary, after resetting the page
 * control to page 1. That happens when the filter changes, when Enter is pressed, when the combo
 * box changes while text is present, and when load() runs. The search text is written into the
 * view model's Request as orderid or securityid according to the combo item's Tag. Page changes
 * instead set the view model's zero-based Index and request data on a thread-pool thread, behind
 * the mask.
 */
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryRiskView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryRiskView : UserControl
    {
        /// <summary>
        /// One-shot gate read by HistoryView: it starts true and load() clears it, so later load()
        /// calls do nothing unless IsLoad is set back to true.
        /// </summary>
        public bool IsLoad
        {
            get { return isLoad; }
            set { isLoad = value; }
        }
        private Boolean isLoad = true;
        private HistoryRiskViewModel _viewModel = new HistoryRiskViewModel();
        private Boolean status = false;
        public HistoryRiskView()
        {
            InitializeComponent();
            if (firmToNoTimer == null)
            {
                firmToNoTimer = new System.Windows.Threading.DispatcherTimer();
                firmToNoTimer.Interval = new TimeSpan(1000);
                firmToNoTimer.Tick += new EventHandler(FirmToNoTimer_Tick);
            }
        }

        private void FirmToNoTimer_Tick(object sender, EventArgs e)
        {
        }


        private void UserControl_Initialized(object sender, EventArgs e)
        {
            this.DataContext = _viewModel;
            // Gives the view model references to this view and its page control.
            _viewModel.HistoryView = this;
            _viewModel.PageControl = pageControl;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        public void load()
        {
            if (IsLoad)
            {
                IsLoad = false;
                _viewModel.clear();
                this.pageControl.Page = 1;
                _viewModel.ProcessMsgsFilterCondition(this.historyFilter.RiskFilterDic);
            }
            
        }

        private void Risk_dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based position: the row at index 2 is labelled 3.
            e.Row.Header = (e.Row.GetIndex() + 1);
        }


        private void ContentPresenter_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void historyFilter_RiskFilterDicChanged(object sender, RoutedEventArgs e)
        {
            this.pageControl.Page = 1;
            this._viewModel.ProcessMsgsFilterCondition(this.historyFilter.RiskFilterDic);

        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // textBox is null-checked because this handler can fire while the XAML is still
            // loading. With empty text the Request is left alone and no query runs.
            if (this.textBox != null && !string.IsNullOrEmpty(this.textBox.Text))
            {
                FilterCondition();
                this.pageControl.Page = 1;
                this._viewModel.ProcessMsgsFilterCondition(this.historyFilter.RiskFilterDic);
            }
        }
        private void FilterCondition()
        {
            string text = this.textBox.Text;

            // With no selection or no Tag, orderid and securityid keep their current values.
            if (this.comboBox.SelectedItem == null || ((ComboBoxItem)this.comboBox.SelectedItem).Tag == null)
            {
                return;
            }

            // Tag "1" searches by order id and "2" by security id, each clearing the other field;
            // "3" clears both. Example: Tag "2" with text "ABC" gives orderid "" and securityid
            // "ABC".
            if (((ComboBoxItem)this.comboBox.SelectedItem).Tag.ToString().Equals("1"))
            {
                this._viewModel.Request.orderid = text;
                this._viewModel.Request.securityid = "";
            }
            if (((ComboBoxItem)this.comboBox.SelectedItem).Tag.ToString().Equals("2"))
            {
                this._viewModel.Request.orderid = "";
                this._viewModel.Request.securityid = text;
            }
            if (((ComboBoxItem)this.comboBox.SelectedItem).Tag.ToString().Equals("3"))
            {
                this._viewModel.Request.orderid = "";
                this._viewModel.Request.securityid = "";
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                FilterCondition();
                this.pageControl.Page = 1;
                this._viewModel.ProcessMsgsFilterCondition(this.historyFilter.RiskFilterDic);
            }
        }
        private bool isTypedInput = false;

        /// <summary>
        /// isTypedInput is set by direct text input and cleared while an IME composition updates,
        /// so partial compositions do not rewrite the request. This only updates the request; Enter
        /// or the combo box triggers the query.
        /// </summary>
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isTypedInput)
                return;
            // Trimming only decides whether the box counts as blank; FilterCondition reads the
            // untrimmed text.
            string text = this.textBox.Text.Trim();
            if (string.IsNullOrEmpty(text))
            {
                this._viewModel.Request.orderid = "";
                this._viewModel.Request.securityid = "";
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

        private void pageControl_PageChanged(object sender, CustomeUI.PageChangedEventArgs e)
        {
            if (e != null)
            {
                // PageChanged reports 1-based pages while the view model takes a 0-based Index,
                // e.g. page 3 gives Index 2.
                this._viewModel.Index = e.Page - 1;
                // clear and RequestData run on a thread-pool thread, so ShowMask has to marshal
                // its change to the UI thread.
                System.Threading.ThreadPool.QueueUserWorkItem((o) =>
                {
                    this._viewModel.clear();
                    ShowMask(true);
                    this._viewModel.RequestData();
                });
            }
        }

        private void clock_img_MouseEnter(object sender, MouseEventArgs e)
        {

            if (sender != null && sender is Image)
            {
                Image image = (Image)sender;
                if (image.DataContext is DataRowView)
                {
                    this.drv = image.DataContext as DataRowView;
                    //启动非询价计时器
                    if (!firmToNoTimer.IsEnabled)
                    {
                        firmToNoTimer.Start();
                    }

                }
            }


        }

        private System.Windows.Threading.DispatcherTimer firmToNoTimer;
        private DataRowView drv;

        private void clock_img_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        public void ShowMask(Boolean show)
        {
            // Dispatcher.Invoke is synchronous, so when it is called from the worker the mask is
            // shown before RequestData starts.
            this.loadMask.Dispatcher.Invoke(new Action(() =>
            {
                this.loadMask.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }), null);

        }
    }
}
