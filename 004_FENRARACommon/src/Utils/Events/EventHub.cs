/*
 * Returns a new T on each call. EventType subscribers live in static state, so fresh instances
 * still share them.
 */
namespace FENRARA.Common.Utils.Events
{
    public class EventHub
    {
        public static T GetEvent<T>() where T : class, new() => new T();
    }
}
