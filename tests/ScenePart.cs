using System.Linq;
using System.Reflection;
using UnityEngine;

// Scene building for the tests: each part is a child named after the field of owner that it fills
// (a GameObject field gets the child itself; a TickUpLabel gets its UILabel too).
static class ScenePart {
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static T Add<T>(Component owner, string field, GameObject parent = null, bool active = true) where T : Component {
        GameObject go = new GameObject(field);
        go.transform.parent = (parent ?? owner.gameObject).transform;
        go.SetActive(active);
        if (typeof(T) == typeof(TickUpLabel)) go.AddComponent<UILabel>();
        T part = typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
        FieldInfo f = owner.GetType().GetField(field, Fields);
        f.SetValue(owner, f.FieldType == typeof(GameObject) ? go : part);
        return part;
    }

    public static T[] Many<T>(Component owner, string field, GameObject parent) where T : Component {
        T[] parts = Enumerable.Range(0, 3).Select(i => new GameObject(field + i).AddComponent<T>()).ToArray();
        foreach (T part in parts) part.transform.parent = parent.transform;
        FieldInfo f = owner.GetType().GetField(field, Fields);
        f.SetValue(owner, f.FieldType == typeof(GameObject[]) ? parts.Select(p => p.gameObject).ToArray() : (object)parts);
        return parts;
    }

    public static object Get(object owner, string field) {
        return owner.GetType().GetField(field, Fields).GetValue(owner);
    }

    public static GameObject Go(object owner, string field) {
        object part = Get(owner, field);
        return part as GameObject ?? ((Component)part).gameObject;
    }

    public static string Text(object owner, string field) {
        return ((Component)Get(owner, field)).GetComponent<UILabel>().text;
    }

    public static void Frames(float seconds) {
        for (float t = 0f; t < seconds; t += 0.1f) Host.RunFrame(0.1f);
    }
}
