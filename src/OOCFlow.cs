/// <summary>
/// Holds one shared static flag, Showing, readable and writable from anywhere.
/// </summary>
public static class OOCFlow {
    public static bool Showing;
}
