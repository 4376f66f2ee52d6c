/*
 * How a point is drawn. Circle comes first, so it is the default value.
 */
namespace Geometry.Core.Model {
    public enum PointStyle {
        Circle,
        None,
        Empty,
        Square,
        Arrow,
    }
}
