/*
 * Which special line a polygon line is: median, bisector or altitude.
 */
namespace Geometry.Core.Model {
    public enum PolygonLineType {
        None,
        Median,
        Bisector,
        Altitude
    }
}
