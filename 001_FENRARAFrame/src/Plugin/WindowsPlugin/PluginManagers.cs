using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FENRARA.Common.Utils;
using FENRARA.Frame.Plugin;
using FENRARA.Frame.Utils;

namespace FENRARA.Frame.Plugin.WindowsPlugin
{
    /// <summary>
    /// 插件管理: loads the plug-in DLLs named in PluginHelper.PluginSign1 (comma-separated, set from
    /// RoleHelper) from the program folder, creates every non-abstract IPlugin type in them, keys
    /// each by PluginKey, and loads, enables and disables them.
    /// </summary>
    public class PluginManagers : IPluginManager
    {
        private readonly Dictionary<int, IPlugin> plugins = new Dictionary<int, IPlugin>();

        private readonly TypeLoadConfig typeLoadConfig = new TypeLoadConfig();

        static PluginManagers()
        {
            // Plug-in DLLs reference each other and their own libraries, all in the program folder.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromProgramFolder;
        }

        public IForm Application { get; set; }

        public List<IPlugin> PluginList => PluginHelper.DicToIlist(plugins);

        public event Action PluginChanged;

        public void Init()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string name in PluginHelper.PluginSign1.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
            {
                string file = Path.Combine(folder, name.Trim());
                if (!file.EndsWith(typeLoadConfig.TargetFilePostfix, StringComparison.OrdinalIgnoreCase) || !File.Exists(file))
                {
                    continue;
                }
                try
                {
                    Assembly assembly = typeLoadConfig.CopyToMemory ? Assembly.Load(File.ReadAllBytes(file)) : Assembly.LoadFrom(file);
                    foreach (Type type in GetTypes(assembly))
                    {
                        if (type == null || !type.IsClass || !typeof(IPlugin).IsAssignableFrom(type)
                            || (type.IsAbstract && !typeLoadConfig.LoadAbstractType))
                        {
                            continue;
                        }
                        Add(type);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error($"load plugin {file}", ex);
                }
            }
        }

        /// <summary>A plug-in that fails to start is left out; the first one found under a key keeps it.</summary>
        private void Add(Type type)
        {
            try
            {
                IPlugin plugin = (IPlugin)Activator.CreateInstance(type);
                if (plugins.ContainsKey(plugin.PluginKey))
                {
                    LogHelper.Warn($"plugin key {plugin.PluginKey} of {type.FullName} is taken, skipped");
                    return;
                }
                plugin.Application = Application;
                plugins.Add(plugin.PluginKey, plugin);
            }
            catch (Exception ex)
            {
                LogHelper.Error($"create plugin {type.FullName}", ex);
            }
        }

        /// <summary>Loads the enabled plug-ins, lowest Tag first.</summary>
        public void Loading()
        {
            List<IPlugin> list = PluginList;
            list.Sort(new PluginComparer());
            foreach (IPlugin plugin in list)
            {
                if (plugin.Enabled)
                {
                    Load(plugin);
                }
            }
        }

        /// <summary>On exit: unloads the enabled plug-ins and lets every plug-in clean up, highest Tag first.</summary>
        public void Unloading()
        {
            List<IPlugin> list = PluginList;
            list.Sort(new PluginComparer2());
            foreach (IPlugin plugin in list)
            {
                try
                {
                    if (plugin.Enabled)
                    {
                        plugin.Unload();
                    }
                    plugin.BeforeTerminating();
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }
        }

        /// <summary>Null for an unknown key.</summary>
        public IPlugin GetPlugin(int key)
        {
            plugins.TryGetValue(key, out IPlugin plugin);
            return plugin;
        }

        /// <summary>Loads a plug-in that is not enabled; an enabled one is left as it is.</summary>
        public void EnablePlugin(int key)
        {
            IPlugin plugin = GetPlugin(key);
            if (plugin == null || plugin.Enabled)
            {
                return;
            }
            plugin.Enabled = true;
            Load(plugin);
            PluginChanged?.Invoke();
        }

        public void DisEnablePlugin(int key)
        {
            IPlugin plugin = GetPlugin(key);
            if (plugin == null || !plugin.Enabled)
            {
                return;
            }
            plugin.Enabled = false;
            try
            {
                plugin.Unload();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            PluginChanged?.Invoke();
        }

        public void OpenMsgUI(int key)
        {
            GetPlugin(key)?.OpenMsgUI();
        }

        /// <summary>One failing plug-in does not stop the others.</summary>
        private static void Load(IPlugin plugin)
        {
            try
            {
                plugin.Load();
            }
            catch (Exception ex)
            {
                LogHelper.Error($"load plugin {plugin.PluginKey}", ex);
            }
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types;
            }
        }

        private static Assembly ResolveFromProgramFolder(object sender, ResolveEventArgs args)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        }
    }
}
