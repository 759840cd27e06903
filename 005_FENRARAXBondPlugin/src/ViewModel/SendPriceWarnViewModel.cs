/*
 * Drives the pre-trade risk dialog shown in a SendPriceWarnView. One of two Init overloads fills
 * the window's spRisk panel with one SendPriceRiskView card per TPlaceOrderResult, each bound to
 * its own RiskDetailPo, and sets the title, brushes, button margins and window height. The first
 * overload takes results that are already parsed and uses red styling. The second deserializes
 * them from a reply's Msg and uses gray styling, or shows a success notice. Confirm either opens a
 * follow-up dialog for DoubleWarn items, or stamps the order and resubmits it off the UI thread.
 * Init must run before any command, because every command uses _myWindow.
 */
using FENRARA.Common.Model;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System;
using System.Collections.Generic;
using System.Windows;
using FENRARA.Common.Utils;
using Ats.Foundation.Message;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FENRARA.Common.Model.TBook;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class SendPriceWarnViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by Init and dereferenced by every command handler.
        /// </summary>
        private SendPriceWarnView _myWindow;

        private NewOrderSingle _sendOrder;
        /// <summary>
        /// Only the first Init sets this. ConfirmClick prefers its first RequestID over re-parsing
        /// RiskTxt.
        /// </summary>
        private List<TPlaceOrderResult> _placeOrderResult;
        private readonly string RISK_TITLE = "风控检查";
        private readonly string RISK_REMIND = "[风险警示]";
        private readonly string RISK_STOP = "[风险禁止]";
        private readonly string RISK_REMIND_VAL = "风控警戒值：";
        private readonly string RISK_STOP_VAL = "风控禁止值：";
        private readonly string RISK_PARAM_TITLE = "字段检查";

        private readonly string RISK_PARAM = "[报价检查不通过] ";
        private readonly string BID = "Bid";
        private readonly string OFR = "Ofr";

        /// <summary>
        /// Raw reply message, set only by the second Init. DoubleCheck and GetStrategyOrderId
        /// deserialize it again when the user confirms.
        /// </summary>
        private string _riskTxt;
        public string RiskTxt { get => _riskTxt; set => _riskTxt = value; }

        private string title;
        /// <summary>
        /// Also writes the window's own Title directly. Before Init, _myWindow is null and only the
        /// property changes.
        /// </summary>
        public string Title { get => title; set { title = value;if (_myWindow != null) { _myWindow.Title = value; } OnPropertyChanged("Title"); } }
        private Brush showTitleBG;

        public Brush ShowTitleBG { get => showTitleBG; set { showTitleBG = value;OnPropertyChanged("ShowTitleBG"); } }
        private Brush showBG;

        public Brush ShowBG { get => showBG; set { showBG = value;OnPropertyChanged("ShowBG"); } }

        private Brush showBdBG;

        public Brush ShowBdBG { get => showBdBG; set { showBdBG = value; OnPropertyChanged("ShowBdBG"); } }

        private Thickness cancelBtnThickness;

        public Thickness CancelBtnThickness { get => cancelBtnThickness; set { cancelBtnThickness = value;OnPropertyChanged("CancelBtnThickness"); } }
        private Thickness okBtnThickness;

        public Thickness OkBtnThickness { get => okBtnThickness; set { okBtnThickness = value;OnPropertyChanged("OkBtnThickness"); } }

        private Visibility okVisibility;

        public Visibility OkVisibility { get => okVisibility; set { okVisibility = value;OnPropertyChanged("OkVisibility"); } }

        private Visibility successVisibility = Visibility.Collapsed;

        public Visibility SuccessVisibility { get => successVisibility; set { successVisibility = value; OnPropertyChanged("SuccessVisibility"); } }

        private Visibility failVisibility;

        public Visibility FailVisibility { get => failVisibility; set { failVisibility = value; OnPropertyChanged("FailVisibility"); } }

        /// <summary>
        /// Each read builds a new RelayCommand around the handler; the command holds no state of
        /// its own.
        /// </summary>
        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(new Action(CloseClick));
            }

        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(new Action(CancelClick));
            }

        }


        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                return new RelayCommand(new Action(ConfirmClick));
            }

        }


        /// <summary>
        /// Example of the detail text: SecurityID 210205, Side "1" and OrderQty 3000 give "210205
        /// Bid 3000万". Any Side other than "1" shows Ofr.
        /// </summary>
        public void Init(SendPriceWarnView ownWindow
            , NewOrderSingle order , List<TPlaceOrderResult> orderResults)
        {
            _myWindow = ownWindow;
            _sendOrder = order;
            _placeOrderResult = orderResults;
            // The panel is not cleared here, so the cards are appended to whatever spRisk already
            // holds.
            StackPanel spRisk = (StackPanel)_myWindow.FindName("spRisk");

            string detail = String.Format("{0} {1} {2}万", order.SecurityID, order.Side.Equals("1") ? BID : OFR, order.OrderQty);

            foreach (var riskItem in orderResults)
            {
                SendPriceRiskView riskView = new SendPriceRiskView();
                spRisk.Children.Add(riskView);
                RiskDetailPo riskDetail = new RiskDetailPo();
                riskView.DataContext = riskDetail;
                riskDetail.RiskVisibility = Visibility.Visible;
                riskDetail.ParamVisibility = Visibility.Collapsed;
                // Code "10001" gets the warning labels and "10002" gets the prohibition labels.
                // Any other code leaves RiskName and RiskType unset but still produces a card with
                // the detail and the reason.
                if (riskItem.Code.Equals("10001"))
                {
                    riskDetail.RiskName = RISK_REMIND;
                    riskDetail.RiskType = RISK_REMIND_VAL;
                }
                else if (riskItem.Code.Equals("10002"))
                {
                    riskDetail.RiskName = RISK_STOP;
                    riskDetail.RiskType = RISK_STOP_VAL;
                    Title = RISK_PARAM_TITLE;
                }
            
                riskDetail.Detail = detail;
                riskDetail.TwoVisibility = Visibility.Visible;
                riskDetail.RiskReason = riskItem.Reason;
                
                riskDetail.ShowBorderBG = (Brush)_myWindow.FindResource("ColorBrush.Red7");
            }

            Title = RISK_TITLE;
            ShowBdBG = (Brush)_myWindow.FindResource("ColorBrush.Red7");
            CancelBtnThickness = new Thickness(110, 0, 0, 0);
            okBtnThickness = new Thickness(0, 0, 60, 0);
            ShowTitleBG = (Brush)_myWindow.FindResource("ColorBrush.Red14");
            ShowBG = (Brush)_myWindow.FindResource("ColorBrush.Red15");

            if (_myWindow != null)
            {
                // 207 for the first card plus 140 for each further card; for example, 3 results
                // give 207 + 280 = 487.
                _myWindow.Height = 207 + (orderResults.Count - 1) * 140;
            }

        }

        /// <summary>
        /// Second overload, built from a server reply. A failed deserialize is swallowed and leaves
        /// orderResults null, which sends control to the success-or-nothing branch below.
        /// </summary>
        public void Init(SendPriceWarnView ownWindow, BaseReplyPo resp, NewOrderSingle order)
        {
            _myWindow = ownWindow;
            RiskTxt = resp.Msg;
            _sendOrder = order;

            List<TPlaceOrderResult> orderResults = null;
            try
            {
                if(resp.Msg != null)
                {
                    orderResults = MsgHelper.Deserialize<List<TPlaceOrderResult>>(resp.Msg);
                }
               
            }
            catch (Exception e)
            {
            }

            
            StackPanel spRisk = (StackPanel)_myWindow.FindName("spRisk");
            // Clearing first means a repeated Init replaces the cards instead of stacking them.
            spRisk.Children.Clear();
            int riskCount = 0;
            // Null-tolerant detail text: a null order gives an empty string, null parts become
            // empty, and a null Side shows Ofr.
            var detail = order == null ? string.Empty:  String.Format("{0} {1} {2}万",order.SecurityID??"", (order.Side ?? "").Equals("1") ? BID : OFR, order.OrderQty??"");
            if (orderResults != null)
            {
                foreach (var riskItem in orderResults)
                {
                    SendPriceRiskView riskView = new SendPriceRiskView();
                    spRisk.Children.Add(riskView);
                    riskCount++;

                    RiskDetailPo riskDetail = new RiskDetailPo();
                    riskView.DataContext = riskDetail;
                    // Title is reset on every item, so after the loop the title reflects only the
                    // last item: it is RISK_PARAM_TITLE only if the last item has code "10003".
                    Title = RISK_TITLE;
                    riskDetail.RiskVisibility = Visibility.Visible;
                    riskDetail.ParamVisibility = Visibility.Collapsed;
                    // OkVisibility starts as Visible (the enum's default value). Once a "10002" or
                    // "10003" item hides OK, no later item shows it again. "10003" swaps the risk
                    // layout for the field-check layout.
                    if (riskItem.Code.Equals("10001"))
                    {
                        riskDetail.RiskName = RISK_REMIND;
                        riskDetail.RiskType = RISK_REMIND_VAL;
                    }
                    else if (riskItem.Code.Equals("10002"))
                    {
                        riskDetail.RiskName = RISK_STOP;
                        riskDetail.RiskType = RISK_STOP_VAL;
                        OkVisibility = Visibility.Collapsed;
                        CancelBtnThickness = new Thickness(0);
                    }
                    else if (riskItem.Code.Equals("10003"))
                    {
                        riskDetail.RiskName = RISK_PARAM;
                        riskDetail.RiskVisibility = Visibility.Collapsed;
                        riskDetail.ParamVisibility = Visibility.Visible;
                        Title = RISK_PARAM_TITLE;
                        OkVisibility = Visibility.Collapsed;
                    }


                    riskDetail.Detail = detail;
                    // Unlike the first overload, the second line of the card stays hidden here.
                    riskDetail.TwoVisibility = Visibility.Collapsed;
                    riskDetail.RiskReason = riskItem.Reason;

                    riskDetail.ShowBorderBG = (Brush)_myWindow.FindResource("ColorBrush.Gray20");
                    ShowBdBG = (Brush)_myWindow.FindResource("ColorBrush.Gray20");
                    // Cancel gets the 90 right margin only while OK is still shown. An earlier
                    // "10002" item has already set it to 0.
                    if(OkVisibility == Visibility.Visible)
                    {
                        CancelBtnThickness = new Thickness(0, 0, 90, 0);
                    }
                    okBtnThickness = new Thickness(80, 0, 0, 0);
                    ShowTitleBG = (Brush)_myWindow.FindResource("ColorBrush.Gray18");
                    ShowBG = (Brush)_myWindow.FindResource("ColorBrush.Gray13");
                }

                // 267 for the first card plus 200 for each further card; for example, 2 parsed
                // results give 467.
                _myWindow.Height = 267 + (riskCount - 1) * 200;
            }
            else
            {

                // With no parsed results, a successful reply shows a single empty card as a
                // compact 283x74 success notice. Otherwise no card is added and the window keeps
                // its size.
                if (resp.IsSuccess())
                {
                    SendPriceRiskView riskView = new SendPriceRiskView();
                    spRisk.Children.Add(riskView);
                    riskCount++;

                    RiskDetailPo riskDetail = new RiskDetailPo();
                    riskView.DataContext = riskDetail;
                    Title = RISK_TITLE;

                    riskDetail.RiskVisibility = Visibility.Visible;
                    riskDetail.ParamVisibility = Visibility.Collapsed;

                    _myWindow.Height = 74;
                    _myWindow.Width = 283;
                    CancelBtnThickness = new Thickness(0);

                    SuccessVisibility = Visibility.Visible;
                    FailVisibility = Visibility.Collapsed;
                }

            }

        }

        /// <summary>
        /// CloseClick and CancelClick behave the same: they report isCancel true and isDoubleCheck
        /// false, move focus back to the owner, then close.
        /// </summary>
        private void CloseClick()
        {
            _myWindow.OnClose(_myWindow, true, false);
            if (_myWindow.Owner != null)
            {
                _myWindow.Owner.Focus();
            }
            _myWindow.Close();

        }
        private void CancelClick()
        {
            _myWindow.OnClose(_myWindow, true, false);
            if (_myWindow.Owner != null)
            {
                _myWindow.Owner.Focus();
            }
            _myWindow.Close();

        }

        /// <summary>
        /// Passes both flags through to OnClose; unlike the click handlers, it does not move focus
        /// to the owner.
        /// </summary>
        private void CancelWin(bool isCancel, bool isDoubleCheck)
        {
            _myWindow.OnClose(_myWindow, isCancel, isDoubleCheck);
            _myWindow.Close();
        }

        /// <summary>
        /// Collects the DoubleWarn items from RiskTxt. If there are any, it opens a new
        /// SendPriceWarnView with only those items and the same order, sharing this window's
        /// subscription. Returning true tells ConfirmClick to close this window instead of placing
        /// the order.
        /// </summary>
        private bool DoubleCheck()
        {
            bool hasDoubleCheck = false;
            List<TPlaceOrderResult> orderResults = null;
            try
            {
                orderResults = MsgHelper.Deserialize<List<TPlaceOrderResult>>(this.RiskTxt);
            }
            catch (Exception e) { }

            if (orderResults != null && orderResults.Count > 0)
            {

                List<TPlaceOrderResult> doubleCheckList = new List<TPlaceOrderResult>();
                foreach (var riskItem in orderResults)
                {
                    if (riskItem.DoubleWarn)
                    {
                        hasDoubleCheck = true;
                        doubleCheckList.Add(riskItem);
                    }
                }


                if (doubleCheckList.Count > 0)
                {
                    SendPriceWarnView warnView = new SendPriceWarnView(doubleCheckList, _sendOrder);
                    warnView.SetSubscribe(_myWindow.GetSubscribe());
                    warnView.Show();
                }

            }
            return hasDoubleCheck;
        }

        /// <summary>
        /// Returns the RequestID of the first parsed result, or an empty string when parsing fails
        /// or yields no items.
        /// </summary>
        private String GetStrategyOrderId()
        {
            String strategyOrderId = string.Empty;         
            List<TPlaceOrderResult> orderResults = null;
            try
            {
                orderResults = MsgHelper.Deserialize<List<TPlaceOrderResult>>(this.RiskTxt);
            }
            catch (Exception e) { }

            if (orderResults != null && orderResults.Count > 0)
            {
              
                foreach (var riskItem in orderResults)
                {
                    strategyOrderId = riskItem.RequestID;
                    break;
                }
    
            }
            return strategyOrderId;
        }
        /// <summary>
        /// Order of steps: disable OK so repeated clicks cannot resubmit, run the double check, and
        /// only then stamp the order and send it.
        /// </summary>
        private void ConfirmClick()
        {

            //窗体不让点击
            var btnOk = this._myWindow.FindName("btnOk");
            if (btnOk != null)
            {
                var button = btnOk as Button;
                if (button != null)
                {
                    button.IsEnabled = false;
                }
            }

            //触发双检
            bool hasDoubleCheck = this.DoubleCheck();
            if (hasDoubleCheck)
            {
                CancelWin(true, hasDoubleCheck);
                return;
            }


            if (_placeOrderResult != null && _placeOrderResult.Count > 0)
            {
                // The first Init supplies _placeOrderResult; the second Init only leaves RiskTxt,
                // so the id is re-parsed from that.
                this._sendOrder.StrategyOrderId=_placeOrderResult[0].RequestID;
            }
            else
            {
                this._sendOrder.StrategyOrderId = GetStrategyOrderId();
            }
            LogHelper.Info($"Send risk order, StrategyOrderId:{this._sendOrder.StrategyOrderId}");
            this._sendOrder.RiskManualCk = "2";
            // PlaceOrder runs on a pool thread so the dialog does not freeze. The window work goes
            // back through the Dispatcher because WPF windows may only be touched on their UI
            // thread.
            System.Threading.ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    var result = OrdersHandler.Instance.PlaceOrder(this._sendOrder);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (result != null && result.IsSuccess())
                        {
                            // On success, a new dialog built from the reply is shown, owned by the
                            // main window. This window closes in either case, with isCancel false.
                            // If PlaceOrder throws, the error is only logged, and this window
                            // stays open with OK disabled.
                            var dialog = new SendPriceWarnView(result, this._sendOrder);
                            dialog.Owner = Application.Current.MainWindow;
                            dialog.Show();
                        }
                        CancelWin(false, false);
                    }));
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }

            });



        }

    }

    /// <summary>
    /// Binding source for one risk card; every setter raises change notification. Both Init
    /// overloads make exactly one of RiskVisibility and ParamVisibility Visible per card, which
    /// selects either the risk layout or the field-check layout.
    /// </summary>
    public class RiskDetailPo : BaseViewModel
    {
        private string riskName;
        public string RiskName { get => riskName; set { riskName = value;OnPropertyChanged("RiskName"); } }

        private string detail;

        public string Detail { get => detail; set { detail = value; OnPropertyChanged("Detail"); } }

        private Visibility twoVisibility;

        public Visibility TwoVisibility { get => twoVisibility; set { twoVisibility = value;OnPropertyChanged("TwoVisibility"); } }

        private string riskType;

        public string RiskType { get => riskType; set { riskType = value;OnPropertyChanged("RiskType"); } }
        private string riskReason;

        public string RiskReason { get => riskReason; set { riskReason = value;OnPropertyChanged("RiskReason"); } }
        private Brush showBorderBG;

        public Brush ShowBorderBG { get => showBorderBG; set { showBorderBG = value; OnPropertyChanged("ShowBorderBG"); } }
        private Visibility riskVisibility;

        /// <summary>
        /// 风控
        /// </summary>
        public Visibility RiskVisibility { get => riskVisibility; set { riskVisibility = value;OnPropertyChanged("RiskVisibility"); } }
        private Visibility paramVisibility;

        /// <summary>
        /// 字段效验
        /// </summary>
        public Visibility ParamVisibility { get => paramVisibility; set { paramVisibility = value; OnPropertyChanged("ParamVisibility"); } }
    }
}
