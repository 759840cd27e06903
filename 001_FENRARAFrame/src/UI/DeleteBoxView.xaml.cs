/*
 * Shows a warning message set through setWarnMsg, lets the user drag the window with the left
 * mouse button, and closes on either button without recording which one was pressed.
 */
using System.Windows;
using System.Windows.Input;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// DeleteBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class DeleteBoxView : Window
    {
        public DeleteBoxView()
        {
            InitializeComponent();
            // The icon is read from the shared LocalEnv.ServerInfo.AppImage once, at construction,
            // so later changes to it don't reach an open window.
            Icon = FENRARA.Frame.Utils.LocalEnv.ServerInfo.AppImage;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, which this handler's event
            // guarantees.
            DragMove();
        }

        public void setWarnMsg(string warnMsg)
        {
            this.tbMsg.Text = warnMsg;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void sysWarnGUI_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
