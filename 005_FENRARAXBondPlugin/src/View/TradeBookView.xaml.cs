/*
 * Hosts a bond quote page made of three parts: a code label that swaps with a search box, a
 * quotation list bound through the DataContext, and a LastExecutions child that is kept on the
 * same security code. Picking a bond in the search box runs through seBond_AfterSearch into
 * SwitchBond. SwitchBond updates the view model, the child's SecurtityID, and the enclosing tab
 * header or popup title. Clear must be called when the page is torn down. It disposes both view
 * models and detaches them, and the DataContextChanged handler ignores the null this leaves
 * behind.
 */
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// TradeBookView.xaml 的交互逻辑
    /// </summary>
    public partial class TradeBookView : UserControl, IContentInterface
    {
        //鼠标经过颜色
        readonly SolidColorBrush mouseOverColor = new SolidColorBrush(Color.FromArgb(100, 110,32,34));
        public TradeBookView()
        {
            InitializeComponent();
        }
        public void Clear()
        {
            // The child's view model is disposed before the page's own, and each DataContext is
            // set to null so the controls no longer point at disposed objects.
            if (this.LastExecutions.DataContext != null && this.LastExecutions.DataContext is ViewModel.LastExecutionViewModel)
            {
                (this.LastExecutions.DataContext as ViewModel.LastExecutionViewModel).Dispose();
                this.LastExecutions.DataContext = null;
            }
            if (this.DataContext != null && this.DataContext is QuotationListViewModel)
            {
                QuotationListViewModel model = this.DataContext as QuotationListViewModel;
                // Data is cleared before Dispose is called. Setting DataContext to null afterwards
                // raises DataContextChanged, which does nothing for a null context.
                model.ClearData();
                model.Dispose();
                this.DataContext = null;
            }
        }

        private void Edit_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Hides the label and shows the search box with its text selected, so typing replaces
            // it. The label's click handler does the same, and seBond_AfterSearch reverses the
            // swap.
            lbCode.Visibility = Visibility.Hidden;
            this.seBond.Visibility = Visibility.Visible;
            this.seBond.SelectAll();
        }

        private void lbCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lbCode.Visibility = Visibility.Hidden;
            this.seBond.Visibility = Visibility.Visible;
            this.seBond.SelectAll();
        }

        /// <summary>
        /// 查询后处理动作
        /// </summary>
        /// <param name="bond"></param>
        private void seBond_AfterSearch(FENRARA.Common.Model.Base.BondsInfoPo bond)
        {
            lbCode.Visibility = Visibility.Visible;
            this.seBond.Visibility = Visibility.Hidden;
            SwitchBond(bond);
        }

        private void lbCode_MouseEnter(object sender, MouseEventArgs e)
        {
            // The brush has alpha 100 of 255, so the highlight is partly see-through.
            lbCode.Background = mouseOverColor;
        }

        private void lbCode_MouseLeave(object sender, MouseEventArgs e)
        {
            lbCode.Background = new SolidColorBrush(Colors.Transparent);
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is QuotationListViewModel)
            {
                QuotationListViewModel vm = (QuotationListViewModel)this.DataContext;
                // Keeps the child on the view model's security. An empty SecurityID falls back to
                // a fixed non-empty string instead of being passed on as empty.
                this.LastExecutions.SecurtityID = string.IsNullOrEmpty(vm.SecurityID) ? "xxxxxx" : vm.SecurityID;
            }
        }


        /// <summary>
        /// 切换债券
        /// </summary>
        /// <param name="BondInfo"></param>
        private void SwitchBond(FENRARA.Common.Model.Base.BondsInfoPo BondInfo)
        {
            //处理弹出窗口的Title
            PopupWindow popwindow = CommonUtils.GetParentObject<PopupWindow>(this);
            // Outside a popup window, a bond that already has its own tab is refused. A message is
            // shown, the search box text is reset to the current security, and nothing else
            // changes. Inside a popup there is no such check, and the window title becomes the
            // bond code.
            if (popwindow == null && BondInfo != null)
            {
                if (TabPageHelper.IsExistTabItem(BondInfo.Bond_ID))
                {
                    Component.CustomMessageBox.Info(BondInfo.Bond_ID + "已存在!");
                    if (this.DataContext != null && this.DataContext is QuotationListViewModel)
                    {
                        QuotationListViewModel vm = (QuotationListViewModel)this.DataContext;
                        this.seBond.SearchText = vm.SecurityID;
                    }
                    return;
                }
            }
            else if (BondInfo != null)
            {
                popwindow.Title = BondInfo.Bond_ID;
            }
            if (BondInfo != null)
            {

                if (this.DataContext != null && this.DataContext is FENRARA.XBond.Plugin.ViewModel.QuotationListViewModel)
                {
                    FENRARA.XBond.Plugin.ViewModel.QuotationListViewModel quotationListViewModel = (FENRARA.XBond.Plugin.ViewModel.QuotationListViewModel)this.DataContext;
                    quotationListViewModel.SecurityID = BondInfo.Bond_ID;
                    // Symbol and FullName are both filled from Short_Name.
                    quotationListViewModel.Symbol = BondInfo.Short_Name;
                    quotationListViewModel.FullName = BondInfo.Short_Name;
                }
                /* 市场概况 */
                this.LastExecutions.SecurtityID = string.IsNullOrEmpty(BondInfo.Bond_ID) ? "xxxxx" : BondInfo.Bond_ID;
                // Only when the control sits directly inside a TabItem is that tab's header
                // renamed to the bond code.
                if (this.Parent != null && this.Parent is TabItem)
                {
                    ((TabItem)this.Parent).Header = BondInfo.Bond_ID;
                }
            }


        }

        /// <summary>
        /// 添加到自选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is FENRARA.XBond.Plugin.ViewModel.QuotationListViewModel)
            {
                FENRARA.XBond.Plugin.ViewModel.QuotationListViewModel quotationListViewModel = (FENRARA.XBond.Plugin.ViewModel.QuotationListViewModel)this.DataContext;
                // Opens the add-to-favorites dialog modally for the current security, so this
                // handler waits until it closes. With no security chosen, only a prompt is shown.
                if (!string.IsNullOrEmpty(quotationListViewModel.SecurityID))
                {
                    AddFavoritesView view = new AddFavoritesView();
                    view.SecurityID = quotationListViewModel.SecurityID;
                    view.ShowDialog();
                }
                else
                {
                    Component.CustomMessageBox.Info("请先选择债券!");
                }
            }
        }
    }
}
