using System.Collections.Generic;

namespace FENRARA.Frame.Plugin.WindowsPlugin
{
    /// <summary>
    /// The named objects plug-ins share (IApplication.RegisterObject/GetObject/Remove).
    /// </summary>
    public class PluginUtils
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        /// <summary>A later registration under the same name replaces the earlier one.</summary>
        public void RegisterObject(string name, object obj)
        {
            lock (objects)
            {
                objects[name] = obj;
            }
        }

        /// <summary>Null when nothing is registered under the name.</summary>
        public object GetObject(string name)
        {
            lock (objects)
            {
                objects.TryGetValue(name, out var obj);
                return obj;
            }
        }

        public void Remove(string name)
        {
            lock (objects)
            {
                objects.Remove(name);
            }
        }
    }
}
