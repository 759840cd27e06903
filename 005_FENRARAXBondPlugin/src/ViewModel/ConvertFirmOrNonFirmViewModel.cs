/*
 * Applies a firm or non-firm setting and per-category channel parameters to a batch of orders, and
 * sends each order as a modify request from a dialog. The caller fills newOrderSingleDic, passes
 * the rate and credit parameters through SetBNCSetting and SetBCOSetting, and sets IsToFirm.
 * OkCommand validates, disables sending, starts a polling thread and launches a background loop
 * that rewrites and submits each order 200 ms apart, raising opsCount per order. Every 500 ms the
 * polling thread copies opsCount to ExecutedCount on the UI thread and closes the window once it
 * matches the order count.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.ViewModel
{
    //放盘/挂牌 参数设置界面
    public class ConvertFirmOrNonFirmViewModel : ViewModelBase
    {
        #region 字段
        private string _header = string.Empty;
        //放盘时自动放盘时间限制
        private bool _isCheckedFirmTimeLimit;
        //时间限制编辑Grid启用
        private bool firmGridEnable;
        //添加放盘时间启用
        private bool addEnable;
        //减少放盘时间启用
        private bool downEnable;
        // 放盘时间
        private string nonfirmTime;
        // 选中的数量，选中行
        private int _SelectedCount;
        // 参数修改
        private Visibility _isToFirm = Visibility.Collapsed;
        // 是否已取消操作
        private volatile bool _isCanceled;
        private bool firmChecked;
        // 已执行的订单数
        private volatile int opsCount;
        /// <summary>
        /// UI-thread copy of opsCount, written only by the action that UpdateUI posts to the
        /// dispatcher.
        /// </summary>
        private int executedCount;
        /// <summary>
        /// Starts true. A confirm that passes validation sets it false, and UpdateUI sets it true
        /// again once every order has been counted.
        /// </summary>
        private bool sendPriceEnable = true;
        /// <summary>
        /// The dialog that UpdateUI closes once the processed-order count reaches the size of
        /// newOrderSingleDic.
        /// </summary>
        private Window _window;
        // 刷新界面的线程
        private Thread updateUIThread;
        #endregion
        //发送
        public Dictionary<string, NewOrderSingle> newOrderSingleDic;
        /// <summary>
        /// Used for orders where CommonUtils.IsRate is true; orders of any other security type use
        /// _BCO_ChannelCheckParam. Either may be null, in which case that category's orders skip
        /// both validation and parameter copying.
        /// </summary>
        public ChannelCheckParam _BNC_ChannelCheckParam;
        public ChannelCheckParam _BCO_ChannelCheckParam;

        //利率
        private Visibility _IsShowInterestRateDebt = Visibility.Collapsed;
        //信用
        private Visibility _IsShowCreditDebt = Visibility.Collapsed;
        //标题
        public string Header
        {
            get { return _header; }
            set
            {
                if (_header != value)
                {
                    _header = value;
                    OnPropertyChanged("Header");
                }
            }
        }
        //选中数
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
        //转为放盘时 IsToFirm = Visibility.Visible | 挂牌 IsToFirm = Visibility.Collapsed
        public Visibility IsToFirm
        {
            get { return _isToFirm; }
            set
            {
                if (_isToFirm != value)
                {
                    _isToFirm = value;
                    OnPropertyChanged("IsToFirm");
                }
            }
        }
        //放盘时间限制
        public bool IsCheckedFirmTimeLimit
        {
            get { return _isCheckedFirmTimeLimit; }
            set
            {
                if (_isCheckedFirmTimeLimit != value)
                {
                    _isCheckedFirmTimeLimit = value;

                    // Checking the box enables the time grid and both step buttons, and unchecking
                    // disables them; the bounds below then adjust the buttons.
                    FirmGridEnable = _isCheckedFirmTimeLimit;

                    AddEnable = DownEnable = _isCheckedFirmTimeLimit;
                    // 添加放盘时间启用
                    decimal result;
                    result = 0;
                    // A parsed time at or above 120 disables only the plus button, and one at or
                    // below 1 disables only the minus button. For example "120" gives Add off and
                    // Down on. An empty or non-numeric value leaves both buttons equal to the
                    // checkbox state.
                    if (decimal.TryParse(NonfirmTime, out result))
                    {
                        if (result >= new decimal(120))
                        {
                            AddEnable = false;
                            DownEnable = true;
                        }
                        else if (result <= 1)
                        {
                            AddEnable = true;
                            DownEnable = false;
                        }
                    }
                    OnPropertyChanged("IsCheckedFirmTimeLimit");
                }
            }
        }
        //放盘时间Grid
        public bool FirmGridEnable
        {
            get
            {
                return this.firmGridEnable;
            }
            set
            {
                this.firmGridEnable = value;
                OnPropertyChanged("FirmGridEnable");
            }
        }
        public bool AddEnable
        {
            get { return this.addEnable; }
            set
            {
                this.addEnable = value;
                OnPropertyChanged("AddEnable");
            }
        }
        public bool DownEnable
        {
            get { return this.downEnable; }
            set
            {
                this.downEnable = value;
                OnPropertyChanged("DownEnable");
            }
        }
        /// <summary>
        /// 放盘时间长型
        /// </summary>
        public string NonfirmTime
        {
            get
            {
                return this.nonfirmTime;
            }
            set
            {
                if (nonfirmTime != value)
                {
                    nonfirmTime = value;
                    OnPropertyChanged("NonfirmTime");
                }
            }
        }
        /// <summary>
        /// 利率内债，政金债（0-利率；1-信用）
        /// </summary>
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
        /// <summary>
        /// 信用
        /// </summary>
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
            get { return this.sendPriceEnable; }
            set
            {
                this.sendPriceEnable = value;
                OnPropertyChanged("SendPriceEnable");
            }
        }

        public bool FirmChecked
        {
            get
            {
                return this.firmChecked;
            }
            set
            {
                this.firmChecked = value;
                OnPropertyChanged("FirmChecked");
            }
        }

        public int ExecutedCount
        {
            get
            {
                return this.executedCount;
            }
            set
            {
                this.executedCount = value;
                OnPropertyChanged("ExecutedCount");
            }
        }

        public ICommand OkCommand { get; set; } //提交
        public ICommand AddCommand { get; set; } //加号
        public ICommand DownCommand { get; set; } //减号

        /// <summary>
        /// The polling thread is created here but not started; OnConfirmClick starts it on the
        /// first valid confirm. It is a background thread, so it does not keep the process alive.
        /// </summary>
        public ConvertFirmOrNonFirmViewModel(Window win):base()
        {
            _window = win;

            if (updateUIThread == null)
            {
                updateUIThread = new Thread(UpdateUI);
                updateUIThread.IsBackground = true;
            }
            this.AddCommand = new RelayCommand(this.OnAddClick);
            this.DownCommand = new RelayCommand(this.OnDownClick);
            this.OkCommand = new RelayCommand(this.OnConfirmClick);
        }

        //析构函数
        ~ConvertFirmOrNonFirmViewModel()
        {
            this.Dispose();
        }

        /// <summary>
        /// Declared with new, so it runs only when called through this type; a call through a
        /// ViewModelBase reference reaches base.Dispose alone. Aborting the polling thread raises
        /// ThreadAbortException inside UpdateUI, and the empty catch there ends the thread.
        /// </summary>
        public new void Dispose()
        {
            if (updateUIThread != null)
            {
                if (updateUIThread.IsAlive)
                {
                    updateUIThread.Abort();
                }
                updateUIThread = null;
            }
            base.Dispose();
        }
        /// <summary>
        /// 加
        /// </summary>
        private void OnAddClick()
        {
            // An empty time starts the counter at 1 without changing either button state.
            if (string.IsNullOrEmpty(this.NonfirmTime))
            {
                this.NonfirmTime = "1";
                return;
            }
            decimal result;
            result = 0;
            // Steps up by 1 to a ceiling of 120: "5" becomes "6" and "119" becomes "120". At "120"
            // the value stays and the plus button is disabled. Non-numeric text is left unchanged.
            // DownEnable is judged on the value before the step.
            if (decimal.TryParse(this.NonfirmTime, out result))
            {
                if (result >= new decimal(120))
                {
                    this.AddEnable = false;
                }
                else
                {
                    this.NonfirmTime = (result + 1).ToString();
                }
                this.DownEnable = result <= 1 ? false : true;
            }
        }
        /// <summary>
        /// 减
        /// </summary>
        private void OnDownClick()
        {
            decimal result;
            result = 0;
            // Steps down by 1 with a floor of 1: "6" becomes "5" and re-enables plus because 5 is
            // below 120. At exactly "1" the value stays and minus is disabled. Values below 1,
            // empty text and non-numeric text change nothing. Fractions keep their fractional
            // part, so "2.5" becomes "1.5".
            if (decimal.TryParse(this.NonfirmTime, out result))
            {
                if ((result - 1) >= 0)
                {
                    if (result <= 1)
                    {
                        this.DownEnable = false;
                    }
                    else
                    {
                        this.NonfirmTime = (result - 1).ToString();
                    }
                    this.AddEnable = (result - 1) < new decimal(120) ? true : false;
                }
            }
        }

        public void Init(PriceMatchParam priceMatchParam)
        {
        }
        /// <summary>
        /// 检查放盘/挂牌参数
        /// </summary>
        /// <returns></returns>
        private bool CheckParam()
        {
            // Checks the channel parameters of every order's category and stops at the first
            // broken rule, showing it in a single warning; true means no rule failed.
            // newOrderSingleDic must be assigned before this runs. CrossVenues "4" alone is
            // refused and an empty CrossVenues is refused. CrossVenues "1" needs VenuesSelectF,
            // and VenuesSelectF "3" needs SelfSelectVenues.
            string error = string.Empty;
            foreach (var item in newOrderSingleDic.Values)
            {
                ChannelCheckParam para = null;
                if (CommonUtils.IsRate(item.SecurityType))
                {
                    para = _BNC_ChannelCheckParam;
                }
                else
                {
                    para = _BCO_ChannelCheckParam;
                }
                if (para != null)
                {
                    // The order of the checks matters: the X-bond-only check runs before the
                    // empty check.
                    if ("4".Equals(para.CrossVenues))
                    {
                        error = "撮合渠道不能单选X-bond";
                        break;
                    }
                    if (string.IsNullOrEmpty(para.CrossVenues))
                    {
                        // The message prefix comes from SecurityType being "BNC", not from
                        // CommonUtils.IsRate, which chose the parameters above.
                        error = string.Format("{0}--{1}", item.SecurityType == "BNC" ? "利率" : "信用", "必须选择一个撮合渠道");
                        break;
                    }
                    if (string.IsNullOrEmpty(para.VenuesSelectF) && para.CrossVenues.Equals("1"))
                    {
                        error = string.Format("{0}--{1}", item.SecurityType == "BNC" ? "利率" : "信用", "余量发送渠道必须选择一个");
                        break;
                    }
                    if (!string.IsNullOrEmpty(para.VenuesSelectF) && para.VenuesSelectF.Equals("3") && string.IsNullOrEmpty(para.SelfSelectVenues))
                    {
                        error = string.Format("{0}--{1}", item.SecurityType == "BNC" ? "利率" : "信用", "余量发送渠道-指定，必须选择一个渠道");
                        break;
                    }
                }
            }
            bool result = string.IsNullOrEmpty(error);
            if (!result)
            {
                CustomMessageBox.Warning(error, "参数检查");
            }
            return result;
        }

        /// <summary>
        /// 放盘/挂牌 操作触发按钮
        /// </summary>
        private void OnConfirmClick()
        {
            if (!CheckParam())
            {
                return;
            }
            // The send button is disabled before the work begins. The IsAlive check keeps a
            // running thread from being started again, which Thread.Start would refuse with an
            // exception.
            this.SendPriceEnable = false;
            if (updateUIThread != null && !updateUIThread.IsAlive)
            {
                updateUIThread.Start();
            }
            UpdateNewOrderSingleList();
        }

        /// <summary>
        /// 修改订单的信息
        /// </summary>
        private void UpdateNewOrderSingleList()
        {
            // Runs on the thread pool and reads the dialog's properties from that thread. Each
            // order is rewritten in place: FirmFlag, FirmToNonTime and the category's channel
            // fields are set, then the order is submitted through ModifyOrders with
            // UpdatePriceCallBack. Any exception is logged and ends the loop, leaving later orders
            // unsent and uncounted.
            Task.Run(() =>
            {
                try
                {
                    foreach (var item in newOrderSingleDic.Values)
                    {
                        // On cancel the counter advances once and the loop ends, so orders not yet
                        // reached are neither modified nor counted.
                        if (_isCanceled)
                        {
                            Interlocked.Increment(ref opsCount);
                            return;
                        }
                        //根据选中状态指定放盘
                        item.FirmFlag = this.IsToFirm == Visibility.Visible ? "1" : "0";
                        //设置放盘时间
                        item.FirmToNonTime = string.Empty;
                        decimal result;
                        result = 0;
                        // The time is attached only when the limit is checked and the text parses
                        // above zero. A checked box with "30" sends "30", while "0", non-numeric
                        // text or an unchecked box send an empty string.
                        if (this.IsCheckedFirmTimeLimit && decimal.TryParse(this.NonfirmTime, out result) && result > 0)
                        {
                            item.FirmToNonTime = this.NonfirmTime.ToString();
                        }
                        ChannelCheckParam para = null;
                        if (CommonUtils.IsRate(item.SecurityType))
                        {
                            para = _BNC_ChannelCheckParam;
                        }
                        else
                        {
                            para = _BCO_ChannelCheckParam;
                        }
                        if (para != null)
                        {
                            item.CrossVenues = para.CrossVenues;
                            item.VenuesRdmNum = para.VenuesRdmNum;
                            item.VenuesSelectF = para.VenuesSelectF;
                            item.SelfSelectVenues = para.SelfSelectVenues;
                            // In firm mode, orders whose Terminal is IDB in any letter case, such
                            // as "idb", are routed to the MANUAL venue.
                            if (this.IsToFirm == Visibility.Visible && !string.IsNullOrEmpty(item.Terminal) && item.Terminal.ToUpper().Equals("IDB"))
                            {
                                item.Venues = "MANUAL";
                            }
                        }
                        OrdersHandler.Instance.ModifyOrders(item, item.StrategyOrderId, UpdatePriceCallBack);
                        // The counter advances once ModifyOrders returns, whatever the reply, so
                        // ExecutedCount counts submitted requests rather than successful ones.
                        Interlocked.Increment(ref opsCount);
                        try
                        {
                            // Spaces submissions 200 ms apart, so a batch of 10 orders takes about
                            // two seconds.
                            Thread.Sleep(200);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }
            });
        }

        /// <summary>
        /// 利率操作参数
        /// </summary>
        /// <param name="param"></param>
        public void SetBNCSetting(ChannelCheckParam param)
        {
            _BNC_ChannelCheckParam = param;
        }

        /// <summary>
        /// 信用操作参数
        /// </summary>
        /// <param name="param"></param>
        public void SetBCOSetting(ChannelCheckParam param)
        {
            _BCO_ChannelCheckParam = param;
        }
        /// <summary>
        /// 取消操作
        /// </summary>
        public void CancelOpt()
        {
            // Volatile so the background loop sees it before its next order; orders already
            // submitted are left as they are.
            _isCanceled = true;
        }
        /// <summary>
        /// 是否完成操作
        /// </summary>
        /// <returns></returns>
        public bool FinishOpt()
        {
            // Compares the processed-order counter with the batch size; it says nothing about
            // whether the modifications succeeded.
            return opsCount == newOrderSingleDic.Count;
        }
        /// <summary>
        /// 返回结果
        /// </summary>
        /// <param name="reply"></param>
        private void UpdatePriceCallBack(ModifyOrdersReply reply)
        {
            // Only failed replies are acted on, and the popup is posted to the UI dispatcher so
            // the callback can be invoked from any thread. Code "10000" opens a SendPriceWarnView
            // for the order that reply.OrderID keys in newOrderSingleDic; the indexer throws
            // KeyNotFoundException if that id is not a key. Other failures show reply.Msg.
            if (newOrderSingleDic != null && !reply.IsSuccess())
            {
                //订单改价失败弹窗
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (reply.Code == "10000")
                    {
                        //放盘成交过程中触发询价弹出警告窗
                        SendPriceWarnView modifyFilView = new SendPriceWarnView(reply, newOrderSingleDic[reply.OrderID]);
                        modifyFilView.Owner = Application.Current.MainWindow;
                        modifyFilView.Show();
                    }
                    else
                    {
                        CustomMessageBox.Warning(reply.Msg);
                    }
                }));
            }
        }
        /// <summary>
        /// Polls until aborted. Every 500 ms it posts an action that re-enables sending only when
        /// opsCount equals the batch size, mirrors opsCount into ExecutedCount, and closes _window
        /// when the two match. Errors in a single tick are logged and polling continues.
        /// </summary>
        private void UpdateUI()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (newOrderSingleDic != null)
                            {
                                this.SendPriceEnable = opsCount == newOrderSingleDic.Count;
                                this.ExecutedCount = opsCount;
                                if (this.executedCount == newOrderSingleDic.Count)
                                {
                                    SystemCommands.CloseWindow(_window);
                                }
                            }
                        }));
                    }
                    catch (Exception e)
                    {
                        LogHandler.Error(e);
                    }
                    Thread.Sleep(500);
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception e)
            {
                LogHandler.Error(e);
            }
        }
    }
}
