/*
 * Translates geometry enum values to and from short string codes, and back, using one fixed table
 * per enum type. Each table is a shared static EnumStringMap built once from two position-paired
 * arrays: enum values and their codes. A lookup finds the input's index in one array and returns
 * the entry at the same index in the other. Unmatched input yields an empty string in one
 * direction and default(T) in the other, rather than an exception.
 */
using System;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Painters;

namespace Geometry.Core
{
    /// <summary>
    /// Holds one shared map per enum type, built during static initialisation, so every caller sees
    /// the same tables. Entry i of the first array pairs with entry i of the second, so adding,
    /// removing or moving a value means editing both arrays at the same position.
    /// </summary>
    public static class EnumFormatters
    {
        /// <summary>
        /// Pairs 23 object types with 23 codes. Most codes are the member name with a lowercase
        /// first letter, but PlaneCurve maps to "2dcurve", so a code cannot be derived from the
        /// name. Intersection and MetricLabel reuse codes from the connection map below, which is
        /// harmless because the two maps are separate.
        /// </summary>
        public static readonly EnumStringMap<GraphObjectType> FGraphObjectType = new EnumStringMap<GraphObjectType>(new[]
                                                                                                                       {
                                             GraphObjectType.Label,
                                             GraphObjectType.Point,
                                             GraphObjectType.Vertex,
                                             GraphObjectType.Angle,
                                             GraphObjectType.Line,
                                             GraphObjectType.Side,
                                             GraphObjectType.Polygon,
                                             GraphObjectType.PolygonLine,
                                             GraphObjectType.Triangle,
                                             GraphObjectType.Quadrangle,
                                             GraphObjectType.Circle,
                                             GraphObjectType.RadiusLine,
                                             GraphObjectType.ChordLine,
                                             GraphObjectType.TextAnnotation,
                                             GraphObjectType.Intersection,
                                             GraphObjectType.RegularPolygon,
                                             GraphObjectType.Arc,
                                             GraphObjectType.Ellipse,
                                             GraphObjectType.Freehand,
                                             GraphObjectType.MetricLabel,
                                             GraphObjectType.PlaneCurve,
                                             GraphObjectType.Image,
                                             GraphObjectType.Polyline
                                                                                                                       },
                                                                                                           new[]
                                                                                                               {
                                                                                               "label",
                                                                                               "point",
                                                                                               "vertex",
                                                                                               "angle",
                                                                                               "line",
                                                                                               "side",
                                                                                               "polygon",
                                                                                               "polygonLine",
                                                                                               "triangle",
                                                                                               "quadrangle",
                                                                                               "circle",
                                                                                               "radiusLine",
                                                                                               "chordLine",
                                                                                               "textAnnotation",
                                                                                               "intersection",
                                                                                               "regularPolygon",
                                                                                               "arc",
                                                                                               "ellipse",
																							   "freehand",
                                                                                               "metricLabel",
                                                                                               "2dcurve",
                                                                                               "image",
                                                                                               "polyline"
                                                                                               });

        /// <summary>
        /// Pairs 18 connection types with 18 codes, several of them abbreviated. For example,
        /// Vertex2Line at index 2 maps to "v2l", and Vertex2Intersection at index 6 maps to
        /// "v2cross". FromString("v2cross") finds index 6 and returns Vertex2Intersection.
        /// </summary>
        public static readonly EnumStringMap<GraphObjectConnectionType> FGraphObjectConnectionType =
            new EnumStringMap<GraphObjectConnectionType>(new[]
                                                             {
                                     GraphObjectConnectionType.TriangleIncircle,
                                     GraphObjectConnectionType.Vertex2Vertex,
                                     GraphObjectConnectionType.Vertex2Line,
                                     GraphObjectConnectionType.Vertex2Circle,
                                     GraphObjectConnectionType.Vertex2Arc,
                                     GraphObjectConnectionType.Vertex2Ellipse,
                                     GraphObjectConnectionType.Vertex2Intersection,
                                     GraphObjectConnectionType.Vertex2Parabola,
                                     GraphObjectConnectionType.Vertex2Hyperbola,
                                     GraphObjectConnectionType.Vertex2PlainHyperbola,
                                     GraphObjectConnectionType.PerpendicularLines,
                                     GraphObjectConnectionType.ParallelLines,
                                     GraphObjectConnectionType.Intersection,
                                     GraphObjectConnectionType.Arc2Object,
                                     GraphObjectConnectionType.TangentLine,
                                     GraphObjectConnectionType.TangentLineFixed,
                                     GraphObjectConnectionType.AngleBisector,
                                     GraphObjectConnectionType.MetricLabel                                     
                                                             },
                                                         new[]
                                                             {
                                                             "triangleIncircle",
                                                             "v2v",
                                                             "v2l",
                                                             "v2c",
                                                             "v2a",
                                                             "v2ellipse",
                                                             "v2cross",
                                                             "v2parabola",
                                                             "v2hyperbola",
                                                             "v2phyperbola",
                                                             "perpendicular",
                                                             "parallel",
                                                             "intersection",
                                                             "arc2obj",
                                                             "tangent",
                                                             "tangentFixed",
                                                             "angleBisector",
                                                             "metricLabel"
                                                             });

