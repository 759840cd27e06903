/*
 * Code-behind that only loads the control's XAML and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.Risk
{
    /// <summary>
    /// RiskLimitView.xaml 的交互逻辑
    /// </summary>
    public partial class RiskLimitView : UserControl
    {
        public RiskLimitView()
        {
            InitializeComponent();
        }
    }
}
