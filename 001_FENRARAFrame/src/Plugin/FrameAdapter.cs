/*
 * Holds one process-wide IForm reference, null until assigned.
 */
using FENRARA.Frame.Plugin.WindowsPlugin;

namespace FENRARA.Frame.Plugin
{
    /// <summary>
    /// 框架适配器
    /// </summary>
    public class FrameAdapter
    {
        public static IForm Application = null;
    }
}
