/*
 * Code-behind for a user control whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace FENRARA.Frame.UI
{
    /// <summary>
    /// MessageBoxUI.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxUI : UserControl
    {
        public MessageBoxUI()
        {
            this.InitializeComponent();
        }
    }
}
