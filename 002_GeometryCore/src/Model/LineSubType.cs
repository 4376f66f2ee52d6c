/*
 * String tags for special lines: vector, perpendicular bisector, tangent and angle bisector.
 */
namespace Geometry.Core.Model {
    public static class LineSubType {
        public const string Vector = "vector";
        public const string PerpendicularBisector = "pbisector";
        public const string Tangent = "tangent";
        public const string AngleBisector = "angleBisector";
    }
}
