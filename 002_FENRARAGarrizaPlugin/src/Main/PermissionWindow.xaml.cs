/*
 * A dialog that reports the user's choice through Result and closes on either button. OK also asks
 * PluginOpenHelper to open another UI.
 */
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.View.Component;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin.Main
{
    /// <summary>
    /// PermissionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PermissionWindow : WindowBase
    {
        public PermissionWindow()
        {
            InitializeComponent();
        }
        public PermissionWindow(string text)
        {
            InitializeComponent();
            btnOK.Content = "去<交易账户>";
            uiText.Text = text;
        }

        /// <summary>
        /// Stays false if the window is closed any way other than the OK button.
        /// </summary>
        public bool Result { get; private set; } = false;

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            base.Close();
            e.Handled = true;
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            // Queued on the application dispatcher, so the other UI opens after this handler
            // returns and the window has closed.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                PluginOpenHelper.OpenOtherUI(17002, "账户管理");
            });
            base.Close();
            e.Handled = true;
        }
    }
}
