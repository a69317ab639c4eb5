// Part of the stand-in for the Unity engine: the host's frame loop, the registry of live objects, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Host {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        [ThreadStatic] internal static GameObject constructing;

        internal class Invocation {
            public MonoBehaviour target;
            public string method;
            public float due, repeat;
        }

        // One frame: time advances; Start for new behaviours, Update, LateUpdate, FixedUpdate, OnGUI,
        // due Invokes, coroutines, then the destroys requested during the frame.
        public static void RunFrame(float deltaTime) {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (b.live && !b.started) {
                    b.started = true;
                    if (Call(b, "Start", null, out object result) && result is IEnumerator routine) b.StartCoroutine(routine);
                }
            }
            Broadcast("Update");
            Broadcast("LateUpdate");
            // FixedUpdate runs exactly once per frame here, after LateUpdate, whereas Unity runs
            // it on a fixed timestep, zero or more times per frame, before Update.
            Broadcast("FixedUpdate");
            GUILayout.Drawn.Clear();
            // OnGUI gets one call per frame here; Unity calls it several times a frame, once per
            // GUI event such as layout and repaint.
            Broadcast("OnGUI");

            foreach (Invocation inv in invokes.ToArray()) {
                if (inv.due > Time.time || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.due += inv.repeat; else invokes.Remove(inv);
                if (!Call(inv.target, inv.method)) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
            }

            // Coroutines resume after OnGUI and the Invokes here, while Unity resumes those
            // waiting on yield null right after Update, before LateUpdate.
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);

            while (pendingDestroy.Count > 0) {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
        }

        static void Broadcast(string message) {
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (b.live && b.started) Call(b, message);
            }
        }

        // Destroys every object and clears prefs, registered resources, input, screen, GUI and time.
        public static void Reset() {
            foreach (GameObject go in objects.ToArray()) {
                if (go.transform.parentTransform == null) DestroyNow(go);
            }
            // Objects made by OnDisable/OnDestroy handlers during the reset are dropped without messages.
            foreach (GameObject go in objects) {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
            PlayerPrefs.DeleteAll();
            Resources.assets.Clear();
            Input.Clear();
            Screen.SetResolution(Screen.defaultWidth, Screen.defaultHeight, false);
            GUILayout.Drawn.Clear();
            GUILayout.clicks.Clear();
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
        }

        // Brings every behaviour under go in line with its active state (Awake, OnEnable, OnDisable).
        internal static void Refresh(GameObject go) {
            foreach (GameObject o in go.Subtree()) {
                foreach (Component c in o.components.ToArray()) {
                    if (c is MonoBehaviour mb) Refresh(mb);
                }
            }
        }

        internal static void Refresh(MonoBehaviour b) {
            if (b.destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken) {
                b.awoken = true;
                Call(b, "Awake");
                active = !b.destroyed && b.gameObject.activeInHierarchy;
            }
            bool want = active && b.enabledFlag;
            if (want && !b.live) {
                b.live = true;
                Call(b, "OnEnable");
            } else if (!want && b.live) {
                b.live = false;
                Call(b, "OnDisable");
            }
            if (!active) b.StopAllCoroutines();
        }

        internal static void DestroyNow(Object o) {
            if (o.destroyed) return;
            if (o is GameObject go) {
                List<GameObject> tree = go.Subtree();
                foreach (GameObject g in tree) g.activeSelf = false;
                Refresh(go);
                foreach (GameObject g in tree) {
                    foreach (Component c in g.components.ToArray()) {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                        Forget(c);
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                Transform parent = go.transform.parentTransform;
                if (parent != null) parent.children.Remove(go.transform);
            } else if (o is Component c) {
                if (c is MonoBehaviour mb) {
                    mb.enabledFlag = false;
                    Refresh(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            } else {
                o.destroyed = true;
            }
        }

        static void Forget(Component c) {
            c.destroyed = true;
            if (c is MonoBehaviour mb) {
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.target == (object)mb);
                mb.StopAllCoroutines();
            }
        }

        internal static bool Call(object target, string method, object arg = null) {
            return Call(target, method, arg, out object ignored);
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        // Finds a message by name (public or not, declared here or in a base class) and calls it.
        static bool Call(object target, string method, object arg, out object result) {
            result = null;
            Type type = target.GetType();
            if (!methodCache.TryGetValue((type, method), out MethodInfo[] candidates)) {
                var found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (m.Name == method && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) found.Add(m);
                    }
                }
                candidates = found.ToArray();
                methodCache[(type, method)] = candidates;
            }
            if (candidates.Length == 0) return false;
            MethodInfo chosen = null;
            foreach (MethodInfo m in candidates) {
                ParameterInfo[] ps = m.GetParameters();
                if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) { chosen = m; break; }
            }
            if (chosen == null) chosen = candidates[0];
            ParameterInfo[] parameters = chosen.GetParameters();
            object[] args = null;
            if (parameters.Length == 1) {
                Type pt = parameters[0].ParameterType;
                args = new[] { arg != null && pt.IsInstanceOfType(arg) ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try {
                result = chosen.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Internal here, so game code cannot read it; in Unity, Time.frameCount is public.
        /// </summary>
        internal static int frameCount;
    }
}
