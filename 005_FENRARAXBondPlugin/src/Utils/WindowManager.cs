/*
 * Singleton that keeps at most one open window per unique key. OpenOnlyOneWindow shows a new
 * window, or activates the window already registered under the key, and records the window in two
 * maps: key to window, and window hash code to key. When a registered window closes, Win_Closed
 * uses its hash code to find the key, removes both entries and gives focus back to the owner.
 */
using System.Collections.Concurrent;
using System.Windows;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// 窗口创建模式--单点登录 防止多次点击相同页面标签，又创建了同一个页面，框架只能保证业务层的数据一致，
    /// 而左侧的Tree菜单控制着里面内容的加载，在制作菜单的页面生成（修改菜单的情况下），目前没有拿捏好的解决方式，只能用此处的单点登录方式来处理
    /// </summary>
    public class WindowManager
    {
        /// <summary>
        /// key 窗口的唯一标识符，value 对应的窗体对象
        /// </summary>
        private ConcurrentDictionary<string, Window> _UniqueKeyMapWindowDic = new ConcurrentDictionary<string, Window>();
        /// <summary>
        /// key 窗体的哈希标识，value对应的窗口的唯一标识符
        /// </summary>
        private ConcurrentDictionary<int, string> _WinHashCodeMapUniqueKeyDic = new ConcurrentDictionary<int, string>();

        private static WindowManager _windowManager = new WindowManager();
        private WindowManager()
        {

        }
        public static WindowManager Instance
        {
            get { return _windowManager; }
        }

        /// <summary>
        /// 检查指定的Window是否已经创建。
        /// </summary>
        /// <param name="uniqueKey">窗口唯一性Key</param>
        /// <returns>是否已经创建。</returns>
        public bool IsExist(string uniqueKey)
        {
            // Besides reporting existence, this brings the existing window to the front.
            if (!string.IsNullOrEmpty(uniqueKey) && _UniqueKeyMapWindowDic.ContainsKey(uniqueKey))
            {
                _UniqueKeyMapWindowDic[uniqueKey].Activate();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="uniqueKey"></param>
        public void CloseWindow(string uniqueKey)
        {
            if (!string.IsNullOrEmpty(uniqueKey) && _UniqueKeyMapWindowDic.ContainsKey(uniqueKey))
            {
                // Closing raises Closed, and Win_Closed then removes the map entries; nothing
                // happens for an unknown key.
                _UniqueKeyMapWindowDic[uniqueKey].Close();
            }
        }
        /// <summary>
        /// 打开窗口并确保唯一。
        /// </summary>
        /// <param name="uniqueKey">窗口唯一性Key</param>
        /// <param name="win">窗口对象</param>
        /// <param name="owner">窗口的owner属性,若为空则默认是主窗口</param>
        public void OpenOnlyOneWindow(string uniqueKey, Window win, Window owner = null)
        {
            if (string.IsNullOrEmpty(uniqueKey) || win == null)
            {
                return;
            }

            // Locks on the key string object itself, so only callers passing the same string
            // instance wait for each other; interned literals share one instance.
            lock (uniqueKey)
            {
                if (_UniqueKeyMapWindowDic.ContainsKey(uniqueKey))
                {
                    _UniqueKeyMapWindowDic[uniqueKey].Activate();
                    return;
                }
                else
                {
                    // The handler is attached before the window is shown, so every later close
                    // clears the maps.
                    win.Closed += Win_Closed;//closed很特殊，关闭窗口时会触发Win_Closed方法。
                    _UniqueKeyMapWindowDic[uniqueKey] = win;
                    // Window inherits the identity-based hash from DependencyObject, so the code
                    // stays stable for the window's lifetime and lets the close handler find the
                    // key from the sender.
                    _WinHashCodeMapUniqueKeyDic[win.GetHashCode()] = uniqueKey;

                    // With no owner given, the application's main window becomes the owner.
                    win.Owner = owner ?? Application.Current.MainWindow;//激活的窗体，都放在主窗口的上面
                    win.Show();
                }
            }
        }

        /// <summary>
        /// 关闭窗口后的处理操作，清空缓存对象，避免内存泄漏。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Win_Closed(object sender, System.EventArgs e)
        {
            if (sender != null && sender is Window)
            {
                var winHashCode = (sender as Window).GetHashCode();
                var uniqueKey = string.Empty;
                // Only windows registered through OpenOnlyOneWindow have a hash entry; other
                // windows fall through without changes.
                if (_WinHashCodeMapUniqueKeyDic.TryRemove(winHashCode, out uniqueKey))
                {
                    Window win;
                    if (_UniqueKeyMapWindowDic.TryRemove(uniqueKey, out win) && win != null && win.Owner != null)
                    {
                        (win.Owner as Window).Focus();//窗体关闭后，将焦点给他的主窗体
                    }
                    win = null;
                }
            }

        }
    }
}
