/*
 * Draws a point as a filled circle enlarged by a fixed factor and raised by a fixed screen offset,
 * so a magnified copy appears above the point's real position.
 */
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class MagnifiedPointPainter : PointPainter
    {
        /// <summary>
        /// Multiplier applied on top of the doubled width from calcWidth.
        /// </summary>
        private readonly double mdFactor;
        private readonly double mdOffsetY;

        public MagnifiedPointPainter(double adFactor, double adOffsetY, IMobileStyleManager aStyles)
            : base(aStyles)
        {
            mdFactor = adFactor;
            mdOffsetY = adOffsetY;
        }

        public override void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            PointGraphObject p = aObject as PointGraphObject;
            double x = aConverter.LogicalXToScreenRound(p.X);
            double y = aConverter.LogicalYToScreenRound(p.Y) - mdOffsetY;            
            aGraphics.BeginFill( p.Color, 1);
            aGraphics.DrawCircle(x, y, calcWidth(p) * 2 * mdFactor, false );
            aGraphics.EndFill();
        }
    }
}
