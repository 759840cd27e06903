/*
 * Code-behind for a draggable host window. Callers put any element into it through CustomContent
 * and set its caption through CustomTitle, and closing it returns focus to the owner window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using FENRARA.Frame.Utils;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// OpenFormGUI.xaml 的交互逻辑
    /// </summary>
    public partial class OpenFormGUI
    {
        public OpenFormGUI()
        {
            this.InitializeComponent();
            this.Icon = LocalEnv.ServerInfo.AppImage;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Setting this replaces the border's single child, so only one element is shown at a time.
        /// </summary>
        public UIElement CustomContent
        {
            get
            {
                return this.bContent.Child;
            }
            set
            {
                this.bContent.Child = value;
            }
        }

        public string CustomTitle
        {
            get
            {
                return this.tbTitle.Text;
            }
            set
            {
                this.tbTitle.Text = value;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Owner is optional; without one, no window is refocused.
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }
        }
    }
}
