/*
 * Drives a price-match message window. Init stores the window, fills the grid and flags from a
 * message detail through InitUI, and subscribes OnAdminMsg to admin messages. Incoming batches go
 * into an AsyncThreadQueue whose consumer, Process, moves to the UI dispatcher and, under a lock,
 * rebuilds the grid when the batch carries the current message id. Whether the message content
 * contains "NONFIRM" in any casing sets the mode: firm mode counts external channels and OK sends
 * an order update listing the chosen venues, while nonfirm mode validates a custom amount and OK
 * opens a send-price window. Cancel, close and a successful OK all unsubscribe, dispose the queue
 * and close the window.
 */
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.CustomUI;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    public class PriceMatchViewModel : ViewModelBase
    {
        /// <summary>
        /// Process applies a system message only when its type equals this value.
        /// </summary>
        private String CurrentMsgType = "2";
        /// <summary>
        /// Set by InitUI to the displayed message's id; Process drops any batch whose first entry
        /// carries another id, and the send-price window key is built from it.
        /// </summary>
        private String CurrentMsgId = string.Empty;
        /// <summary>
        /// The message last passed to InitUI; CloseClick and OKClick read its content and detail.
        /// </summary>
        private MsgPo _currentMsg;
        /// <summary>
        /// Created in Init with Process as its consumer and fed by OnAdminMsg; it is disposed on
        /// every path that closes the window.
        /// </summary>
        private AsyncThreadQueue<List<TTbookSystemMessage>> _msgTask;
        /// <summary>
        /// Serializes the grid rebuilds that Process runs on the dispatcher.
        /// </summary>
        private Object _lockObj = new object();
        private Window _myWindow;
        /// <summary>
        /// Set by InitUI from the message content. OKClick uses it to choose between UpdateOrder
        /// and UpdatePrice, Check uses it to choose which inputs to validate, and OnDoubleClick
        /// acts only when it is true.
        /// </summary>
        private bool _isFirm;
        /// <summary>
        /// The detail from the latest InitUI that had one, kept so that OnDoubleClick can map a
        /// grid row back to its price value.
        /// </summary>
        private PriceMatchDetail _priceMatchDetail;
        private readonly string FIRM_END_TXT = "已匹配到相关价格如下：";
        /// <summary>
        /// The {0} placeholder receives the number of price rows that InitUI counted.
        /// </summary>
        private readonly string NONFIRM_END_TXT = "已匹配到订单 （{0}笔），请确认firm量";
        /// <summary>
        /// FIRM and NONFIRM are used both as the displayed FirmType and as the separators that cut
        /// ContentStart out of the message content.
        /// </summary>
        private readonly string FIRM = "firm";
        private readonly string NONFIRM = "nonfirm";
        /// <summary>
        /// ERROR_CHANNEL and ERROR_AMOUNT are the texts that Check places in ErrorTxt when it
        /// rejects input.
        /// </summary>
        private readonly string ERROR_CHANNEL = "填写渠道数量错误";
        private readonly string ERROR_AMOUNT = "填写确认数量错误";

        #region 属性
        private ObservableCollection<GridData> _gridDatas;
        private string _contentStart;
        private string _firmType;
        private string _contentEnd;
        private string _remark;
        /// <summary>
        /// Left at the enum default, Visible; InitUI collapses it only when it shows the
        /// external-channel remark and the confirm button.
        /// </summary>
        private Visibility _cancelVisibility;
        private Visibility _confirmVisibility = Visibility.Collapsed;
        private Visibility _remarkVisibility = Visibility.Collapsed;
        private Visibility _firmBorder = Visibility.Collapsed;
        private Visibility _contentEndVisibility = Visibility.Collapsed;
        private Visibility _nonFirmBorder = Visibility.Collapsed;
        /// <summary>
        /// Filled with the order's UnOpenQty as text; in nonfirm mode Check parses it before
        /// comparing the custom amount.
        /// </summary>
        private string _totalAmount;
        /// <summary>
        /// The firm amount the user types; Check validates it in nonfirm mode and UpdatePrice
        /// passes it on unchanged.
        /// </summary>
        private string _customAmount;
        private Visibility _remarkOtherVisibility = Visibility.Collapsed;
        private Visibility _errorVisibility = Visibility.Collapsed;
        private string _errorTxt;
        /// <summary>
        /// The count of distinct external venues found by InitUI, which serves as the upper bound
        /// for RandomNum in firm mode.
        /// </summary>
        private string _outChannelNum;
        /// <summary>
        /// Defaults to "1" when at least one external channel was counted and to empty otherwise;
        /// UpdateOrder sends it as VenuesRdmNum and writes it into Info5.
        /// </summary>
        private string _randomNum;
        private bool _checkOutChannel;
        /// <summary>
        /// A comma-joined list of external venue codes from the system parameters; when CheckOut is
        /// true, UpdateOrder leaves out price venues whose code appears in it.
        /// </summary>
        private string _checkOutChannelTag;
        private string _outChannel;
        /// <summary>
        /// Starts true; it picks VenuesSelectF "2" or "4" and the wording of Info5 in UpdateOrder.
        /// </summary>
        private bool _checkOut = true;
        /// <summary>
        /// Recomputed only by realtime refreshes from Process; the first InitUI call in Init leaves
        /// it at true.
        /// </summary>
        private bool _sendPriceEnable = true;

        /// <summary>
        /// Created on first read, so bindings and UpdateGridData never see a null collection.
        /// </summary>
        public ObservableCollection<GridData> GridDatas
        {
            get
            {
                if (_gridDatas == null)
                {
                    _gridDatas = new ObservableCollection<GridData>();
                }
                return _gridDatas;
            }
        }

        /// <summary>
        /// Holds the part of the message content before the first firm or nonfirm separator.
        /// </summary>
        public string ContentStart
        {
            get
            {
                return _contentStart;
            }
            set
            {
                _contentStart = value;
                OnPropertyChanged("ContentStart");
            }
        }

        public string FirmType
        {
            get
            {
                return _firmType;
            }
            set
            {
                _firmType = value;
                OnPropertyChanged("FirmType");
            }
        }
        public string ContentEnd
        {
            get
            {
                return _contentEnd;
            }
            set
            {
                _contentEnd = value;
                OnPropertyChanged("ContentEnd");
            }
        }
        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
                OnPropertyChanged("Remark");
            }
        }

        public Visibility CancelVisibility
        {
            get
            {
                return _cancelVisibility;
            }
            set
            {
                _cancelVisibility = value;
                OnPropertyChanged("CancelVisibility");
            }
        }
        public Visibility ConfirmVisibility
        {
            get
            {
                return _confirmVisibility;
            }
            set
            {
                _confirmVisibility = value;
                OnPropertyChanged("ConfirmVisibility");
            }
        }
        public Visibility RemarkVisibility
        {
            get
            {
                return _remarkVisibility;
            }
            set
            {
                _remarkVisibility = value;
                OnPropertyChanged("RemarkVisibility");
            }
        }
        public Visibility FirmBorder
        {
            get
            {
                return _firmBorder;
            }
            set
            {
                _firmBorder = value;
                OnPropertyChanged("FirmBorder");
            }
        }
        public Visibility ContentEndVisibility
        {
            get
            {
                return _contentEndVisibility;
            }
            set
            {
                _contentEndVisibility = value;
                OnPropertyChanged("ContentEndVisibility");
            }
        }
        public Visibility NonFirmBorder
        {
            get
            {
                return _nonFirmBorder;
            }
            set
            {
                _nonFirmBorder = value;
                OnPropertyChanged("NonFirmBorder");
            }
        }
        public string TotalAmount
        {
            get
            {
                return _totalAmount;
            }
            set
            {
                _totalAmount = value;
                OnPropertyChanged("TotalAmount");
            }
        }
        public string CustomAmount
        {
            get
            {
                return _customAmount;
            }
            set
            {
                _customAmount = value;
                OnPropertyChanged("CustomAmount");
            }
        }
        public Visibility RemarkOtherVisibility
        {
            get
            {
                return _remarkOtherVisibility;
            }
            set
            {
                _remarkOtherVisibility = value;
                OnPropertyChanged("RemarkOtherVisibility");
            }
        }
        public Visibility ErrorVisibility
        {
            get
            {
                return _errorVisibility;
            }
            set
            {
                _errorVisibility = value;
                OnPropertyChanged("ErrorVisibility");
            }
        }
        public string ErrorTxt
        {
            get
            {
                return _errorTxt;
            }
            set
            {
                _errorTxt = value;
                OnPropertyChanged("ErrorTxt");
            }
        }
        public string OutChannelNum
        {
            get
            {
                return _outChannelNum;
            }
            set
            {
                _outChannelNum = value;
                OnPropertyChanged("OutChannelNum");
            }
        }
        public string RandomNum
        {
            get
            {
                return _randomNum;
            }
            set
            {
                _randomNum = value;
                OnPropertyChanged("RandomNum");
            }
        }
        public bool CheckOutChannel
        {
            get
            {
                return _checkOutChannel;
            }
            set
            {
                _checkOutChannel = value;
                OnPropertyChanged("CheckOutChannel");
            }
        }
        public string CheckOutChannelTag
        {
            get
            {
                return _checkOutChannelTag;
            }
            set
            {
                _checkOutChannelTag = value;
                OnPropertyChanged("CheckOutChannelTag");
            }
        }
        public string OutChannel
        {
            get
            {
                return _outChannel;
            }
            set
            {
                _outChannel = value;
                OnPropertyChanged("OutChannel");
            }
        }
        public bool CheckOut
        {
            get
            {
                return _checkOut;
            }
            set
            {
                _checkOut = value;
                OnPropertyChanged("CheckOut");
            }
        }

        public bool SendPriceEnable
        {
            get
            {
                return _sendPriceEnable;
            }
            set
            {
                _sendPriceEnable = value;
                OnPropertyChanged("SendPriceEnable");
            }
        }

        #endregion
        /// <summary>
        /// Each read builds a new RelayCommand around a private handler; the commands keep no state
        /// of their own.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(new Action(this.CancelClick));
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(new Action(this.CloseClick));
            }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(new Action(this.OKClick)); }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                return new RelayCommand(new Action(this.ConfirmClick));
            }
        }

        /// <summary>
        /// The confirm button, shown with the remark, tears down and closes exactly as cancel does.
        /// </summary>
        private void ConfirmClick()
        {
            CancelClick();
        }
        /// <summary>
        /// Does the same teardown as CancelClick but leaves the window open.
        /// </summary>
        public void Clear()
        {
            AdminHandler.Instance.UnSubscribeOrder(OnAdminMsg);
            this._msgTask.Clear();
            this._msgTask.Dispose();
        }

        /// <summary>
        /// Unsubscribes before clearing and disposing the queue so that no new batch is enqueued
        /// into it during teardown.
        /// </summary>
        private void CancelClick()
        {
            AdminHandler.Instance.UnSubscribeOrder(OnAdminMsg);
            this._msgTask.Clear();
            this._msgTask.Dispose();
            _myWindow.Close();
        }

        /// <summary>
        /// A "PM" message in nonfirm mode sends a CROSS order update for its order; any other
        /// message is marked deleted and read instead. In both cases the window then unsubscribes,
        /// disposes the queue without clearing it, and closes.
        /// </summary>
        private void CloseClick()
        {
            // contentType must equal "PM" exactly, while the NONFIRM test ignores case because the
            // content is upper-cased first.
            if (_currentMsg.MessageContent != null && !string.IsNullOrEmpty(_currentMsg.MessageContent.contentType)
                && _currentMsg.MessageContent.contentType.Equals("PM") && _currentMsg.Content.ToUpper().Contains("NONFIRM"))
            {//PM匹配价差被拒绝
                PriceMatchDetail detail = null;
                // A detail that fails to deserialize is logged and leaves detail null, so no
                // update is sent and the window still closes.
                try
                {
                    detail = Ats.Foundation.Message.MsgHelper.Deserialize<PriceMatchDetail>(_currentMsg.MessageContent.detail);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
                if (detail != null && detail.order != null && !string.IsNullOrEmpty(detail.order.OrderId))
                {
                    // This update carries only the algo name and the strategy order id of the
                    // rejected match.
                    NewOrderSingle order = new NewOrderSingle();
                    order.AlgoName = "CROSS";
                    order.StrategyOrderId = detail.order.OrderId;
                    // Runs on the thread pool so the window closes without waiting; failures are
                    // only logged.
                    System.Threading.ThreadPool.QueueUserWorkItem(o => {
                        try
                        {
                            TBookHandler.Instance.updateOrder(order);
                        }catch(Exception ex)
                        {
                            LogHelper.Error(ex);
                        }
                        });
                }
            }
            else
            {
                TBatchMsgReq batchMsgReq = new TBatchMsgReq();
                batchMsgReq.delflag = "1";//删除全部消息
                batchMsgReq.readflag = "1";//所有消息置为已读消息
                // The batch request names only the current message.
                batchMsgReq.id = new List<string>() { _currentMsg.Id };
                System.Threading.ThreadPool.QueueUserWorkItem(o => {
                    try
                    {
                        AdminHandler.Instance.BatchUpdateSysMsg(batchMsgReq);
                    }catch(Exception ex)
                    {
                        LogHelper.Error(ex);
                    }
                    });
            }
            AdminHandler.Instance.UnSubscribeOrder(OnAdminMsg);
            this._msgTask.Dispose();
            _myWindow.Close();
        }

        /// <summary>
        /// When validation fails the method returns early, and the window stays open with ErrorTxt
        /// visible.
        /// </summary>
        private void OKClick()
        {
            if (!Check())
            {
                return;
            }
            // Deserializes _currentMsg.Detail again instead of reusing _priceMatchDetail, so it
            // reflects the message that InitUI handled last.
            PriceMatchDetail priceMatchDetail = Ats.Foundation.Message.MsgHelper.Deserialize<PriceMatchDetail>(_currentMsg.Detail);
            // A detail without an order has nothing to resend or price, so the window only closes.
            if (priceMatchDetail == null || priceMatchDetail.order == null)
            {
                CancelClick();
                return;
            }
            if (_isFirm)
            {
                UpdateOrder(priceMatchDetail);
            }
            else
            {
                UpdatePrice(priceMatchDetail);
            }
            CancelClick();
        }

        /// <summary>
        /// Copies the order fields and the custom firm amount into a PriceMatchParam and opens a
        /// SendPriceView for it.
        /// </summary>
        private void UpdatePrice(PriceMatchDetail priceMatchDetail)
        {
            PriceMatchParam priceMatchParam = new PriceMatchParam();
            priceMatchParam.CustomFirmAmount = CustomAmount;
            priceMatchParam.IsFirm = _isFirm;
            // OKClick calls this only when priceMatchDetail.order is present.
            priceMatchParam.OrderId = priceMatchDetail.order.OrderId;
            priceMatchParam.Side = priceMatchDetail.order.Side;
            priceMatchParam.Symbol = priceMatchDetail.order.Symbol;
            priceMatchParam.SymbolName = priceMatchDetail.order.SymbolName;
            priceMatchParam.WholeFlag = priceMatchDetail.order.WholeFlag;
            priceMatchParam.NetPrice = priceMatchDetail.order.NetPrice.ToString();
            priceMatchParam.Price = priceMatchDetail.order.Price.ToString();
            priceMatchParam.SettlType = priceMatchDetail.order.SettlType;
            priceMatchParam.OperationType = "2";
            priceMatchParam.Info3 = priceMatchDetail.order != null ? priceMatchDetail.order.Info3 : null;
            // The window key comes from CurrentMsgId, so while a send-price window for this
            // message is open, another OK opens nothing new.
            if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetPriceMatchSendPriceWinKey(CurrentMsgId)))
            {
                SendPriceView sendPriceView = new SendPriceView(priceMatchParam);
                WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetPriceMatchSendPriceWinKey(CurrentMsgId),
                    sendPriceView, null);
            }
        }
        /// <summary>
        /// Sends a CROSS order update whose SelfSelectVenues lists "gateway-venue" pairs taken from
        /// the non-forbidden price values, with gateway CDH written as INNER. Example: prices (CDH,
        /// A), (BRO, B), and a forbidden (BRO, C) give "INNER-A,BRO-B". With CheckOutChannelTag
        /// "B,C" and CheckOut true, the result is only "INNER-A".
        /// </summary>
        private void UpdateOrder(PriceMatchDetail priceMatchDetail)
        {
            NewOrderSingle order = new NewOrderSingle();
            order.AlgoName = "CROSS";
            order.StrategyOrderId = priceMatchDetail.order.OrderId;
            StringBuilder selfSelectVenues = new StringBuilder();
            foreach (PriceValue value in priceMatchDetail.Prices)
            {
                if (!value.isForbit)
                {
                    string gw = value.VenueGW;
                    string venue = string.Format("{0}-{1},", gw.ToUpper().Equals("CDH") ? "INNER" : gw, value.Venue);
                    // All three branches skip a pair already in the list; only the branch with a
                    // non-empty tag and CheckOut true also drops venues named in the tag. Both
                    // tests use substring Contains.
                    if (!string.IsNullOrEmpty(CheckOutChannelTag))
                    {
                        if (CheckOut)
                        {
                            if (!CheckOutChannelTag.Contains(value.Venue) && !selfSelectVenues.ToString().Contains(venue))
                            {
                                selfSelectVenues.Append(venue);
                            }
                        }
                        else
                        {
                            if (!selfSelectVenues.ToString().Contains(venue))
                            {
                                selfSelectVenues.Append(venue);
                            }
                        }
                    }
                    else
                    {
                        // Appends an empty string when the pair is already present, so duplicates
                        // add nothing.
                        selfSelectVenues.Append(!selfSelectVenues.ToString().Contains(venue) ? venue : string.Empty);
                    }
                }
            }
            if (!string.IsNullOrEmpty(selfSelectVenues.ToString()))
            {
                // Every appended pair ends with a comma, so a non-empty builder always ends with
                // one, and removing the last character strips it.
                order.SelfSelectVenues = selfSelectVenues.ToString().Substring(0, selfSelectVenues.ToString().Length - 1);
            }
            else
            {
                order.SelfSelectVenues = string.Empty;
            }
            order.VenuesSelectF = CheckOut ? "2" : "4";//NFOFE 自由选择优先,自动发送分区外渠道,NFOF 自由选择优先,不发送其他渠道
            // RandomNum is sent only when at least one venue was selected.
            order.VenuesRdmNum = string.IsNullOrEmpty(order.SelfSelectVenues) ? string.Empty : RandomNum;//自选渠道数量随机数
            order.Info3 = priceMatchDetail.order != null ? priceMatchDetail.order.Info3 : null;
            // Info5 carries a text summary that includes RandomNum; the CheckOut form of the
            // template adds a default-channel clause.
            order.Info5 = string.Format(CheckOut ? "随机{0}家渠道+默认渠道" : "随机{0}家渠道", RandomNum);
            // The update is handed to the thread pool so the UI thread does not wait for it.
            ThreadPoolHelper.InvokeThreadPool(AsynUpdateOrder, order);
        }

        /// <summary>
        /// Takes an object so that it fits the thread-pool callback; the as cast gives null for any
        /// argument that is not a NewOrderSingle.
        /// </summary>
        private void AsynUpdateOrder(object order)
        {
            TBookHandler.Instance.updateOrder(order as NewOrderSingle);
        }

        /// <summary>
        /// Returns false and shows an error when input is rejected; any value that fails to parse
        /// passes its own check. In nonfirm mode, a negative custom amount is rejected only if
        /// TotalAmount also parses, and the amount must be a multiple of 100: 250 gives 250 % 100 =
        /// 50 and is rejected, while 300 passes. In firm mode, RandomNum 3 with OutChannelNum 2 is
        /// rejected.
        /// </summary>
        private bool Check()
        {
            bool isValid = true;
            // Hides any earlier error first, so a corrected input clears the message.
            ErrorVisibility = Visibility.Collapsed;
            Decimal customFirmAmount = 0;
            if (!_isFirm)
            {
                Decimal totalAmount = 0;
                if (Decimal.TryParse(_totalAmount, out totalAmount) && Decimal.TryParse(_customAmount, out customFirmAmount))
                {
                    if (customFirmAmount < 0)
                    {
                        ErrorVisibility = Visibility.Visible;
                        ErrorTxt = ERROR_AMOUNT;
                        isValid = false;
                    }
                }
                // A second failing rule overwrites ErrorTxt. A negative multiple of 100 such as
                // -150 gives -50 here, which is not above 0, so only ERROR_AMOUNT remains.
                if (Decimal.TryParse(_customAmount, out totalAmount))
                {
                    if (totalAmount % 100 > 0)
                    {
                        ErrorVisibility = Visibility.Visible;
                        ErrorTxt = string.Format("量必须是100的整数倍，当前输入值：{0}", _customAmount);
                        isValid = false;
                    }
                }
            }
            else
            {
                Decimal outChannelNum = 0;
                if (Decimal.TryParse(RandomNum, out customFirmAmount) && Decimal.TryParse(OutChannelNum, out outChannelNum))
                {
                    if (customFirmAmount > outChannelNum)
                    {
                        ErrorVisibility = Visibility.Visible;
                        ErrorTxt = ERROR_CHANNEL;
                        isValid = false;
                    }
                }
            }
            return isValid;
        }
        /// <summary>
        /// Updates the first row with the same Id in place through ObjectConvert.UpdatePriceValue
        /// and appends the row otherwise. Process clears the grid before each refresh, so within a
        /// refresh a match can only come from a repeated Id in the same detail.
        /// </summary>
        private void UpdateGridData(GridData gd)
        {
            List<GridData> tmpList = GridDatas.Where(gridData =>
            {
                if (gridData.Id.Equals(gd.Id))
                {
                    return true;
                }
                return false;
            }).ToList();
            if (tmpList.Count > 0)
            {
                CustomUI.ObjectConvert.UpdatePriceValue(tmpList[0], gd);
            }
            else
            {
                GridDatas.Add(gd);
            }
        }

        /// <summary>
        /// Fills the grid from the message detail, then sets mode, texts and visibilities from the
        /// content. isRealtime is true only when Process calls it; only then is SendPriceEnable
        /// recomputed.
        /// </summary>
        private void InitUI(MsgPo msg,bool isRealtime)
        {
            _currentMsg = msg;
            // Stays 0 when the detail is empty, so the nonfirm text then reports 0 rows.
            int count = 0;
            // Stays null when the detail is empty.
            List<PriceValue> priceValues = null;
            PriceMatchDetail priceMatchDetail = null;
            if (msg != null)
            {
                if (!String.IsNullOrEmpty(msg.Detail))
                {
                    Decimal totalAmount = 0;
                    _priceMatchDetail = priceMatchDetail = Ats.Foundation.Message.MsgHelper.Deserialize<PriceMatchDetail>(msg.Detail);
                    priceValues = priceMatchDetail.Prices;
                    int sort = 1;
                    foreach (PriceValue pv in priceValues)
                    {
                        GridData gd = CustomUI.ObjectConvert.PriceValueToGridData(pv);
                        if (priceMatchDetail.order != null)
                        {
                            Brush brush = null;
                            // A side of "SELL" in any casing, or the side code "2", selects the
                            // orange brush; every other side selects blue. The brushes come from
                            // the window's resources, which is why Init sets _myWindow before
                            // calling InitUI.
                            if (priceMatchDetail.order.Side.ToUpper().Equals("SELL") || priceMatchDetail.order.Side.Equals("2"))
                            {
                                brush = (Brush)_myWindow.FindResource("ColorBrush.Orange7");//橘色
                            }
                            else
                            {
                                brush = (Brush)_myWindow.FindResource("ColorBrush.Blue8");//蓝色
                            }
                            gd.PriceBrush = brush;
                        }
                        // Numbers the rows from 1 in the order in which the price values arrive.
                        gd.Sort = (sort++).ToString();
                        UpdateGridData(gd);
                        if (!pv.isForbit)
                            totalAmount = totalAmount + pv.Qty;
                    }
                    // Shows the order's remaining quantity, or empty text when the detail has no
                    // order.
                    TotalAmount = priceMatchDetail.order != null ? priceMatchDetail.order.UnOpenQty.ToString() : String.Empty;//展示剩余量
                    count = priceValues.Count;
                }
                CurrentMsgId = msg.Id;
                string[] contents = null;
                //需要确认
                if (msg.Content.ToUpper().Contains("NONFIRM"))
                {
                    FirmBorder = Visibility.Collapsed;
                    NonFirmBorder = Visibility.Visible;
                    FirmType = NONFIRM;
                    _isFirm = false;
                    // count is the number of price values in the detail.
                    ContentEnd = String.Format(NONFIRM_END_TXT, count);
                    ContentEndVisibility = Visibility.Visible;
                    contents = msg.Content.Split(new string[] { NONFIRM }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    FirmBorder = Visibility.Visible;
                    NonFirmBorder = Visibility.Collapsed;
                    ContentEnd = FIRM_END_TXT;
                    ContentEndVisibility = Visibility.Collapsed;
                    FirmType = FIRM;
                    // _isFirm is reset to false by the nonfirm branch, so a later nonfirm refresh
                    // takes the nonfirm path.
                    _isFirm = true;
                    contents = msg.Content.Split(new string[] { FIRM }, StringSplitOptions.RemoveEmptyEntries);
                    // Counts distinct external venues by their display text from FindEnum. A venue
                    // counts when its gateway is not INNER, its text is non-empty, it is not
                    // forbidden, and its text is not yet in outVenue. Example: (BRO, X), (BRO, X),
                    // (INNER, Y) give 1.
                    int outChannelNum = 0;
                    StringBuilder outVenue = new StringBuilder();
                    foreach (PriceValue pv in priceValues ?? new List<PriceValue>())
                    {
                        string tmpVenus = outVenue.ToString();
                        string venus = ComboSourceUtil.Instance.FindEnum(pv.Venue, "venues");
                        //外部渠道数
                        if (!pv.VenueGW.ToUpper().Equals("INNER") && !string.IsNullOrEmpty(venus) && !pv.isForbit)
                        {
                            if (string.IsNullOrEmpty(tmpVenus) || !tmpVenus.Contains(venus))
                            {
                                outChannelNum++;
                            }
                        }
                        // Every venue's text is appended, including inner and forbidden ones, so a
                        // later external venue whose text matches an earlier one is not counted.
                        outVenue.Append(venus);
                    }
                    OutChannelNum = outChannelNum.ToString();
                    RandomNum = outChannelNum > 0 ? "1" : string.Empty;
                    //外部渠道
                    string securityType = priceMatchDetail != null && priceMatchDetail.order != null ? SetGoodsShortname(priceMatchDetail.order.Symbol) : string.Empty;//债券类型 
                    string selfVenues = string.Empty;
                    List<FENRARA.Common.Model.TBook.Venue> venues = SystemParamHandler.Instance.GetListVenueByCondition(securityType, "1");//外部渠道
                    // When no venues come back, OutChannel and CheckOutChannelTag keep their
                    // earlier values.
                    if (venues != null && venues.Count > 0)
                    {
                        StringBuilder name = new StringBuilder();
                        StringBuilder tag = new StringBuilder();
                        foreach (FENRARA.Common.Model.TBook.Venue v in venues)
                        {
                            name.Append(v.name + ",");
                            tag.Append(v.venue + ",");
                        }
                        string tmpName = name.ToString();
                        string tmpTag = tag.ToString();
                        if (!string.IsNullOrEmpty(tmpName))
                        {
                            // Removes the trailing comma left by the joining loop, for both the
                            // names and the codes.
                            OutChannel = tmpName.Substring(0, tmpName.Length - 1);
                        }
                        if (!string.IsNullOrEmpty(tmpTag))
                        {
                            CheckOutChannelTag = tmpTag.Substring(0, tmpTag.Length - 1);
                        }

                    }
                }
                // ContentStart changes only when the split yields at least one part.
                if (contents != null && contents.Length > 0)
                {
                    ContentStart = contents[0];
                }
                //  firm类型下WholeFlag=N和（交易渠道不包含bro、odm、Xbond）时，须显示提示（本订单（XXXX）不允许发到外部渠道）
                if (_isFirm && priceMatchDetail != null && priceMatchDetail.order != null && !String.IsNullOrEmpty(priceMatchDetail.order.WholeFlag))
                {
                    //新增WholeFlag=1不允许发外部渠道，类比WholeFlag判断
                    if (priceMatchDetail.order.WholeFlag.Equals("1") ||
                        (!priceMatchDetail.order.WholeFlag.Equals("1") &&
                        ((priceMatchDetail.order.CrossVenues.Equals("2") && string.IsNullOrEmpty(priceMatchDetail.order.SelfSelectVenues)) ||
                        (priceMatchDetail.order.CrossVenues.Equals("3") && !string.IsNullOrEmpty(priceMatchDetail.order.SelfSelectVenues) && priceMatchDetail.order.SelfSelectVenues.ToUpper().Equals("ODM-ODM")))))
                    {
                        // Reached in firm mode in three cases: WholeFlag is "1"; CrossVenues is
                        // "2" with empty SelfSelectVenues; or CrossVenues is "3" with
                        // SelfSelectVenues equal to "ODM-ODM" in any casing. Both borders are
                        // hidden, a remark names the case, and the confirm button replaces cancel.
                        // Later refreshes do not reset these visibilities.
                        string remarkTxt = "说明：本订单（{0}）不允许发到外部渠道";
                        FirmBorder = NonFirmBorder = Visibility.Collapsed;
                        RemarkVisibility = Visibility.Visible;
                        if (priceMatchDetail.order.WholeFlag.Equals("1"))//整量
                        {
                            Remark = string.Format(remarkTxt, "整量");
                        }
                        else if (!priceMatchDetail.order.WholeFlag.Equals("1") && priceMatchDetail.order.CrossVenues.Equals("2") && string.IsNullOrEmpty(priceMatchDetail.order.SelfSelectVenues))//仅内部
                        {
                            Remark = string.Format(remarkTxt, "仅内部");
                        }
                        else if (!priceMatchDetail.order.WholeFlag.Equals("1") && priceMatchDetail.order.CrossVenues.Equals("3") && !string.IsNullOrEmpty(priceMatchDetail.order.SelfSelectVenues) && priceMatchDetail.order.SelfSelectVenues.ToUpper().Equals("ODM-ODM"))//仅内部+
                        {
                            // Only this third case also shows the extra remark line.
                            Remark = string.Format(remarkTxt, "仅内部+X-bond");
                            RemarkOtherVisibility = Visibility.Visible;
                        }
                        ConfirmVisibility = Visibility.Visible;
                        CancelVisibility = Visibility.Collapsed;
                    }
                }
            }
            if (isRealtime)
            {
                // Sending a price is disabled when there is no detail, when the order status is
                // "2", or when the detail lists no prices.
                if (priceMatchDetail == null || (priceMatchDetail != null && priceMatchDetail.order != null && priceMatchDetail.order.OrderStatus.Equals("2"))
                    || (priceMatchDetail != null && priceMatchDetail.Prices != null && priceMatchDetail.Prices.Count == 0))
                {
                    SendPriceEnable = false;
                }
                else
                {
                    SendPriceEnable = true;
                }
            }
        }

        /// <summary>
        /// Returns the SECURITY_TYPE of the first bond-info record found for the code, or empty
        /// text when none is found.
        /// </summary>
        private string SetGoodsShortname(String goodcode)
        {
            string securityType = string.Empty;
            List<BondsInfoPo> bonds = CommonUtils.GetBondsInfoPo(goodcode, 1);
            if (bonds != null && bonds.Count > 0)
            {
                securityType = bonds[0].SECURITY_TYPE;
            }
            return securityType;
        }

        /// <summary>
        /// Returns null for a null or empty list; otherwise it maps each venue to a ListBoxItemData
        /// and sorts the list with ListBoxItemSort.
        /// </summary>
        private List<ListBoxItemData> VenueToListBoxItemData(List<Venue> venues)
        {
            List<ListBoxItemData> itemDatas = null;
            if (venues != null && venues.Count > 0)
            {
                itemDatas = new List<ListBoxItemData>();
                foreach (Venue venue in venues)
                {
                    ListBoxItemData item = new ListBoxItemData();
                    item.Code = venue.venue;
                    item.Name = venue.name;
                    item.Seq = venue.sn;
                    item.Level = venue.level;
                    item.Venuetypegw = venue.venuetypegw;
                    itemDatas.Add(item);
                }
                itemDatas.Sort(new ListBoxItemSort());
            }
            return itemDatas;
        }

        /// <summary>
        /// Creates the queue on the first call and only clears it on later calls. The window must
        /// be stored before InitUI runs, because InitUI looks up brushes from it. Subscribing comes
        /// last, after the first fill.
        /// </summary>
        public void Init(Window ownWindow, MsgPo msg)
        {
            if (this._msgTask == null)
            {
                this._msgTask = new AsyncThreadQueue<List<TTbookSystemMessage>>(this.Process);
            }
            else
                this._msgTask.Clear();
            _myWindow = ownWindow;
            InitUI(msg,false);
            AdminHandler.Instance.Init(OnAdminMsg);
        }

        /// <summary>
        /// Only enqueues the batch; the queue's consumer, Process, does the work.
        /// </summary>
        private void OnAdminMsg(List<TTbookSystemMessage> sysMsg)
        {
            this._msgTask.Enqueue(sysMsg);
        }

        /// <summary>
        /// Posts the work to the UI dispatcher so that grid and property changes happen on the UI
        /// thread. A batch is accepted only when its first entry carries the current id. The grid
        /// is then cleared, and InitUI runs for each entry that has content, type "2" and the same
        /// id, so with several such entries the last one sets the flags while the rows of all of
        /// them accumulate.
        /// </summary>
        private void Process(List<TTbookSystemMessage> sysMsg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (_lockObj)
                {
                    if (sysMsg != null && sysMsg.Count > 0 && _currentMsg != null && CurrentMsgId.Equals(sysMsg[0].id))
                    {
                        GridDatas.Clear();
                        foreach (TTbookSystemMessage msg in sysMsg)
                        {
                            if (msg.content != null && msg.type.Equals(CurrentMsgType) && !String.IsNullOrEmpty(CurrentMsgId) && msg.id.Equals(CurrentMsgId))
                            {
                                InitUI(CustomUI.ObjectConvert.SystemMsgToShowMsg(msg, _myWindow), true);
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Acts only in firm mode. It finds the price value whose Id equals the row's Id and opens
        /// a point-price window for it, one per price id. The buy flag is true only for the side
        /// "BUY" in any casing.
        /// </summary>
        public void OnDoubleClick(object selectItem)
        {
            if (_isFirm)
            {
                GridData data = selectItem as GridData;
                if (data != null && _priceMatchDetail != null && _priceMatchDetail.Prices != null)
                {
                    List<PriceValue> priceValues = _priceMatchDetail.Prices.Where(pv =>
                    {
                        if (pv.Id.Equals(data.Id))
                        {
                            return true;
                        }
                        return false;
                    }).ToList();
                    if (priceValues != null && priceValues.Count > 0)
                    {
                        PriceValue value = priceValues[0];
                        if (!WindowManager.Instance.IsExist(WindowKeyHelper.GetPointPriceWinKey(value.Id)))
                        {
                            SendPointPriceView sendPointPriceView = new SendPointPriceView(_priceMatchDetail.order.Symbol,
                                _priceMatchDetail.order.Side.ToUpper().Equals("BUY"),
                                value.Value.ToString(),
                                value.Qty.ToString(),
                                value.SettlType, value.NetPrice.ToString(), value.VenueGW, value.WholeFlag, value.IsFirmFlag);
                            WindowManager.Instance.OpenOnlyOneWindow(WindowKeyHelper.GetPointPriceWinKey(value.Id), sendPointPriceView, null);
                        }
                    }
                }
            }
        }
    }
}
