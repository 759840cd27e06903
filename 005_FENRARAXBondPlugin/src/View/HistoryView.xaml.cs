/*
 * History container that builds its five child views once (orders, deals, risks, messages,
 * agencies), shows one at a time in historyFrame and records which one in isClickNum ("1" to "5").
 * Radio button clicks swap the frame content and call the child's load() while its IsLoad is still
 * true. It also listens to the host application's tab panel. When the selection there moves to the
 * tab tagged 14003 from a different tab, Load() reruns the IsLoad-gated load() for whichever child
 * isClickNum names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRARA.Frame.Common;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// HistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryView : UserControl
    {
        /// <summary>
        /// 点击的标签 1 为订单 2 为成交 3 为风控 4 为信息
        /// </summary>
        public string isClickNum = "1";
        private HistoryOrderView orderView;
        private HistoryDealsView dealView;
        private HistoryRiskView riskView;
        private HistoryMsgView msgView;
        private HistoryAgencyView agencyView;
        public HistoryView()
        {
            InitializeComponent();
            orderView = new HistoryOrderView();
            dealView = new HistoryDealsView();
            riskView = new HistoryRiskView();
            msgView = new HistoryMsgView();
            agencyView = new HistoryAgencyView();
            this.historyFrame.Content = orderView;
            isClickNum = "1";
            // The handler is attached to the application-wide panel, so it runs for every
            // selection change in that panel, not only for this view.
            AppUtils.Application.Panel.SelectionChanged += new SelectionChangedEventHandler(Panel_SelectionChanged);
        }
        private int _selectPluginKey;
        private void Panel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // sender is taken to be a TabControl. Tabs without a Tag are ignored and do not update
            // _selectPluginKey.
            var tabItem = (sender as TabControl).SelectedItem as TabItem;
            if (tabItem != null && tabItem.Tag != null) {
                // Tag must be a boxed int, or this cast throws InvalidCastException.
                int tag = (int)tabItem.Tag;
                // _selectPluginKey starts at 0, so a reload happens only on a switch to 14003 from
                // another tag, not when the same tab is reported again.
                if (tag != this._selectPluginKey)//点击插件
                {
                    if (tag == 14003)//点击历史订单插件
                    {
                        this.Load();//执行load方法
                    }
                }
                this._selectPluginKey = tag;//设置当前选择插件
            }
        }
        //声明load方法
        private void Load()
        {

            // Only the child named by isClickNum is considered; any other value loads nothing.
            if (isClickNum.Equals("1") && orderView != null)
            {

                if (orderView.IsLoad)//如果为本次会话选中
                {
                    System.Console.WriteLine("IsLoad is true");
                    orderView.load();
                }
                else
                {
                    System.Console.WriteLine("IsLoad is false");
                }

            }
            else if (isClickNum.Equals("2") && dealView != null)
            {

                if (dealView.IsLoad)//如果为本次会话选中
                {
                    dealView.load();
                }

            }
            else if (isClickNum.Equals("3") && riskView != null)
            {

                if (riskView.IsLoad)//如果为本次会话选中
                {
                    riskView.load();
                }

            }
            else if (isClickNum.Equals("4") && msgView != null)
            {

                if (msgView.IsLoad)//如果为本次会话选中
                {
                    msgView.load();
                }

            }
            else if (isClickNum.Equals("5") && agencyView != null)
            {

                if (agencyView.IsLoad)//如果为本次会话选中
                {
                    agencyView.load();
                }

            }
        }
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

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


        /// <summary>
        /// isClickNum is set after load(), so Panel_SelectionChanged reloads this child the next
        /// time the tab is entered.
        /// </summary>
        private void ordersRB_Click(object sender, RoutedEventArgs e)
        {
            this.historyFrame.Content = orderView;
            if (orderView.IsLoad)
            {
                System.Console.WriteLine("IsLoad is true");
                orderView.load();
            }
            else
            {
                System.Console.WriteLine("IsLoad is false");
            }
            isClickNum = "1";
        }

        private void dealsRB_Click(object sender, RoutedEventArgs e)
        {
            this.historyFrame.Content = dealView;
            if (dealView.IsLoad)
            {
                dealView.load();
            }
            isClickNum = "2";
        }

        private void risksRB_Click(object sender, RoutedEventArgs e)
        {
            this.historyFrame.Content = riskView;
            if (riskView.IsLoad)
            {
                riskView.load();
            }
            isClickNum = "3";
        }

        private void messagesRB_Click(object sender, RoutedEventArgs e)
        {
            this.historyFrame.Content = msgView;
            if (msgView.IsLoad)
            {
                msgView.load();
            }
            isClickNum = "4";
        }

        private void AgenciesRB_Click(object sender, RoutedEventArgs e)
        {
            this.historyFrame.Content = agencyView;
            if (agencyView.IsLoad)
            {
                agencyView.load();
            }
            isClickNum = "5";
        }

        /// <summary>
        /// Checks the radio button and shows the view from code. Setting IsChecked does not raise
        /// Click, so load() is not called and isClickNum keeps its previous value.
        /// </summary>
        public void SelectOrderView()
        {
            this.ordersRB.IsChecked = true;
            this.historyFrame.Content = orderView;

        }
        /// <summary>
        /// Same as SelectOrderView for the deals view: isClickNum is not changed and
        /// dealView.load() is not called.
        /// </summary>
        public void SelectDealView()
        {
            this.dealsRB.IsChecked = true;
            this.historyFrame.Content = dealView;

        }
    }
}
