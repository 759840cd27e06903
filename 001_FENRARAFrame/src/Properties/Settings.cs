/*
 * Holds two user-scoped values through ApplicationSettingsBase, read and written by name through
 * its indexer. Default is one synchronized instance shared by all callers.
 */
using System.Configuration;
using System.Windows;

namespace FENRARA.Frame.Properties
{
    /// <summary>
    /// The user's saved main-window placement.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// "0,0,0,0" parses as a Rect at the origin with zero width and height.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0,0,0,0")]
        public Rect MainRestoreBounds
        {
            get { return (Rect)this["MainRestoreBounds"]; }
            set { this["MainRestoreBounds"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public WindowState MainWindowState
        {
            get { return (WindowState)this["MainWindowState"]; }
            set { this["MainWindowState"] = value; }
        }
    }
}
