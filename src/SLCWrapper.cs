// Stand-in for the social/launcher service wrapper: the application is never quitting here.
public static class SLCWrapper {
    public static bool isQuitting;
}
