/*
 * Code-behind for a panel whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.Book
{
    /// <summary>
    /// BrokerUnderlineEditPanel.xaml 的交互逻辑
    /// </summary>
    public partial class BrokerUnderlineEditPanel : UserControl
    {
        public BrokerUnderlineEditPanel()
        {
            InitializeComponent();
        }
    }
}
