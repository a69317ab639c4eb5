/// <summary>
/// Gives any class with a parameterless constructor one lazily created shared instance through
/// Instance.
/// </summary>
public class DefaultHandler<T> where T : class, new() {

    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = new T();
            }
            return instance;
        }
    }
}
