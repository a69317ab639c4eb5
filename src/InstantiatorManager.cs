// Finds the live instance in the scene of a game type given by name.
public static class InstantiatorManager {
    public static UnityEngine.Object GetInstanceOfType(string typeName) {
        return UnityEngine.Object.FindObjectOfType(typeof(InstantiatorManager).Assembly.GetType(typeName));
    }
}
