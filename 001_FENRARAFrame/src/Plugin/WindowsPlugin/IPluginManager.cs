using System;
using System.Collections.Generic;
using FENRARA.Frame.Plugin;

namespace FENRARA.Frame.Plugin.WindowsPlugin
{
    /// <summary>
    /// Finds, loads and unloads the plug-ins.
    /// </summary>
    public interface IPluginManager
    {
        IForm Application { get; set; }

        List<IPlugin> PluginList { get; }

        /// <summary>Raised when a plug-in is enabled or disabled.</summary>
        event Action PluginChanged;

        void Init();

        void Loading();

        void Unloading();

        IPlugin GetPlugin(int key);

        void EnablePlugin(int key);

        void DisEnablePlugin(int key);

        void OpenMsgUI(int key);
    }
}
