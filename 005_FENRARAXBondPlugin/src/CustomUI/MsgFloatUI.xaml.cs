/*
 * Shows one floating message card: Init copies a MsgPo's texts and brushes into the named
 * controls, picks the status text and button visibility from MsgType, Level, HeaderTitle,
 * readFlag, CloseBy, Detail and Venue, and then starts a 2-second color animation. FloatAction
 * restarts or stops that animation. When the animation completes, the storyboard is dropped and
 * OnStoryboardComplete reports true to listeners. The handle button opens an execution-reply,
 * no-firm or price-match window depending on ContentType, the acknowledge button queues a
 * background cancel or message update, and the look button opens the execution-reply window. Until
 * Init runs, msgPo and sb are null, so FloatAction and the handle and acknowledge buttons do
 * nothing.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ats.Foundation.Message;
using System.Windows;
using System.Windows.Media;
using FENRARA.Common.Handler.Inner;
using FENRARA.Common.Model;
using FENRARA.Common.Model.Inner;
using FENRARA.Common.Utils;
using System.Threading;
using FENRARA.Frame.Utils;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model.Admin;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.CustomUI
{
    public partial class MsgFloatUI : UserControl
    {
        /// <summary>
        /// Message shown by this card; set only by Init and read by every click handler.
        /// </summary>
        private MsgPo msgPo;

        /// <summary>
        /// Storyboard taken from the sbFloat resource; null before Init and again after it
        /// completes, which makes FloatAction do nothing.
        /// </summary>
        private Storyboard sb;

        /// <summary>
        /// Venue value that switches the card from the handle button to the look button when the
        /// message has a Detail.
        /// </summary>
        private readonly string IDB = "IDB";

        /// <summary>
        /// The Big value of a pair becomes the From color of the flash and the Small value becomes
        /// its To color, with the pair chosen by Level in Init.
        /// </summary>
        private Color _redBig = (Color)ColorConverter.ConvertFromString("#50E63034");
        private Color _redSmall = (Color)ColorConverter.ConvertFromString("#20E63034");
        private Color _orangeBig = (Color)ColorConverter.ConvertFromString("#282828");
        private Color _orangeSmall = (Color)ColorConverter.ConvertFromString("#50282828");
        private Color _redBest = (Color)ColorConverter.ConvertFromString("#E63034");
        private Color _orangeBest = (Color)ColorConverter.ConvertFromString("#ED6D00");

        public MsgFloatUI()
        {
            InitializeComponent();
        }

        public void Init(MsgPo msgPo)
        {
            this.msgPo = msgPo;
            // FindResource throws if no sbFloat resource can be found, so the control's resources
            // must define it.
            sb = (Storyboard)this.FindResource("sbFloat");

            ColorAnimation cAnimation = new ColorAnimation();
            cAnimation.Duration = TimeSpan.FromSeconds(2);
            // The storyboard's children are cleared and replaced so each Init leaves exactly one
            // 2-second color animation in it, whatever the resource held before.
            sb.Children.Clear();
            sb.Children.Add(cAnimation);

            tbContentType.Foreground = msgPo.ContentTypeBrush;
            tbContentType.Text = msgPo.HeaderTitle;
            tbStatus.Text = msgPo.Status;
            tbStatus.Foreground = msgPo.StatusBrush;
            tbValuetime.Text = msgPo.ValueTime;
            tbValuetime.Foreground = msgPo.ValueTimeBrush;
            tbCloseBy.Text = msgPo.CloseBy;
            tbCloseBy.Foreground = msgPo.CloseByBrush;
            tbContent.Text = msgPo.Content;
            tbContent.Foreground = msgPo.ContentBrush;
            tbContentType.Text = msgPo.HeaderTitle;
            tbContentType.Foreground = msgPo.ContentTypeBrush;
            tbUpdatetime.Text = msgPo.UpdateTime;
            tbUpdatetime.Foreground = msgPo.UpdateTimeBrush;
            border.Background = msgPo.ShowBG;
            border.BorderBrush = new SolidColorBrush(Colors.Transparent);

            // Level picks the flash colors: "1" uses the red pair, "2" and "3" share the same
            // second pair, and any other value leaves From and To unset.
            if (msgPo.Level.Equals("1"))
            {
                cAnimation.From = _redBig;
                cAnimation.To = _redSmall;
            }
            else if (msgPo.Level.Equals("2"))
            {
                cAnimation.From = _orangeBig;
                cAnimation.To = _orangeSmall;
            }
            else if (msgPo.Level.Equals("3"))
            {
                cAnimation.From = _orangeBig;
                cAnimation.To = _orangeSmall;
            }
            Height = 75;
            // MsgType "1" is a risk message with the handle button hidden; every other type is a
            // trade notice that shows the handle button and asks to confirm the firm quantity.
            if (msgPo.MsgType.Equals("1"))
            {//风险
                btnPopDeal.Visibility = Visibility.Collapsed;
                // Level sets the text, width and brush, and the title checks below replace only
                // the text: Level "2" with a title containing 下单失败 ends as 请知悉, width 80, in the
                // Orange5 brush.
                if (msgPo.Level.Equals("1"))
                {
                    tbStatus.Text = "请处理";
                    tbStatus.Width = 50;

                    tbStatus.Foreground = (Brush)FindResource("ColorBrush.Red7");
                    tbStatus.Visibility = Visibility.Visible;
                }
                else if (msgPo.Level.Equals("2"))
                {
                    tbStatus.Text = "需人工干预";
                    tbStatus.Width = 80;
                    tbStatus.Foreground = (Brush)FindResource("ColorBrush.Orange5");
                    tbStatus.Visibility = Visibility.Visible;
                }

                // The checks run in this order and the first matching phrase wins; a title with
                // none of them keeps the text from Level, or msgPo.Status when Level is neither
                // "1" nor "2".
                if (msgPo.HeaderTitle.Contains("连接中断"))
                {
                    tbStatus.Text = "请处理";
                }
                else if (msgPo.HeaderTitle.Contains("下单失败"))
                {
                    tbStatus.Text = "请知悉";
                }
                else if (msgPo.HeaderTitle.Contains("撤单失败"))
                {
                    tbStatus.Text = "需人工干预";
                }
                else if (msgPo.HeaderTitle.Contains("订单超时"))
                {
                    tbStatus.Text = "需人工干预";
                }
            }
            else
            {//成交信息
                btnPopDeal.Visibility = Visibility.Visible;
                tbStatus.Text = "请确认firm量";
                tbStatus.Foreground = (Brush)FindResource("ColorBrush.Red7");
                tbStatus.Visibility = Visibility.Visible;
                tbStatus.Width = 80;
            }

            // readFlag is matched by substring, so the acknowledge button hides when the current
            // user id appears anywhere in it; an empty or null readFlag always shows the button.
            if (!string.IsNullOrEmpty(msgPo.readFlag) && msgPo.readFlag.Contains(LocalEnv.UserInfo.UserId))
            {
                btnPopKnow.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnPopKnow.Visibility = Visibility.Visible;
            }
            // With no CloseBy, row 1 of the grid shrinks to zero height so the card keeps no empty
            // line.
            if (string.IsNullOrEmpty(msgPo.CloseBy))
            {
                grid.RowDefinitions[1].Height = new GridLength(0);
                tbCloseBy.Visibility = Visibility.Collapsed;
            }

            // This runs after the MsgType branch and overrides its button choice: with any
            // non-null Detail, an IDB venue shows only the look button and every other venue shows
            // the handle button, risk messages included.
            if (msgPo.Detail != null)
            {
                PriceMatchDetail priceMatch = MsgHelper.Deserialize<PriceMatchDetail>(msgPo.Detail);
                if (!string.IsNullOrEmpty(msgPo.Venue) && msgPo.Venue.Equals(IDB))
                {//IDB成交
                    btnPopDeal.Visibility = Visibility.Collapsed;
                    btnLook.Visibility = Visibility.Visible;
                }
                else
                {
                    btnLook.Visibility = Visibility.Collapsed;
                    btnPopDeal.Visibility = Visibility.Visible;
                }
            }

            // Started last so the animation runs with the colors picked above.
            sb.Begin();
        }

        /// <summary>
        /// Restarts the flash from the beginning when isRun is true and stops it otherwise; once
        /// the storyboard has completed, sb is null and calls are ignored until Init runs again.
        /// </summary>
        public void FloatAction(bool isRun)
        {
            if (sb != null)
            {
                if (isRun)
                {
                    sb.Begin();
                }
                else
                {
                    sb.Stop();
                }
            }
        }

        public event Action<bool> OnStoryboardComplete;

        /// <summary>
        /// Raises OnStoryboardComplete with true, then clears sb so a finished card can no longer
        /// be restarted through FloatAction.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            if (OnStoryboardComplete != null)
            {
                OnStoryboardComplete(true);
            }
            sb = null;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPopDeal_Click(object sender, RoutedEventArgs e)
        {
            // ContentType picks the window: "ER" opens an execution-reply view, "IT" opens a
            // no-firm view for the IOC order held in Detail, and anything else opens a price-match
            // view.
            if (msgPo != null)
            {
                if (msgPo.ContentType.Equals("ER"))
                {
                    ExecuteReplyView windowMsgFloat = new ExecuteReplyView(msgPo);
                    windowMsgFloat.Show();
                }
                else if (msgPo.ContentType.Equals("IT"))
                {
                    PriceMatchDetail priceMatch = null;
                    if (!string.IsNullOrEmpty(msgPo.Detail))
                    {
                        priceMatch = MsgHelper.Deserialize<PriceMatchDetail>(msgPo.Detail);
                    }
                    // The window key comes from the IOC order id, or from an empty id when there
                    // is no IOC order; IsExist plus OpenOnlyOneWindow keep a single no-firm window
                    // per key, and nothing opens when Detail is empty or deserializes to null.
                    if (priceMatch != null && !WindowManager.Instance.IsExist(WindowKeyHelper.GetExecBackWinKey(priceMatch?.iocOrder!=null? priceMatch.iocOrder.OrderId : string.Empty)))
                    {
                        NofirmView nofirmView = new NofirmView();
                        nofirmView.Init(priceMatch.iocOrder, priceMatch.order);
                        WindowManager.Instance.OpenOnlyOneWindow( WindowKeyHelper.GetExecBackWinKey(priceMatch?.iocOrder != null ? priceMatch.iocOrder.OrderId : string.Empty), nofirmView, null);
                    }
                }
                else
                {
                    PriceMatchView windowMsgFloat = new PriceMatchView(msgPo);
                    windowMsgFloat.Show();
                }

            }
        }


        /// <summary>
        /// 知悉
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPopKnow_Click(object sender, RoutedEventArgs e)
        {
            if (msgPo != null)
            {
                KnowMsg(msgPo);
            }
        }

        /// <summary>
        /// Acknowledging an "IT" message cancels its IOC order through FakCancelOrder; any other
        /// message is flagged read and deleted by id through BatchUpdateSysMsg. Both calls run on
        /// the thread pool so the UI thread does not wait, errors are only logged, and the card
        /// itself is left unchanged here.
        /// </summary>
        private void KnowMsg(MsgPo msgPo)
        {
            if (msgPo != null)
            {
                if (msgPo.ContentType.Equals("IT"))
                {
                    PriceMatchDetail priceMatch = null;
                    if (!string.IsNullOrEmpty(msgPo.Detail))
                    {
                        priceMatch = MsgHelper.Deserialize<PriceMatchDetail>(msgPo.Detail);
                    }
                    // With no Detail or no IOC order in it, nothing is sent.
                    if (priceMatch != null && priceMatch.iocOrder != null)
                    {
                        ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                        {
                            try
                            {
                                InnerOrderReq req = new InnerOrderReq();
                                req.OrderID = priceMatch.iocOrder.OrderId;
                                InnerHandler.Instance.FakCancelOrder(req);
                            }
                            catch (Exception ex)
                            {
                                FENRARA.Common.Utils.LogHelper.Error(ex);
                            }
                        }));
                    }
                }
                else
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                    {
                        try
                        {
                            TBatchMsgReq req = new TBatchMsgReq();
                            req.delflag = "1";
                            req.readflag = "1";
                            req.id = new System.Collections.Generic.List<string>();
                            // Only this message's id goes into the batch.
                            req.id.Add(msgPo.Id);
                            AdminHandler.Instance.BatchUpdateSysMsg(req);
                        }
                        catch (Exception ex)
                        {
                            FENRARA.Common.Utils.LogHelper.Error(ex);
                        }
                    }));
                }
            }
        }



        /// <summary>
        /// A mouse press anywhere on the card, caught in the preview phase before child controls
        /// handle it, replaces the transparent border set by Init with the message's
        /// ShowBorderBrush; nothing here sets it back.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (msgPo != null)
            {
                border.BorderBrush = msgPo.ShowBorderBrush;
            }
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Shown in place of the handle button for IDB venues; opens the same execution-reply view
        /// as the "ER" case, without the msgPo check the other buttons make.
        /// </summary>
        private void btnLook_Click(object sender, RoutedEventArgs e)
        {
            ExecuteReplyView windowMsgFloat = new ExecuteReplyView(msgPo);
            windowMsgFloat.Show();
        }
    }
}
