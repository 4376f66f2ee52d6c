/*
 * Line end cap style. IGraphics.LineStyle uses Round when no cap is given.
 */
namespace Geometry.Core.Painters {
    public enum CapsStyle {
        None,
        Round,
        Square
    }
}
