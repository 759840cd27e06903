/*
 * A window deriving from WindowBase whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using FENRARA.XBond.Plugin.View.Component;
using FENRARA.XBond.Plugin.ViewModel;

namespace FENRARA.XBond.Plugin.View;

public partial class PopupWindow : WindowBase
{
    public PopupWindow()
    {
        this.InitializeComponent();
    }
}
