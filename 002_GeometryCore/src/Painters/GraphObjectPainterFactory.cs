/*
 * Maps a graph object's Type to a new painter built with the given style manager, creating a fresh
 * instance on each call. Several types share one painter class. Line and RadiusLine both use
 * LinePainter, and Polygon, Quadrangle and RegularPolygon all use PolygonPainter. PlaneCurve is
 * resolved further by its SubType string. Any type or subtype not listed yields null, so callers
 * must cope with a missing painter.
 */
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class GraphObjectPainterFactory
    {
        public static IGraphObjectPainter create(GraphObject aObj, IMobileStyleManager aStyles)
        {
            switch (aObj.Type)
            {
                case GraphObjectType.Point:
                    return new PointPainter(aStyles);
                case GraphObjectType.Vertex:
                    return new VertexPainter(aStyles);
                case GraphObjectType.Line:
                case GraphObjectType.RadiusLine:
                    return new LinePainter(aStyles);
                case GraphObjectType.ChordLine:
                    return new ChordPainter(aStyles);
                case GraphObjectType.PolygonLine:
                    return new PolygonLinePainter(aStyles);
                case GraphObjectType.Side:
                    return new PolygonSidePainter(aStyles);
                case GraphObjectType.Angle:
                    return new AnglePainter(aStyles);
                case GraphObjectType.Polygon:
                case GraphObjectType.Quadrangle:
                case GraphObjectType.RegularPolygon:
                    return new PolygonPainter(aStyles);
                case GraphObjectType.Polyline:
                    return new PolylinePainter(aStyles);
                case GraphObjectType.Triangle:
                    return new TrianglePainter(aStyles);
                case GraphObjectType.Circle:
                    return new CirclePainter(aStyles);
                case GraphObjectType.Intersection:
                    return new IntersectionPainter(aStyles);
                case GraphObjectType.Arc:
                    return new ArcPainter(aStyles);
                case GraphObjectType.Ellipse:
                    return new EllipsePainter(aStyles);
                case GraphObjectType.Freehand:
                    return new FreehandObjectPainter(aStyles);
                // SubType is matched exactly, for example "parabola". Any other string, including
                // a differently cased one, breaks out of the switch and reaches the null return.
                case GraphObjectType.PlaneCurve:
                    switch (aObj.SubType)
                    {
                        case "parabola":
                            return new ParabolaPainter(aStyles);
                        case "hyperbola":
                            return new HyperbolaPainter(aStyles);
                        case "plainHyperbola":
                            return new PlainHyperbolaPainter(aStyles);
                    }
                    break;
            }
            // This is reached both for types with no case and for plane-curve subtypes that
            // matched nothing.
            return null;
        }
    }
}
