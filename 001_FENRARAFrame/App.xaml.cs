using System.Threading;
using Brivalin.MQIII;
using System.Windows;
using FENRARA.Frame.UI;
using FENRARA.Frame.Utils;

namespace FENRARA.Frame
{
    /// <summary>
    /// The program's start: one instance only (a second start brings the running window forward
    /// and ends), the shared theme (App.xaml), the settings from App.config, the log, then the
    /// login window.
    /// </summary>
    public partial class App : Application
    {
        private const string InstanceName = "FENRARA.Frame";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Window1 waits on this event and comes forward each time it is set.
            BaseMachineHelper._appEvent = new EventWaitHandle(false, EventResetMode.AutoReset, InstanceName + ".Start");
            if (BaseMachineHelper.CheckProcessIsMultiple(InstanceName))
            {
                BaseMachineHelper._appEvent.Set();
                Shutdown();
                return;
            }
            LocalEnv.Load();
            // The MQ client keys its one link by this name; nothing else sets it.
            MQIIIManager.DefaultAppName = LocalEnv.ServerInfo.AppName;
            LogHandler.InitLog(LocalEnv.LogInfo.LogPath, LocalEnv.LogInfo.LogLevel);
            new LoginGUI().Show();
        }
    }
}
