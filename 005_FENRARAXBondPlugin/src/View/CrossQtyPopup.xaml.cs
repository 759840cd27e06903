/*
 * Code-behind for a grid of cross orders whose net price can be edited in place and sent as an
 * order update. BeginningEdit allows editing only for some order statuses on the "ODM" venue. When
 * the editor opens, it receives the row's net price plus upper and lower bounds found by stepping
 * through CalBond. Pressing Enter in the editor or clicking OK sends the edited price through
 * TBookHandler.updateOrder. A CrossQtyPopupViewModel must be the DataContext, or nothing is
 * computed or sent.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// CrossQtyPopup.xaml 的交互逻辑
    /// </summary>
    public partial class CrossQtyPopup : UserControl
    {
        public CrossQtyPopup()
        {
            this.InitializeComponent();
        }

        #region 修改净价

        /// <summary>
        /// Focuses the clicked cell and selects it, or its whole row when the grid selects full
        /// rows. The cell is then current and selected on the first click, so editing does not wait
        /// for a separate selecting click.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender , System.Windows.Input.MouseButtonEventArgs e)
        {
            DataGridCell cell = (DataGridCell)sender;
            // The cast already throws for a sender that is not a DataGridCell, so this null check
            // covers only a null sender.
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                if (CrossQtyDataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                {
                    if (!cell.IsSelected)
                        cell.IsSelected = true;
                }
                else
                {
                    DataGridRow row = FindVisualParent<DataGridRow>(cell);
                    if (row != null && !row.IsSelected)
                    {
                        row.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Walks up from the element itself, which is returned if it is already a T. The walk
        /// returns null when it reaches the root or a parent that is not a UIElement.
        /// </summary>
        private static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }

        private void Edit_NetPrice_TXT_KeyDown(object sender , System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter submits the edit. The editor's DataContext is the row's DataRowView, and
                // the price is read from that row's Edit_NetPrice column.
                DataRowView drv = (sender as NumericUpDown).DataContext as DataRowView;
                this.ModifyXBondNetPrice(drv);
            }
        }

        private void ModifyXBondNetPrice(DataRowView drv)
        {
            if (this.DataContext != null && this.DataContext is CrossQtyPopupViewModel)
            {
                CrossQtyPopupViewModel viewModel = this.DataContext as CrossQtyPopupViewModel;
                Decimal price =  CommonUtils.ConvertToDecimal(drv["Edit_NetPrice"].ToString());
                // The update message is marked "CROSS", tied to the view model's STCCode, and
                // names the order by the row's ClOrdID. Only the net price changes.
                NewOrderSingle fixMsg = new NewOrderSingle();
                fixMsg.AlgoName = "CROSS";
                fixMsg.StrategyOrderId = viewModel.STCCode;
                fixMsg.ClOrdID = CommonUtils.ConvertToString(drv["ClOrdID"]);
                fixMsg.NetPrice = price.ToString();
             
                FENRARA.Common.Model.Fix.Message.PResult reslut = FENRARA.Common.Handler.TBook.TBookHandler.Instance.updateOrder(fixMsg);
                // Only a failure is reported to the user, showing the result's Info1; a success is
                // silent.
                if (!reslut.IsSuccess())
                {
                    CustomMessageBox.Error("失败原因: " + reslut.Info1, "修改净价", null);
                }
            }
        }

        private void DataGrid_PreparingCellForEdit(object sender , DataGridPreparingCellForEditEventArgs e)
        {
            if (e.Row.Item is DataRowView)
            {
                DataRowView drv = e.Row.Item as DataRowView;
                if (this.DataContext != null && this.DataContext is CrossQtyPopupViewModel)
                {
                    CrossQtyPopupViewModel viewModel = this.DataContext as CrossQtyPopupViewModel;
                    Decimal tradeUnitPrice = CommonUtils.ConvertToDecimal(CommonUtils.ConvertToString(drv["Price"]));
                    Decimal netPrice = CommonUtils.ConvertToDecimal(CommonUtils.ConvertToString(drv["NetPrice"]));
                    //得到交易单价
                    tradeUnitPrice = tradeUnitPrice / 100;
                    Decimal min = viewModel.CalBond("4" , viewModel.SettleType , tradeUnitPrice.ToString());
                    Decimal max = min;
                    Decimal cal = tradeUnitPrice;
                    // These loops search outward in steps of 0.0001 from the starting price until
                    // CalBond "2" no longer returns exactly the unit price, then step back once.
                    // For example, if prices from 99.4998 to 99.5003 all map to the unit price,
                    // max ends at 99.5003 and min at 99.4998.
                    do
                    {                       
                        max = max + (Decimal)0.0001;
                        cal = viewModel.CalBond("2" , viewModel.SettleType , max.ToString());
                    } while (tradeUnitPrice == cal);

                    max = max - (Decimal)0.0001;

                    do
                    {                       
                        min = min - (Decimal)0.0001;
                        cal = viewModel.CalBond("2" , viewModel.SettleType , min.ToString());
                    } while (tradeUnitPrice == cal);

                    min = min + (Decimal)0.0001;

                    if (e.EditingElement != null)
                    {
                        // Bounds are set on the NumericUpDown found inside the editing element.
                        // The editor starts from the stored NetPrice, not Edit_NetPrice.
                        NumericUpDown numericUpDown = CommonUtils.FindVisualChild<NumericUpDown>(e.EditingElement);
                        if (numericUpDown != null)
                        {
                            numericUpDown.NumericValue = netPrice;
                            numericUpDown.MaxValue = max;
                            numericUpDown.MinValue = min;
                        }
                    }
                }
            }
        }
              
        private void EidtBtn_Click(object sender , RoutedEventArgs e)
        {
            DataRowView drv = (sender as Button).DataContext as DataRowView;
            // BeginEdit acts on the grid's current cell, which the preview mouse handler made
            // current. It does not use the button's own row.
            this.CrossQtyDataGrid.BeginEdit();
        }

        private void CrossQtyDataGrid_BeginningEdit(object sender , DataGridBeginningEditEventArgs e)
        {
            if (e.Row.Item != null && e.Row.Item is DataRowView)
            {
                DataRowView orderInfo = e.Row.Item as DataRowView;
                String orderStatus = CommonUtils.ConvertToString(orderInfo["Status"]);
                String venues = CommonUtils.ConvertToString(orderInfo["Venues"]);
                // Editing is allowed only when the status is "正常", "部分成交" or "撤销中" and the venue
                // is "ODM". Any other pair, such as "正常" on another venue, cancels the edit.
                if ((orderStatus != "正常" && orderStatus != "部分成交" && orderStatus != "撤销中") || venues != "ODM")
                {
                    //不能进行编辑
                    e.Cancel = true;                    
                }
            }            
        }

        private void OKBtn_Click(object sender , RoutedEventArgs e)
        {
            DataRowView drv = (sender as Button).DataContext as DataRowView;
            // CommitEdit runs first so the editor's value is written back to Edit_NetPrice before
            // ModifyXBondNetPrice reads the row.
            this.CrossQtyDataGrid.CommitEdit();
            this.ModifyXBondNetPrice(drv);
        }
        #endregion
    }
}
