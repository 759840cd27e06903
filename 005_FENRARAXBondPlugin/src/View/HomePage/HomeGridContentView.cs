using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.View.HomePage
{
    /// <summary>
    /// Content shown by the control's "content1" template: a plain host for a group's content.
    /// </summary>
    public class HomeGridContentView : ContentControl
    {
    }
}
