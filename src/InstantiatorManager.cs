using System;

// Finds the live instance in the scene of a game type given by name.
public static class InstantiatorManager {
    public static UnityEngine.Object GetInstanceOfType(string typeName) {
        Type type = typeof(InstantiatorManager).Assembly.GetType(typeName);
        if (type == null)
            return null;
        return UnityEngine.Object.FindObjectOfType(type);
    }
}
