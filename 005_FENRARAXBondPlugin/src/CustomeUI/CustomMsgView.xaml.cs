/*
 * Hosts the message control in a borderless topmost window that stays out of the taskbar. Drag,
 * size and location events from the control move or resize the window, and the window asks the
 * control to realign its popup whenever it moves.
 */
using System.Windows;
using System.Windows.Input;
using FENRARA.Common.Model.Admin;
using FENRARA.XBond.Plugin.CustomUI;
using FENRARA.XBond.Plugin.Utils;
using System;
using FENRARA.Frame.Utils;
using FENRARA.Common.Utils;
using System.Timers;
using System.Windows.Threading;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// CustomMsgView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomMsgView : Window
    {
        /// <summary>
        /// Remembered expanded and collapsed widths, used to shift Left so the window's right edge
        /// stays in place when it toggles.
        /// </summary>
        double maxWidth = 360;
        double minWidth = 65;
        public CustomMsgView()
        {
            InitializeComponent();
            this.Icon = LocalEnv.ServerInfo.AppImage;
            ShowInTaskbar = false;
            Topmost = true;
            Loaded += CustomMsgView_Loaded;
        }

        private void CustomMsgView_Loaded(object sender, RoutedEventArgs e)
        {
            msgUI.Init(true,true);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void msgUI_OnDragMove(object obj)
        {
            DragMove();
        }
        private void msgUI_OnSiseChange(double width, double height)
        {
            // Left is read before Width changes; only a window whose Left exceeds the remembered
            // expanded width is anchored on its right edge.
            var left = Left;
            Width = width;
            Height = height;
            if (left > maxWidth)
            {
                if (Width >100)
                {
                    maxWidth = Width;
                    // Expanding from 65 to 360 at Left 1000 gives 1000 - 360 + 65 = 705, so the
                    // window grows leftward.
                    Left = Left - maxWidth + minWidth;
                }
                else
                {
                    minWidth = Width;
                    Left = Left + maxWidth - minWidth;
                }
                return;
            }
            if (Width < 100)
            {
                // Collapsing below 100 while Left is at most maxWidth shifts Left right by
                // maxWidth - minWidth; with the defaults that is 295.
                Left = Left + maxWidth - minWidth;
                return;
            }
        }
        private void WinMsg_LocationChanged(object sender, System.EventArgs e)
        {
           msgUI.RefreshPopupPostion();
        }

    }
}
