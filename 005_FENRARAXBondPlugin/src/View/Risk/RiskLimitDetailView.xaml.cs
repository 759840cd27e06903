/*
 * Code-behind for a user control that only loads its XAML; its data and behaviour come from the
 * markup.
 */
using FENRARA.XBond.Plugin.ViewModel.Risk;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.Risk
{
    /// <summary>
    /// RiskLimitDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class RiskLimitDetailView : UserControl
    {
        public RiskLimitDetailView()
        {
            InitializeComponent();
        }

    }
}
