using FENRARA.Frame.Plugin.WindowsPlugin;

namespace FENRARA.Frame.Common
{
    /// <summary>
    /// How plug-ins reach the frame; set by Window1.Initialize.
    /// </summary>
    public class AppUtils
    {
        public static IForm Application;
    }
}
