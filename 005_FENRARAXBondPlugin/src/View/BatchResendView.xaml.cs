/*
 * Dialog for restoring a batch of quotes given as NewOrderSingle messages. Init splits the orders
 * into rate and credit securities with CommonUtils.IsRate. For each kind present, it shows that
 * section and adds a channel checkbox control whose changes reach the view model as BNC or BCO
 * settings. Closing asks for confirmation unless the view model reports the operation finished,
 * and each completed close calls CancelOpt.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.View.HomePage;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// BatchResendView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchResendView : WindowBase
    {
        BatchResendViewModel viewModel;
        /// <summary>
        /// Colors for the BNC and BCO channel controls, parsed once from hex strings in the
        /// constructor.
        /// </summary>
        Brush BNC_ColorBrush, BCO_ColorBrush;
        public BatchResendView()
        {
            InitializeComponent();
            viewModel = new BatchResendViewModel(this);
            this.DataContext = viewModel;
            BrushConverter brushConverter = new BrushConverter();
            BNC_ColorBrush = (Brush)brushConverter.ConvertFromString("#E63034");
            BCO_ColorBrush = (Brush)brushConverter.ConvertFromString("#2E58DB");
        }

        public void Init(List<NewOrderSingle> newOrderSingleList)
        {
            this.Title = "批量恢复报价";
            // A null or empty list only sets the title; the view model then gets no orders and no
            // channel control is added.
            if (newOrderSingleList != null && newOrderSingleList.Count > 0)
            {
                bool hasIrcb = false;
                bool hasCbond = false;
                foreach (var item in newOrderSingleList)
                {
                    // Any order that IsRate rejects counts as credit, so three orders with two
                    // rate and one credit show both sections with SelectedCount 3.
                    if (CommonUtils.IsRate(item.SecurityType))
                        hasIrcb = true;
                    else
                        hasCbond = true;
                }
                viewModel.SelectedCount = newOrderSingleList.Count;
                if (hasIrcb)
                {
                    viewModel.IsShowInterestRateDebt = Visibility.Visible;
                    ChannelCheckUI bncCheckUI = new ChannelCheckUI();
                    bncCheckUI.CheckValueChanged += bncChannelCheckUI_CheckValueChanged;
                    bncCheckUI.Init("BNC", BNC_ColorBrush, string.Empty);
                    Interest_Part.Children.Add(bncCheckUI);
                    // Places the control in column 1 of the section's grid.
                    Grid.SetColumn(bncCheckUI, 1);
                }

                if (hasCbond)
                {
                    viewModel.IsShowCreditDebt = Visibility.Visible;
                    ChannelCheckUI bcoCheckUI = new ChannelCheckUI();
                    bcoCheckUI.CheckValueChanged += BcoChannelCheckUI_CheckValueChanged;
                    bcoCheckUI.Init("BCO", BCO_ColorBrush, string.Empty);
                    Credit_Part.Children.Add(bcoCheckUI);
                    Grid.SetColumn(bcoCheckUI, 1);
                }
                viewModel.newOrderSingleList = newOrderSingleList;
            }
        }

        /// <summary>
        /// Attached only to the BCO control created in Init, so the sender is that ChannelCheckUI.
        /// </summary>
        private void BcoChannelCheckUI_CheckValueChanged(object sender, RoutedEventArgs e)
        {
            ChannelCheckParam param = (sender as ChannelCheckUI).CheckValue;
            viewModel.SetBCOSetting(param);
        }

        private void bncChannelCheckUI_CheckValueChanged(object sender, RoutedEventArgs e)
        {
            ChannelCheckParam param = (sender as ChannelCheckUI).CheckValue;
            viewModel.SetBNCSetting(param);
        }

        private void WindowBase_Closed(object sender, EventArgs e)
        {
            viewModel.CancelOpt();
        }

        /// <summary>
        /// Setting e.Cancel keeps the window open when the user declines. Closed, and so CancelOpt,
        /// then runs only for closes that go through, whether or not FinishOpt reported completion.
        /// </summary>
        private void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!viewModel.FinishOpt())
            {
                if (!CustomMessageBox.Question("确认要取消恢复报价吗?", "取消恢复报价"))
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
