/*
 * A title-bar user control that shows one status tile per configured server, split into trade,
 * price and inner grids, and keeps a summary border, status text and error line in step with them.
 * SubscribeConStatus must run first: it builds the tiles from LocalEnv configuration and only then
 * subscribes to TBookHandler session reports and MQ connection events, so every later update finds
 * its tile. Both handlers marshal onto the UI thread with Dispatcher.Invoke and take _lockObj
 * before touching shared controls. Window buttons are forwarded as events, and hovering the status
 * badge opens a popup.
 */
using Brivalin.MQIII;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Frame.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRARA.XBond.Plugin.CustomUI
{
    /// <summary>
    /// LogoInfoGrid.xaml 的交互逻辑
    /// </summary>
    public partial class LogoInfoGrid : UserControl
    {
        #region
        private readonly string ErrorTxt = "个连线中断，请立即处理。";
        private readonly string OpenTxt = "开市中";
        private readonly string CloseTxt = "闭市中";
        private readonly string ConStatusNormal = "连接正常";
        private readonly string ConStatusError = "连接中断";

        /// <summary>
        /// Taken by both status handlers so that a session report and an MQ event never recolour
        /// tiles or rewrite the summary at the same time.
        /// </summary>
        private object _lockObj = new object();
        #endregion
        public LogoInfoGrid()
        {
            InitializeComponent();
        }
        #region MyRegion

        public event Action<Object, RoutedEventArgs> OnMinClick;
        public event Action<Object, RoutedEventArgs> OnMaxClick;
        public event Action<Object, RoutedEventArgs> OnCloseClick;
        /// <summary>
        /// Call once: each call appends rows and tiles to the grids again and adds another pair of
        /// subscriptions.
        /// </summary>
        public void SubscribeConStatus()
        {
            InitGridUI();
            TBookHandler.Instance.SubscribeConStatus(Instance_OnConStatus);
            MQIIIManager.Instance.MQConnectionEvent += Instance_MQConnectionEvent;
        }

        private void InitGridUI() {
            CustomStatusShow("TRADE", gridTrader);
            CustomStatusShow("PRICE", gridPrice);
            CustomStatusShow("INNER", gridInner);
        }
        /// <summary>
        /// Lays out the servers whose TargetSessionId matches case-insensitively, three per row.
        /// ToUpper is called on each configured TargetSessionId, so none may be null.
        /// </summary>
        private void CustomStatusShow(string targetSessionId,Grid grid) {
            int column = 0;
            int row = 0;
             var servers = LocalEnv.ConfInfo.ServerStatus.Where(ss => {
                if (ss.TargetSessionId.ToUpper().Equals(targetSessionId.ToUpper()))
                {
                    return true;
                }
                return false;
            }).ToList();

            // Ceiling of Count / 3: 7 servers give 7 % 3 = 1, so 7 / 3 + 1 = 3 rows; 6 servers
            // give exactly 2; 0 servers add no rows.
            int rowCount = servers.Count % 3 == 0 ? servers.Count / 3 : servers.Count / 3 + 1;
            for (int ii = 0; ii < rowCount; ii++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }
            foreach (var s in servers)
            {
                ServerStatusUI serverStatusUI = new ServerStatusUI();
                // The configured ServerStatus is kept in Tag; GetServerStatusUI reads it back to
                // match incoming session reports to this tile.
                serverStatusUI.Tag = s;
                serverStatusUI.SetShowTxt(s.Name);
                // Every tile starts red in both colours, so a server counts as down until a report
                // marks it up.
                serverStatusUI.SetShowBg(this.FindResource("ColorBrush.Red7") as Brush, this.FindResource("ColorBrush.Red7") as Brush);
                grid.Children.Add(serverStatusUI);
                Grid.SetColumn(serverStatusUI, column);
                Grid.SetRow(serverStatusUI, row);

                // Row-major placement: the fourth server wraps to row 1, column 0.
                column = column + 1;
                if (column == 3) {
                    row = row + 1;
                    column = 0;
                }
            }
            // Each call overwrites tbError, so after InitGridUI it holds the count from the last
            // call, the INNER grid.
            tbError.Text = string.Format("{0}{1}", servers.Count, ErrorTxt);
        }
        /// <summary>
        /// Runs on whatever thread raises the MQ event; Invoke blocks that thread until the UI
        /// update finishes.
        /// </summary>
        private void Instance_MQConnectionEvent(string appName, MQIIIEventStatus status)
        {
            this.Dispatcher.Invoke(() =>
            {
                lock (_lockObj)
                {
                    switch (status)
                    {
                        case MQIIIEventStatus.Disconnected:
                            
                                // The bdSTC/tbSTC brushes set here are then copied onto every
                                // price and trade tile, so all of them show as down together.
                                bdSTC.Background = this.FindResource("ColorBrush.Red7") as Brush;
                                tbSTC.Foreground = this.FindResource("ColorBrush.Red7") as Brush;
                                // The count starts at 1 and grows by one per painted tile: 2 price
                                // tiles and 3 trade tiles give 6. Inner tiles are neither painted
                                // nor counted here.
                                int errorCount = 1;
                                foreach (var ui in gridPrice.Children)
                                {
                                    var serverUI = ui as ServerStatusUI;
                                    if (serverUI != null)
                                    {
                                        serverUI.SetShowBg(bdSTC.Background, tbSTC.Foreground);
                                        errorCount++;
                                    }
                                }

                                foreach (var ui in gridTrader.Children)
                                {
                                    var serverUI = ui as ServerStatusUI;
                                    if (serverUI != null)
                                    {
                                        serverUI.SetShowBg(bdSTC.Background, tbSTC.Foreground);
                                        errorCount++;
                                    }
                                }
                                tbError.Text = string.Format("{0}{1}", errorCount, ErrorTxt);
                                border.BorderBrush = this.FindResource("ColorBrush.Red11") as Brush;
                                // Row 1 is widened to 65 so the now visible error line fits; the
                                // healthy layout uses 30.
                                this.grid.RowDefinitions[1].Height = new GridLength(65);
                                tbError.Visibility = Visibility.Visible;
                                tbConStatusTxt.Text = ConStatusError;
                                tbConStatusTxt.Background = bdStatus.Background = this.FindResource("ColorBrush.Red7") as Brush;
                           
                            break;
                        // Reconnection only restores the bdSTC/tbSTC indicator; tiles and the
                        // summary stay red until the next session report recolours them.
                        case MQIIIEventStatus.Connected:
                            bdSTC.Background = this.FindResource("ColorBrush.Green14") as Brush;
                            tbSTC.Foreground = this.FindResource("ColorBrush.While") as Brush;
                            break;


                    }
                }
            });

        }

        /// <summary>
        /// NetStatus "1" gives the green background; any other value, including an empty string,
        /// gives red. A null status throws.
        /// </summary>
        private Brush getShowBG(string status)
        {
            Brush bg = null;
            if (status.Equals("1"))
            {
                bg = this.FindResource("ColorBrush.Green14") as Brush;
            }
            else
            {
                bg = this.FindResource("ColorBrush.Red7") as Brush;
            }
            return bg;
        }
        /// <summary>
        /// Pairs with getShowBG: "1" gives the ColorBrush.While resource, anything else the same
        /// red as the background, so a down tile is uniformly red.
        /// </summary>
        private Brush getShowForground(string status)
        {
            Brush fg = null;
            if (status.Equals("1"))
            {
                fg = this.FindResource("ColorBrush.While") as Brush;
            }
            else
            {
                fg = this.FindResource("ColorBrush.Red7") as Brush;
            }
            return fg;
        }

        /// <summary>
        /// Returns the first tile whose stored ServerStatus matches both TargetSessionId and
        /// VenueTypeGW, ignoring case; tiles without a ServerStatus Tag are skipped, and null is
        /// returned when nothing matches.
        /// </summary>
        private ServerStatusUI GetServerStatusUI(SessionStatus sessionStatus)
        {
            ServerStatusUI ssu = null;
            Grid grid = null;
            // TRADE and INNER sessions are looked up in their own grids; any other session is
            // looked up among the price servers.
            if (sessionStatus.TargetSessionId.ToUpper().Equals("TRADE".ToUpper()))
            {
                grid = gridTrader;
            }else if (sessionStatus.TargetSessionId.ToUpper().Equals("INNER".ToUpper()))
            {
                grid = gridInner;
            }else
            {
                grid = gridPrice;
            }
            foreach (var ui in grid.Children)
            {
                var serverUI = ui as ServerStatusUI;
                if (serverUI != null)
                {
                    var model = serverUI.Tag as FENRARA.Frame.Utils.ServerStatus;
                    if (model != null)
                    {

                        // Matching on VenueTypeGW as well lets several servers share a session id
                        // within one grid and still be told apart.
                        if (model.TargetSessionId.ToUpper().Equals(sessionStatus.TargetSessionId.ToUpper())
                            && model.VenueTypeGW.ToUpper().Equals(sessionStatus.VenueTypeGW.ToUpper()))
                        {
                            ssu = serverUI;
                            break;
                        }
                    }
                }
            }
            return ssu;
        }
        /// <summary>
        /// Null or empty report lists are ignored without touching the UI.
        /// </summary>
        private void Instance_OnConStatus(List<SessionStatus> sessionStatus)
        {
            if (sessionStatus != null && sessionStatus.Count > 0)
            {
                this.Dispatcher.Invoke(() => {
                    lock (_lockObj)
                    {
                        int errorCount = 0;
                        // Tracks whether any report matched a tile; if none did, the summary is
                        // left exactly as it was.
                        bool isHandle = false;
                        foreach (var status in sessionStatus)
                        {
                            Brush bg = getShowBG(status.NetStatus);
                            Brush fg = getShowForground(status.NetStatus);
                            var uiServer = GetServerStatusUI(status);
                            if(uiServer != null)
                            {
                                // Reports for servers absent from the configuration find no tile
                                // and are dropped.
                                uiServer.SetShowBg(bg, fg);
                                isHandle = true;
                            }
                        }
                        if (isHandle)
                        {
                            // The summary is recounted from the tiles themselves rather than from
                            // this report, so servers not mentioned keep their previous state in
                            // the total.
                            var error = this.FindResource("ColorBrush.Red7") as Brush;

                            foreach (var ui in gridTrader.Children)
                            {
                                var serverUI = ui as ServerStatusUI;
                                if (serverUI != null)
                                {
                                    // A tile counts as down when CheckStatus returns true for the
                                    // Red7 brush, the same resource used for down tiles.
                                    if (serverUI.CheckStatus(error))
                                    {
                                        errorCount++;
                                    }
                                }
                            }

                            foreach (var ui in gridPrice.Children)
                            {
                                var serverUI = ui as ServerStatusUI;
                                if (serverUI != null)
                                {
                                    if (serverUI.CheckStatus(error))
                                    {
                                        errorCount++;
                                    }
                                }
                            }

                            foreach (var ui in gridInner.Children)
                            {
                                var serverUI = ui as ServerStatusUI;
                                if (serverUI != null)
                                {
                                    if (serverUI.CheckStatus(error))
                                    {
                                        errorCount++;
                                    }
                                }
                            }

                            // Any down tile switches the whole header to the error layout; only
                            // when all three grids report none does it return to the gray border
                            // and normal text.
                            if (errorCount > 0)
                            {
                                tbError.Text = string.Format("{0}{1}", errorCount, ErrorTxt);
                                tbConStatusTxt.Text = ConStatusError;
                                border.BorderBrush = this.FindResource("ColorBrush.Red11") as Brush;
                                tbError.Visibility = Visibility.Visible;
                                this.grid.RowDefinitions[1].Height = new GridLength(65);
                                tbConStatusTxt.Background = bdStatus.Background = this.FindResource("ColorBrush.Red7") as Brush;
                            }
                            else
                            {

                                border.BorderBrush = this.FindResource("ColorBrush.Gray14") as Brush;
                                tbError.Visibility = Visibility.Collapsed;
                                // Row 1 shrinks back to 30 since the error line is collapsed.
                                this.grid.RowDefinitions[1].Height = new GridLength(30);
                                tbConStatusTxt.Text = ConStatusNormal;
                                tbConStatusTxt.Background = bdStatus.Background = this.FindResource("ColorBrush.Green13") as Brush;
                            }
                        }
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Goes through the dispatcher so callers on any thread can set the displayed user name.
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
            // Forwards to the hosting window; with no subscriber the click does nothing.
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
        /// When MenuDropAlignment is false the popup is shifted left by the width difference so its
        /// right edge lines up with the badge: a 200-wide popup over a 60-wide badge gets offset
        /// -140.
        /// </summary>
        private void btnStatus_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!SystemParameters.MenuDropAlignment)
            {
                popMsg.HorizontalOffset = (popMsg.Width - bdStatus.Width) * -1;
            }
            popMsg.IsOpen = true;
        }

        private void btnStatus_MouseLeave(object sender, MouseEventArgs e)
        {
            // The pointer position is taken relative to the sender and tested against bdStatus's
            // size; a leave reported while the point is still inside 0..Width and 0..Height keeps
            // the popup open.
            Point p = e.GetPosition(sender as Border);
            if (p.X > bdStatus.Width || p.X < 0 || p.Y > bdStatus.Height || p.Y < 0)
            {
                popMsg.IsOpen = false;
            }
        }
    }
}
