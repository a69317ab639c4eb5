// Stand-in for Vectrosity's LineType: how the points of a line are joined into segments.
namespace Vectrosity {
    public enum LineType {
        Continuous,
    }
}
