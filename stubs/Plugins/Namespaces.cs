// Stand-in for namespaces that the game's files import but take nothing from (each holds a marker type so it exists).
namespace SimpleJSON {
    internal static class NamespaceMarker {
    }
}

namespace Prime31 {
    internal static class NamespaceMarker {
    }
}

namespace com.calneto.general {
    internal static class NamespaceMarker {
    }
}

namespace Com.QuavaNia.Localizer {
    internal static class NamespaceMarker {
    }
}

// EpixEvents' own namespace: its EventExtension and IEventObject are declared in the global
// namespace, since the game's files use them both with and without this import.
namespace Com.EpixCode.Util.Events.EpixEvents {
    internal static class NamespaceMarker {
    }
}
