/*
 * Thin static wrappers over ThreadPool.QueueUserWorkItem. The callback runs later on a pool
 * thread, receiving null state from the first overload and the given state from the second.
 */
using System.Threading;

namespace FENRARA.Common.Utils
{
    public class ThreadPoolHelper
    {
        /// <summary>
        /// 将一个任务放入线程池
        /// </summary>
        /// <param name="action"></param>
        public static void InvokeThreadPool(WaitCallback action)
        {
            ThreadPool.QueueUserWorkItem(action);
        }
        /// <summary>
        /// 将一个任务放入线程池
        /// </summary>
        /// <param name="action"></param>
        public static void InvokeThreadPool(WaitCallback action, object state)
        {
            ThreadPool.QueueUserWorkItem(action, state);
        }
    }
}
