/*
 * Identifiers for construction tools, covering shapes, lines, transformations, measuring and
 * erasing. Unknown is zero and the rest number in declaration order, so inserting a member shifts
 * later values.
 */
namespace Geometry.Core.Player {
    public enum ConstructionToolId {
        Unknown, Default, Measurements, Compass, Segment, Polyline,
        Line, Point, Ray, Vector, Angle, Triangle, TriangleRight,
        TriangleEquilateral, TriangleIsosceles, Quadrangle, Square,
        Parallelogram, Rectangle, Rhombus, Median, Altitude, Bisector, Circle,
        Circle3Point, Radius, Chord, Text, Polygon, RegularPolygon, Arc, Sector,
        Ellipse, EllipseFociPoint, EllipseCenterAxisPoint, Freehand, Eraser, Pointer, 
        Rotation, Reflection, Translation, Enlargment, PBisector, Tangent, MetricLabel,
        ParallelLine, PerpendicularFrom, PerpendicularTo, Protractor
    }
}
