// Stand-in for EpixEvents' EventExtension: listeners for events of a dispatcher GameObject or global ones, called by event name in priority order.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EventExtension {
    sealed class Listener {
        public UnityEngine.Object owner;
        public GameObject dispatcher;
        public string eventName;
        public Action<IEventObject> callback;
        public int priority;
    }

    sealed class EventObject : IEventObject {
    }

    static readonly List<Listener> listeners = new List<Listener>();

    // Listens, on behalf of listener, to eventName dispatched by dispatcher.
    public static void AddEventListener(this GameObject listener, string eventName, GameObject dispatcher, Action<IEventObject> callback, int priority) {
        Add(new Listener { owner = listener, dispatcher = dispatcher, eventName = eventName, callback = callback, priority = priority });
    }

    public static void RemoveEventListener(this GameObject listener, string eventName, GameObject dispatcher, Action<IEventObject> callback) {
        listeners.RemoveAll(l => l.owner == (object)listener && l.dispatcher == (object)dispatcher && l.eventName == eventName && l.callback == callback);
    }

    // Listens to eventName from any dispatcher.
    public static void AddGlobalEventListener(this MonoBehaviour listener, string eventName, Action<IEventObject> callback, int priority = 0) {
        Add(new Listener { owner = listener, eventName = eventName, callback = callback, priority = priority });
    }

    public static void RemoveGlobalEventListener(this MonoBehaviour listener, string eventName, Action<IEventObject> callback) {
        listeners.RemoveAll(l => l.owner == (object)listener && (object)l.dispatcher == null && l.eventName == eventName && l.callback == callback);
    }

    // Calls, highest priority first, the listeners of dispatcher for eventName.
    public static void DispatchEvent(this GameObject dispatcher, string eventName) {
        Dispatch(dispatcher, eventName);
    }

    // Calls, highest priority first, the global listeners for eventName.
    public static void DispatchGlobalEvent(string eventName) {
        Dispatch(null, eventName);
    }

    static void Add(Listener listener) {
        int i = listeners.FindIndex(l => l.priority < listener.priority);
        listeners.Insert(i < 0 ? listeners.Count : i, listener);
    }

    static void Dispatch(GameObject dispatcher, string eventName) {
        listeners.RemoveAll(l => !l.owner);
        EventObject e = new EventObject();
        foreach (Listener l in listeners.ToArray()) {
            if (l.eventName == eventName && (object)l.dispatcher == dispatcher && listeners.Contains(l)) l.callback(e);
        }
    }
}
