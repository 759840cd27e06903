using FENRARA.Frame.Plugin.WindowsPlugin;

namespace FENRARA.Frame.Plugin
{
    /// <summary>
    /// 插件接口: a module the frame finds in a plug-in DLL, keyed by PluginKey and ordered by Tag.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>Load order: lower first.</summary>
        int Tag { get; set; }

        /// <summary>The plug-in's key; its tabs carry it as their Tag.</summary>
        int PluginKey { get; }

        /// <summary>True while loaded (or to be loaded by Loading).</summary>
        bool Enabled { get; set; }

        bool IsFullScreen { get; set; }

        bool IsOpenMsgUI { get; set; }

        string PluginName { get; }

        string Description { get; }

        string Author { get; }

        /// <summary>What the opener hands to the next load (e.g. a security id).</summary>
        object PluginData { get; set; }

        /// <summary>The frame.</summary>
        IForm Application { get; set; }

        void Load();

        void Unload();

        void BeforeTerminating();

        void onNotify(string name, object o);

        void OpenMsgUI();
    }
}
