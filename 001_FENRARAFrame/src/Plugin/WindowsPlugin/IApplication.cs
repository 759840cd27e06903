using FENRARA.Frame.Plugin;

namespace FENRARA.Frame.Plugin.WindowsPlugin
{
    /// <summary>
    /// What plug-ins share through the frame: named objects, topics, and exit.
    /// </summary>
    public interface IApplication
    {
        void RegisterObject(string name, object obj);

        object GetObject(string name);

        void Remove(string name);

        void Subscribe(string name, IPlugin plugin);

        void Unsubscribe(string name, IPlugin plugin);

        void BroadCast(string name, object o);

        void Exit();
    }
}
