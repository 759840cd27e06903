/*
 * Code-behind for a venue execution grid bound to a VenuesExecutionViewModel, which is created
 * with the control and initialized when the control's Initialized event fires. Filter changes from
 * venuesExecutionFilter reach the view model as its FilterDic. Hovering a clock image on a row
 * starts a shared DispatcherTimer that keeps rewriting that row's RemainingTime from its
 * QuoteTime, its IocTimeOut and the server clock. Leaving the image stops the timer. The remaining
 * handlers copy grid data, toggle the user drop-down and report checkbox clicks to the view model.
 */
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Input;
using FENRARA.XBond.Plugin.ViewModel;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.Frame.Utils;
using System.Windows.Threading;


namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    ///   VenuesExecution.xaml 的交互逻辑
    /// </summary>
    public partial class VenuesExecution : UserControl
    {
        private VenuesExecutionViewModel viewModel = new VenuesExecutionViewModel();
        public VenuesExecution()
        {
            InitializeComponent();


        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // The timer is created once and shared by every clock image, and drv holds the row it
            // works on.
            if (firmToNoTimer == null)
            {
                firmToNoTimer = new DispatcherTimer();
                // TimeSpan(long) counts ticks, so this interval is 1000 ticks, or 0.1 millisecond.
                firmToNoTimer.Interval = new TimeSpan(1000);
                firmToNoTimer.Tick += new EventHandler(FirmToNoTimer_Tick);
            }
            

            this.DataContext = viewModel;

            // The current filter conditions are applied before viewModel.Init, and the handler
            // ignores its null arguments.
            VenuesExecutionFilter_FilterDicChanged(null, null);
            viewModel.Init(this);
        }
        /// <summary>
        /// 过滤条件更改通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VenuesExecutionFilter_FilterDicChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.ProcessMyOrdersFilterCondition(venuesExecutionFilter.FilterDic);
            }
        }
        DispatcherTimer firmToNoTimer;
        DataRowView drv = null;
        private void clock_img_MouseEnter(object sender, MouseEventArgs e)
        {            
            // Only images whose DataContext is a DataRowView start the timer, and the last hovered
            // row replaces any earlier one.
            if (((Image)sender).DataContext is DataRowView)
            {
                drv = ((Image)sender).DataContext as DataRowView;
                if (!firmToNoTimer.IsEnabled)
                {
                    firmToNoTimer.Start();
                }
            }
        }

        private void clock_img_MouseLeave(object sender, MouseEventArgs e)
        {
            if (firmToNoTimer.IsEnabled)
            {
                firmToNoTimer.Stop();
            }
        }
        /// <summary>
        /// 计算剩余报价时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FirmToNoTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // A row detached from its table is skipped. If the row is removed during the
                // update, the RowNotInTableException raised is ignored.
                if (drv != null && drv.Row.RowState != DataRowState.Detached)
                {
                    DateTime dt = CommonUtils.ConvertToDateTime(CommonUtils.ConvertToString(drv["QuoteTime"]));
                    // Seconds elapsed since the quote are compared with IocTimeOut, read as whole
                    // seconds. Example: a quote 10 seconds old with a timeout of 30 shows
                    // "00:00:20", and once 30 seconds have passed it shows "00:00:00".
                    TimeSpan timespan = DateTimeEx.ServerTime - dt;
                    long firmReserved = CommonUtils.ConvertToLong(drv["IocTimeOut"].ToString());
                    // RemainingTime is written while holding the view model's LockObj_MyExecutions
                    // object.
                    lock (viewModel.LockObj_MyExecutions)
                    {
                        if (timespan.TotalSeconds > firmReserved)
                        {
                            drv["RemainingTime"] = "00:00:00";
                        }
                        else
                        {
                            // Adding the remaining seconds to midnight and formatting the result
                            // as HH:mm:ss turns a seconds count into clock text, and the format
                            // drops fractional seconds.
                            DateTime timeLevel = DateTime.Parse("00:00:00");
                            timeLevel = timeLevel.AddSeconds(firmReserved - timespan.TotalSeconds);
                            drv["RemainingTime"] = timeLevel.ToString("HH:mm:ss");
                        }
                    }
                }
            }
            catch (RowNotInTableException)
            {

            }
            catch (Exception ex)
            {
                Frame.Utils.LogHandler.Error(ex);
            }
        }

     
 
        private void venuesExecutionFilter_OnCopyClick()
        {
            // Copies from the grid using the view model's VenuesExecutionDV view.
            dg_VenuesExecution.CopyDataByStatus(viewModel.VenuesExecutionDV);
         
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the text block opens the cbUser drop-down if it is closed and closes it if
            // it is open.
            cbUser.IsDropDownOpen = !cbUser.IsDropDownOpen;
        }

        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            viewModel.OnCheckChange();
        }
    }
}
