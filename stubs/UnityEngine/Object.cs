// Part of the stand-in for the Unity engine: Object (names, destruction, cloning, lookup) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        string objectName;
        internal bool destroyed;

        public string name {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object x, Object y) {
            bool xNull = (object)x == null || x.destroyed, yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj) {
            if (obj != null && !Host.pendingDestroy.Contains(obj)) Host.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) {
            if (obj != null) Host.DestroyNow(obj);
        }

        // There is one scene and no loading, so everything stays.
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type) {
            foreach (GameObject go in Host.objects.ToArray()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) {
                    if (type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return (T)FindObjectOfType(typeof(T));
        }

        // Unity's clone: the hierarchy and its components' serialized fields, with references that point
        // inside the copied hierarchy remapped to the clones; then Awake/OnEnable as for any new object.
        public static GameObject Instantiate(GameObject original) {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(original, null, map);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = original.transform.position;
            root.transform.localRotation = original.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            Host.Refresh(root);
            return root;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map) {
            GameObject go = new GameObject(original.name);
            go.tag = original.tag;
            go.layer = original.layer;
            go.activeSelf = original.activeSelf;
            map[original] = go;
            map[original.transform] = go.transform;
            Transform t = go.transform, o = original.transform;
            t.parentTransform = parent;
            if (parent != null) parent.children.Add(t);
            t.localPosition = o.localPosition;
            t.localRotation = o.localRotation;
            t.localScale = o.localScale;
            foreach (Component c in original.components) {
                if (c is Transform) continue;
                Component copy = go.CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                map[c] = copy;
            }
            foreach (Transform child in o.children) CopyTree(child.gameObject, t, map);
            return go;
        }

        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
            for (Type t = from.GetType(); t != null && Array.IndexOf(engineBases, t) < 0 && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                bool pluginType = !engineType && t.Assembly.GetName().Name != "Assembly-CSharp";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!engineType && !IsSerialized(f, pluginType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        // Unity's rule (public or [SerializeField], of a serializable type); the plug-in stand-ins'
        // auto-properties count as public fields, since the libraries they stand in for serialize that state.
        static bool IsSerialized(FieldInfo f, bool pluginType) {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            bool autoProperty = pluginType && f.Name.EndsWith(">k__BackingField");
            if (!f.IsPublic && !autoProperty && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged arrays and lists of lists pass this check here; Unity's serializer does not
            // serialize nested collections, so such fields are copied here but not in Unity.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map) {
            // A null field of a plain serializable class stays null in the clone; Unity's
            // serializer does not keep null for these and gives the clone a new instance instead.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array) {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType) {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.Assembly == typeof(object).Assembly) return value;
            // MemberwiseClone keeps the value's runtime type, so a subclass instance stays a
            // subclass; Unity serializes plain classes by the field's declared type and drops the
            // subclass part.
            object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            CopyFields(value, clone, map);
            return clone;
        }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject {
            T so = (T)Activator.CreateInstance(typeof(T), true);
            so.name = typeof(T).Name;
            Host.Call(so, "Awake");
            Host.Call(so, "OnEnable");
            return so;
        }
    }
}
