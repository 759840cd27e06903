/*
 * A title-bar user control that shows one coloured tile per configured TRADE and PRICE server
 * session, a summary of how many connections are down, the trading-session status text, and window
 * and navigation buttons. SubscribeConStatus must be called first: it builds the tiles from
 * LocalEnv.ConfInfo.ServerStatus, puts everything into the red error state, and then subscribes to
 * TBookHandler session status and MQIIIManager connection events. Both callbacks switch to the UI
 * thread, recolour tiles, and adjust the summary. Instance_OnConStatus finds each tile by
 * TargetSessionId and VenueTypeGW, then derives the error count by checking which tile backgrounds
 * are the red brush. The tiles' colours are therefore the shared state between the two callbacks.
 */
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Utils;
using FENRARA.Frame.Handler;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using FENRARA.Common.Model.Fix.Message;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
namespace FENRARA.Frame.CustomUI
{
    /// <summary>
    /// LogoInfoGrid.xaml 的交互逻辑
    /// </summary>
    public partial class LogoInfoGrid : UserControl
    {
        private const string OpenPlugin = "OpenPlugin";
        private const string OpenPluginKey = "Plugin";
        private const string SelectedTagKey = "FocusPlugin";

        /// <summary>
        /// Key written under the StartType section of the ini file by the redirect button before it
        /// restarts the application.
        /// </summary>
        private const string OpenType = "OpenType";
        /// <summary>
        /// Suffix appended directly after an error count, so tbError shows the number followed by
        /// this text.
        /// </summary>
        private readonly string ErrorTxt = "个连线中断，请立即处理。";
        private readonly string OpenTxt = "开市中";
        private readonly string CloseTxt = "闭市中";
        private readonly string ConStatusNormal = "连接正常";
        private readonly string ConStatusError = "连接中断";
        /// <summary>
        /// Maps trading-session status codes to header text. SetOpenClose shows a code only when it
        /// appears here, so an unknown code leaves the previous text in place.
        /// </summary>
        private Dictionary<string, string> traderStatusDic = new Dictionary<string, string>();

        /// <summary>
        /// Raised unchanged from the matching title-bar button handlers, so the hosting code can
        /// act on them.
        /// </summary>
        public event Action<object, RoutedEventArgs> OnMinClick;
        public event Action<object, RoutedEventArgs> OnMaxClick;
        public event Action<object, RoutedEventArgs> OnCloseClick;

        public LogoInfoGrid()
        {
            InitializeComponent();
            this.traderStatusDic.Add("7", this.OpenTxt);
            this.traderStatusDic.Add("2", "开盘中");
            this.traderStatusDic.Add("8", "交易暂停");
            this.traderStatusDic.Add("3", "收盘中");
            this.traderStatusDic.Add("9", this.CloseTxt);
        }

        /// <summary>
        /// Builds the tiles and forces the whole control into the error state before subscribing,
        /// so nothing reads as connected until a callback reports it. Each call adds more rows and
        /// tiles to both grids and attaches the handlers again, so it is meant to run once.
        /// </summary>
        public void SubscribeConStatus()
        {
            InitGridUI();
            // Replaces the per-grid count written by CustomStatusShow with the total number of
            // configured sessions, counting every TargetSessionId.
            tbError.Text = $"{LocalEnv.ConfInfo.ServerStatus.Count}{ErrorTxt}";
            tbConStatusTxt.Text = ConStatusError;
            border.BorderBrush = FindResource("ColorBrush.Red11") as Brush;
            tbError.Visibility = Visibility.Visible;
            // Row 1 grows to 65 to make room for the error text; the normal state in
            // Instance_OnConStatus shrinks it back to 33.
            grid.RowDefinitions[1].Height = new GridLength(65);
            bdConStatus.Background = bdStatus.Background = FindResource("ColorBrush.Red7") as Brush;
            tbConStatusTxt.Foreground = FindResource("ColorBrush.Red7") as Brush;
            // Both handlers marshal onto the UI thread through Dispatcher.Invoke before they touch
            // any control.
            TBookHandler.Instance.SubscribeConStatus(Instance_OnConStatus);
            Brivalin.MQIII.MQIIIManager.Instance.MQConnectionEvent += Instance_MQConnectionEvent;
        }

