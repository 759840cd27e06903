/*
 * Minimal publish/subscribe. Handlers are kept in one static dictionary per closed EventType<T>,
 * keyed by the runtime subclass name. Separate instances of NotifyCloseTabItem therefore share one
 * handler list. Publish invokes a snapshot copy, so handlers may subscribe or unsubscribe while it
 * runs.
 */
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Utils.Events
{
    public class EventType<T>
    {
        private static Dictionary<object, List<Action<T>>> eventActions = new Dictionary<object, List<Action<T>>>();
        private string TypeName 
        {
            get
            {
                return this.GetType().Name;
            }
        }
        public void Subscribe(Action<T> action)
        {
            if (action == null) return;
            if (eventActions.ContainsKey(TypeName))
                eventActions[TypeName].Add(action);
            else
                eventActions.Add(TypeName, new List<Action<T>>() { action });
        }

        /// <summary>
        /// Remove drops only the first matching delegate, so an action subscribed twice needs two
        /// calls to stop it.
        /// </summary>
        public void UnSubscribe(Action<T> action)
        {
            if (action == null) return;
            if (eventActions.ContainsKey(TypeName))
                eventActions[TypeName].Remove(action);
        }

        public void Publish(T obj)
        {
            if (eventActions.ContainsKey(TypeName))
                foreach (var action in eventActions[TypeName].ToArray())
                    action?.Invoke(obj);                    
        }
    }

    public class NotifyCloseTabItem : EventType<int>
    {

    }
}
