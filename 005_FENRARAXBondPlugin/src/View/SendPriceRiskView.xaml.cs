/*
 * Code-behind for a user control whose constructor only loads its XAML layout; it holds no logic
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// SendPriceRiskView.xaml 的交互逻辑
    /// </summary>
    public partial class SendPriceRiskView : UserControl
    {
        public SendPriceRiskView()
        {
            InitializeComponent();
        }
    }
}
