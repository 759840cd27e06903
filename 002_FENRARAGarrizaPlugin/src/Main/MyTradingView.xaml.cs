/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.Garriza.Plugin.Main
{
    /// <summary>
    /// MyTradingView.xaml 的交互逻辑
    /// </summary>
    public partial class MyTradingView : UserControl
    {
        public MyTradingView()
        {
            InitializeComponent();
        }
    }
}
