/*
 * User control whose content comes entirely from the XAML that InitializeComponent loads; the
 * code-behind adds no behavior.
 */
using FENRARA.XBond.Plugin.View.Component;
using System.Windows;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// CommonView.xaml 的交互逻辑
    /// </summary>
    public partial class CommonView : UserControl
    {
        public CommonView()
        {
            InitializeComponent();
        }
    }
}
