/*
 * Code-behind for a draggable window that shows an order's outcome and reports how it ended
 * through the OnAction event, whose arguments are the sender, a cancel flag and a double-check
 * flag. Its view model is filled from either a list of place-order results or a single reply. A
 * successful reply is reported as not cancelled as soon as the window loads, and the window closes
 * itself two seconds later. Any other close reports a cancel unless OnClose was last called with
 * the double-check flag set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.ViewModel;
using FENRARA.Common.Model.TBook;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// SendPriceWarnView.xaml 的交互逻辑
    /// </summary>
    public partial class SendPriceWarnView : Window
    {
        private SendPriceWarnViewModel viewModel;
        private bool _isSuccess = false;
        private bool _needDoubleCheck = false;//是否需要双向发港
        public event Action<object, bool, bool> OnAction = null;
        /// <summary>
        /// Records the double-check flag before raising OnAction, so that a later Closed event does
        /// not also report a cancel when the flag is set.
        /// </summary>
        public void OnClose(object sender, bool isCancel, bool isDoubleCheck)
        {
            _needDoubleCheck = isDoubleCheck;
            OnAction?.Invoke(sender, isCancel, isDoubleCheck);
        }

        /// <summary>
        /// Returns the current subscribers, or null when there are none, so they can be attached to
        /// an instance through SetSubscribe.
        /// </summary>
        public Delegate[] GetSubscribe()
        {
            if (OnAction == null)
            {
                return null;
            }
            return OnAction.GetInvocationList();
        }

        public void SetSubscribe(Delegate[] sub)
        {
            try
            {
                // A null array or a delegate of another type throws and is swallowed; delegates
                // added before it stay subscribed.
                for (int i = 0; i < sub.Length; i++)
                {
                    OnAction += (Action<object, bool, bool>)sub[i];
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 用于增加X-Bond三者一致错误显示
        /// </summary>
        public SendPriceWarnView()
        {
            InitializeComponent();
            Icon = LocalEnv.ServerInfo.AppImage;
            this.Closed += SendPriceWarnView_Closed;
        }

        /// <summary>
        /// On every close that is not a double-check or a success, subscribers are told it was
        /// cancelled. A successful reply has already been reported in window_Loaded.
        /// </summary>
        private void SendPriceWarnView_Closed(object sender, EventArgs e)
        {
            if (_needDoubleCheck == false && _isSuccess == false)
            {
                OnClose(this, true, false);
                if (Owner != null)
                {
                    Owner.Focus();
                }
            }
        }

        public SendPriceWarnView(List<TPlaceOrderResult> placeOrderResult, NewOrderSingle order)
        {
            InitializeComponent();
            this.Closed += SendPriceWarnView_Closed;
            Icon = LocalEnv.ServerInfo.AppImage;
            viewModel = new SendPriceWarnViewModel();
            this.DataContext = viewModel;
            viewModel.Init(this, order, placeOrderResult);
        }


        public SendPriceWarnView(BaseReplyPo resp, NewOrderSingle order)
        {
            InitializeComponent();

            this.Closed += SendPriceWarnView_Closed;

            // Only a successful reply sets _isSuccess, which drives the automatic report and close
            // in window_Loaded.
            if (resp.IsSuccess())
            {
                this.Title = "下单提示";
                _isSuccess = true;
            }
            Icon = LocalEnv.ServerInfo.AppImage;
            viewModel = new SendPriceWarnViewModel();
            this.DataContext = viewModel;
            viewModel.Init(this, resp, order);
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // The work item first queues the success report at Send priority. It then waits two
            // seconds off the UI thread so the window stays responsive, and then queues the close.
            // Because _isSuccess is true, the Closed handler does not report a cancel on top of
            // it.
            ThreadPool.QueueUserWorkItem(o =>
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                {
                    if (_isSuccess)
                    {
                        OnClose(this, false, false);
                    }
                }));

                Thread.Sleep(2000);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    if (_isSuccess)
                    {
                        this.Close();

                        if (Owner != null)
                        {
                            Owner.Focus();
                        }
                    }
                }));
            });
        }
    }
}
