/*
 * Hosts a popup whose content comes from its markup; construction only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FENRARA.XBond.Plugin.View
{
    /// <summary>
    /// DetailPopup.xaml 的交互逻辑
    /// </summary>
    public partial class DetailPopup : Popup
    {
        public DetailPopup()
        {
            InitializeComponent();
        }
    }
}
