/*
 * Backs the execution-report window. Init copies the report's fields into bindable properties; on
 * the IDB path it also feeds the cached snapshot for the bond and every full-refresh update
 * through an async queue into Process. Process filters entries to the IDB venue, the shown side,
 * the current user and the bond. On the UI thread it then updates or adds combo items by MDEntryID
 * and drops the ones that are gone. Rows added to the window's "spValet" panel are checked against
 * the traded amount, merged into one comma-joined UpdateOrderReq and sent from a pool thread,
 * along with cancels for checked quotes.
 */
using FENRARA.Common.Handler.EMS;
using FENRARA.Common.Handler.Price;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model;
using FENRARA.Common.Model.EMS;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using OrderCancelRequest = FENRARA.Common.Model.TBook.OrderCancelRequest;
using FENRARA.Common.Utils;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// ExecuteReplyViewModel
    /// </summary>
    public class ExecuteReplyViewModel : ViewModelBase
    {
        private readonly string MODULEID = "1001";

        /// <summary>
        /// Compared with each market-data entry's Venues in Process, so only IDB quotes reach the
        /// combo.
        /// </summary>
        private readonly string IDB = "IDB";
        private readonly string SELL = "SELL";
        private readonly string BUY = "BUY";

        /// <summary>
        /// Labels shown for Side; GetSide maps BID to entry type "0" and anything else to "1".
        /// </summary>
        private readonly string BID = "Bid";
        private readonly string ASK = "Ofr";

        /// <summary>
        /// Shown for the counterparty fields when the report leaves them empty.
        /// </summary>
        private readonly string NULLTXT = "--";

        /// <summary>
        /// Window passed to Init; it is used for brush lookup, finding "spValet", resizing and
        /// closing. Every method that touches it needs Init to have run first.
        /// </summary>
        private Window _myWindow;

        private string _tradeDate = string.Empty;

        private string _settleType = string.Empty;

        private string _goodsCode = string.Empty;

        private string _shortname = string.Empty;

        private string _side = string.Empty;

        private string _price = string.Empty;

        private string _amount = string.Empty;

        private string _execTime = string.Empty;

        private string _execId = string.Empty;

        private string _venue = string.Empty;

        private string _counterparty = string.Empty;

        private string _counterpartyExchanger = string.Empty;

        /// <summary>
        /// Init sets this to Collapsed on both of its paths.
        /// </summary>
        private Visibility _IDBBorderVisibility = Visibility.Collapsed;

        private string _clientInstName = string.Empty;

        private string _yield = string.Empty;

        private string _clientExchanger = string.Empty;

        private bool _priceCheck = false;

        private ComboxItemData _comboxSelectedItem;

        private bool _comboxEnable = false;

        private bool _remarksCheck = false;

        private bool _remarksTxtEnable = false;

        /// <summary>
        /// Starts true, then follows PriceCheck through that setter.
        /// </summary>
        private bool _idbRemarksCheck = true;


        /// <summary>
        /// The Idb* fields are filled from the selected quote while PriceCheck is on.
        /// </summary>
        private string _idbClientInstName = string.Empty;

        private string _idbYield = string.Empty;

        private string _idbClientExchanger = string.Empty;

        private Visibility _addVisibility = Visibility.Collapsed;

        private Brush _sideForeground;

        private Brush _priceForeground;

        private Brush _venueForeground;

        private Brush _venueBackground;

        /// <summary>
        /// Kept by Init; AddClick reads its TradeDate and SettlType, and OKClick reads its OrderID.
        /// </summary>
        private ExecutionReport _currentExecutionReport;

        /// <summary>
        /// In OKClick this decides whether rows are validated and sent or the window just closes.
        /// Init sets it true first and keeps it true only when a content type is given.
        /// </summary>
        private bool _isIDB;

        /// <summary>
        /// Created once in Init with Process as its handler. OnMarketData only enqueues, so the
        /// subscription callback does no filtering itself.
        /// </summary>
        private AsyncThreadQueue<MarketDataSnapshotFullRefresh> _msgTask;

        /// <summary>
        /// Held by Process while it reads the shown side and filters one snapshot.
        /// </summary>
        private object _lockObj = new object();


        /// <summary>
        /// GoodsCode
        /// </summary>
        public string GoodsCode
        {
            get => _goodsCode;
            set
            {
                _goodsCode = value;
                OnPropertyChanged(nameof(GoodsCode));
            }

        }

        /// <summary>
        /// Shortname
        /// </summary>
        public string Shortname
        {
            get => _shortname;
            set
            {
                _shortname = value;
                OnPropertyChanged(nameof(Shortname));
            }
        }

        /// <summary>
        /// Side
        /// </summary>
        public string Side
        {
            get => _side;
            set
            {
                _side = value;
                OnPropertyChanged(nameof(Side));
            }

        }

        /// <summary>
        /// Set together with PriceForeground in Init: orange for Bid, blue for Ofr. Any other side
        /// code leaves it unset.
        /// </summary>
        public Brush SideForeground
        {
            get => _sideForeground;
            set
            {
                _sideForeground = value;
                OnPropertyChanged(nameof(SideForeground));
            }
        }

        /// <summary>
        /// Price
        /// </summary>
        public string Price
        {
            get => _price;
            set
            {
                _price = value;
                OnPropertyChanged(nameof(Price));
            }
        }

        public Brush PriceForeground
        {
            get => _priceForeground;
            set
            {
                _priceForeground = value;
                OnPropertyChanged(nameof(PriceForeground));
            }

        }

        /// <summary>
        /// Amount
        /// </summary>
        public string Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        /// <summary>
        /// ExecTime
        /// </summary>
        public string ExecTime
        {
            get => _execTime;
            set
            {
                _execTime = value;
                OnPropertyChanged(nameof(ExecTime));
            }
        }

        /// <summary>
        /// ExecId
        /// </summary>
        public string ExecId
        {
            get => _execId;
            set
            {
                _execId = value;
                OnPropertyChanged(nameof(ExecId));
            }
        }

        /// <summary>
        /// Venue
        /// </summary>
        public string Venue
        {
            get => _venue;
            set
            {
                _venue = value;
                OnPropertyChanged(nameof(Venue));
            }
        }

        /// <summary>
        /// Set to the ColorBrush.Red13 resource by Init whenever a report is given.
        /// </summary>
        public Brush Venueoreground
        {
            get => _venueForeground;
            set
            {
                _venueForeground = value;
                OnPropertyChanged(nameof(Venueoreground));
            }
        }

        public Brush VenueBackground
        {
            get => _venueBackground;
            set
            {
                _venueBackground = value;
                OnPropertyChanged(nameof(VenueBackground));
            }
        }

        /// <summary>
        /// Counterparty
        /// </summary>
        public string Counterparty
        {
            get => _counterparty;
            set
            {
                _counterparty = value;
                OnPropertyChanged(nameof(Counterparty));
            }
        }

        /// <summary>
        /// CounterpartyExchanger
        /// </summary>
        public string CounterpartyExchanger
        {
            get => _counterpartyExchanger;
            set
            {
                _counterpartyExchanger = value;
                OnPropertyChanged(nameof(CounterpartyExchanger));
            }
        }

        /// <summary>
        /// 是否是IDB报价
        /// </summary>
        public bool PriceCheck
        {
            get => _priceCheck;
            // Turning this on clears RemarksCheck, whose setter touches PriceCheck only when set
            // true, so the two stay exclusive without recursing. IdbRemarksCheck follows this
            // value either way.
            set
            {
                _priceCheck = value;
                if (value)
                {
                    RemarksCheck = false;
                }
                IdbRemarksCheck = value;
                OnPropertyChanged(nameof(PriceCheck));
            }
        }

        /// <summary>
        /// ComboxSelectedItem
        /// </summary>
        public ComboxItemData ComboxSelectedItem
        {
            get => _comboxSelectedItem;
            set
            {
                _comboxSelectedItem = value;
                OnPropertyChanged(nameof(ComboxSelectedItem));
                // Only while PriceCheck is on does picking a quote copy its price, institution and
                // trader into the Idb* fields. A null selection changes nothing.
                if (PriceCheck && _comboxSelectedItem != null)
                {
                    IdbYield = ComboxSelectedItem.NoMDEntry.MDEntryPx;
                    IdbClientInstName = ComboxSelectedItem.NoMDEntry.InstitutionName;
                    IdbClientExchanger = ComboxSelectedItem.NoMDEntry.TraderName;
                }
            }
        }

        /// <summary>
        /// ComboxEnable
        /// </summary>
        public bool ComboxEnable
        {
            get => _comboxEnable;
            set
            {
                _comboxEnable = value;
                OnPropertyChanged(nameof(ComboxEnable));
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public bool RemarksCheck
        {
            get => _remarksCheck;
            set
            {
                _remarksCheck = value;
                // Same rule as PriceCheck in reverse: checking remarks unchecks the price option.
                if (value)
                {
                    PriceCheck = false;
                }
                OnPropertyChanged(nameof(RemarksCheck));
            }
        }

        /// <summary>
        /// 备注内容
        /// </summary>
        public bool RemarksTxtEnable
        {
            get => _remarksTxtEnable;
            set
            {
                _remarksTxtEnable = value;
                OnPropertyChanged(nameof(RemarksTxtEnable));
            }
        }

        /// <summary>
        /// IDBBorderVisibility
        /// </summary>
        public Visibility IDBBorderVisibility
        {
            get => _IDBBorderVisibility;
            set
            {
                _IDBBorderVisibility = value;
                OnPropertyChanged(nameof(IDBBorderVisibility));
            }
        }

        /// <summary>
        /// ClientInstName
        /// </summary>
        public string ClientInstName
        {
            get => _clientInstName;
            set
            {
                _clientInstName = value;
                OnPropertyChanged(nameof(ClientInstName));
            }
        }

        /// <summary>
        /// Yield
        /// </summary>
        public string Yield
        {
            get => _yield;
            set
            {
                _yield = value;
                OnPropertyChanged(nameof(Yield));
            }
        }

        /// <summary>
        /// ClientExchanger
        /// </summary>
        public string ClientExchanger
        {
            get => _clientExchanger;
            set
            {
                _clientExchanger = value;
                OnPropertyChanged(nameof(ClientExchanger));
            }
        }

        /// <summary>
        /// IdbClientInstName
        /// </summary>
        public string IdbClientInstName
        {
            get => _idbClientInstName;
            set
            {
                _idbClientInstName = value;
                OnPropertyChanged(nameof(IdbClientInstName));
            }
        }

        /// <summary>
        /// IdbYield
        /// </summary>
        public string IdbYield
        {
            get => _idbYield;
            set
            {
                _idbYield = value;
                OnPropertyChanged(nameof(IdbYield));
            }
        }

        /// <summary>
        /// IdbClientExchanger
        /// </summary>
        public string IdbClientExchanger
        {
            get => _idbClientExchanger;
            set
            {
                _idbClientExchanger = value;
                OnPropertyChanged(nameof(IdbClientExchanger));
            }
        }

        /// <summary>
        ///IdbRemarksCheck 
        /// </summary>
        public bool IdbRemarksCheck
        {
            get => _idbRemarksCheck;
            set
            {
                _idbRemarksCheck = value;
                OnPropertyChanged(nameof(IdbRemarksCheck));
            }
        }



        public Visibility AddVisibility
        {
            get => _addVisibility;
            set
            {
                _addVisibility = value;
                OnPropertyChanged(nameof(AddVisibility));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new RelayCommand(AddClick);
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand OkCommand
        {
            // OK runs CloseClick, the same action as CloseCommand, so it closes the window without
            // sending an update.
            get
            {
                return new RelayCommand(CloseClick);
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(CloseClick);
            }
        }


        /// <summary>
        /// Add
        /// </summary>
        private void AddClick()
        {
            // Needs Init to have received a report, since its TradeDate and SettlType are read.
            // Each row is handed the same ComboxDatas collection that Process updates.
            ValetDetailView valetDetailView = new ValetDetailView(ComboxDatas, Price, GoodsCode, _currentExecutionReport.TradeDate, _currentExecutionReport.SettlType, Amount);
            // This unique Tag is what the row passes back through OnDownClick to identify itself
            // for removal.
            valetDetailView.Tag = DataTimeSequence.Instance.GetId();
            valetDetailView.OnDownClick += ValetDetailView_OnDownClick;
            WrapPanel wrapPanel = _myWindow.FindName("spValet") as WrapPanel;
            wrapPanel.Children.Add(valetDetailView);
            // The window grows one row height per add only while it is under 650. For example,
            // with 100-high rows an add at 600 gives 700, and later adds leave the height alone.
            if (_myWindow.Height < 650)
            {
                _myWindow.Height += valetDetailView.Height;
            }
            // At 10 rows Add is hidden; removing a row shows it again.
            if (wrapPanel.Children.Count >= 10)
            {
                AddVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        ///  ValetDetailView_OnDownClick
        /// </summary>
        private void ValetDetailView_OnDownClick(string id)
        {
            // Every child of spValet is cast to ValetDetailView, and the first whose Tag equals id
            // is removed.
            var wrapPanel = _myWindow.FindName("spValet") as WrapPanel;
            ValetDetailView detailView = null;
            foreach (UIElement children in wrapPanel.Children)
            {
                if ((children as ValetDetailView).Tag.Equals(id))
                {
                    detailView = children as ValetDetailView;
                    break;
                }
            }
            if (detailView != null)
            {
                wrapPanel.Children.Remove(detailView);
                // The window shrinks by the removed row's height only when fewer than three rows
                // remain. Going from 3 rows to 2 shrinks it; going from 5 to 4 does not.
                if (wrapPanel.Children.Count < 3 || wrapPanel.Children.Count == 0)
                {
                    _myWindow.Height -= detailView.Height;
                }
                if (wrapPanel.Children.Count < 10)
                {
                    AddVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 获取代替信息
        /// </summary>
        /// <param name="orderReq"></param>
        private void GetValetInfo(UpdateOrderReq orderReq)
        {
            StringBuilder info1 = new StringBuilder();
            StringBuilder institutionID = new StringBuilder();
            StringBuilder institutionName = new StringBuilder();
            StringBuilder traderID = new StringBuilder();
            StringBuilder traderName = new StringBuilder();
            StringBuilder info2 = new StringBuilder();
            StringBuilder info5 = new StringBuilder();
            StringBuilder tradeMethod = new StringBuilder();
            StringBuilder info6 = new StringBuilder();

            var wrapPanel = _myWindow.FindName("spValet") as WrapPanel;
            string split = ",";
            // Builds one list per field in panel order, with a comma after each value. Two rows
            // with InstitutionID A and B give "A,B,", which the trim below turns into "A,B".
            foreach (UIElement children in wrapPanel.Children)
            {
                UpdateOrderReq valetInfo = (children as ValetDetailView).GetValetInfo();
                info1.Append(valetInfo.Info1 + split);
                institutionID.Append(valetInfo.InstitutionID + split);
                institutionName.Append(valetInfo.InstitutionName + split);
                traderID.Append(valetInfo.TraderID + split);
                traderName.Append(valetInfo.TraderName + split);
                info2.Append(valetInfo.Info2 + split);
                info5.Append(valetInfo.Info5 + split);
                tradeMethod.Append(valetInfo.TradeMethod + split);
                info6.Append(valetInfo.Info6 + split);
            }

            string result = info1.ToString();
            // info1 gets at least a comma per row, so this is true whenever the panel has a row.
            // With no rows the request fields keep their values. Each Substring drops the trailing
            // comma.
            if (!string.IsNullOrEmpty(result) && result.Length > 0)
            {
                orderReq.Info1 = result.Substring(0, result.Length - 1);
                result = institutionID.ToString();
                orderReq.InstitutionID = result.Substring(0, result.Length - 1);
                result = institutionName.ToString();
                orderReq.InstitutionName = result.Substring(0, result.Length - 1);
                result = traderID.ToString();
                orderReq.TraderID = result.Substring(0, result.Length - 1);
                result = traderName.ToString();
                orderReq.TraderName = result.Substring(0, result.Length - 1);
                result = info2.ToString();
                orderReq.Info2 = result.Substring(0, result.Length - 1);
                result = info5.ToString();
                orderReq.Info5 = result.Substring(0, result.Length - 1);
                result = tradeMethod.ToString();
                orderReq.TradeMethod = result.Substring(0, result.Length - 1);
                result = info6.ToString();
                orderReq.Info6 = result.Substring(0, result.Length - 1);
            }
        }

        /// <summary>
        /// 获取是否是IDB报价
        /// </summary>
        /// <returns></returns>
        private bool GetPriceCheck()
        {
            // Returns true as soon as any row has its price option checked, and false for an empty
            // panel.
            bool result = false;
            var wrapPanel = _myWindow.FindName("spValet") as WrapPanel;
            foreach (UIElement children in wrapPanel.Children)
            {
                result = (children as ValetDetailView).GetPriceCheck();
                if (result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取ComboxItemData
        /// </summary>
        /// <returns></returns>
        private ComboxItemData GetComboxItemData()
        {
            // Returns the combo item of the first checked row. If no row is checked, the loop runs
            // to the end and returns the last row's item; an empty panel gives null.
            ComboxItemData comboxItemData = null;
            var wrapPanel = _myWindow.FindName("spValet") as WrapPanel;
            foreach (UIElement children in wrapPanel.Children)
            {
                ValetDetailView valetDetailView = children as ValetDetailView;
                bool result = valetDetailView.GetPriceCheck();
                comboxItemData = valetDetailView.GetComboxItemData();
                if (result)
                {
                    break;
                }
            }
            return comboxItemData;
        }

        /// <summary>
        ///  OKClick
        /// </summary>
        private void OKClick()
        {
            UpdateOrderReq orderReq = new UpdateOrderReq();
            orderReq.Price = Price;
            if (_currentExecutionReport != null)
            {
                orderReq.OrderId = _currentExecutionReport.OrderID;
                // Only the IDB path validates and sends rows; otherwise, or with no report, the
                // window just closes.
                if (_isIDB)
                {
                    if (CheckValetInfo())
                    {
                        GetValetInfo(orderReq);
                        // PriceCheck is set before ComboxSelectedItem so that the selection setter
                        // copies the chosen quote into the Idb* fields.
                        PriceCheck = GetPriceCheck();

                        ComboxSelectedItem = GetComboxItemData();

                        // The update runs on a pool thread, and UpdateOrder closes the window
                        // afterwards on the UI thread.
                        ThreadPoolHelper.InvokeThreadPool(UpdateOrder, orderReq);
                    }
                    else
                    {
                        CustomMessageBox.Warning("代客要素未填写完整或总输入量不等于成交量");
                    }

                }
                else
                {
                    CloseClick();
                }
            }
            else
            {
                CloseClick();
            }
        }

        /// <summary>
        /// CheckValetInfo
        /// </summary>
        /// <returns></returns>
        private bool CheckValetInfo()
        {
            // total is parsed here and again below; only the second parse decides whether the sum
            // check runs.
            bool result = true;
            decimal total;
            decimal.TryParse(Amount, out total);
            decimal count = 0;
            decimal temp = 0;
            var wrapPanel = _myWindow.FindName("spValet") as WrapPanel;
            // Each row's Info2 is added to the sum when it parses as a decimal. The loop stops at
            // the first row whose CheckInfo fails, leaving result false.
            foreach (UIElement children in wrapPanel.Children)
            {
                ValetDetailView valetDetailView = children as ValetDetailView;
                result = valetDetailView.CheckInfo();
                string cash = valetDetailView.GetValetInfo().Info2;
                if (decimal.TryParse(cash, out temp))
                {
                    count += temp;
                }

                if (!result)
                {
                    break;
                }
            }
            // With all rows valid and a numeric Amount, the sum must match exactly. Amount 3000
            // with rows of 1000 and 2000 passes; 1000 and 1500 fails. A non-numeric Amount skips
            // this check, and an empty panel passes only then or when Amount is 0.
            if (result&&decimal.TryParse(Amount, out total))
            {
                if (count != total)
                {
                    result = false;
                }
            }
            return result;
        }

        private void CancelIdbPrice()
        {
            

            // Walks the panel's controls, so the work is queued to the UI thread. UpdateOrder
            // calls this from a pool thread and does not wait for the cancels.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ComboxItemData comboxItemData = null;
                var wrapPanel = _myWindow.FindName("spValet") as WrapPanel;
                foreach (UIElement children in wrapPanel.Children)
                {
                    ValetDetailView valetDetailView = children as ValetDetailView;
                    bool result = valetDetailView.GetPriceCheck();
                    comboxItemData = valetDetailView.GetComboxItemData();
                    // Unlike GetComboxItemData, this does not stop at the first checked row. Each
                    // checked row with a chosen quote sends a CROSS cancel whose OrderID is that
                    // quote's MDEntryID.
                    if (result)
                    {
                        OrderCancelRequest orderCancelRequest = new OrderCancelRequest();
                        orderCancelRequest.AlgoName = "CROSS";
                        orderCancelRequest.ClOrdID = DataTimeSequence.Instance.GetId();
                        if (comboxItemData != null)
                        {
                            orderCancelRequest.OrderID = comboxItemData.NoMDEntry.MDEntryID;
                            ThreadPoolHelper.InvokeThreadPool(DealCancelIdbPrice, orderCancelRequest);
                        }
                    }
                }
            }));
        }

        private void DealCancelIdbPrice(object cancelPo)
        {
            // A failed cancel is only logged; the user is not told.
            try
            {
                TBookHandler.Instance.CancelOrder(cancelPo as OrderCancelRequest);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// UpdateOrder
        /// </summary>
        /// <param name="req"></param>
        private void UpdateOrder(object req)
        {
            BaseReplyPo replyPo = null;
            try
            {
                // Runs on a pool thread started by OKClick; the cancels are queued before the
                // update call.
                CancelIdbPrice();
                PResult pResult = EMSHandler.Instance.updateOrder(req as UpdateOrderReq);
                replyPo = pResult;
                // A failed reply is shown in a modal warning; the window closes afterwards on
                // failure and on success.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!replyPo.IsSuccess())
                    {
                        MessageBoxGUI messageBoxGUI = new MessageBoxGUI();
                        messageBoxGUI.setWarnMsg(replyPo.Msg);
                        messageBoxGUI.ShowDialog();
                    }
                    CloseClick();
                }));
            }
            catch (Exception e)
            {
                // An exception here is only logged, and the window stays open.
                LogHelper.Error(e);
            }
        }


        /// <summary>
        /// Called by the view on Unloaded and Closed. It empties and disposes the snapshot queue
        /// and drops the market-data subscription, but leaves the window open.
        /// </summary>
        public void Clear()
        {
            _msgTask.Clear();
            _msgTask.Dispose();
            MDHandler.Instance.UnSubscribe(OnMarketData, null);
        }

        /// <summary>
        ///  关闭窗口
        /// </summary>
        private void CloseClick()
        {
            // Same teardown as Clear, then closes the window. Closing can raise the view's Closed
            // handler and so run Clear as well.
            _msgTask.Clear();
            _msgTask.Dispose();
            MDHandler.Instance.UnSubscribe(OnMarketData, null);
            _myWindow.Close();
        }

        public void Init(FrameworkElement own, ExecutionReport er, string contentType)
        {
            // The queue is made on the first Init and only emptied on later ones, so Process stays
            // its handler.
            if (_msgTask == null)
            {
                _msgTask = new AsyncThreadQueue<MarketDataSnapshotFullRefresh>(Process);
            }
            else
            {
                _msgTask.Clear();
            }
            _myWindow = own as Window;
            ExecutionReport executionReport = null;
            // Set true first so that the market-data block below runs whenever contentType is
            // non-empty; the last branch settles the value.
            _isIDB = true;
            if (er != null)
            {
                _currentExecutionReport = executionReport = er;
                GoodsCode = executionReport.SecurityID;
                Shortname = executionReport.Symbol;
                // Fill values win over order values: LastPx if present, else Price. Amount below
                // uses the same rule with LastQty and OrderQty.
                Price = string.IsNullOrEmpty(executionReport.LastPx) ? executionReport.Price : executionReport.LastPx;
                // Side "1" shows Bid in orange and "2" shows Ofr in blue. Any other code leaves
                // Side empty, and GetSide treats that as "1".
                if (executionReport.Side.Equals("1"))
                {
                    Side = BID;
                    PriceForeground = SideForeground= _myWindow.FindResource("ColorBrush.Orange5") as Brush;
                }
                else if (executionReport.Side.Equals("2"))
                {
                    Side = ASK;
                    PriceForeground = SideForeground = _myWindow.FindResource("ColorBrush.Blue8") as Brush;
                }
                Amount = string.IsNullOrEmpty(executionReport.LastQty) ? executionReport.OrderQty : executionReport.LastQty;
                if (!string.IsNullOrEmpty(executionReport.TransactTime))
                {
                    int length = executionReport.TransactTime.Length;
                    // A TransactTime longer than 20 characters loses its last four, so a
                    // 21-character value keeps 17. Values of 20 or fewer are shown as is.
                    ExecTime = length > 20 ? executionReport.TransactTime.Substring(0, length - 4) : executionReport.TransactTime;
                }
                ExecId = executionReport.ExecID;
                // Shows the name that the venues_exe list gives for the venue code.
                Venue = ComboSourceUtil.Instance.FindEnum(executionReport.Venues, "venues_exe");
                Counterparty = string.IsNullOrEmpty(executionReport.CounterPartyName) ? NULLTXT : executionReport.CounterPartyName;
                CounterpartyExchanger = string.IsNullOrEmpty(executionReport.CounterPartySubName) ? NULLTXT : executionReport.CounterPartySubName;
                Venueoreground= _myWindow.FindResource("ColorBrush.Red13") as Brush;
                if (!string.IsNullOrEmpty(contentType) && _isIDB)
                {
                    // The cached snapshot goes through the same queue as live updates, so its
                    // combo items are added later on the UI thread. The first-item selection below
                    // only sees items that are already present.
                    var firstMarketData = MDHandler.Instance.GetCachePriceByTopic(MDHandler.Instance.GetCtTopic(GoodsCode));
                    OnMarketData(firstMarketData);
                    if (_comboxDatas != null && _comboxDatas.Count > 0)
                    {
                        ComboxSelectedItem = _comboxDatas[0];
                    }

                    // Clear and CloseClick remove this subscription.
                    MDHandler.Instance.SubscribeFull(GoodsCode, OnMarketData);
                }
            }
            // With a content type, the IDB layout stays and Add is hidden. Without one, the window
            // drops to 256 high and OKClick will only close it.
            if (!string.IsNullOrEmpty(contentType) && _isIDB)
            {
                IDBBorderVisibility = Visibility.Collapsed;
                AddVisibility = Visibility.Collapsed;
                _isIDB = true;
            }
            else
            {
                IDBBorderVisibility = Visibility.Collapsed;
                _myWindow.Height = 256;
                _isIDB = false;
            }
        }

        /// <summary>
        /// Quote choices for the combo, changed only on the UI thread by UpdateComboxData and
        /// RemoveOld, and shared with every row AddClick creates.
        /// </summary>
        private ObservableCollection<ComboxItemData> _comboxDatas = new ObservableCollection<ComboxItemData>();

        public ObservableCollection<ComboxItemData> ComboxDatas
        {
            get => _comboxDatas;
        }

        /// <summary>
        /// Subscription callback; it only enqueues, so that filtering happens in Process.
        /// </summary>
        private void OnMarketData(MarketDataSnapshotFullRefresh marketDataSnapshotFullRefresh)
        {
            _msgTask.Enqueue(marketDataSnapshotFullRefresh);
        }

        private void Process(MarketDataSnapshotFullRefresh marketDataSnapshotFullRefresh)
        {
            string side;
            lock (_lockObj)
            {
                // The side is read under the lock for each snapshot, so the filter uses the side
                // the window shows at that moment.
                side = GetSide();
                if (marketDataSnapshotFullRefresh != null)
                {
                    // An entry is kept only if it is on the IDB venue, has the shown side's entry
                    // type, was posted under the logged-in user's full name, and the snapshot is
                    // for this bond. For a Bid window only type "0" entries pass.
                    var idbNoMDEntries = marketDataSnapshotFullRefresh.NoMDEntries.Where(noMDEntries =>
                    {
                        if (noMDEntries.Venues.Equals(IDB) && noMDEntries.MDEntryType.Equals(side)&&noMDEntries.PartySubName.Equals(LocalEnv.UserInfo.FullName) && marketDataSnapshotFullRefresh.SecurityID.Equals(GoodsCode))
                        {
                            return true;
                        }
                        return false;
                    }).ToList();
                    // An empty match leaves the combo items unchanged; only a non-empty match
                    // triggers updates and the removal of stale items.
                    if (idbNoMDEntries != null && idbNoMDEntries.Count > 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            foreach (var noMDEntries in idbNoMDEntries)
                            {
                                UpdateComboxData(noMDEntries);
                            }
                            // Removal runs after the updates, so every item matched in this
                            // snapshot survives it.
                            RemoveOld(idbNoMDEntries);
                        }));
                    }
                }
            }
        }

        private void RemoveOld(List<MarketDataSnapshotFullRefresh.GNoMDEntries> idbNoMDEntries)
        {
            // Collects the items whose Id matches no MDEntryID in the latest match and removes
            // them after the scan. An ObservableCollection cannot be changed while it is being
            // enumerated.
            List<ComboxItemData> comboxItemData = new List<ComboxItemData>();
            foreach (var itemData in _comboxDatas)
            {
                bool result = false;
                foreach (var noMDEntries in idbNoMDEntries)
                {
                    if (itemData.Id.Equals(noMDEntries.MDEntryID))
                    {
                        result = true;
                        break;
                    }
                }
                if (!result)
                {
                    comboxItemData.Add(itemData);
                }
            }
            if (comboxItemData.Count > 0)
            {
                foreach (var item in comboxItemData)
                {
                    _comboxDatas.Remove(item);
                }
            }
        }

        private void UpdateComboxData(MarketDataSnapshotFullRefresh.GNoMDEntries noMDEntries)
        {
            // Matches by Id. The first match gets the new text and entry; otherwise a new item
            // keyed by MDEntryID is appended.
            List<ComboxItemData> comboxItemDatas = _comboxDatas.Where(itemData =>
            {
                if (itemData.Id.Equals(noMDEntries.MDEntryID))
                {
                    return true;
                }
                return false;
            }).ToList();
            if (comboxItemDatas != null && comboxItemDatas.Count > 0)
            {
                comboxItemDatas[0].ShowTxt = GetShowTxt(noMDEntries);
                comboxItemDatas[0].NoMDEntry = noMDEntries;
            }
            else
            {
                ComboxItemData comboxItemData = new ComboxItemData();
                comboxItemData.Id = noMDEntries.MDEntryID;
                comboxItemData.ShowTxt = GetShowTxt(noMDEntries);
                comboxItemData.NoMDEntry = noMDEntries;
                ComboxDatas.Add(comboxItemData);

            }


        }

        private string GetShowTxt(MarketDataSnapshotFullRefresh.GNoMDEntries noMDEntries)
        {
            // Text order: shown side, size with the 万 unit, price, firm flag, institution, trader
            // and trimmed time. Bid, size 5000 and price 2.85 start as " Bid 5000万 2.85".
            return string.Format(" {0} {1}万 {2} {3} {4} {5} {6}  ", Side, noMDEntries.MDEntrySize, noMDEntries.MDEntryPx, GetFirm(noMDEntries.FirmFlag), noMDEntries.InstitutionName, noMDEntries.TraderName, GetTime(noMDEntries.MDEntryTime));
        }

        /// <summary>
        /// Only an exact "Bid" gives "0"; Ofr or an empty Side gives "1".
        /// </summary>
        private string GetSide()
        {
            //0买 1卖
            if (Side.Equals(BID))
            {
                return "0";
            }
            else
            {
                return "1";
            }
        }

        private string GetFirm(string firm)
        {
            // Flag "0" maps to "nonfrim", and any other value maps to "firm".
            if (firm.Equals("0"))
                return "nonfrim";
            else
                return "firm";
        }

        private string GetTime(string time)
        {
            // Drops the last four characters of the entry time, so a 12-character value keeps its
            // first 8.
            return time.Substring(0, time.Length - 4);
        }


    }

    /// <summary>
    /// One combo choice. Id holds the entry's MDEntryID, which UpdateComboxData and RemoveOld match
    /// on; ShowTxt is the display text. NoMDEntry is the entry whose price, institution and trader
    /// ComboxSelectedItem copies.
    /// </summary>
    public class ComboxItemData : ViewModelBase
    {
        /// <summary>
        /// ShowTxt
        /// </summary>
        public string ShowTxt { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }

        public MarketDataSnapshotFullRefresh.GNoMDEntries NoMDEntry { get; set; }
    }
}
