/*
 * Type tag for graph object kinds. None is pinned to 0 and the rest number upward in declaration
 * order, so inserting a member shifts every later value.
 */
namespace Geometry.Core.Model {
    public enum GraphObjectType {
        None = 0,
        Label,
        Point,
        Vertex,
        Angle,
        Line,
        Side,
        Polygon,
        PolygonLine,
        Triangle,
        Quadrangle,
        Circle,
        RadiusLine,
        ChordLine,
        TextAnnotation,
        Intersection,
        RegularPolygon,
        Arc,
        Ellipse,
        Freehand,
        MetricLabel,
        PlaneCurve,
        Image,
        Polyline
    }
}
