/*
 * Reflection helpers that build and inspect scene-like object graphs for the tests. Fill creates
 * children for a component's unset reference fields. Child adds named children. Get, Go, On, Click
 * and Text read a field by name and report on, or act on, the object behind it. Frames advances
 * the host in fixed steps.
 */
using System;
using System.Reflection;
using UnityEngine;

static class ScenePart {
    /// <summary>
    /// Non-public fields are included so that private [SerializeField] references can be reached,
    /// but static fields are not.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// This is the parameterless generic AddComponent&lt;T&gt;, which Fill closes over each field
    /// type with MakeGenericMethod.
    /// </summary>
    static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

    // Fills owner's unset scene fields (public or [SerializeField] GameObjects and components, arrays of three) with
    // children, as a scene holds them, and in turn those of the game's own components so made.
    public static void Fill(Component owner) {
        foreach (FieldInfo f in owner.GetType().GetFields(Fields)) {
            Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            object value = f.GetValue(owner);
            // A field is skipped if it is declared outside the game's assembly, if it is neither
            // public nor [SerializeField], if its type is not a GameObject or Component, or if it
            // already holds a value. Empty arrays count as unset and are refilled.
            if (f.DeclaringType.Assembly != typeof(App).Assembly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                || (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) || (value != null && !(value is Array { Length: 0 }))) continue;
            Array parts = Array.CreateInstance(type, f.FieldType.IsArray ? 3 : 1);
            for (int i = 0; i < parts.Length; i++) {
                // Children are named after the field plus an index, for example itemDisplays0
                // through itemDisplays2.
                GameObject go = new GameObject(f.Name + i);
                go.transform.parent = owner.transform;
                if (type == typeof(TickUpLabel)) go.AddComponent<UILabel>();
                if (type == typeof(ParticleSystem)) go.AddComponent<Renderer>();
                // A Transform cannot be added with AddComponent, so a Transform field takes the
                // new object's own transform.
                object part = type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : addComponent.MakeGenericMethod(type).Invoke(go, null);
                parts.SetValue(part, i);
                // Only the game's own components are filled in turn. Library components such as
                // UILabel are left as they are.
                if (type.Assembly == typeof(App).Assembly) Fill((Component)part);
            }
            f.SetValue(owner, f.FieldType.IsArray ? parts : parts.GetValue(0));
        }
    }

    public static GameObject Child(GameObject parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component {
        return Child(parent, name).AddComponent<T>();
    }

    public static object Get(object owner, string field) {
        return owner.GetType().GetField(field, Fields).GetValue(owner);
    }

    public static GameObject Go(object owner, string field) {
        object part = Get(owner, field);
        // This accepts a field holding a GameObject or any Component, and throws for null or for
        // any other type.
        return part as GameObject ?? ((Component)part).gameObject;
    }

    public static bool On(object owner, string field) {
        return Go(owner, field).activeSelf;
    }

    public static void Click(object owner, string field) {
        UICamera.Notify(Go(owner, field), "OnClick", null);
    }

    public static string Text(object owner, string field) {
        // The label must sit on the same object as the component stored in the field.
        return ((Component)Get(owner, field)).GetComponent<UILabel>().text;
    }

    public static void Frames(float seconds) {
        // Time advances in steps of 0.1 seconds, so Frames(2.5f) runs about 25 frames.
        for (float t = 0f; t < seconds; t += 0.1f) Host.RunFrame(0.1f);
    }
}
