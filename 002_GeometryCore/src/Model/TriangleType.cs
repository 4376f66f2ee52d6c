/*
 * Triangle variants, with None as zero and Default kept separate from it.
 */
namespace Geometry.Core.Model {
    public enum TriangleType {
        None,
        Default,
        Right,
        Equilateral,
        Isosceles
    }
}
