/*
 * A three-step window for importing bonds into one group. Step one takes pasted text, step two
 * lists the parsed bonds with checkboxes, and step three runs the import. The view model holds all
 * shared state, while this code only switches which step panels and buttons are visible and
 * forwards calls to it. Result turns true only from step three's button. Closing before FinishOpt
 * reports done needs the user's confirmation, and CancelOpt runs after every close.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using FENRARA.XBond.Plugin.Utils;
using System.Windows.Threading;
using System.ComponentModel;
using FENRARA.XBond.Plugin.ViewModel.HomePage;
using FENRARA.XBond.Plugin.View.Component;
using System.Windows.Controls.Primitives;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// BatchAddBondsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchAddBondsWindow : WindowBase
    {
        /// <summary>
        /// Read by the opener once the window has closed; it is set to true only in btnOK3_Click.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// Holds the group, the parsed bonds and the import state that all three steps share, and
        /// also serves as the DataContext.
        /// </summary>
        private BatchAddBondsWindowViewModel _batchAddBondsWindowViewModel = new BatchAddBondsWindowViewModel();

        public BatchAddBondsWindow(string groupID)
        {
            this.InitializeComponent();

            _batchAddBondsWindowViewModel.GroupID = groupID;
            // The group name is looked up from the ID once, at construction, and is not refreshed
            // afterwards.
            _batchAddBondsWindowViewModel.GroupName = HomePageDataHandler.GetGroupNameByGroupID(groupID);

            this.DataContext = _batchAddBondsWindowViewModel;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string txt = importTxt.Text;

            // The pasted text is parsed into the step-two list before the panels switch, so step
            // two opens with the bonds already bound.
            _batchAddBondsWindowViewModel.BindBonds(txt);

            step1.Visibility = Visibility.Collapsed;
            step2.Visibility = Visibility.Visible;
            btnOK.Visibility = Visibility.Collapsed;
            btnOK2.Visibility = Visibility.Visible;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            this.Close();
            e.Handled = true;
        }

        private void btnOK2_Click(object sender, RoutedEventArgs e)
        {
            // Result stays false here because the import only starts at this point; only step
            // three's button reports success.
            Result = false;

            step2.Visibility = Visibility.Collapsed;
            btnOK2.Visibility = Visibility.Collapsed;

            step3.Visibility = Visibility.Visible;
            btnOK3.Visibility = Visibility.Visible;

            // 批量导入债券
            _batchAddBondsWindowViewModel.BatchImportBonds();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // 计算选中数量
            _batchAddBondsWindowViewModel.CalCheckedCount();
        }

        private void btnOK3_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            this.Close();
            e.Handled = true;
        }


        /// <summary>
        /// Runs on every close path, including the Close calls in the button handlers. While
        /// FinishOpt returns false, answering no to the question cancels the close.
        /// </summary>
        private void WindowBase_Closing(object sender, CancelEventArgs e)
        {
            // 如果没有完成导入操作
            if (_batchAddBondsWindowViewModel != null && !_batchAddBondsWindowViewModel.FinishOpt())
            {
                if (!CustomMessageBox.Question("确认要取消批量导入吗?", "取消批量导入", this))
                {
                    e.Cancel = true;
                    return;
                }
            }
            // The owner is cleared only once the close is certain to go ahead.
            this.Owner = null;
        }

        private void WindowBase_Closed(object sender, EventArgs e)
        {
            // Called after every close, whether or not the import finished.
            _batchAddBondsWindowViewModel?.CancelOpt();
        }
    }
}
