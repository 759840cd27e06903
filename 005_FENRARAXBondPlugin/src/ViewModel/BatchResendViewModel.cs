/*
 * Resends a batch of orders after checking the channel settings chosen for two order categories,
 * then reports failures and closes the dialog. newOrderSingleList and the two ChannelCheckParam
 * values, set through SetBNCSetting and SetBCOSetting, must be in place before OkCommand runs.
 * Securities that CommonUtils.IsRate reports as rate use the BNC settings, and all others use the
 * BCO settings. On confirm, a thread-pool worker copies the settings onto each order, places it
 * and stores the result in dic, pausing 200 ms between orders. Meanwhile a polling task publishes
 * progress through CallbackCount every 500 ms. CancelOpt makes the worker skip orders it has not
 * yet reached; once every order is either answered or skipped, the UI thread re-enables sending,
 * reports failed results and closes the window.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using FENRARA.Common.Model;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel.Data;
using FENRARA.XBond.Plugin.View;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.XBond.Plugin.View.Component;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class BatchResendViewModel : ViewModelBase
    {
        public List<NewOrderSingle> newOrderSingleList;
        public ChannelCheckParam _BNC_ChannelCheckParam;
        public ChannelCheckParam _BCO_ChannelCheckParam;
        private int _SelectedCount;
        private Visibility _IsShowInterestRateDebt = Visibility.Collapsed;
        private Visibility _IsShowCreditDebt = Visibility.Collapsed;

        private bool sendPriceEnable = true;
        /// <summary>
        /// Keyed by the order object; its count is the number of answered orders and drives
        /// progress, loop termination and FinishOpt.
        /// </summary>
        private ConcurrentDictionary<NewOrderSingle, PResult> dic = new ConcurrentDictionary<NewOrderSingle, PResult>();
        private Window _window;
        /// <summary>
        /// totalCount counts every order the worker has reached and cancelCount those it skipped
        /// after cancellation; the worker changes both through Interlocked.
        /// </summary>
        private int totalCount = 0;
        private int cancelCount = 0;
        private int callbackCount = 0;
        /// <summary>
        /// volatile so the worker sees a CancelOpt call made on another thread when it reaches its
        /// next order.
        /// </summary>
        private volatile bool _isCanceled = false;

        public int SelectedCount
        {
            get { return _SelectedCount; }
            set
            {
                if (_SelectedCount != value)
                {
                    _SelectedCount = value;
                    OnPropertyChanged("SelectedCount");
                }
            }
        }

        public Visibility IsShowInterestRateDebt
        {
            get { return _IsShowInterestRateDebt; }
            set
            {
                if (_IsShowInterestRateDebt != value)
                {
                    _IsShowInterestRateDebt = value;
                    OnPropertyChanged("IsShowInterestRateDebt");
                }
            }
        }

        public Visibility IsShowCreditDebt
        {
            get { return _IsShowCreditDebt; }
            set
            {
                if (_IsShowCreditDebt != value)
                {
                    _IsShowCreditDebt = value;
                    OnPropertyChanged("IsShowCreditDebt");
                }
            }
        }

        public bool SendPriceEnable
        {
            get { return sendPriceEnable; }
            set
            {
                sendPriceEnable = value;
                OnPropertyChanged("SendPriceEnable");
            }
        }

        public int CallbackCount
        {
            get
            {
                return callbackCount;
            }
            set
            {
                callbackCount = value;
                OnPropertyChanged("CallbackCount");
            }
        }

        /// <summary>
        /// 确定重发命令
        /// </summary>
        public ICommand OkCommand { get; set; }

        public BatchResendViewModel(Window win)
        {
            _window = win;
            OkCommand = new RelayCommand(OnConfirmClick);
        }


        /// <summary>
        /// Returns false and shows one warning for the first order whose category settings break a
        /// rule, and true otherwise, including for an empty list. Orders whose category has no
        /// settings are not checked.
        /// </summary>
        private bool CheckParam()
        {
            string warnStr = string.Empty;

            foreach (var item in newOrderSingleList)
            {
                ChannelCheckParam checkParam = null;
                if (CommonUtils.IsRate(item.SecurityType))
                {
                    checkParam = _BNC_ChannelCheckParam;
                }
                else
                {
                    checkParam = _BCO_ChannelCheckParam;
                }
                if (checkParam != null)
                {
                    // Rules are applied in this order: CrossVenues must be set; when it is "1",
                    // VenuesSelectF must be set; when VenuesSelectF is "3", SelfSelectVenues must
                    // be set.
                    if (string.IsNullOrEmpty(checkParam.CrossVenues))
                    {
                        // The message prefix is picked by comparing SecurityType with "BNC",
                        // independently of the IsRate test used above to pick the settings.
                        warnStr = string.Format("{0}--{1}", item.SecurityType == "BNC" ? "利率" : "信用", "必须选择一个撮合渠道");
                        break;
                    }

                    if (string.IsNullOrEmpty(checkParam.VenuesSelectF) && checkParam.CrossVenues.Equals("1"))
                    {
                        warnStr = string.Format("{0}--{1}", item.SecurityType == "BNC" ? "利率" : "信用", "余量发送渠道必须选择一个");
                        break;
                    }

                    if (!string.IsNullOrEmpty(checkParam.VenuesSelectF) && checkParam.VenuesSelectF.Equals("3") && string.IsNullOrEmpty(checkParam.SelfSelectVenues))
                    {
                        warnStr = string.Format("{0}--{1}", item.SecurityType == "BNC" ? "利率" : "信用", "余量发送渠道-指定，必须选择一个渠道");
                        break;
                    }
                }
            }

            bool isValid = string.IsNullOrEmpty(warnStr);

            if (!isValid)
            {
                CustomMessageBox.Warning(warnStr, "参数检查");
            }

            return isValid;
        }

        private void OnConfirmClick()
        {
            if (!CheckParam())
            {
                return;
            }

            // Turned off before sending, and turned back on only by the final dispatcher callback
            // after all orders are settled.
            SendPriceEnable = false;

            UpdateNewOrderSingleList();
        }

        private async void UpdateNewOrderSingleList()
        {
            #region 1、准备数据

            await Task.Run(() =>
            {
                try
                {
                    // Orders are placed one after another on this separate worker, so the
                    // surrounding task continues straight into the polling loop.
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        foreach (var item in newOrderSingleList)
                        {
                            Interlocked.Increment(ref totalCount);
                            // Skipped orders are still counted in totalCount and cancelCount, so
                            // the completion test below can be met.
                            if (_isCanceled)
                            {
                                //如已经取消发送操作，把这个数量加到取消笔数中
                                Interlocked.Increment(ref cancelCount);
                                continue;
                            }
                            ChannelCheckParam checkParam = null;
                            if (CommonUtils.IsRate(item.SecurityType))
                            {
                                checkParam = _BNC_ChannelCheckParam;
                            }
                            else
                            {
                                checkParam = _BCO_ChannelCheckParam;
                            }

                            // When its category has no settings, an order is sent with the channel
                            // fields it already carries.
                            if (checkParam != null)
                            {
                                item.CrossVenues = checkParam.CrossVenues;
                                item.VenuesRdmNum = checkParam.VenuesRdmNum;
                                item.VenuesSelectF = checkParam.VenuesSelectF;
                                item.SelfSelectVenues = checkParam.SelfSelectVenues;
                            }
                            var result = PlaceOrder(item);
                            dic[item] = result;
                            try
                            {
                                // Spaces consecutive orders 200 ms apart.
                                Thread.Sleep(200);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    });


                    while (true)
                    {
                        // CallbackCount is set through the dispatcher so that its change
                        // notification is raised on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            CallbackCount = dic.Count;
                        }));

                        // Ends once the worker has reached every order and each order that was not
                        // skipped has a result. Example: 5 orders cancelled after 2 answers give
                        // totalCount 5, cancelCount 3 and dic.Count 2, and 5 - 3 = 2 ends the
                        // loop.
                        if (totalCount == newOrderSingleList.Count && newOrderSingleList.Count - cancelCount == dic.Count)
                        {
                            break;
                        }
                        Thread.Sleep(500);
                    }

                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        SendPriceEnable = true;

                        foreach (var pair in dic)
                        {
                            var order = pair.Key;
                            var po = pair.Value;
                            // Null and successful results show nothing. A failure with Code
                            // "10000" opens a SendPriceWarnView owned by the main window, and any
                            // other failure shows its Msg, so each failed order is reported
                            // separately.
                            if (po != null && !po.IsSuccess())
                            {
                                if (po.Code == "10000")
                                {
                                    //如果是交易矩阵的错误，需要弹窗特殊处理
                                    SendPriceWarnView matrixError = new SendPriceWarnView(po, order);
                                    matrixError.Owner = Application.Current.MainWindow;
                                    matrixError.Show();
                                }
                                else
                                {
                                    CustomMessageBox.Warning(po.Msg);
                                }
                            }
                        }
                        // Closes the batch dialog only after every failed result has been
                        // reported.
                        SystemCommands.CloseWindow(_window);
                    }));
                }
                catch (Exception e)
                {
                    // Exceptions thrown while queuing the worker or inside the polling loop are
                    // logged.
                    LogHelper.Error(e);
                }
            });

            #endregion

        }

        public void CancelOpt()
        {
            // Orders already placed are not affected; only orders the worker reaches after this
            // call are skipped and counted in cancelCount.
            _isCanceled = true;
        }

        public bool FinishOpt()
        {
            // True only when every order has a result, so it stays false once any order has been
            // skipped by cancellation. Example: 3 orders with 1 skipped give 2 results and false.
            return dic.Count == newOrderSingleList.Count;
        }

        public void SetBNCSetting(ChannelCheckParam param)
        {
            // Stores the settings used for rate securities, both in CheckParam and when orders are
            // sent.
            this._BNC_ChannelCheckParam = param;
        }

        public void SetBCOSetting(ChannelCheckParam param)
        {
            // Stores the settings used for every non-rate security, both in CheckParam and when
            // orders are sent.
            this._BCO_ChannelCheckParam = param;
        }



        private PResult PlaceOrder(NewOrderSingle sendPricePo)
        {
            // Called from the worker thread for every order, so the property changes off the UI
            // thread.
            this.SendPriceEnable = false;

            // Stamps the MAC, IP and disk ID obtained from EngineHelper onto the order before
            // OrdersHandler places it; the handler's result is returned unchanged.
            sendPricePo.MacID = EngineHelper.GetMacByNetworkInterface();

            sendPricePo.InsideIP = EngineHelper.GetIp();

            sendPricePo.HardDiskID = EngineHelper.Getharddiskid2();

            return OrdersHandler.Instance.PlaceOrder(sendPricePo);
        }

    }
}
