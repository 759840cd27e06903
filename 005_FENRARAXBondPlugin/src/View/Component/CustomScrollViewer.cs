using FENRARA.Frame.Utils;

namespace FENRARA.XBond.Plugin.View.Component
{
    /// <summary>
    /// A tab strip's scroll viewer: the frame's, which scrolls sideways to an offset with an
    /// animation, under the name the plug-ins' XAML uses.
    /// </summary>
    public class CustomScrollViewer : CustomScrollViewer2
    {
    }
}