        private void InitGridUI()
        {
            CustomStatusShow("TRADE", gridTrader);
            CustomStatusShow("PRICE", gridPrice);
        }

        /// <summary>
        /// Adds one red tile for each configured session whose TargetSessionId matches, ignoring
        /// case, filling three columns per row from left to right. Each tile is tagged with its
        /// ServerStatus so that GetServerStatusUI can find it later.
        /// </summary>
        private void CustomStatusShow(string targetSessionId, Grid grid)
        {
            int column = 0;
            int row = 0;
            var ss = LocalEnv.ConfInfo.ServerStatus.Where(p =>
            {
                if (p.TargetSessionId.ToUpper().Equals(targetSessionId.ToUpper()))
                {
                    return true;
                }
                return false;
            }).ToList();
            // The row count is the session count divided by three, rounded up. For example, 7
            // sessions give 7 % 3 = 1, so 7 / 3 + 1 = 3 rows; 6 give exactly 2 rows; 0 adds none.
            int remainder = (ss.Count % 3) == 0 ? (ss.Count / 3) : ((ss.Count / 3) + 1);
            for (int i = 0; i < remainder; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition() { });
            }
            foreach (var item in ss)
            {
                ServerStatusUI serverStatusUI = new ServerStatusUI();
                serverStatusUI.Tag = item;
                serverStatusUI.SetShowTxt(item.Name);
                serverStatusUI.SetShowBg(this.FindResource("ColorBrush.Red7") as Brush, this.FindResource("ColorBrush.Red7") as Brush);
                grid.Children.Add(serverStatusUI);
                Grid.SetColumn(serverStatusUI, column);
                Grid.SetRow(serverStatusUI, row);
                column++;
                // After the third column the position wraps, so the fourth tile lands at row 1,
                // column 0.
                if (column == 3)
                {
                    row++;
                    column = 0;
                }
            }
            // Each call overwrites this text, so after InitGridUI it holds the PRICE count until
            // SubscribeConStatus replaces it.
            tbError.Text = $"{ss.Count}{ErrorTxt}";
        }

        /// <summary>
        /// On an MQ reconnect, paints the STC indicator, every tile in both grids and the summary
        /// red, and shows the error layout. On login success only the STC indicator turns green;
        /// the tiles stay red until the next session status callback recolours them.
        /// </summary>
        private void Instance_MQConnectionEvent(string appName, Brivalin.MQIII.MQIIIEventStatus status)
        {
            this.Dispatcher.Invoke(() =>
            {
                switch (status)
                {
                    case Brivalin.MQIII.MQIIIEventStatus.CONNECTION_RECONNECT:
                        bdSTC.Background = this.FindResource("ColorBrush.Red7") as Brush;
                        tbSTC.Foreground = this.FindResource("ColorBrush.Red7") as Brush;
                        int count = 1;
                        foreach (var item in gridPrice.Children)
                        {
                            var statusExtendControl = item as ServerStatusUI;
                            if (statusExtendControl != null)
                            {
                                // Tiles take the brushes just assigned to the STC indicator, which
                                // are the red resource, so CheckStatus in Instance_OnConStatus
                                // later counts them as errors.
                                statusExtendControl.SetShowBg(bdSTC.Background, tbSTC.Foreground);
                                count++;
                            }
                        }
                        foreach (var item in gridTrader.Children)
                        {
                            var statusExtendControl = item as ServerStatusUI;
                            if (statusExtendControl != null)
                            {
                                statusExtendControl.SetShowBg(bdSTC.Background, tbSTC.Foreground);
                                count++;
                            }
                        }
                        tbError.Text = $"{count}{ErrorTxt}";
                        border.BorderBrush = FindResource("ColorBrush.Red11") as Brush;
                        grid.RowDefinitions[1].Height = new GridLength(65);
                        tbError.Visibility = Visibility.Visible;
                        tbConStatusTxt.Text = ConStatusError;
                        bdConStatus.Background = FindResource("ColorBrush.Red7") as Brush;
                        bdStatus.Background = tbConStatusTxt.Foreground = FindResource("ColorBrush.Red7") as Brush;
                        break;
                    case Brivalin.MQIII.MQIIIEventStatus.CONNECTION_LOGIN_SUCCESS:
                        bdSTC.Background = FindResource("ColorBrush.Green14") as Brush;
                        tbSTC.Foreground = FindResource("ColorBrush.While") as Brush;
                        break;
                }
            });
        }

