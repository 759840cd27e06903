/*
 * A Button that lets a left-button press keep bubbling to its ancestors by clearing the Handled
 * mark that the base Button sets.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRARA.XBond.Plugin.View.Component
{
    public class TBookPopupButton : Button
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs args)
        {
            base.OnMouseLeftButtonDown(args);
            args.Handled = false;
        }
    }
}
