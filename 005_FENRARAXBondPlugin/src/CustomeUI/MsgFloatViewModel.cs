/*
 * Holds the messages shown in a floating popup, keeps the list capped and current, and turns row
 * buttons into dialogs or order actions. Incoming messages pass through OnMsg, which drops
 * broadcasts not meant for the current user. It then puts a new entry at the top, styled by
 * CustomeProperty, or updates or removes an existing one found by Id. A background thread started
 * by Init ticks once a second: it counts down the IOC timeout of "IT" rows, removes expired rows
 * and non-"IT" rows older than three seconds, and closes the popup once the list is empty. Init
 * must run before messages arrive or commands fire, because styling and every button use the
 * element it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using FENRARA.Common.Model;
using FENRARA.XBond.Plugin.Utils;
using System.Collections.ObjectModel;
using FENRARA.XBond.Plugin.CustomUI;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Controls;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Utils;
using Ats.Foundation.Message;
using FENRARA.Common.Handler.Inner;
using FENRARA.Frame.Utils;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Threading;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    public class MsgFloatViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing list bound to the popup's grid, newest first. AddOrUpdateMsg keeps it at no more
        /// than ten rows. It is changed from the UI thread and, through Dispatcher.Invoke, from the
        /// refresh thread and from thread-pool callbacks.
        /// </summary>
        private ObservableCollection<MsgPo> _showData = new ObservableCollection<MsgPo>();


        public ObservableCollection<MsgPo> ShowData
        {
            get { return _showData; }
        }

        /// <summary>
        /// The view passed to Init. It is used to find the dgMsg grid, look up brush resources and
        /// reach the parent Popup, so it must be set before any command, message or refresh tick
        /// uses it.
        /// </summary>
        private FrameworkElement _myOwn;
        /// <summary>
        /// Serialises OnMsg and OnStoryboard against each other; the refresh loop and the button
        /// handlers do not take it.
        /// </summary>
        private object _lock = new object();
        private readonly string IDB = "IDB";
        /// <summary>
        /// Queue whose consumer is OnMsg, wired in the constructor.
        /// </summary>
        private AsyncThreadQueue<MsgPo> _msgTask;
        private System.Windows.Media.Color _redBig = (Color)ColorConverter.ConvertFromString("#50E63034");
        private System.Windows.Media.Color _redSmall = (Color)ColorConverter.ConvertFromString("#20E63034");
        private System.Windows.Media.Color _orangeBig = (Color)ColorConverter.ConvertFromString("#282828");
        private System.Windows.Media.Color _orangeSmall = (Color)ColorConverter.ConvertFromString("#50282828");
        private System.Windows.Media.Color _redBest = (Color)ColorConverter.ConvertFromString("#E63034");
        private System.Windows.Media.Color _orangeBest = (Color)ColorConverter.ConvertFromString("#ED6D00");
         private System.Windows.Media.Color _nonfirmFAKBig = (Color)ColorConverter.ConvertFromString("#452222");
        private System.Windows.Media.Color _nonfirmFAKSmall = (Color)ColorConverter.ConvertFromString("#222223");
        /// <summary>
        /// Countdown thread running RefreshTime. It is created in the constructor but started only
        /// by Init, and as a background thread it does not keep the process alive.
        /// </summary>
        private Thread _reafreshThread;
        public MsgFloatViewModel()
        {
            _msgTask = new AsyncThreadQueue<MsgPo>(OnMsg);
            _reafreshThread = new Thread(RefreshTime);
            _reafreshThread.IsBackground = true;
        }

        /// <summary>
        /// Each getter builds a new RelayCommand, so every read of the property gives a fresh
        /// instance wrapping the same handler.
        /// </summary>
        public ICommand PopQuickDealCommand
        {
            get { return new RelayCommand(PopQuickDeal); }
        }

        public ICommand PopDealCommand
        {
            get { return new RelayCommand(PopDealClick); }
        }

        public ICommand PopKnowCommand
        {
            get { return new RelayCommand(PopKnowClick); }
        }

        public ICommand PopLookCommand
        {
            get { return new RelayCommand(PopLookClick); }
        }

        /// <summary>
        /// Sends a FAK transaction for the selected "IT" row on the thread pool so the UI does not
        /// wait on the call; any exception is only logged.
        /// </summary>
        private void PopQuickDeal()
        {
            //快速吃价
            DataGrid dataGird = _myOwn.FindName("dgMsg") as DataGrid;
            if (dataGird != null)
            {
                MsgPo msgPo = dataGird.SelectedItem as MsgPo;
                if (msgPo != null && msgPo.ContentType.Equals("IT"))
                {
                    PriceMatchDetail priceMatchDetail = null;
                    if (!string.IsNullOrEmpty(msgPo.Detail))
                    {
                        priceMatchDetail = MsgHelper.Deserialize<PriceMatchDetail>(msgPo.Detail);
                    }
                    // Both orders are needed, because the quantity below reads iocOrder and order.
                    if (priceMatchDetail != null && priceMatchDetail.iocOrder != null)
                    {
                        ThreadPool.QueueUserWorkItem(c =>
                        {
                            try
                            {
                                //firm成交 Qty取较小的
                                InnerOrderReq innerOrderReq = new InnerOrderReq();
                                innerOrderReq.StrategyOrderId = priceMatchDetail.iocOrder.OrderId;
                                // The quantity is the smaller remaining amount of the two orders,
                                // sent as a string. An ioc Surplus of 5000 and an order Surplus of
                                // 3000 give "3000"; when the two are equal, the ioc value is used.
                                innerOrderReq.OrderQty = priceMatchDetail.iocOrder.Surplus > priceMatchDetail.order.Surplus ? priceMatchDetail.order.Surplus.ToString() : priceMatchDetail.iocOrder.Surplus.ToString();
                                InnerHandler.Instance.FakTransactionOrder(innerOrderReq);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(ex);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Opens the view that matches the selected row's content type: a modal ExecuteReplyView
        /// for "ER", a NofirmView for "IT", and a modal PriceMatchView for anything else.
        /// </summary>
        private void PopDealClick()
        {
            DataGrid dataGird = _myOwn.FindName("dgMsg") as DataGrid;
            if (dataGird != null)
            {
                MsgPo msgPo = dataGird.SelectedItem as MsgPo;
                if (msgPo != null)
                {
                    if (msgPo.ContentType.Equals("ER"))
                    {
                        ExecuteReplyView executeReplyView = new ExecuteReplyView(msgPo);
                        executeReplyView.ShowDialog();
                    }
                    else if (msgPo.ContentType.Equals("IT"))
                    {
                        PriceMatchDetail priceMatchDetail = null;
                        if (!string.IsNullOrEmpty(msgPo.Detail))
                        {
                            priceMatchDetail = MsgHelper.Deserialize<PriceMatchDetail>(msgPo.Detail);
                        }
                        // The window key is built from the ioc order id, or from an empty string
                        // when there is none, so each ioc order gets at most one NofirmView.
                        // Clicking again while that window is open does nothing.
                        if (priceMatchDetail != null && !WindowManager.Instance.IsExist(WindowKeyHelper.GetExecBackWinKey(priceMatchDetail != null && priceMatchDetail.iocOrder != null ? priceMatchDetail.iocOrder.OrderId : string.Empty)))
                        {
                            NofirmView win = new NofirmView();
                            win.Init(priceMatchDetail.iocOrder, priceMatchDetail.order);
                            WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetExecBackWinKey(priceMatchDetail != null && priceMatchDetail.iocOrder != null ? priceMatchDetail.iocOrder.OrderId : string.Empty), win, null);
                        }
                    }
                    else
                    {
                        PriceMatchView priceMatchView = new PriceMatchView(msgPo);
                        priceMatchView.ShowDialog();
                    }
                }
            }
        }

        private void PopKnowClick()
        {
            DataGrid dataGird = _myOwn.FindName("dgMsg") as DataGrid;
            if (dataGird != null)
            {
                MsgPo msgPo = dataGird.SelectedItem as MsgPo;
                if (msgPo != null)
                {
                    //知悉
                    KnowMsg(msgPo);
                }
            }
        }

        /// <summary>
        /// Dismisses a message. "IT" messages are removed from the local list only. Every other
        /// type is first marked deleted and read on the server, and is removed locally only if that
        /// update succeeds.
        /// </summary>
        private void KnowMsg(MsgPo msgPo)
        {
            if (msgPo != null)
            {
                if (msgPo.ContentType.Equals("IT"))
                {
                    //“火花报价”类消息：点击[知悉]，不更新已读状态，不更新删除状态；刷新工作台弹窗：消息从消息列表中消失。
                    _showData.Remove(msgPo);
                }
                else
                {
                    ThreadPool.QueueUserWorkItem(c =>
                    {
                        try
                        {
                            TBatchMsgReq req = new TBatchMsgReq();
                            req.delflag = "1";
                            req.readflag = "1";
                            req.id = new List<string>();
                            req.id.Add(msgPo.Id);
                            PResult result = AdminHandler.Instance.BatchUpdateSysMsg(req);
                            if (result != null && result.IsSuccess())
                            {
                                // Removal runs on the dispatcher because _showData is bound to the
                                // UI. Matches are collected first, since removing from the
                                // collection while enumerating it would throw.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    List<MsgPo> selectMsg = new List<MsgPo>();
                                    foreach (MsgPo currentData in _showData)
                                    {
                                        if (currentData.Id.Equals(msgPo.Id))
                                        {
                                            selectMsg.Add(currentData);
                                        }
                                    }
                                    if (selectMsg.Count > 0)
                                    {
                                        foreach (MsgPo tempMsg in selectMsg)
                                        {
                                            _showData.Remove(tempMsg);
                                        }
                                    }
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Opens ExecuteReplyView non-modally for any selected row, unlike the modal "ER" case in
        /// PopDealClick.
        /// </summary>
        private void PopLookClick()
        {
            DataGrid dataGird = _myOwn.FindName("dgMsg") as DataGrid;
            if (dataGird != null)
            {
                MsgPo msgPo = dataGird.SelectedItem as MsgPo;
                if (msgPo != null)
                {
                    ExecuteReplyView executeReplyView = new ExecuteReplyView(msgPo);
                    executeReplyView.Show();
                }
            }
        }

        /// <summary>
        /// Empties the list without closing the popup; ClosePopup on the next refresh tick closes
        /// it.
        /// </summary>
        public void ClearMsg()
        {
            _showData.Clear();
        }

        /// <summary>
        /// Returns true when nothing is busy. A row counts as busy if its Storyboard exists and is
        /// not Stopped, or if its TimeOut flag is set. An empty list gives true.
        /// </summary>
        public bool GetStatus()
        {
            List<MsgPo> selectMsg = _showData.Where(msgPo =>
            {
                return (msgPo.Storyboard != null && !msgPo.Storyboard.GetCurrentState().Equals(ClockState.Stopped)) || msgPo.TimeOut;
            }).ToList();
            return selectMsg == null || selectMsg.Count == 0;
        }

        /// <summary>
        /// Endless loop on the background thread. The first pass updates the countdowns of "IT"
        /// rows still running. The second pass removes rows that timed out or went stale, then the
        /// popup is closed if nothing is left. Any exception is logged and the loop goes on.
        /// </summary>
        private void RefreshTime()// 剩余时间递减
        {
            while (true)
            {
                try
                {
                    List<MsgPo> selectMsg = _showData.Where(msgPo =>
                    {
                        // Only "IT" rows still counting down are recalculated; rows already timed
                        // out are left to the removal pass below.
                        return msgPo.ContentType.Equals("IT") && !msgPo.TimeOut;
                    }).ToList(); ;
                    if (selectMsg != null && selectMsg.Count > 0)
                    {
                        foreach (MsgPo msgPo in selectMsg)
                        {
                            PriceMatchDetail priceMatchDetail = null;
                            if (!string.IsNullOrEmpty(msgPo.Detail))
                            {
                                priceMatchDetail = MsgHelper.Deserialize<PriceMatchDetail>(msgPo.Detail);
                            }
                            if (priceMatchDetail != null && priceMatchDetail.iocOrder != null)
                            {
                                DateTime dateTime = CommonUtils.ConvertToDateTime(priceMatchDetail.iocOrder.TransactTime);
                                // Elapsed time is measured against server time, not the local
                                // clock.
                                TimeSpan elapsed = DateTimeEx.ServerTime - dateTime;

                                double timeOutSeconds = 0;
                                if (double.TryParse(priceMatchDetail.iocOrder.IocTimeOut, out timeOutSeconds))
                                {
                                    // A negative elapsed time is clamped to zero, so the countdown
                                    // never exceeds the timeout. With IocTimeOut "30" and 12.4 s
                                    // elapsed, 17.6 remains and N0 shows "18". With 31 s elapsed
                                    // the result is -1, "0" is shown and the row is flagged as
                                    // timed out.
                                    double remainingSeconds = timeOutSeconds - (elapsed.TotalSeconds > 0 ? elapsed.TotalSeconds : 0);
                                    msgPo.TimeOutTxt = string.Format("{0}", remainingSeconds >= 0 ? remainingSeconds.ToString("N0") : "0");
                                    if (remainingSeconds < 0)
                                    {
                                        // TimeOut is set on the dispatcher because the row is
                                        // bound to the UI.
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            msgPo.TimeOut = true;
                                        });
                                    }
                                }
                                else
                                {
                                    // A timeout that does not parse ends the countdown at once, so
                                    // the pass below removes the row on this same tick.
                                    msgPo.TimeOut = true;
                                }
                            }
                        }
                    }

                    // Second pass: timed-out rows, plus non-"IT" rows whose UpdateTime parses and
                    // lies more than three seconds before the local clock. A row with an
                    // UpdateTime of 10:00:00 checked at 10:00:04 goes. A row whose UpdateTime does
                    // not parse stays unless it timed out.
                    selectMsg = _showData.Where(msgPo =>
                    {
                        bool isStale = false;
                        DateTime updateTime;
                        if (!msgPo.ContentType.Equals("IT") && DateTime.TryParse(msgPo.UpdateTime, out updateTime))
                        {
                            isStale = (DateTime.Now - updateTime).TotalSeconds > 3;
                        }

                        return (msgPo.TimeOut || isStale);
                    }).ToList();
                    // Skipped when there is no current Application, since the removal must run on
                    // its dispatcher.
                    if (selectMsg != null && selectMsg.Count > 0 && Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            foreach (MsgPo currentData in selectMsg)
                            {
                                _showData.Remove(currentData);
                            }
                        });
                    }
                    ClosePopup();
                    // The one-second pause sets how often the countdown text changes and how soon
                    // stale rows go.
                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    LogHandler.Error(ex);
                }
            }
        }

        /// <summary>
        /// Closes the Popup that hosts _myOwn once the list is empty. It runs on the dispatcher
        /// because popup properties belong to the UI thread, and it only touches a popup that is
        /// still open.
        /// </summary>
        private void ClosePopup()
        {
            if (_showData.Count == 0 && Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Popup popup = _myOwn.Parent as Popup;
                    if (popup != null && popup.IsOpen == true)
                    {
                        popup.IsOpen = false;
                        popup.StaysOpen = false;
                    }
                });
            }
        }

        /// <summary>
        /// Removes every timed-out row under the lock shared with OnMsg, then closes the popup if
        /// the list is now empty.
        /// </summary>
        public void OnStoryboard()
        {
            lock (_lock)
            {
                List<MsgPo> selectMsg = _showData.Where(msgPo =>
                {
                    return msgPo.TimeOut;
                }).ToList();
                if (selectMsg != null && selectMsg.Count > 0)
                {
                    foreach (MsgPo currentData in selectMsg)
                    {
                        _showData.Remove(currentData);
                    }
                }
                ClosePopup();
            }
        }

        /// <summary>
        /// Stores the hosting element and starts the refresh thread. Call it only once, because
        /// starting the same Thread a second time throws.
        /// </summary>
        public void Init(FrameworkElement own)
        {
            _myOwn = own;
            _reafreshThread.Start();
        }

        /// <summary>
        /// Entry point for each incoming message and the consumer of _msgTask. It holds _lock so
        /// that adds and updates do not interleave with OnStoryboard's removals.
        /// </summary>
        public void OnMsg(MsgPo data)
        {
            lock (_lock)
            {
                //如果是群发消息，判断发送的人员列表是否包含当前操作者，如果不包含则直接返回
                if (data.MsgType != null && data.MsgType.Equals("1") && data.username.Equals("*") && !string.IsNullOrEmpty(data.readFlag))
                {
                    // Here readFlag carries a comma-separated list of user names, with empty
                    // entries ignored. The current UserName must match one of them exactly:
                    // "u1,,u2" lets u2 through but not u22.
                    string[] users = data.readFlag.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                    if (users != null && !users.Contains(LocalEnv.UserInfo.UserName))
                    {
                        return;
                    }
                }
                //根据ID判断消息是否已存在，如存在则覆盖，否则新增
                AddOrUpdateMsg(data);
            }
        }

        /// <summary>
        /// Looks up rows with the same Id. A message with a new Id is styled and put at the top,
        /// unless it arrives already flagged deleted ("1"), in which case it is dropped. A message
        /// with a known Id goes to DealIndividualMsg.
        /// </summary>
        private void AddOrUpdateMsg(MsgPo data)
        {
            List<MsgPo> selectMsg = _showData.Where(msgPo =>
            {
                return msgPo.Id.Equals(data.Id);
            }).ToList();
            if (selectMsg == null || selectMsg.Count == 0)
            {
                if (!data.DelFlag.Equals("1"))
                {
                    CustomeProperty(data);
                    if (_showData.Count > 0)
                    {
                        // Keeps the list at ten rows. When it is full, the last and oldest row is
                        // dropped before the new one is inserted at index 0, so ten rows stay ten.
                        if (_showData.Count >= 10)
                        {
                            _showData.RemoveAt(_showData.Count - 1);
                        }
                        _showData.Insert(0, data);
                    }
                    else
                    {
                        _showData.Add(data);
                    }
                }
            }
            else
            {
                //消息已经存在则更新
                DealIndividualMsg(data, selectMsg[0]);
            }
        }

        /// <summary>
        /// Sets the display properties of a new row before it is shown. Later steps overwrite
        /// earlier ones, so order matters: the venue picks the buttons, MsgType "1" hides them and
        /// sets a level status, the content type sets layout and animation, then the read flag and
        /// CloseBy adjust the result.
        /// </summary>
        private void CustomeProperty(MsgPo data)
        {
            PriceMatchDetail priceMatchDetail = null;
            if (data.Detail != null)
            {
                priceMatchDetail = MsgHelper.Deserialize<PriceMatchDetail>(data.Detail);
                // Rows from the IDB venue get the Look button instead of the Deal button. This
                // choice is made only when Detail is present.
                if (!string.IsNullOrEmpty(data.Venue) && data.Venue.Equals(IDB))
                {
                    data.PopDealVisibility = System.Windows.Visibility.Collapsed;
                    data.LookVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    data.LookVisibility = System.Windows.Visibility.Collapsed;
                    data.PopDealVisibility = System.Windows.Visibility.Visible;
                }
            }
            // For MsgType "1" the level sets the status text, width and brush. A header title
            // containing one of the listed phrases then replaces only the status text.
            if (data.MsgType.Equals("1"))
            {
                data.PopDealVisibility = System.Windows.Visibility.Collapsed;
                data.LookVisibility = System.Windows.Visibility.Collapsed;
                //级别1：请处理  级别2：需人工干预
                if (data.Level.Equals("1"))
                {
                    data.Status = "请处理";
                    data.StatusWidth = 50;
                    data.StatusBrush = (Brush)_myOwn.FindResource("ColorBrush.Red7");
                    data.StatusVisibility = System.Windows.Visibility.Visible;
                }
                else if (data.Level.Equals("2"))
                {
                    data.Status = "需人工干预";
                    data.StatusWidth = 80;
                    data.StatusBrush = (Brush)_myOwn.FindResource("ColorBrush.Orange5");
                    data.StatusVisibility = System.Windows.Visibility.Visible;
                }
                if (data.HeaderTitle.Contains("连接中断"))
                {
                    data.Status = "请处理";
                }
                else if (data.HeaderTitle.Contains("下单失败"))
                {
                    data.Status = "请知悉";
                }
                else if (data.HeaderTitle.Contains("撤单失败"))
                {
                    data.Status = "需人工干预";
                }
                else if (data.HeaderTitle.Contains("订单超时"))
                {
                    data.Status = "需人工干预";
                }
            }
            else
            {
                // Every MsgType other than "1" shows the Deal button and a fixed red status 80
                // wide.
                data.PopDealVisibility = System.Windows.Visibility.Visible;
                data.Status = "请确认firm量";
                data.StatusBrush = (Brush)_myOwn.FindResource("ColorBrush.Red7");
                data.StatusVisibility = System.Windows.Visibility.Visible;
                data.StatusWidth = 80;
            }
            //非IOC消息样式
            if (!data.ContentType.Equals("IT"))
            {
                data.ShowHeight = 80;
                data.UpdateTimeVisibility = Visibility.Visible;
                data.TimeOutTxtVisibility = Visibility.Collapsed;
                data.ValueTimeVisibility = Visibility.Collapsed;
                // Non-"IT" rows show their update time instead of a countdown and get a two-second
                // color animation stored on the row.
                ColorAnimation colorAnimation = new ColorAnimation();
                colorAnimation.Duration = new Duration(TimeSpan.FromSeconds(2));
                if (data.Level.Equals("1"))
                {
                    colorAnimation.From = _redBig;
                    colorAnimation.To = _redSmall;
                }
                else if (data.Level.Equals("2"))
                {
                    colorAnimation.From = _orangeBig;
                    colorAnimation.To = _orangeSmall;
                }
                else if (data.Level.Equals("3"))
                {
                    colorAnimation.From = _orangeBig;
                    colorAnimation.To = _orangeSmall;
                }
                colorAnimation.From = _redBig;
                colorAnimation.To = _redSmall;
                data.InnerColorAnimation = colorAnimation;
            }
            else
            {
                //IOC类弹窗：“分秒时间”隐藏
                data.ShowHeight = 80;
                // "IT" rows show the countdown instead of the update time, and the Quick Deal
                // button instead of Know. Their faster 0.7-second animation is created only when
                // the detail holds an ioc order.
                data.Status = "请处理";
                data.ValueTimeVisibility = System.Windows.Visibility.Visible;
                data.ValueTime = string.Empty;
                data.StatusBrush = (Brush)_myOwn.FindResource("ColorBrush.Orange8");
                data.UpdateTimeBrush = (Brush)_myOwn.FindResource("ColorBrush.Red7");
                data.UpdateTimeVisibility = Visibility.Collapsed;
                data.TimeOutTxtVisibility = Visibility.Visible;
                data.PopQuickDealVisibility = System.Windows.Visibility.Visible;
                data.KnowVisibility = Visibility.Collapsed;
                data.ShowBG = (Brush)_myOwn.FindResource("ColorBrush.Red8");
                if (priceMatchDetail != null && priceMatchDetail.iocOrder != null)
                {
                    DateTime dateTime = CommonUtils.ConvertToDateTime(priceMatchDetail.iocOrder.TransactTime);
                    TimeSpan elapsed = DateTimeEx.ServerTime - dateTime;

                    double timeOutSeconds = 0;
                    if (double.TryParse(priceMatchDetail.iocOrder.IocTimeOut, out timeOutSeconds))
                    {
                        // The first countdown text is worked out as in RefreshTime, except that
                        // elapsed time is not clamped at zero. A timeout of "20" with 5 s elapsed
                        // shows "15", and a negative remainder shows "0".
                        double remainingSeconds = timeOutSeconds - elapsed.TotalSeconds;
                        data.TimeOutTxt = string.Format("{0}", remainingSeconds >= 0 ? remainingSeconds.ToString("N0") : "0");
                    }
                    ColorAnimation colorAnimation = new ColorAnimation();
                    colorAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.7));
                    colorAnimation.From = _nonfirmFAKBig;
                    colorAnimation.To = _nonfirmFAKSmall;
                    data.InnerColorAnimation = colorAnimation;
                }
            }
            //已读标记
            if (!string.IsNullOrEmpty(data.readFlag) && data.readFlag.Contains(LocalEnv.UserInfo.UserId))
            {
                // readFlag is searched for the user's UserId as a substring; when it is found, the
                // Deal button is hidden.
                data.PopDealVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Otherwise only types other than "1" get the Deal button back; for MsgType "1" it
                // stays hidden as set above.
                if (!data.MsgType.Equals("1"))
                {
                    data.PopDealVisibility = System.Windows.Visibility.Visible;
                }
            }
            //如果处理信息空，则消息处理区域行隐藏
            if (string.IsNullOrEmpty(data.CloseBy))
            {
                // A zero row height collapses the handling area together with its visibility.
                data.GridHeight = new GridLength(0);
                data.CloseByVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Updates an existing row, or removes it when the update is flagged deleted or its
        /// readFlag contains the current UserName as a substring.
        /// </summary>
        private void DealIndividualMsg(MsgPo data, MsgPo selectMsg)
        {
            if (data.DelFlag.Equals("1") || (!string.IsNullOrEmpty(data.readFlag) && data.readFlag.Contains(LocalEnv.UserInfo.UserName)))
            {
                //如果关闭或者已读则消息不再显示、需要刷新已读和已关闭
                _showData.Remove(selectMsg);
            }
            else
            {
                // The row keeps its place in the list, and CustomeProperty is not run again on
                // update.
                ObjectConvert.UpdateMsg(selectMsg, data);
            }
        }

        /// <summary>
        /// Returns the first row with the given Id, or null when none matches.
        /// </summary>
        public MsgPo GetMsgById(string id)
        {
            List<MsgPo> selectMsg = _showData.Where(msgPo =>
            {
                return msgPo.Id.Equals(id);
            }).ToList();
            return selectMsg != null && selectMsg.Count > 0 ? selectMsg[0] : null;
        }
    }
}