        /// <summary>
        /// Four styles paired by position. FLineStyle.ToString(LineStyle.Dash) finds Dash at index
        /// 2 and returns codes[2], "dash". FromString("dashdot") finds index 3 and returns
        /// LineStyle.DashDot.
        /// </summary>
        public static readonly EnumStringMap<LineStyle> FLineStyle = new EnumStringMap<LineStyle>(new[]
                                                                                                          {
                                              LineStyle.Solid,
                                              LineStyle.Dot,
                                              LineStyle.Dash,
                                              LineStyle.DashDot
                                                                                                          },
                                                                                                  new[]
                                                                                                      {
                                                                                      "solid",
                                                                                      "dot",
                                                                                      "dash",
                                                                                      "dashdot"
                                                                                                      });

        /// <summary>
        /// Five point styles. "none" and "empty" are ordinary codes with their own entries,
        /// distinct from the empty string that ToString returns for an unlisted value.
        /// </summary>
        public static readonly EnumStringMap<PointStyle> FPointStyle = new EnumStringMap<PointStyle>(new[]
                                                                                                     {
                                                                                  PointStyle.None,
                                                                                  PointStyle.Empty,
                                                                                  PointStyle.Circle,
                                                                                  PointStyle.Square,
                                                                                  PointStyle.Arrow
                                                                                         }, new[]
                                                                                                {
                                                                                                "none",
                                                                                                "empty",
                                                                                                "circle",
                                                                                                "square",
                                                                                                "arrow"
                                                                                                });

        /// <summary>
        /// Four triangle kinds paired by position. FromString("right") returns TriangleType.Right.
        /// A misspelt or differently cased code such as "Right" returns default(TriangleType).
        /// </summary>
        public static readonly EnumStringMap<TriangleType> FTriangleType =
            new EnumStringMap<TriangleType>(new[]
                                                {
                                 TriangleType.Default,
                                 TriangleType.Right,
                                 TriangleType.Equilateral,
                                 TriangleType.Isosceles                                 
                                                },
                                            new[]
                                                {
                                                "default",
                                                "right",
                                                "equilateral",
                                                "isosceles"
                                                });

        /// <summary>
        /// Five quadrangle kinds. Index 1 pairs Square with "square", and index 3 pairs Rectangle
        /// with "rectangle".
        /// </summary>
        public static readonly EnumStringMap<QuadrangleType> FQuadrangleType =
            new EnumStringMap<QuadrangleType>(new[]
                                                  {
                                   QuadrangleType.Default,
                                   QuadrangleType.Square,
                                   QuadrangleType.Parallelogram,
                                   QuadrangleType.Rectangle,
                                   QuadrangleType.Rhombus
                                                  },
                                              new[]
                                                  {
                                                  "default",
                                                  "square",
                                                  "parallelogram",
                                                  "rectangle",
                                                  "rhombus"
                                                  });

        /// <summary>
        /// Three special lines of a polygon, from "median" at index 0 to "altitude" at index 2.
        /// </summary>
        public static readonly EnumStringMap<PolygonLineType> FPolygonLineType =
            new EnumStringMap<PolygonLineType>(new[]
                                                   {
                                    PolygonLineType.Median,
                                    PolygonLineType.Bisector,
                                    PolygonLineType.Altitude
                                                   },
                                               new[]
                                                   {
                                                   "median",
                                                   "bisector",
                                                   "altitude"
                                                   });
    }

    /// <summary>
    /// Bidirectional lookup between values of T and string codes, driven by linear searches of two
    /// parallel arrays. The type has no methods that change its arrays, so a built map keeps its
    /// entries, provided no caller alters the arrays it passed in.
    /// </summary>
    public class EnumStringMap<T>
    {
        /// <summary>
        /// Codes, where codes[i] is the string for enums[i]. If a code appears twice, FromString
        /// resolves it to the first matching index only.
        /// </summary>
        private readonly string[] codes;
        /// <summary>
        /// Values, where enums[i] is the value for codes[i]. If a value appears twice, ToString
        /// returns the code at its first index.
        /// </summary>
        private readonly T[] enums;

        /// <summary>
        /// Stores both arrays by reference without copying or checking them. The caller must pass
        /// arrays of equal length in matching order. If codes were shorter, ToString would index
        /// past its end for values near the end of enums.
        /// </summary>
        public EnumStringMap(T[] enums, string[] codes)
        {
            this.enums = enums;
            this.codes = codes;
        }

        /// <summary>
        /// Returns the code for e, or string.Empty when e is absent from the value array.
        /// </summary>
        public string ToString(T e)
        {
            // Array.IndexOf compares with the default equality for T and scans from index 0,
            // returning -1 on no match. For example, a GraphObjectType value that is not listed
            // gives -1.
            int idx = Array.IndexOf(enums, e);
            // Reads the code at the matching index. The empty-string result for -1 lets callers
            // test for an unknown value without catching an exception.
            return idx >= 0 ? codes[idx] : string.Empty;
        }

        /// <summary>
        /// Returns the value for s, or default(T) when s is not a known code. For an enum,
        /// default(T) is the member whose underlying value is zero, so a caller cannot tell an
        /// unknown code from a code that maps to that member.
        /// </summary>
        public T FromString(string s)
        {
            // String equality here is ordinal and case-sensitive, so "DashDot" does not match
            // "dashdot". A null s gives -1 as well, because no code in these tables is null.
            int idx = Array.IndexOf(codes, s);
            // Maps a found index back to its value, and falls back to default(T) when the index is
            // -1.
            return idx >= 0 ? enums[idx] : default(T);
        }
    }
}
