/*
 * Kinds of link between graph objects, such as a vertex held on a line, circle or conic, parallel
 * or perpendicular lines, tangents and bisectors. None is the zero value.
 */
namespace Geometry.Core.Model.Connections {
    public enum GraphObjectConnectionType {
        None,
        TriangleIncircle,
        Vertex2Vertex,
        Vertex2Line,
        Vertex2Circle,
        Vertex2Arc,
        Vertex2Ellipse,
        Vertex2Intersection,
        Vertex2Parabola,
        Vertex2Hyperbola,
        Vertex2PlainHyperbola,
        PerpendicularLines,
        ParallelLines,
        Intersection,
        Arc2Object,
        TangentLine,
        TangentLineFixed,
        AngleBisector,
        MetricLabel
    }
}
