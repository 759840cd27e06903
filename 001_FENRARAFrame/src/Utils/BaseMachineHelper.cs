/*
 * Detects a second running instance through a machine-wide named mutex.
 */
using System.Threading;

namespace FENRARA.Frame.Utils
{
    public class BaseMachineHelper
    {
        /// <summary>
        /// The static field keeps the mutex referenced for the process lifetime, so its name stays
        /// held.
        /// </summary>
        static Mutex mutex;

        /// <summary>
        /// 检查指定名称进程是否只有一个
        /// </summary>
        /// <param name="name">进程名称</param>
        /// <returns></returns>
        public static bool CheckProcessIsMultiple(string name)
        {
            bool isOnly = false;
            try
            {
                string singelUnique = "Global\\" + name;
                // The "Global\\" prefix makes the name visible across sessions; isOnly is true
                // only when this call created the mutex. If the constructor throws, isOnly stays
                // false and the method reports multiple instances.
                mutex = new Mutex(false, singelUnique, out isOnly);
            }
            catch
            {

            }
            return !isOnly;
        }

        public static EventWaitHandle _appEvent;
    }

}
