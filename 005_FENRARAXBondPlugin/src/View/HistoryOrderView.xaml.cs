/*
 * Code-behind for the history orders view, which shows two paged grids: main orders and EMS
 * orders. Each grid has its own pager, filter panel, a text box paired with a combo box whose item
 * Tag ("1", "2", "3") picks which request field receives the text, and a loading mask. A
 * TransactDate change in the main filter copies the date range into the EMS filter panel and
 * clears every other EMS condition, so both grids share a date range. Page changes run the view
 * model's request on a thread-pool thread, with masks shown through the dispatcher.
 * Double-clicking a main row or expanding/collapsing a row sets IsDouble and calls
 * selectEMSOrderBySTCOrderID.
 */
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CefSharp.Wpf;
using FENRARA.XBond.Plugin.CustomeUI;
using System.Threading;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryOrderView : UserControl
    {
        private HistoryOrderViewModel _historyOrderViewModel = new HistoryOrderViewModel();
        /// <summary>
        /// Typed-input flags for the two text boxes: set by PreviewTextInput, cleared by the
        /// PreviewTextInputUpdate handlers; the matching TextChanged handler acts only while its
        /// flag is true.
        /// </summary>
        private bool orderFlag;
        private bool EMSorderFlag;

        /// <summary>
        /// String state: "IsDouble" after a double-click, "isExpanded" or "isCollapsed" after an
        /// expander event; the expander handlers act only while it is "" or "false", so once set
        /// they do nothing until other code resets it.
        /// </summary>
        private string isDouble = "";
        private bool isLoad = true;

        public string IsDouble
        {
            get { return isDouble; }
            set { isDouble = value; }
        }

        public bool IsLoad
        {
            get { return isLoad; }
            set { isLoad = value; }
        }

        public HistoryOrderView()
        {
            InitializeComponent();
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            this.DataContext = this._historyOrderViewModel;
            this._historyOrderViewModel.HistoryOrderView = this;
            // Both pagers are handed to the view model along with this view.
            this._historyOrderViewModel.PageControl = this.pageControl;
            this._historyOrderViewModel.EMSPageControl = this.EMSPageControl;
        }

        private void ContentPresenter_MouseEnter(object sender, MouseEventArgs e)
        {
            
        }

        private void clock_img_MouseEnter(object sender, MouseEventArgs e)
        {
           
        }

        private void clock_img_MouseLeave(object sender, MouseEventArgs e)
        {
            
        }

        private void Orders_dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        //改变筛选条件是也相应改变execution
        private void historyOrderFilter_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            // The EMS side is synced only when the main filter holds a TransactDate entry.
            if (this.historyOrderFilter.FilterDic.ContainsKey("TransactDate"))
            {
                EMSPageControl.Page = 1;
                // Compares both ends of the range ([0] and [1]); assumes the EMS panel already
                // holds a TransactDate list with at least two items.
                if (EMSFilterPanel.FilterDic["TransactDate"][0].Equals(historyOrderFilter.FilterDic["TransactDate"][0]) &&
                    EMSFilterPanel.FilterDic["TransactDate"][1].Equals(historyOrderFilter.FilterDic["TransactDate"][1]))
                {
                    _historyOrderViewModel.StcCodeStatus = false;
                }
                else
                {
                    // StcCodeStatus is true only when the ranges differ; it is set to false again
                    // below before setPro.
                    _historyOrderViewModel.StcCodeStatus = true;
                }
                // Every EMS text, firm, status and venue condition is cleared in both the controls
                // and the request, so only the copied date range filters the EMS grid.
                stcCodeTextBox.Text = "";
                _historyOrderViewModel.EMSRequest.firmflag = "";
                _historyOrderViewModel.EMSRequest.orderStatus = "";
                _historyOrderViewModel.EMSRequest.venues = "";
                emsOrderTextBox.Text = "";
                emsOrderCombox.SelectedIndex = 0;
                _historyOrderViewModel.EMSRequest.strategyorderid = "";
                _historyOrderViewModel.EMSRequest.securityid = "";
                _historyOrderViewModel.EMSRequest.symbol = "";
                // Removing the old keys first lets the Add below insert TransactDate without a key
                // clash.
                EMSFilterPanel.FilterDic.Remove("TransactDate");
                EMSFilterPanel.FilterDic.Remove("OrderStatus");
                EMSFilterPanel.FilterDic.Remove("FirmFlag");
                EMSFilterPanel.FilterDic.Remove("Venues");
                IList value = this.historyOrderFilter.FilterDic["TransactDate"];
                // A new list holding the two dates as strings, so the EMS panel does not share the
                // main panel's list object.
                IList list = new ArrayList();
                list.Add(value[0].ToString());
                list.Add(value[1].ToString());
                EMSFilterPanel.FilterDic.Add("TransactDate", list);
                _historyOrderViewModel.StcCodeStatus = false;
                // Called only after the dictionary holds the new range.
                EMSFilterPanel.setPro();
            }
            // The main grid is reset to page 1 and re-filtered on every change, with or without a
            // date.
            this.pageControl.Page = 1;
            this._historyOrderViewModel.ProcessOrdersFilterCondition(this.historyOrderFilter.FilterDic);
        }

        private void pageControl_PageChanged(object sender, PageChangedEventArgs e)
        {

            if (e != null)
            {
                this._historyOrderViewModel.clear();
                // One-based page to zero-based Index, e.g. page 2 gives Index 1; clearing happens
                // here on the UI thread before the work is queued.
                this._historyOrderViewModel.Index = e.Page - 1;

                ThreadPool.QueueUserWorkItem(o =>
                {
                    ShowMask(true);
                    this._historyOrderViewModel.RequestOrders();
                });
            }
        }

        private void EMSPageControl_PageChanged(object sender, PageChangedEventArgs e)
        {
            if (e != null)
            {
                // Unlike the main grid, clearEMS runs inside the worker, after the index is set.
                this._historyOrderViewModel.EMSIndex = e.Page - 1;
                ThreadPool.QueueUserWorkItem(o =>
                {
                    this._historyOrderViewModel.clearEMS();
                    ShowEMSMask(true);
                    this._historyOrderViewModel.RequestEMSOrders();
                });
            }
        }

        //根据筛选条件填充数据表格
        private void EMSFilterPanel_FilterDicChanged(object sender, RoutedEventArgs e)
        {
            // The EMS query is re-run only when the panel reports IsClick; otherwise the change is
            // ignored here.
            if (EMSFilterPanel.IsClick)
            {
                EMSPageControl.Page = 1;
                this._historyOrderViewModel.ProcessEMSOrdersFilterCondition(this.EMSFilterPanel.FilterDic);
            }
        }

        private void emsDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void orderComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // orderTextBox can still be null if the selection changes while the XAML loads; with
            // empty text, switching the field changes no request value.
            if (this.orderTextBox != null &&
                !string.IsNullOrEmpty(this.orderTextBox.Text))
            {
                FilterCondition();
                this.pageControl.Page = 1;

                this._historyOrderViewModel.ProcessOrdersFilterCondition(this.historyOrderFilter.FilterDic);
            }

        }

        private void FilterCondition()
        {
            // Tag "1" puts the text in orderId, "2" in securityid, "3" in symbol, clearing the
            // other two so one condition applies; e.g. "123" with Tag "2" sets securityid to
            // "123". Any other Tag leaves the request unchanged, and the cast assumes a
            // ComboBoxItem is selected.
            string text = orderTextBox.Text;
            if (((ComboBoxItem)orderComboBox.SelectedItem).Tag.ToString().Equals("1"))
            {
                _historyOrderViewModel.Request.orderId = text;
                _historyOrderViewModel.Request.securityid = "";
                _historyOrderViewModel.Request.symbol = "";
            }
            if (((ComboBoxItem)orderComboBox.SelectedItem).Tag.ToString().Equals("2"))
            {
                _historyOrderViewModel.Request.orderId = "";
                _historyOrderViewModel.Request.securityid = text;
                _historyOrderViewModel.Request.symbol = "";
            }
            if (((ComboBoxItem)orderComboBox.SelectedItem).Tag.ToString().Equals("3"))
            {
                _historyOrderViewModel.Request.orderId = "";
                _historyOrderViewModel.Request.securityid = "";
                _historyOrderViewModel.Request.symbol = text;
            }
        }

        private void orderTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter copies the text into the request and re-queries from page 1.
            if (e.Key == Key.Return)
            {
                FilterCondition();
                this.pageControl.Page = 1;
                this._historyOrderViewModel.ProcessOrdersFilterCondition(this.historyOrderFilter.FilterDic);
            }
        }

        private void orderTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!orderFlag)
            {
                return;
            }
            // Text edits only update the request fields; no query runs until Enter or a combo
            // change. Blank input clears all three fields.
            if (string.IsNullOrEmpty(orderTextBox.Text.Trim()))
            {
                _historyOrderViewModel.Request.orderId = "";
                _historyOrderViewModel.Request.securityid = "";
                _historyOrderViewModel.Request.symbol = "";
                return;
            }
            FilterCondition();
        }

        private void orderTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            orderFlag = true;
        }

        private void orderTextBox_PreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            orderFlag = false;
        }

        private void emsOrderCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.emsOrderTextBox != null &&
                !string.IsNullOrEmpty(this.emsOrderTextBox.Text))
            {
                // Same as the main combo, but for EMS, with strategyorderid in place of orderId.
                EMSFilterCondition();
                EMSPageControl.Page = 1;

                this._historyOrderViewModel.ProcessEMSOrdersFilterCondition(this.EMSFilterPanel.FilterDic);
            }
        }

        private void EMSFilterCondition()
        {
            // Tag "1" sets strategyorderid, "2" securityid, "3" symbol; the other two are cleared.
            string text = emsOrderTextBox.Text;
            if (((ComboBoxItem)emsOrderCombox.SelectedItem).Tag.ToString().Equals("1"))
            {
                _historyOrderViewModel.EMSRequest.strategyorderid = text;
                _historyOrderViewModel.EMSRequest.securityid = "";
                _historyOrderViewModel.EMSRequest.symbol = "";
            }
            if (((ComboBoxItem)emsOrderCombox.SelectedItem).Tag.ToString().Equals("2"))
            {
                _historyOrderViewModel.EMSRequest.strategyorderid = "";
                _historyOrderViewModel.EMSRequest.securityid = text;
                _historyOrderViewModel.EMSRequest.symbol = "";
            }
            if (((ComboBoxItem)emsOrderCombox.SelectedItem).Tag.ToString().Equals("3"))
            {
                _historyOrderViewModel.EMSRequest.strategyorderid = "";
                _historyOrderViewModel.EMSRequest.securityid = "";
                _historyOrderViewModel.EMSRequest.symbol = text;
            }
        }

        private void emsOrderTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter copies the text into the EMS request and re-queries from EMS page 1.
                EMSFilterCondition();
                this.EMSPageControl.Page = 1;
                this._historyOrderViewModel.ProcessEMSOrdersFilterCondition(this.EMSFilterPanel.FilterDic);
            }
        }

        private void emsOrderTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!EMSorderFlag)
            {
                return;
            }
            // Blank input clears all three EMS text fields without querying.
            if (string.IsNullOrEmpty(emsOrderTextBox.Text.Trim()))
            {
                _historyOrderViewModel.EMSRequest.strategyorderid = "";
                _historyOrderViewModel.EMSRequest.securityid = "";
                _historyOrderViewModel.EMSRequest.symbol = "";
                return;
            }
            EMSFilterCondition();
        }

        private void emsOrderTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            EMSorderFlag = true;
        }

        private void emsOrderTextBox_PreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            EMSorderFlag = false;
        }

        //主订单双击事件
        private void Orders_dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when a row is selected. Setting IsDouble before the call keeps the
            // expander handlers from repeating the lookup.
            if (Orders_dataGrid.SelectedIndex >= 0)
            {
                IsDouble = "IsDouble";
                _historyOrderViewModel.selectEMSOrderBySTCOrderID(true);
                _historyOrderViewModel.ClickNum = "2";
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public void load() {
            pageControl.Page = 1;
            EMSPageControl.Page = 1;
            this._historyOrderViewModel.Init();
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Runs only while IsDouble is "" or "false"; setting it first means later expander
            // events are skipped.
            if ("".Equals(IsDouble) || "false".Equals(IsDouble))
            {
                IsDouble = "isExpanded";
                FindVisualParent<DataGridRow>(sender as Expander);
                _historyOrderViewModel.selectEMSOrderBySTCOrderID(true);
            }
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            if ("".Equals(IsDouble) || "false".Equals(IsDouble))
            {
                // Same guard as Expander_Expanded, recording "isCollapsed".
                IsDouble = "isCollapsed";
                FindVisualParent<DataGridRow>(sender as Expander);
                _historyOrderViewModel.selectEMSOrderBySTCOrderID(true);
            }
        }

        /// <summary>
        /// Walks up the visual tree recursively from the parent of child, returning the nearest
        /// ancestor of type T, or null at the root; child itself is never tested.
        /// </summary>
        public T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (null == parentObject) return null;
            T parent = parentObject as T;
            if (null != parent) return parent;
            return FindVisualParent<T>(parentObject);
        }

        /// <summary>
        /// Depth-first search: each child's subtree is searched before the next sibling, returning
        /// the first T found, or null if there is none.
        /// </summary>
        private T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public void ShowMask(bool show)
        {
            // Invoke marshals to the UI thread, so the thread-pool worker in
            // pageControl_PageChanged can call this.
            loadMask.Dispatcher.Invoke(new System.Action(() =>
            {
                loadMask.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }));
        }

        public void ShowEMSMask(bool show)
        {
            // A separate mask for the EMS grid, so each grid shows its own loading state.
            emsloadMask.Dispatcher.Invoke(new System.Action(() =>
            {
                emsloadMask.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }));
        }
    }
}
