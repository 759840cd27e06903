/*
 * Fills a result window from an execution report, and Init must run first because it stores the
 * window that OkCommand later closes. Init overwrites the report's ExecType with a "venuestatus"
 * lookup result and then takes one of two paths. If the mapped type is "1" or "2", it shows the
 * execution panel, binds a new VenuesExecOrderView to a fresh ExecOrderPo and adds that view to
 * the window's "spExeOrder" panel. Any other type shrinks the window, shows the failure panel, and
 * fills the bindable ExecOrder along with a caption and a reason. ExecOrderPo holds the order
 * fields for both paths and raises change notifications.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Utils;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.View;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.ViewModel
{
    public class VenuesLookViewModel : ViewModelBase
    {
        /// <summary>
        /// 默认提示信息
        /// </summary>
        readonly string DEFAULT_TXT = "--";
        /// <summary>
        /// Window titles: EXEC_TITLE is used when the mapped ExecType is "1" or "2", and
        /// ORDER_TITLE for any other type.
        /// </summary>
        readonly string EXEC_TITLE = "成交回报";
        readonly string ORDER_TITLE = "订单信息";
        /// <summary>
        /// These become FailTxt: CANCEL when the mapped ExecType is "4", and EXECEPTION for any
        /// other non-execution type.
        /// </summary>
        readonly string CANCEL = "撤单原因";
        readonly string EXECEPTION = "异常原因";
        /// <summary>
        /// Init sets this with an "as" cast, so it is null if the owner is not a Window, and
        /// FindName, FindResource and Close would then throw.
        /// </summary>
        private Window _myWindow;
        private ExecOrderPo _execOrder;
        /// <summary>
        /// Only the failure path assigns this. On the execution path the order lives only in the
        /// added view's DataContext, so this keeps its earlier value.
        /// </summary>
        public ExecOrderPo ExecOrder
        {
            get { return _execOrder; }
            set
            {
                _execOrder = value;
                OnPropertyChanged(nameof(ExecOrder));
            }
        }
        private string _goodsCode = string.Empty;
        public string GoodsCode
        {
            get { return _goodsCode; }
            set
            {
                _goodsCode = value;
                OnPropertyChanged(nameof(GoodsCode));
            }
        }

        private string _shortname = string.Empty;
        public string Shortname
        {
            get { return _shortname; }
            set
            {
                _shortname = value;
                OnPropertyChanged(nameof(Shortname));
            }
        }

        private string _winTitle = string.Empty;
        /// <summary>
        /// 窗口标题
        /// </summary>
        public string WinTitle
        {
            get
            {
                return _winTitle;
            }
            set
            {
                _winTitle = value;
                OnPropertyChanged("WinTitle");
            }
        }

        private string _execId = string.Empty;
        public string ExecId
        {
            get { return _execId; }
            set
            {
                _execId = value;
                OnPropertyChanged(nameof(ExecId));
            }
        }

        private Visibility _execVisibility = Visibility.Collapsed;
        public Visibility ExecVisibility
        {
            get { return _execVisibility; }
            set
            {
                _execVisibility = value;
                OnPropertyChanged(nameof(ExecVisibility));
            }
        }

        private Visibility _failVisibility = Visibility.Collapsed;
        public Visibility FailVisibility
        {
            get { return _failVisibility; }
            set
            {
                _failVisibility = value;
                OnPropertyChanged(nameof(FailVisibility));
            }
        }

        private string _failTxt = string.Empty;
        /// <summary>
        ///  订单撤单 或者 异常临时保存显示
        /// </summary>
        public string FailTxt
        {
            get { return _failTxt; }
            set
            {
                _failTxt = value;
                OnPropertyChanged(nameof(FailTxt));
            }
        }

        private string _reason = string.Empty;
        /// <summary>
        /// 对应FailTxt的理由
        /// </summary>
        public string Reason
        {
            get { return _reason; }
            set
            {
                _reason = value;
                OnPropertyChanged(nameof(Reason));
            }
        }



        /// <summary>
        /// Each read builds a new RelayCommand, and running it before Init throws because _myWindow
        /// is still null.
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(new Action(() => { OnConfirmClick(); })); }
        }

        /// <summary>
        /// 处理“确定”按钮
        /// </summary>
        private void OnConfirmClick()
        {
            _myWindow.Close();
        }

        /// <summary>
        /// er and its Side must be non-null because Equals is called on them, and on the failure
        /// path FirmFlag must be non-null too.
        /// </summary>
        public void Init(FrameworkElement own, ExecutionReport er)
        {
            _myWindow = own as Window;
            // The mapped value replaces the raw one on the caller's report, and all the ExecType
            // tests below compare against it.
            er.ExecType = CommonMapUtil.FindEnum(er.ExecType, "venuestatus");
            if (er.ExecType.Equals("1") || er.ExecType.Equals("2"))
            {
                ExecVisibility = Visibility.Visible;
                FailVisibility = Visibility.Collapsed;
                GoodsCode = er.SecurityID;
                Shortname = er.Symbol;
                WinTitle = EXEC_TITLE;
                // If no element with this name is found, spExecOrder is null and Children.Add
                // throws. Binding the view before its fields are set still works, because each
                // ExecOrderPo setter raises PropertyChanged.
                var spExecOrder = _myWindow.FindName("spExeOrder") as System.Windows.Controls.StackPanel;
                var execOrder = new ExecOrderPo();
                var view = new VenuesExecOrderView();
                view.DataContext = execOrder;
                spExecOrder.Children.Add(view);
                ExecId = er.OrderID;
                // Prefers the last fill price and falls back to the order price when LastPx is
                // null or empty; for example, LastPx "" and Price "3.94" give "3.94".
                execOrder.Price = string.IsNullOrEmpty(er.LastPx) ? er.Price : er.LastPx;
                execOrder.Side = CommonMapUtil.FindEnum(er.Side, "side");
                // The brush choice tests the raw Side while the text shows the mapped value. A
                // Side other than "1" or "2" leaves SideBrush null.
                if (er.Side.Equals("1"))
                {
                    execOrder.SideBrush = (Brush)_myWindow.FindResource("ColorBrush.Orange5");
                }
                else if (er.Side.Equals("2"))
                {
                    execOrder.SideBrush = (Brush)_myWindow.FindResource("ColorBrush.Blue8");
                }
                execOrder.Amount = er.OrderQty;
                // An empty or null name is shown as "--".
                execOrder.Counterparty = string.IsNullOrEmpty(er.CounterPartyName) ? DEFAULT_TXT : er.CounterPartyName;
                execOrder.CounterpartyExchanger = string.IsNullOrEmpty(er.CounterPartySubName) ? DEFAULT_TXT : er.CounterPartySubName;
            }
            else
            {
                // Fixed height for the smaller failure layout.
                _myWindow.Height = 320;
                ExecVisibility = Visibility.Collapsed;
                FailVisibility = Visibility.Visible;
                WinTitle = ORDER_TITLE;
                ExecOrder = new ExecOrderPo();
                _execOrder.OrderId = er.OrderID;
                _execOrder.Settle = CommonMapUtil.FindEnum(er.SettlType, "settletype");
                // If the lookup yields null or empty, the raw settlement type is shown instead.
                if (string.IsNullOrEmpty(_execOrder.Settle))
                {
                    _execOrder.Settle = er.SettlType;
                }
                _execOrder.Side = CommonMapUtil.FindEnum(er.Side, "side");
                if (er.Side.Equals("1"))
                {
                    _execOrder.SideBrush = (Brush)_myWindow.FindResource("ColorBrush.Orange5");
                }
                else if (er.Side.Equals("2"))
                {
                    _execOrder.SideBrush = (Brush)_myWindow.FindResource("ColorBrush.Blue8");
                }
                _execOrder.Amount = er.OrderQty;
                _execOrder.Price = string.IsNullOrEmpty(er.LastPx) ? er.Price : er.LastPx;
                // Only "1" gives "firm"; any other value, including empty, gives "nonFirm".
                _execOrder.FirmType = er.FirmFlag.Equals("1") ? "firm" : "nonFirm";
                if (er.ExecType.Equals("4"))
                {
                    FailTxt = CANCEL;
                }
                else
                {
                    FailTxt = EXECEPTION;
                }
                // Shown next to FailTxt as its explanation; it is set even when the text is empty.
                Reason = er.RejectText;
            }
        }

    }

    /// <summary>
    /// A change-notifying holder of order fields, used both as a view's DataContext and as
    /// ExecOrder. Each setter raises PropertyChanged even when the value does not change.
    /// </summary>
    public class ExecOrderPo : ViewModelBase
    {


        private string _side;
        public string Side
        {
            get { return _side; }
            set
            {
                _side = value;
                OnPropertyChanged(nameof(Side));
            }
        }

        private Brush _sideBrush;
        public Brush SideBrush
        {
            get { return _sideBrush; }
            set
            {
                _sideBrush = value;
                OnPropertyChanged(nameof(SideBrush));
            }
        }



        private string _price;
        public string Price
        {
            get { return _price; }
            set
            {
                _price = value;
                OnPropertyChanged(nameof(Price));
            }
        }

        private string _amount;
        public string Amount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        private string _counterparty = string.Empty;
        public string Counterparty
        {
            get { return _counterparty; }
            set
            {
                _counterparty = value;
                OnPropertyChanged(nameof(Counterparty));
            }
        }

        private string _counterpartyExchanger = string.Empty;
        public string CounterpartyExchanger
        {
            get { return _counterpartyExchanger; }
            set
            {
                _counterpartyExchanger = value;
                OnPropertyChanged(nameof(CounterpartyExchanger));
            }
        }
        private string _orderId;
        public string OrderId
        {
            get { return _orderId; }
            set
            {
                _orderId = value;
                OnPropertyChanged(nameof(OrderId));
            }
        }

        private string _firmType;
        public string FirmType
        {
            get { return _firmType; }
            set
            {
                _firmType = value;
                OnPropertyChanged(nameof(FirmType));
            }
        }

        private string _settle;
        public string Settle
        {
            get { return _settle; }
            set { _settle = value; OnPropertyChanged(nameof(Settle)); }
        }
    }
}
