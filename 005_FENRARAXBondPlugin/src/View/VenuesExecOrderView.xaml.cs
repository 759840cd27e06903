/*
 * Code-behind for a user control that only loads its XAML and has no logic of its own.
 */
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// VenuesExecOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class VenuesExecOrderView : UserControl
    {
        public VenuesExecOrderView()
        {
            InitializeComponent();
        }
    }
}
