using System.Windows.Controls;

namespace FENRARA.Frame.Plugin.WindowsPlugin
{
    /// <summary>
    /// The frame window as plug-ins see it: the plug-in manager and the panels tabs go into.
    /// </summary>
    public interface IForm : IApplication
    {
        IPluginManager PluginManager { get; }

        TabControl Panel { get; }

        Grid CommonPanel { get; }

        Grid CustomePanel { get; }

        /// <summary>Shows the unread message count (0 hides it).</summary>
        void NoticeMsg(int number);
    }
}
