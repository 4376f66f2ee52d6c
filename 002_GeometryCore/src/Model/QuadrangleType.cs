/*
 * Quadrangle variants, with None as zero and Default kept separate from it.
 */
namespace Geometry.Core.Model {
    public enum QuadrangleType {
        None,
        Default,
        Square,
        Parallelogram,
        Rectangle,
        Rhombus
    }
}
