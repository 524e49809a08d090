using System;
using System.Collections.Generic;

namespace LearnNote.Commom.Event
{
    /// <summary>
    /// Named events between the views of one program; listeners are called in order on the
    /// publishing thread. A listener already registered for a name is not added again, so a view
    /// may listen on every Loaded.
    /// </summary>
    public class EventBus
    {
        private static EventBus _this;
        private readonly Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

        private EventBus()
        {
        }

        public static EventBus GetInstance()
        {
            if (_this == null)
            {
                _this = new EventBus();
            }
            return _this;
        }

        public void ListenEvent(string name, Action<object> listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(name, out var list))
                {
                    list = new List<Action<object>>();
                    listeners[name] = list;
                }
                if (!list.Contains(listener))
                {
                    list.Add(listener);
                }
            }
        }

        public void PublishEvent(string name, object data)
        {
            Action<object>[] list;
            lock (listeners)
            {
                if (!listeners.TryGetValue(name, out var found))
                {
                    return;
                }
                list = found.ToArray();
            }
            foreach (var listener in list)
            {
                listener(data);
            }
        }
    }
}
