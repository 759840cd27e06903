using FENRARA.Frame.Plugin.WindowsPlugin;

namespace FENRARA.Frame.Plugin
{
    /// <summary>
    /// 插件基类: plug-ins override load/unload and the message-panel hook openMsgUI; the frame calls
    /// Load, Unload and OpenMsgUI.
    /// </summary>
    public abstract class AbstractPlugin : IPlugin
    {
        public abstract int Tag { get; set; }

        public abstract int PluginKey { get; }

        public abstract bool Enabled { get; set; }

        public abstract bool IsFullScreen { get; set; }

        public abstract bool IsOpenMsgUI { get; set; }

        public abstract string PluginName { get; }

        public abstract string Description { get; }

        public abstract string Author { get; }

        public object PluginData { get; set; }

        public IForm Application { get; set; }

        public void Load()
        {
            load();
        }

        public void Unload()
        {
            unload();
        }

        protected virtual void load()
        {
        }

        protected virtual void unload()
        {
        }

        public virtual void BeforeTerminating()
        {
        }

        public virtual void onNotify(string name, object o)
        {
        }

        /// <summary>The frame's entry: runs the plug-in's hook.</summary>
        public virtual void OpenMsgUI()
        {
            openMsgUI();
        }

        /// <summary>The hook plug-ins override to open their message panel; the panel is then open.</summary>
        public virtual void openMsgUI()
        {
            IsOpenMsgUI = true;
        }

        /// <summary>Shares an object with the other plug-ins under "{PluginKey}_{name}", e.g. "2_Bond".</summary>
        protected void registerObject(string name, object o)
        {
            Application.RegisterObject($"{PluginKey}_{name}", o);
        }
    }
}
