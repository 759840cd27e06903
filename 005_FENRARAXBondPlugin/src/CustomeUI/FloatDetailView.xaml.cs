/*
 * Code-behind for the detail view that MsgFloatView finds inside its message grid rows; it only
 * loads the XAML-defined layout.
 */
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomUI;
using FENRARA.XBond.Plugin.Utils;
using System.Windows;
using System.Windows.Controls;
using FENRARA.Common.Model.Fix.Message;
using Ats.Foundation.Message;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    /// <summary>
    /// FloatDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class FloatDetailView : UserControl
    {
        public FloatDetailView()
        {
            InitializeComponent();
        }

       

    }
}