        /// <summary>
        /// Only the exact string "1" yields green. Any other value, including an empty string,
        /// yields the red brush that Instance_OnConStatus counts as an error.
        /// </summary>
        private Brush getShowBG(string status)
        {
            Brush brush = null;
            if (status.Equals("1"))
            {
                brush = FindResource("ColorBrush.Green14") as Brush;
            }
            else
            {
                brush = FindResource("ColorBrush.Red7") as Brush;
            }
            return brush;
        }

        /// <summary>
        /// Paired with getShowBG: "1" gives the white text resource and any other value gives red.
        /// </summary>
        private Brush getShowForground(string status)
        {
            Brush brush = null;
            if (status.Equals("1"))
            {
                brush = FindResource("ColorBrush.While") as Brush;
            }
            else
            {
                brush = FindResource("ColorBrush.Red7") as Brush;
            }
            return brush;
        }

        /// <summary>
        /// TRADE sessions, matched ignoring case, are looked up in gridTrader and all others in
        /// gridPrice. Returns the first tile whose tagged ServerStatus matches both TargetSessionId
        /// and VenueTypeGW ignoring case. Returns null when nothing matches, for example for a
        /// session that is not in the configuration.
        /// </summary>
        private ServerStatusUI GetServerStatusUI(SessionStatus sessionStatus)
        {
            ServerStatusUI serverStatusUI = null;
            Grid grid = null;
            if (sessionStatus.TargetSessionId.ToUpper().Equals("TRADE".ToUpper()))
            {
                grid = this.gridTrader;
            }
            else
            {
                grid = this.gridPrice;
            }
            foreach (var item in grid.Children)
            {
                var serverStatusUIObj = item as ServerStatusUI;
                if (serverStatusUIObj != null)
                {
                    ServerStatus tagObj = serverStatusUIObj.Tag as ServerStatus;
                    if (tagObj != null && tagObj.TargetSessionId.ToUpper().Equals(sessionStatus.TargetSessionId.ToUpper()) && tagObj.VenueTypeGW.ToUpper().Equals(sessionStatus.VenueTypeGW.ToUpper()))
                    {
                        serverStatusUI = serverStatusUIObj;
                        break;
                    }
                }
            }
            return serverStatusUI;
        }

        /// <summary>
        /// Only a TRADE session with venue ODM drives the header status text; any other session
        /// leaves it untouched.
        /// </summary>
        private void SetOpenClose(SessionStatus sessionStatus)
        {
            if (sessionStatus.TargetSessionId.ToUpper().Equals("TRADE".ToUpper())
                && sessionStatus.VenueTypeGW.ToUpper().Equals("ODM".ToUpper()))
            {
                // A null status is treated as empty, so it gets the white foreground rather than
                // red.
                if ((sessionStatus.TradSesStatus ?? "").Equals("9"))
                {
                    tbStatusTxt.Foreground = FindResource("ColorBrush.Red7") as Brush;
                }
                else
                {
                    tbStatusTxt.Foreground = FindResource("ColorBrush.While") as Brush;
                }
                // A code missing from traderStatusDic keeps the previous text, even though the
                // colour above has already changed.
                if (!string.IsNullOrEmpty(sessionStatus.TradSesStatus) && traderStatusDic.ContainsKey(sessionStatus.TradSesStatus))
                {
                    tbStatusTxt.Text = traderStatusDic[sessionStatus.TradSesStatus];
                }
            }
        }

