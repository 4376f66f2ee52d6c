/*
 * Corner joint style for strokes. IGraphics.LineStyle defaults to Round.
 */
namespace Geometry.Core.Painters {
    public enum JointStyle {
        Miter,
        Round,
        Bevel
    }
}
