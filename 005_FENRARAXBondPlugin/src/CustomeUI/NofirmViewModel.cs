/*
 * Drives a countdown window for answering an incoming order that has been matched against a
 * counterparty order. Init copies both orders into display properties and works out the seconds
 * left from the order's transact time, the server time and the timeout. It then starts the
 * one-second timer that the constructor created and subscribes Instance_OnOrder to TBookHandler
 * reports. Commit sends a transaction request and Refuse sends a cancel request, each on a pool
 * thread, and then closes the window on the UI thread. A cancel report for the counterparty order
 * also closes the window, and when the countdown passes zero the amount box and action buttons are
 * disabled.
 */
using FENRARA.Common.Handler.Inner;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// Only LimitAmount and OutTime raise OnPropertyChanged; the other display properties are plain
    /// fields behind accessors, and Init fills them.
    /// </summary>
    public class NofirmViewModel:BaseViewModel
    {
        #region 属性

        /// <summary>
        /// Set by Init and used for closing, resource lookup and finding controls by name; it is
        /// null before Init runs, which CancelClick checks.
        /// </summary>
        private Window _myWindow;

        /// <summary>
        /// 转不定价计时器
        /// </summary>
        private DispatcherTimer firmToNoTimer = null;

        /// <summary>
        /// 提示
        /// </summary>
        private string _limitStr = "最大可输入{0}万";

        /// <summary>
        /// Fills _limitStr with _limitAmount on every read, so a LimitAmount of 5000 puts 5000 in
        /// place of {0}.
        /// </summary>
        public string LimitToolTxt { get { return string.Format(this._limitStr, this._limitAmount); } }

        /// <summary>
        /// 限额
        /// </summary>
        private string _limitToolTxt;

        /// <summary>
        /// Init sets this from the incoming order's Surplus.
        /// </summary>
        public decimal LimitAmount
        {
            get { return this._limitAmount; }
            set
            {
                this._limitAmount = value;
                OnPropertyChanged("LimitAmount");
            }

        }
        private decimal _limitAmount;


        /// <summary>
        /// 剩余时间
        /// </summary>
        private string _outTime;

        /// <summary>
        /// Init sets this, and each timer tick updates it while the remaining count is zero or
        /// more.
        /// </summary>
        public string OutTime
        {
            get { return _outTime; }
            set
            {
                _outTime = value;
                OnPropertyChanged("OutTime");
            }
        }

        /// <summary>
        /// 买入还是卖出
        /// </summary>
        private string _side;

        public string Side
        {
            get { return this._side; }
            set { this._side = value; }
        }

        /// <summary>
        /// 交易成功后Band编码
        /// </summary>
        private string _goodCode;

        public string GoodCode
        {
            get { return this._goodCode; }
            set { this._goodCode = value; }
        }

        /// <summary>
        /// 交易成功后价格
        /// </summary>
        private string _price;

        public string Price
        {
            get { return this._price; }
            set { this._price = value; }
        }

        /// <summary>
        /// 价格颜色
        /// </summary>
        private Brush _priceBrush;

        public Brush PriceBrush
        {
            get { return this._priceBrush; }
            set { this._priceBrush = value; }
        }

        /// <summary>
        /// 数量
        /// </summary>
        private string _amount;

        /// <summary>
        /// Init sets this to the smaller Surplus of the two orders; CommitClick validates it and
        /// sends it as OrderQty.
        /// </summary>
        public string Amount
        {
            get { return this._amount; }
            set { this._amount = value; }
        }

        /// <summary>
        /// 成交机构子账户名称(成交方)
        /// </summary>
        private string _counterSubPartyName;

        public string CounterSubPartyName
        {
            get { return _counterSubPartyName; }
            set { _counterSubPartyName = value; }
        }

        /// <summary>
        /// 成交方的订单方向 total/surplus Ofr
        /// </summary>
        private string _counterSubPartySideAmount;

        public string CounterSubPartySideAmount
        {
            get { return this._counterSubPartySideAmount; }
            set { this._counterSubPartySideAmount = value; }
        }

        /// <summary>
        /// 成交方的订单方向颜色
        /// </summary>
        private Brush _counterSubPartySideAmountBrush;

        public Brush CounterSubPartySideAmountBrush
        {
            get { return this._counterSubPartySideAmountBrush; }
            set { this._counterSubPartySideAmountBrush = value; }
        }

        /// <summary>
        /// 成交方的总量
        /// </summary>
        private string _counterSubPartyAmount;

        public string CounterSubPartyAmount
        {
            get { return this._counterSubPartyAmount; }
            set { this._counterSubPartyAmount = value; }
        }

        /// <summary>
        /// 对手方的总量
        /// </summary>
        private string _counterSubAmount;

        public string CounterSubAmount
        {
            get { return this._counterSubAmount; }
            set { this._counterSubAmount = value; }
        }

        /// <summary>
        /// 对手方的订单方向 total/surplus
        /// </summary>
        private string _counterSubSideAmount;

        public string CounterSubSideAmount
        {
            get { return this._counterSubSideAmount; }
            set { this._counterSubSideAmount = value; }
        }

        /// <summary>
        /// 对手方价格颜色
        /// </summary>
        private Brush _counterSubSideAmountBrush;

        public Brush CounterSubSideAmountBrush
        {
            get { return this._counterSubSideAmountBrush; }
            set { this._counterSubSideAmountBrush = value; }
        }

        /// <summary>
        /// 成交机构(成交主账户名称)
        /// </summary>
        private string _counterPartyName;

        public string CounterPartyName
        {
            get { return _counterPartyName; }
            set { _counterPartyName = value; }
        }

        /// <summary>
        /// 交易时长，单位秒
        /// </summary>
        private string _iocTimeOut = string.Empty;

        /// <summary>
        /// 策略号
        /// </summary>
        private string _strategyOrderId = string.Empty;
        /// <summary>
        /// 对手方订单号
        /// </summary>
        private string _oldStrategyOrderId = string.Empty;

        #endregion

        #region 命令

        /// <summary>
        /// Each command getter builds a new RelayCommand on every read, wrapping the matching click
        /// method.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return new RelayCommand(CancelClick); }
        }

        public ICommand CommitCommand { get { return new RelayCommand(CommitClick); } }

        public ICommand RefuseCommand { get { return new RelayCommand(RefuseClick); } }

        #endregion

        #region 关闭界面

        /// <summary>
        /// Every exit path ends here: cancel, a successful commit or refuse, and a counterparty
        /// cancel report.
        /// </summary>
        public void CancelClick()
        {
            if (this._myWindow != null)
            {
                this._myWindow.Close();
            }
        }

        #endregion

        #region 提交

        /// <summary>
        /// Validates Amount on the UI thread before anything is sent: it must parse as a decimal,
        /// be non-zero and leave no remainder modulo 1000. For example, "3000" passes, while "2500"
        /// (remainder 500), "1000.5" (remainder 0.5), "0" and non-numeric text all show the same
        /// error and return.
        /// </summary>
        public void CommitClick()
        {
            //转不定价
            decimal amt = 0;
            if (decimal.TryParse(this.Amount, out amt))
            {
                if (amt % 1000 > 0 || amt == 0)
                {
                    CustomMessageBox.Error(string.Format("量必须是1000的整数倍，当前输入值：{0}", Amount));
                    return;
                }
            }
            else
            {
                CustomMessageBox.Error(string.Format("量必须是1000的整数倍，当前输入值：{0}", Amount));
                return;
            }
            // The window closes only if FakTransactionOrder returns without throwing; if it
            // throws, the exception is logged and the window stays open.
            System.Threading.ThreadPool.QueueUserWorkItem(delegate (object o) 
            {
                try 
                {

                    InnerOrderReq req = new InnerOrderReq();
                    // Uses the incoming order's id from Init; the quantity is the validated Amount
                    // text exactly as typed.
                    req.StrategyOrderId = this._strategyOrderId;
                    req.OrderQty = Amount;
                    InnerHandler.Instance.FakTransactionOrder(req);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.CancelClick();
                    });
                    
                }
                catch (Exception ex) { LogHelper.Error(ex); }
            });
        }

        #endregion

        #region 拒绝

        /// <summary>
        /// Sends no validation step; unlike CommitClick, the incoming order's id goes in OrderID
        /// rather than StrategyOrderId.
        /// </summary>
        public void RefuseClick()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(delegate (object o) 
            {
                try
                {
                    InnerOrderReq req = new InnerOrderReq();
                    req.OrderID = this._strategyOrderId;
                    InnerHandler.Instance.FakCancelOrder(req);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.CancelClick();
                    });
                }
                catch (Exception ex) { LogHelper.Error(ex); }
            });
        }

        #endregion

        #region 计时器

        /// <summary>
        /// Creates the timer once with a one-second interval but does not start it; Init does. A
        /// DispatcherTimer ticks on the dispatcher of the thread that created it, so the tick
        /// handler can touch the window directly.
        /// </summary>
        private void InitTime()
        {
            if (firmToNoTimer == null)
            {
                firmToNoTimer = new DispatcherTimer();
                firmToNoTimer.Interval = TimeSpan.FromMilliseconds(1000);
                firmToNoTimer.Tick += FirmToNoTimer_Tick;
            }

        }

        /// <summary>
        /// Counts _iocTimeOut down by one on each tick. With "2" left, the ticks show 1 and then 0
        /// seconds; the third tick reaches -1, stops the timer and disables the controls, and
        /// OutTime stays at 0. If _iocTimeOut does not parse as an integer, for example when it is
        /// still empty, the tick does nothing.
        /// </summary>
        private void FirmToNoTimer_Tick(object sender, EventArgs e)
        {

            try
            {
                int time = 0;
                if (Int32.TryParse(this._iocTimeOut, out time))
                {
                    time--;
                    this._iocTimeOut = time.ToString();
                    Console.WriteLine("--------------:" + this._iocTimeOut);
                    if (time >= 0)
                    {
                        this.OutTime = string.Format("{0}秒", this._iocTimeOut);
                    }
                    else
                    {
                        this.firmToNoTimer.Stop();

                        // Controls are looked up by their XAML names, and any that are not found
                        // are skipped; cancel is left enabled.
                        System.Windows.Controls.TextBox tb = this._myWindow.FindName("tbAmount") as System.Windows.Controls.TextBox;
                        if (tb != null)
                        {
                            tb.IsEnabled = false;
                        }
                        System.Windows.Controls.Button btn = this._myWindow.FindName("btnRefuse") as System.Windows.Controls.Button;
                        if (btn != null)
                        {
                            btn.IsEnabled = false;
                        }
                        btn = this._myWindow.FindName("btnCommit") as System.Windows.Controls.Button;
                        if (btn != null)
                        {
                            btn.IsEnabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.Error(ex);
            }
        }

        #endregion

        public NofirmViewModel()
        {
            InitTime();
        }

        /// <summary>
        /// Expects the hosting window and two non-null orders. Each call adds another Unloaded
        /// handler, so it is meant to run once per window.
        /// </summary>
        public void Init(Window own,Order iocOrder, Order partyOrder)
        {
            this._myWindow = own;
            this._myWindow.Unloaded += _myWindow_Unloaded;

            this.GoodCode = iocOrder.Symbol;
            //对手方对应
            if (iocOrder.Side.Equals("1") || iocOrder.Side.ToUpper() == "SELL")
            {
                // When the incoming side is exactly "1" or is "SELL" in any case, the user is
                // shown buying: the incoming order is labelled Ofr in orange and the counterparty
                // Bid in blue. Otherwise the labels swap. Each figure reads remaining/total in 万,
                // and FindResource throws if a brush key is missing.
                this.Side = "买入";
                this.CounterSubPartySideAmount = string.Format("Ofr {0}万/{1}万", iocOrder.Surplus, iocOrder.Qty);
                this.CounterSubSideAmount = string.Format("Bid {0}万/{1}万", partyOrder.Surplus, partyOrder.Qty);

                this.CounterSubPartySideAmountBrush = this.PriceBrush = (Brush)this._myWindow.FindResource("ColorBrush.Orange5");
                this.CounterSubSideAmountBrush = (Brush)this._myWindow.FindResource("ColorBrush.Blue8");
            }
            else 
            {
                this.Side = "卖出";
                this.CounterSubPartySideAmount = string.Format("Bid {0}万/{1}万", iocOrder.Surplus, iocOrder.Qty);
                this.CounterSubSideAmount = string.Format("Ofr {0}万/{1}万", partyOrder.Surplus, partyOrder.Qty);

                this.CounterSubSideAmountBrush = this.PriceBrush = (Brush)this._myWindow.FindResource("ColorBrush.Orange5");
                // In this branch PriceBrush ends as Blue8 because that is its last assignment; in
                // the other branch it is Orange5.
                this.CounterSubPartySideAmountBrush = this.PriceBrush = (Brush)this._myWindow.FindResource("ColorBrush.Blue8");
            }
            this.Price = string.Format("@{0}", partyOrder.Price.ToString("N4"));
            // With an incoming Surplus of 5000 and a counterparty Surplus of 3000, Amount becomes
            // "3000" while LimitAmount stays 5000.
            this.Amount = iocOrder.Surplus > partyOrder.Surplus ? partyOrder.Surplus.ToString() : iocOrder.Surplus.ToString();
            this.LimitAmount = iocOrder.Surplus;
            this.CounterSubPartyName = string.Format("{0}-{1}", iocOrder.RoleName, iocOrder.Partysubname);
            // A non-empty institution name is shown in brackets; an empty or null name is passed
            // through unchanged.
            if (!string.IsNullOrEmpty(partyOrder.InstitutionName))
            {
                this.CounterPartyName = string.Format("[{0}]", partyOrder.InstitutionName);
            }
            else
            {
                this.CounterPartyName = partyOrder.InstitutionName;
            }
            // Commit and Refuse send the incoming order's id; Instance_OnOrder matches reports
            // against the counterparty's id.
            this._strategyOrderId = iocOrder.OrderId;
            this._oldStrategyOrderId = partyOrder.OrderId;
            DateTime transferTime = CommonUtils.ConvertToDateTime(iocOrder.TransactTime);
            // Elapsed time since the order's transact time, measured against server time rather
            // than the local clock.
            TimeSpan ts = (DateTimeEx.ServerTime) - (transferTime);
            double timeOutSeconds = 0;
            if (double.TryParse(iocOrder.IocTimeOut,out timeOutSeconds))
            {
                // Seconds left are rounded by N0; for example, a timeout of 30 with 12.4 s elapsed
                // gives 17.6, shown as "18", and a negative result becomes "0". If IocTimeOut does
                // not parse, _iocTimeOut keeps its previous value, which is empty on the first
                // call.
                double remainingSeconds = timeOutSeconds - ts.TotalSeconds;
                this._iocTimeOut = remainingSeconds >= 0 ? remainingSeconds.ToString("N0") : "0";
            }
            this.OutTime = string.Format("{0}秒", this._iocTimeOut);
            // The timer starts only after _iocTimeOut holds its starting value, and the
            // TBookHandler subscription that follows lasts until the window unloads.
            this.firmToNoTimer.Start();
            //防止自己撤单
            TBookHandler.Instance.Init(Instance_OnOrder,null);
        }

        /// <summary>
        /// Unhooks itself and drops the TBookHandler subscription, so reports stop reaching this
        /// model once the window is gone.
        /// </summary>
        private void _myWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            this._myWindow.Unloaded -= _myWindow_Unloaded;
            TBookHandler.Instance.UnSubscribeOrder(this.Instance_OnOrder);
        }

        /// <summary>
        /// 发送成功回执为交易 撤销交易
        /// </summary>
        /// <param name="report"></param>
        private void Instance_OnOrder(ExecutionReport report)
        {
            // Acts only when the report's OrderID equals the counterparty order's id and ExecType
            // is "4"; reports for other orders, or with empty ids, are ignored.
            if (!string.IsNullOrEmpty(report.OrderID) && !string.IsNullOrEmpty(this._oldStrategyOrderId) && report.OrderID.Equals(this._oldStrategyOrderId) && report.ExecType == "4")
            {
                LogHelper.Info(string.Format("NonfirmView OrderID:{0}, execType:{1}, oldStrategyOrderId:{2}",report.OrderID,report.ExecType,this._oldStrategyOrderId));
                // Dispatcher.Invoke runs the close on the UI thread, whatever thread delivers the
                // report.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.CancelClick();
                });
            }
        }
    }
}