        /// <summary>
        /// Null or empty lists are ignored. Dispatcher.Invoke is synchronous, so the calling thread
        /// waits until the UI has applied the whole batch.
        /// </summary>
        private void Instance_OnConStatus(List<SessionStatus> sessionStatus)
        {
            if (sessionStatus != null && sessionStatus.Count > 0)
            {
                this.Dispatcher.Invoke(() =>
                {
                    int errorCount = 0;
                    bool anyTileUpdated = false;
                    foreach (var item in sessionStatus)
                    {
                        Brush BG = getShowBG(item.NetStatus);
                        Brush Forground = getShowForground(item.NetStatus);
                        ServerStatusUI serverStatusUI = GetServerStatusUI(item);
                        if (serverStatusUI != null)
                        {
                            serverStatusUI.SetShowBg(BG, Forground);
                            // Records that at least one session matched a tile; if none did, the
                            // summary below is left as it was.
                            anyTileUpdated = true;
                        }
                        SetOpenClose(item);
                    }
                    if (anyTileUpdated)
                    {
                        // Errors are counted from tile backgrounds rather than from the incoming
                        // list, so tiles absent from this batch still count with their last
                        // colour. Brush equality is reference equality, so a tile counts only if
                        // its background is the same object FindResource returns here.
                        Brush errorBrush = FindResource("ColorBrush.Red7") as Brush;
                        foreach (var item in gridTrader.Children)
                        {
                            var statusExtendControl = item as ServerStatusUI;
                            if (statusExtendControl != null && statusExtendControl.CheckStatus(errorBrush))
                            {
                                errorCount++;
                            }
                        }
                        foreach (var item in gridPrice.Children)
                        {
                            var statusExtendControl = item as ServerStatusUI;
                            if (statusExtendControl != null && statusExtendControl.CheckStatus(errorBrush))
                            {
                                errorCount++;
                            }
                        }
                        // For example, three tiles with one red give errorCount 1 and the error
                        // layout. With no red tiles, the green normal layout returns with row
                        // height 33.
                        if (errorCount > 0)
                        {
                            tbError.Text = $"{errorCount}{ErrorTxt}";
                            tbConStatusTxt.Text = ConStatusError;
                            border.BorderBrush = FindResource("ColorBrush.Red11") as Brush;
                            tbError.Visibility = Visibility.Visible;
                            grid.RowDefinitions[1].Height = new GridLength(65);
                            bdConStatus.Background = bdStatus.Background = FindResource("ColorBrush.Red7") as Brush;
                            tbConStatusTxt.Foreground = FindResource("ColorBrush.Red7") as Brush;

                        }
                        else
                        {
                            border.BorderBrush = FindResource("ColorBrush.Gray14") as Brush;
                            tbError.Visibility = Visibility.Collapsed;
                            grid.RowDefinitions[1].Height = new GridLength(33);
                            tbConStatusTxt.Text = ConStatusNormal;
                            tbConStatusTxt.Foreground = FindResource("ColorBrush.While") as Brush;
                            bdConStatus.Background = bdStatus.Background = FindResource("ColorBrush.Green14") as Brush;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Marshals through the dispatcher, so callers on any thread can set the displayed user
        /// name.
        /// </summary>
        public void setUserName(string txt)
        {
            this.Dispatcher.Invoke(() =>
            {
                tbUserName.Text = txt;
            });
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            OnMinClick?.Invoke(sender, e);
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            OnMaxClick?.Invoke(sender, e);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            OnCloseClick?.Invoke(sender, e);
        }

        /// <summary>
        /// When MenuDropAlignment is false, the popup is shifted left by the difference between its
        /// width and bdStatus's width. For example, a 300-wide popup over a 100-wide border gets an
        /// offset of -200.
        /// </summary>
        private void btnStatus_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!SystemParameters.MenuDropAlignment)
            {
                popMsg.HorizontalOffset = (popMsg.Width - bdStatus.Width) * -1;
            }
            popMsg.IsOpen = true;
        }

        /// <summary>
        /// Closes the popup only when the pointer position, taken relative to the sender, lies
        /// outside the rectangle of bdStatus's width and height; otherwise the popup stays open.
        /// </summary>
        private void btnStatus_MouseLeave(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(sender as IInputElement);
            if ((p.X > bdStatus.Width) || (p.X < 0) || (p.Y > bdStatus.Height) || (p.Y < 0))
            {
                popMsg.IsOpen = false;
            }
        }

        private string GetCacheKey()
        {
            return $"{OpenPlugin}-{LocalEnv.UserInfo.UserName}";
        }

        private void WriteHistory()
        {
        }

        /// <summary>
        /// Writes OpenType = "1" under StartType in the ini file, launches a new instance through
        /// the WinForms restart, and then shuts this WPF application down. Any exception is logged
        /// and the application keeps running.
        /// </summary>
        private void btnRedirect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WriteHistory();
                IniFileHelper.WriteValue("StartType", OpenType, "1");
                System.Windows.Forms.Application.Restart();
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Passes the clicked button to DesignHandler as the sender.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            DesignHandler.Instance.showDesignUI(sender);
        }
    }
}
