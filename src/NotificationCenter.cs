/*
 * Routes named notifications to registered observers by reflection. AddObserver files an observer
 * under a name. PostNotification then finds, on each such observer, an instance method of that
 * name taking nothing or a Notification, and calls it. DefaultCenter creates one shared instance
 * lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class NotificationCenter {

    private static NotificationCenter defaultCenter;

    public static NotificationCenter DefaultCenter {
        get {
            if (defaultCenter == null) {
                defaultCenter = new NotificationCenter();
            }
            return defaultCenter;
        }
    }

    /// <summary>
    /// Per name, the observers in registration order, each held at most once.
    /// </summary>
    private Dictionary<string, List<object>> observers = new Dictionary<string, List<object>>();

    public void AddObserver(object observer, string name) {
        List<object> list;
        if (!observers.TryGetValue(name, out list)) {
            list = new List<object>();
            observers[name] = list;
        }
        // A repeated registration is ignored, so one post calls an observer only once.
        if (!list.Contains(observer)) {
            list.Add(observer);
        }
    }

    public void RemoveObserver(object observer, string name) {
        List<object> list;
        if (observers.TryGetValue(name, out list)) {
            // Removing an observer or name that was never added does nothing.
            list.Remove(observer);
        }
    }

    // Calls the method named after the notification on each observer, as SendMessage would: destroyed
    // observers are dropped, inactive ones skipped, and a method taking a Notification gets one.
    public void PostNotification(object sender, string name, Hashtable data = null) {
        List<object> list;
        if (!observers.TryGetValue(name, out list)) {
            return;
        }
        // Loops over a copy, so the list can change during the loop, here or inside a called
        // method, without breaking the iteration.
        foreach (object observer in list.ToArray()) {
            Component component = observer as Component;
            // Unity's bool conversion is false for a destroyed object even though the C# reference
            // is still non-null, which is how destroyed observers are detected.
            if (observer is UnityEngine.Object && !(UnityEngine.Object)observer) {
                list.Remove(observer);
                continue;
            }
            if (component != null && !component.gameObject.activeInHierarchy) {
                continue;
            }
            MethodInfo method = FindMethod(observer.GetType(), name);
            if (method == null) {
                continue;
            }
            // A one-parameter method gets a Notification over data, or over a new empty Hashtable
            // when data is null, so it never receives null data.
            object[] args = method.GetParameters().Length == 1 ? new object[] { new Notification(data ?? new Hashtable()) } : null;
            // DoNotWrapExceptions lets an observer's exception propagate unwrapped; it also ends
            // the loop, so later observers miss this post.
            method.Invoke(observer, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    private static MethodInfo FindMethod(Type type, string name) {
        // Walks from the observer's own type up through its base types, so private methods
        // declared on a base class are found too; the most derived match wins.
        for (Type t = type; t != null; t = t.BaseType) {
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                ParameterInfo[] parameters = method.GetParameters();
                // A same-named method with other parameters, such as one taking an int, is never
                // matched or invoked.
                if (method.Name == name && (parameters.Length == 0 || (parameters.Length == 1 && parameters[0].ParameterType == typeof(Notification)))) {
                    return method;
                }
            }
        }
        return null;
    }
}
