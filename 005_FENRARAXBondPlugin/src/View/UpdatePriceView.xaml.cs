/*
 * Lets the user edit the side, security, price, amount, settlement, whole-fill flag and
 * counterparty of an existing order, then submits the change. The caller hands in the order and a
 * cancel request through orderUpdate before the window loads. On Loaded, the order's fields are
 * copied into the controls and a background credit query starts; its result comes back on the UI
 * thread and fills the counterparty list. On submit, OrderCheck validates the form,
 * GetNewOrderSingle writes the control values back into the same order object, and ModifyOrders
 * sends it with a callback that shows the result.
 */
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FENRARA.Common.Model;
using FENRARA.Frame;
using FENRARA.Frame.Utils;
using FENRARA.Common.Utils;
using Ats.Foundation.Utils;
using FENRARA.Frame.UI;
using FENRARA.Common.Handler.Admin;
using OrderCancelRequest = FENRARA.Common.Model.TBook.OrderCancelRequest;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.Common.Model.Base;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// UpdatePriceView.xaml 的交互逻辑
    /// </summary>
    public partial class UpdatePriceView : Window
    {
        /// <summary>
        /// Controls are filled on Loaded rather than here, because OldOrder is only set by
        /// orderUpdate after construction.
        /// </summary>
        public UpdatePriceView()
        {
            InitializeComponent();
            Loaded += UpdatePriceView_Loaded;
        }

        List<string> ListSecurity = new List<string>();
        /// <summary>
        /// The order being modified, edited in place, so GetNewOrderSingle returns this same object
        /// carrying the new values.
        /// </summary>
        NewOrderSingle OldOrder;
        /// <summary>
        /// Sent along with the modification; orderUpdate replaces it, and GetNewOrderSingle gives
        /// it the selected venue id and algo name.
        /// </summary>
        OrderCancelRequest cancelPo = new OrderCancelRequest();
        /// <summary>
        /// Distinct full names from the credit query; only its count is read here, to decide
        /// whether to build the counterparty list.
        /// </summary>
        List<string> ListCredit = new List<string>();
        BidirectionalMapping<string, string> dicCredit = new BidirectionalMapping<string, string>();
        /// <summary>
        /// Credit rows from the last query; InitSecurity filters these by name and flag.
        /// </summary>
        private List<CustCreditPo> ListCustCredit = new List<CustCreditPo>();
        List<RadioButton> listBtnSecurity = new List<RadioButton>();
        /// <summary>
        /// Pairs each maker party id with its short name, so cmTrade shows names while the order
        /// stores ids.
        /// </summary>
        BidirectionalMapping<string, string> dicSecurity = new BidirectionalMapping<string, string>();
     


        private string strNewLabel0 = "";
        /// <summary>
        /// Two ckSubmit clicks closer together than this count as a double click.
        /// </summary>
        private const int DoubleClickTime = 300; // 双击时间间隔，单位毫秒
        /// <summary>
        /// MinValue ensures the first click can never count as the second half of a double click.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;

        /// <summary>
        /// Folder under the application base directory where OpenFile looks for the agreement
        /// document.
        /// </summary>
        public string newUrl = AppDomain.CurrentDomain.BaseDirectory + "resources";

        /// <summary>
        /// Every step reads OldOrder, so orderUpdate must have run before the window is shown.
        /// </summary>
        private void UpdatePriceView_Loaded(object sender, RoutedEventArgs e)
        {
            /*改价处理*/
            if (OldOrder.Side.Equals("1"))
            {
                // Called with null arguments only to apply the buy styling; the handler sets Side
                // to "1" again, so the side is unchanged.
                BidBtn_PreviewMouseUp(null, null);
            }
            else
            {
                OfrBtn_PreviewMouseUp(null, null);
            }
            Search_TextBox.SearchText = OldOrder.SecurityID;
            // Reformats the stored price to four decimals, e.g. "101.5" becomes "101.5000"; N4
            // also adds culture-dependent group separators at 1000 and above.
            this.textPrice.Text = Convert.ToDecimal(OldOrder.Price).ToString("N4");
            this.AmountTxt.Text = OldOrder.OrderQty;
            // Settlement codes "1", "2" and "3" map to list positions 0–2, and any other code maps
            // to the dated option at position 4; position 3 is never selected here.
            if (OldOrder.SettlType.Equals("1"))
            {
                this.SettlTypeListBox.SelectedIndex = 0;
            }
            else if (OldOrder.SettlType.Equals("2"))
            {
                this.SettlTypeListBox.SelectedIndex = 1;
            }
            else if (OldOrder.SettlType.Equals("3"))
            {
                this.SettlTypeListBox.SelectedIndex = 2;
            }
            else
            {
                if (OldOrder.SettlType.Contains("+"))
                {
                    // A dated code has the form written by getSetter, "MM.dd+N": the part before
                    // '+' goes to datePicker and N becomes cbSettle's index.
                    datePicker.Text = OldOrder.SettlType.Split('+')[0];
                    cbSettle.SelectedIndex = CommonUtils.ConvertToInt(OldOrder.SettlType.Split('+')[1]);
                }

                // The dated option is selected even when the code has no "+", in which case the
                // date controls keep their defaults.
                this.SettlTypeListBox.SelectedIndex = 4;
                this.T4TimeSlt.Visibility = Visibility.Visible;
            }
            /*     判断是否为部分成交   */
            CheckPrice.IsChecked = OldOrder.WholeFlag == "1" ? true : false;
            // The credit query runs on a pool thread so loading doesn't wait for it.
            ThreadPool.QueueUserWorkItem(o => BindCredit());
            /*      订单确认本地测试勾选状态   */
            this.ckSubmit.IsChecked = false;
            // Preview labels are filled once here; the TextChanged handlers keep NewLabel1 and
            // NewLabel2 current afterwards.
            this.NewLabel0.Content = "我方询价";
            this.NewLabel1.Content = Search_TextBox.SearchText + " " + AmountTxt.Text;
            this.NewLabel2.Content = "@" + textPrice.Text;
            // Past dates can't be picked for a dated settlement.
            this.datePicker.BlackoutDates.AddDatesInPast();
        }

        /// <summary>
        /// Queries credit rows for the user's institution on the calling pool thread, then fills
        /// the lists inside Dispatcher.InvokeAsync so controls are touched only on the UI thread.
        /// </summary>
        private void BindCredit()
        {
            ListCredit.Clear();
            dicCredit.Clear();
            TCustCreditPos replyPo = AdminHandler.Instance.QueryCustCredit(LocalEnv.UserInfo.InstitutionShortname);
            this.Dispatcher.InvokeAsync(() =>
            {
                // A null reply or null Datas leaves ListCredit empty, so InitSecurity isn't called
                // and cmTrade stays unfilled.
                if (replyPo != null && replyPo.Datas != null)
                {
                    foreach (var item in replyPo.Datas)
                    {
                        // Rows without a full name are skipped; a repeated name is kept once in
                        // ListCredit, while each row still adds its own pair to dicCredit.
                        if (item.FULL_NAME_CN != null)
                        {
                            if (!ListCredit.Contains(item.FULL_NAME_CN))
                            {
                                ListCredit.Add(item.FULL_NAME_CN);
                            }
                            dicCredit.Add(item.TakerAccountPARTYID, item.FULL_NAME_CN);
                        }
                    }
                    ListCustCredit = replyPo.Datas;
                }
                if (ListCredit.Count > 0)
                {
                    InitSecurity(OldOrder.PartyName);
                }
            });
        }

        /// <summary>
        /// Builds the counterparty list from rows whose full name matches and whose flag is "Y",
        /// skipping rows without a maker party id. For example, two matching rows with maker ids A
        /// and B put two short names into cmTrade. The shown text is then set to the name paired
        /// with the order's current venue.
        /// </summary>
        private void InitSecurity(string strCreditName)
        {
            dicSecurity.Clear();
            listBtnSecurity.Clear();
            ListSecurity.Clear();
            var partyCredits = ListCustCredit.Where(t => t.FULL_NAME_CN == strCreditName && t.flag =="Y").ToList();
            if (partyCredits != null && partyCredits.Count > 0)
            {
                foreach (var item in partyCredits)
                {
                    if (item.MakerPARTYID != null)
                    {
                        if (item.FULL_NAME_CN == strCreditName)
                        {
                            ListSecurity.Add(item.MAKER_SHORTNAME_CN);
                            dicSecurity.Add(item.MakerPARTYID, item.MAKER_SHORTNAME_CN);
                        }
                    }

                }
            }
            cmTrade.ItemsSource = ListSecurity;
            cmTrade.Text = dicSecurity.GetT2(this.OldOrder.Venues);
        }


        /// <summary>
        /// Must be called before the window loads; it stores the order to modify and its cancel
        /// request.
        /// </summary>
        public void orderUpdate(PriceMatchParam priceMatchParam, OrderCancelRequest cancelPos)
        {
            cancelPo = cancelPos;
            OldOrder = priceMatchParam.OldOrder;
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held, which this handler guarantees.
            this.DragMove();
        }

        /// <summary>
        /// Switches to buy: bid colours on, offer side cleared, the buy text-box style applied to
        /// the price and amount boxes, and OldOrder.Side set to "1". Neither argument is read, so
        /// Loaded can pass nulls.
        /// </summary>
        private void BidBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            uiBidBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D1484D"));
            uiBidBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#10D1484D"));
            uiBidBtn.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D1484D"));
            uiOfrBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
            uiOfrBorder.Background = new SolidColorBrush(Colors.Transparent);
            uiOfrBtn.Foreground = new SolidColorBrush(Colors.White);
            uiPriceBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D1484D"));
            uiPriceBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#10D1484D"));

            // The pack URI is loaded into a new dictionary on each call; the "as" cast leaves the
            // style null if the key is absent.
            ResourceDictionary rd = new ResourceDictionary() { Source = new Uri("pack://application:,,,/FENRARA.Garriza.Plugin;component/Framework/Styles/Client.UI.xaml", UriKind.RelativeOrAbsolute) };
            Style sendPriceTextBox = rd["BidSendPriceTextBox"] as Style;
            AmountTxt.Style = sendPriceTextBox;
            textPrice.Style = sendPriceTextBox;

            strNewLabel0 = "我方买" + ' ';
            OldOrder.Side = "1";
        }

        /// <summary>
        /// Mirror of BidBtn_PreviewMouseUp for sell: offer colours, OfrSendPriceTextBox style and
        /// Side "2".
        /// </summary>
        private void OfrBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            uiBidBorder.BorderBrush = new SolidColorBrush(Colors.Transparent);
            uiBidBorder.Background = new SolidColorBrush(Colors.Transparent);
            uiBidBtn.Foreground = new SolidColorBrush(Colors.White);
            uiOfrBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#03BF7B"));
            uiOfrBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#50232D37"));
            uiOfrBtn.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#03BF7B"));
            uiPriceBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#03BF7B"));
            uiPriceBorder.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#50232D37"));

            ResourceDictionary rd = new ResourceDictionary() { Source = new Uri("pack://application:,,,/FENRARA.Garriza.Plugin;component/Framework/Styles/Client.UI.xaml", UriKind.RelativeOrAbsolute) };
            Style sendPriceTextBox = rd["OfrSendPriceTextBox"] as Style;
            AmountTxt.Style = sendPriceTextBox;
            textPrice.Style = sendPriceTextBox;

            strNewLabel0 = "我方卖" + ' ';
            OldOrder.Side = "2";
        }

        /// <summary>
        /// Each amount preset is a multiple of 1000, so it passes OrderCheck's amount rules.
        /// </summary>
        private void btnOne_Click(object sender, RoutedEventArgs e)
        {
            AmountTxt.Text = "1000";
        }

        private void btnThree_Click(object sender, RoutedEventArgs e)
        {
            AmountTxt.Text = "3000";
        }

        private void btnFive_Click(object sender, RoutedEventArgs e)
        {
            AmountTxt.Text = "5000";
        }
        /// <summary>
        ///     按键校验系列代码，小数保留4位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The Tag string picks the rules: "1" base price, "2" spread, "3" fraction, "4" days,
            // each with its own characters and range.
            TextBox pTextBox = sender as TextBox;
            string pType = pTextBox.Tag as string;
            Regex regex = null;
            switch (pType)
            {
                case "1":
                case "3":
                case "4":
                    // Types 1, 3 and 4 allow digits only, so "." and "-" never reach the later
                    // checks for them.
                    regex = new Regex("^[0-9]+$"); //价格 整数
                    break;
                case "2":
                    regex = new Regex(@"^[0-9.-]+$"); // 利差是小数
                    break;
                default:
                    break;
            }
            // e.Text holds only the newly typed characters; setting Handled drops the keystroke.
            e.Handled = !regex.IsMatch(e.Text);
            if (e.Handled)
            {
                //文本格式错误直接退出
                return;
            }

            //以下用于小数保留位数监控
            int maxValue = 1000;
            // Default range is ±1000; type "4" keeps 1000 as its upper bound and raises the lower
            // bound to 1.
            int minValue = -1000;
            if (pType == "1") //基础价格
            {
                maxValue = 1000000;
                minValue = 1;
            }
            else if (pType == "2")//利差
            {
                maxValue = 9999;
                minValue = -100;
            }
            else if (pType == "3")//分数
            {
                maxValue = 120;
                minValue = 1;
            }
            else if (pType == "4")//天数
            {
                minValue = 1;
            }

            string txt = pTextBox.Text;//输入之前的值
            string[] items;
            decimal d;
            // A second "." or "-" is refused wherever the caret is, e.g. typing "." into "1.5".
            if ((txt.Contains(".") && e.Text.Equals(".")) || (txt.Contains("-") && e.Text.Equals("-")))
            {
                //已存在小数点，禁止继续输入小数点；已存在-，禁止继续输入负号-
                e.Handled = true;
                return;
            }

            string selectStr = pTextBox.SelectedText;//选中的字符串
            // With everything selected, the typed text replaces it, so only e.Text is
            // range-checked: for type "3" (1–120), typing "0" gives 0 and is refused. An empty box
            // also lands here, since both lengths are 0.
            if (selectStr.Length == txt.Length)
            {
                //全选直接判断数值是否越界
                d = 0;
                if (decimal.TryParse(e.Text, out d))
                {
                    if (d > maxValue || d < minValue)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
            {
                if (selectStr.Length > 0)
                {
                    //选中一部分文本
                    string preStr = txt.Substring(0, pTextBox.SelectionStart);
                    // Rebuilds the text as it would look after replacing the selection: "1234"
                    // with "23" selected and "9" typed gives "194".
                    string nextStr = txt.Substring(pTextBox.SelectionStart + selectStr.Length, txt.Length - pTextBox.SelectionStart - selectStr.Length);
                    // Text that doesn't parse, such as a lone "-", is let through; only parsable
                    // values are range-checked.
                    if (decimal.TryParse($"{preStr}{e.Text}{nextStr}", out d))
                    {
                        if (d > maxValue || d < minValue)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else
                {
                    //判断插入后的值是否越界
                    var insertIndex = pTextBox.SelectionStart;
                    // For type "1", typing "9" at the end of "999999" gives 9999999, above
                    // 1000000, so the key is refused.
                    txt = txt.Insert(insertIndex, e.Text);
                    d = 0;
                    if (decimal.TryParse(txt, out d))
                    {
                        if (d > maxValue || d < minValue)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    // Counts the digits after the point: "12.3456" plus "7" gives "34567", five
                    // digits, so the key is refused. This check runs only when nothing is
                    // selected.
                    items = txt.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                    if (items != null && items.Length > 1 && decimal.TryParse(items[1], out d))
                    {
                        //小数点后保留4位
                        if (items[1].Length > 4)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 屏蔽空格键和粘贴
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+V is blocked so pasted text can't bypass the PreviewTextInput checks. Space is
            // blocked because a WPF TextBox doesn't route it through PreviewTextInput.
            if (((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.V)) ||
                e.KeyboardDevice.IsKeyDown(Key.Space))
            {
                e.Handled = true;
                return;
            }
        }

        private void UpdatePrice()
        {
            // OrderCheck returns true when the form is invalid, after it has already shown a
            // message.
            if (OrderCheck())
            {
                return;
            }

            var newOrderSingle = GetNewOrderSingle();
            // The reply goes to UpdatePriceCallBack; the request is keyed by the order's
            // StrategyOrderId and carries cancelPo.
            OrdersHandler.Instance.ModifyOrders(newOrderSingle, newOrderSingle.StrategyOrderId, new Action<ModifyOrdersReply>(UpdatePriceCallBack), cancelPo);
        }

        /// <summary>
        /// 获取修改订单实体
        /// </summary>
        /// <returns></returns>
        private NewOrderSingle GetNewOrderSingle()
        {
            // cmTrade shows the short name; dicSecurity maps it back to the party id sent as
            // Venues on both the cancel request and the order.
            cancelPo.Venues = dicSecurity.GetT1(cmTrade.Text);
            cancelPo.AlgoName = "CROSS";
           
            // Fixed routing and order-type fields are overwritten on each call, before the
            // user-edited fields are copied in.
            OldOrder.AlgoName = "CROSS";
            OldOrder.VenuesSelectF = "2";
            OldOrder.VenueTypeGW = "INNER";
            OldOrder.PartyOrderSource = "POMT";
            OldOrder.MarketIndicator = "4";
            OldOrder.OrdType = "2";
            OldOrder.PartySubID = LocalEnv.UserInfo.UserName;
            OldOrder.PartySubName = LocalEnv.UserInfo.FullName;
            OldOrder.SecurityID = Search_TextBox.SearchText;
            OldOrder.Venues = dicSecurity.GetT1(cmTrade.Text);
            OldOrder.Price = textPrice.Text;
            OldOrder.OrderQty = AmountTxt.Text;
            getSetter();
            OldOrder.WholeFlag = CheckPrice.IsChecked == true ? "1" : "0";

            // Returns the same OldOrder instance; each call re-reads the controls into it.
            return OldOrder;
        }

        /// <summary>
        /// 订单检查
        /// </summary>
        /// <returns></returns>
        private bool OrderCheck()
        {
            // Checks run in order and stop at the first failure. Amount rules: 1000 passes
            // (remainder 0), 1500 fails with remainder 500, and 500 fails the minimum.
            if (Search_TextBox.SearchText == null)
            {
                ShowMessage("请先选择债券");
                return true;
            }
            if (ckSubmit.IsChecked == false)
            {
                ShowMessage("勾选同意协议,才能提交订单");
                return true;
            }
            if (string.IsNullOrEmpty(cmTrade.Text))
            {
                ShowMessage("请选择一个交易对手!");
                return true;
            }
            if (string.IsNullOrEmpty(textPrice.Text) || CommonUtils.ConvertToDecimal(textPrice.Text) <= 0M)
            {
                ShowMessage("请输入价格!");
                return true;
            }

            if (string.IsNullOrEmpty(AmountTxt.Text))
            {
                ShowMessage("请输入交易量!");
                AmountTxt.Focus();
                return true;
            }

            if (CommonUtils.ConvertToInt(AmountTxt.Text) < 1000)
            {
                ShowMessage("交易量必须大于1000!");
                AmountTxt.Focus();
                return true;
            }

            if (CommonUtils.ConvertToInt(AmountTxt.Text) % 1000 > 0)
            {
                ShowMessage("交易量必须是1000的整数倍!");
                AmountTxt.Focus();
                return true;
            }

            return false;
        }

        /// <summary>
        /// ShowDialog blocks until the warning is closed, so callers continue only after that.
        /// </summary>
        private void ShowMessage(string message)
        {
            MessageBoxGUI2 guiWindow = new MessageBoxGUI2();
            guiWindow.setWarnMsg(message, true);
            guiWindow.ShowDialog();
        }

        /// <summary>
        /// Reverses the mapping in Loaded: positions 0–2 give "1"–"3"; position 4 gives the date as
        /// MM.dd followed by cbSettle's text without "T", so "T+1" adds "+1"; any other position
        /// gives an empty code.
        /// </summary>
        private void getSetter()
        {
            if (this.SettlTypeListBox.SelectedIndex == 0)
            {
                OldOrder.SettlType = "1";
            }
            else if (this.SettlTypeListBox.SelectedIndex == 1)
            {
                OldOrder.SettlType = "2";
            }
            else if (this.SettlTypeListBox.SelectedIndex == 2)
            {
                OldOrder.SettlType = "3";
            }
            else if (this.SettlTypeListBox.SelectedIndex == 4) //T+N
            {
                OldOrder.SettlType = CommonUtils.ConvertToDateTime(datePicker.Text).ToString("MM.dd") + cbSettle.Text.Replace("T", "");
            }
            else
            {
                OldOrder.SettlType = "";
            }
        }

        private void UpdatePriceCallBack(ModifyOrdersReply reply)
        {
            // The UI work is posted to the application dispatcher, so the reply can be handled
            // whatever thread delivers it.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
            {
                // Code "10000" or IsSuccess() counts as success; otherwise the reply's message is
                // shown modally.
                if (reply.Code == "10000" || reply.IsSuccess())
                {
                    var view = new SendPriceWarnView(reply, GetNewOrderSingle());
                    //位置不能变
                    view.Owner = System.Windows.Application.Current.MainWindow;
                    view.Show();
                }
                else
                {
                    MessageBoxGUI guiWindow = new MessageBoxGUI();
                    guiWindow.setWarnMsg(reply.Msg);
                    guiWindow.ShowDialog();
                }
            }));
        }

        /// <summary>
        /// OrderCheck runs here and again inside UpdatePrice; with unchanged input the second run
        /// also passes, so each message appears only once.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog stays open when OrderCheck stops the submit.
                // Exceptions are only logged, and the window then stays open.
                if (OrderCheck())
                {
                    return;
                }
                UpdatePrice();
                // The window closes right after the request is sent; the reply appears later in
                // its own window.
                this.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Error("UpdatePriceView" + ex);
            }
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// 选择交易对手时操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmTrade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmT = sender as ComboBox;
            // Rewrites the counterparty preview from the newly selected value.
            this.NewLabel3.Content = "对手：" + cmT.SelectedValue.ToString();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Cancel closes the window without sending anything.
            Close();
        }

       
        private void textPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            NewLabel2.Content = "@" + this.textPrice.Text;
        }

        private void AmountTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            NewLabel1.Content = Search_TextBox.SearchText + " " + this.AmountTxt.Text;
        }

        private void Search_TextBox_AfterSearch(BondsInfoPo bond)
        {
            // After a bond search, the amount preview is rebuilt with the new security code.
            NewLabel1.Content = Search_TextBox.SearchText + " " + this.AmountTxt.Text;
        }

        private void SettlTypeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Date controls are shown only for the dated option; Hidden keeps their layout space
            // reserved.
            if (this.SettlTypeListBox.SelectedIndex == 4)
            {
                this.T4TimeSlt.Visibility = Visibility.Visible;
            }
            else
            {
                this.T4TimeSlt.Visibility = Visibility.Hidden;
            }
        }

        private void ckSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Each click still toggles the box. Clicks at 0 ms and 250 ms differ by 250 ms, under
            // 300, so the document opens; the two toggles leave the box as it was.
            DateTime now = DateTime.Now;
            if ((now - _lastClickTime).TotalMilliseconds < DoubleClickTime)
            {
                OpenFile(newUrl);
            }
            // Updated on every click, so a third quick click opens the file again.
            _lastClickTime = now;
        }
        private void OpenFile(string fileName)
        {
            // The document is started through its file association with the "Open" verb; any start
            // failure shows a warning instead of propagating.
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = fileName + "\\SOLTERO-EUA.docx";
                p.StartInfo.Verb = "Open";
                p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                p.Start();
            }
            catch (Exception)
            {
                ShowMessage("找不到合适的应用程序来打开该文件。");
            }
        }

    }
}
