// Stand-in for Vectrosity's Joins: how the corners of a continuous line are drawn.
namespace Vectrosity {
    public enum Joins {
        Weld,
    }
}
