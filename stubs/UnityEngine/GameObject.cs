// Part of the stand-in for the Unity engine: GameObject (components, active state, tags, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            CreateComponent(typeof(Transform));
            Host.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy {
            get {
                if (destroyed || !activeSelf) return false;
                Transform p = transform.parentTransform;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            activeSelf = value;
            Host.Refresh(this);
        }

        /// <summary>
        /// An undefined tag just gives null in this stub, while Unity throws an exception for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) {
            foreach (GameObject go in Host.objects) {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        internal Component CreateComponent(Type type) {
            Host.constructing = this;
            Component c = (Component)Activator.CreateInstance(type, true);
            Host.constructing = null;
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type componentType) {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
                // Only m_Type0 of the attribute is honoured here; Unity's RequireComponent can
                // name up to three types and adds each one that is missing.
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = CreateComponent(componentType);
            if (c is MonoBehaviour mb) Host.Refresh(mb);
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T t) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

        public T[] GetComponents<T>() {
            var found = new List<T>();
            foreach (Component c in components) {
                if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        // The components of the active objects from here down, parents first.
        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            foreach (GameObject go in Subtree()) {
                if (go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
            }
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type) {
            return Array.FindAll(GetComponentsInChildren<Component>(), type.IsInstanceOfType);
        }

        // This object and everything below it, parents first.
        internal List<GameObject> Subtree() {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++) {
                foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
            }
            return list;
        }

        public void SendMessage(string methodName) {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName) {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parentTransform) {
                received |= t.gameObject.Deliver(methodName, null);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal bool Deliver(string methodName, object value) {
            if (!activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour && !c.destroyed) received |= Host.Call(c, methodName, value);
            }
            return received;
        }
    }

    public enum SendMessageOptions {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
