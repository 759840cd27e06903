/*
 * Dialog that switches a batch of orders to firm or nonfirm. Init sets the title and check box
 * text from a flag, sorts the given orders into rate and non-rate groups by security type, and
 * adds a BNC and/or BCO channel panel for each group present. Changes in those panels go to the
 * view model, which also receives the order dictionary and the selection count. Closing before the
 * view model reports completion asks the user to confirm, then cancels and disposes the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// ConvertFirmOrNonFirmView.xaml 的交互逻辑
    /// </summary>
    public partial class ConvertFirmOrNonFirmView : Component.WindowBase
    {
        /// <summary>
        /// BNC_ColorBrush and BCO_ColorBrush are the colours handed to the BNC and BCO channel
        /// panels built in Init; both are parsed once in the constructor from hex colour strings.
        /// </summary>
        private Brush BNC_ColorBrush;
        private Brush BCO_ColorBrush;

        private ViewModel.ConvertFirmOrNonFirmViewModel viewModel;
        public ConvertFirmOrNonFirmView()
        {
            InitializeComponent();

            this.viewModel = new ViewModel.ConvertFirmOrNonFirmViewModel(this);

            this.DataContext = this.viewModel;
            var converter = new BrushConverter();
            BNC_ColorBrush = (Brush)converter.ConvertFromString("#E63034");
            BCO_ColorBrush = (Brush)converter.ConvertFromString("#2E58DB");
        }
        public void Init(string toNonfirmFlag, Dictionary<string, Common.Model.Fix.Message.NewOrderSingle> newOrderSingleDic)
        {
            // Only the exact string "1" selects nonfirm mode; any other value, including null,
            // falls through to the firm branch.
            if (toNonfirmFlag == "1")
            {
                this.Title = "批量转Nonfirm";
                this.viewModel.Header = "批量转Nonfirm";
                this.viewModel.FirmChecked = true;
                this.firmFlagChk.Content = "nonfirm";
                this.viewModel.IsToFirm = Visibility;
            }
            else
            {
                this.Title = "批量转Firm";
                this.viewModel.Header = "批量转Firm";
                this.viewModel.FirmChecked = false;
                this.firmFlagChk.Content = "firm";
                this.viewModel.IsToFirm = Visibility.Visible;
            }
            // With a null or empty dictionary no channel panel is added, and the view model's
            // order dictionary and SelectedCount are left as they were.
            if (newOrderSingleDic != null && newOrderSingleDic.Count > 0)
            {
                bool isShowBncPart = false;
                bool isShowBcoPart = false;
                // Each order marks one of two groups: rate types (CommonUtils.IsRate) need the BNC
                // panel and all others need the BCO panel, so a mixed batch shows both.
                foreach (Common.Model.Fix.Message.NewOrderSingle newOrderSingle in newOrderSingleDic.Values)
                {
                    if (Utils.CommonUtils.IsRate(newOrderSingle.SecurityType))
                    {
                        isShowBncPart = true;
                    }
                    else
                    {
                        isShowBcoPart = true;
                    }
                }
                viewModel.SelectedCount = newOrderSingleDic.Count;
                if (isShowBncPart)
                {
                    viewModel.IsShowInterestRateDebt = Visibility.Visible;
                    var bncChannelCheckUI = new Component.ChannelCheckUI();
                    bncChannelCheckUI.CheckValueChanged += new RoutedEventHandler(bncChannelCheckUI_CheckValueChanged);
                    // The panel is given the same flag Init received and is placed in column 2 of
                    // the Interest_Part grid; the BCO panel below goes into Credit_Part the same
                    // way.
                    bncChannelCheckUI.Init("BNC", BNC_ColorBrush, toNonfirmFlag);
                    this.Interest_Part.Children.Add(bncChannelCheckUI);
                    Grid.SetColumn(bncChannelCheckUI, 2);
                }
                if (isShowBcoPart)
                {
                    viewModel.IsShowCreditDebt = Visibility.Visible;
                    var bcoChannelCheckUI = new Component.ChannelCheckUI();
                    bcoChannelCheckUI.CheckValueChanged += new RoutedEventHandler(BcoChannelCheckUI_CheckValueChanged);
                    bcoChannelCheckUI.Init("BCO", BCO_ColorBrush, toNonfirmFlag);
                    this.Credit_Part.Children.Add(bcoChannelCheckUI);
                    Grid.SetColumn(bcoChannelCheckUI, 2);
                }
                viewModel.newOrderSingleDic = newOrderSingleDic;
            }
        }
        private void BcoChannelCheckUI_CheckValueChanged(object sender, RoutedEventArgs e)
        {
            // The sender is the ChannelCheckUI this handler was attached to in Init; its current
            // CheckValue becomes the view model's BCO setting.
            Component.ChannelCheckParam checkParam = (sender as Component.ChannelCheckUI).CheckValue;
            this.viewModel.SetBCOSetting(checkParam);
        }
        private void bncChannelCheckUI_CheckValueChanged(object sender, RoutedEventArgs e)
        {
            Component.ChannelCheckParam checkParam = (sender as Component.ChannelCheckUI).CheckValue;
            this.viewModel.SetBNCSetting(checkParam);
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;
            // Rejects any input chunk that is not made up entirely of digits, so only digits get
            // past this point.
            var regex = new System.Text.RegularExpressions.Regex("^[0-9]+$");
            e.Handled = !regex.IsMatch(e.Text);
            if (e.Handled)
            {
                return;
            }
            int maxValue = 120;
            int minValue = 1;
            string content = textBox.Text;
            if ((content.Contains(".") && e.Text.Equals(".")) || (content.Contains("-") && e.Text.Equals("-")))
            {
                e.Handled = true;
                return;
            }
            // When the whole text is selected, the typed digits replace it, so the range check is
            // skipped and the input is accepted.
            if (textBox.SelectedText.Length == content.Length)
            {
                return;
            }
            // Builds the text as it would be after the keystroke by inserting at the caret, and
            // rejects it outside 1..120. For example, "12" with the caret at the end plus "5"
            // gives 125, which is blocked; "12" with the caret after "1" plus "0" gives 102, which
            // is allowed.
            int index = textBox.SelectionStart;
            content = content.Insert(index, e.Text);
            decimal result = 0;
            if (decimal.TryParse(content, out result))
            {
                if (result > maxValue || result < minValue)
                {
                    e.Handled = true;
                    return;
                }
            }
            var strs = content.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (strs != null && strs.Length > 1)
            {
                if (decimal.TryParse(strs[1], out result))
                {
                    if (strs[1].Length > 4)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// After the window closes, any pending operation is cancelled before the view model is
        /// disposed.
        /// </summary>
        private void WindowBase_Closed(object sender, EventArgs e)
        {
            if (this.viewModel != null)
            {
                this.viewModel.CancelOpt();
                this.viewModel.Dispose();
            }
        }

        /// <summary>
        /// If the view model reports the operation as unfinished, the user must confirm cancelling;
        /// answering no sets e.Cancel and keeps the window open.
        /// </summary>
        private void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.viewModel != null && !this.viewModel.FinishOpt())
            {
                if (!FENRARA.XBond.Plugin.View.Component.CustomMessageBox.Question("确认要取消" + this.Title + "吗?", this.Title))
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
