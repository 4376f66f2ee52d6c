/*
 * Draws a circle object. The stroke style and dash come from the circle's width and style. If any
 * part of the circle's bounding square overlaps the screen, it strokes the outline, then
 * optionally fills it and shows the center and radius points. The outline and the fill use
 * separate DrawCircle calls, and the dash is cleared between them.
 */
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class CirclePainter : StrokePainterBase, IGraphObjectPainter
    {
        private readonly IGraphObjectPainter mPointPainter;
        public CirclePainter(IMobileStyleManager aStyles)
            : base(aStyles)
        {
            mPointPainter = new Painters.PointPainter(aStyles);
        }

        public void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            var lCircle = aObject as CircleGraphObject;
            aGraphics.LineStyle(calcWidth(lCircle), lCircle.Color, 1, false, null, CapsStyle.Round, JointStyle.Round);
            aGraphics.SetLineDash(lCircle.Style, lCircle.Width);

            double cx = aConverter.LogicalXToScreenRound(lCircle.Center.X);
            double cy = aConverter.LogicalYToScreenRound(lCircle.Center.Y);
            double r = aConverter.PixelScale * lCircle.Radius;

            // This is a bounding-square overlap test. With a width of 800 and a radius of 50, a
            // center at x = -50 still counts as on screen, while x = -51 does not.
            bool lbCircleOnScreenHz = (cx + r >= 0) && (cx - r <= aConverter.ScreenWidth);
            bool lbCircleOnScreenVrt = (cy + r >= 0) && (cy - r <= aConverter.ScreenHeight);
            bool lbVisible = lbCircleOnScreenHz && lbCircleOnScreenVrt;

            if (lbVisible)
            {
                aGraphics.DrawCircle(cx, cy, r, false);
                // Clearing the dash after the outline means the fill and the center points are
                // drawn undashed.
                aGraphics.SetLineDash(0, (float[]) null);

                if (lCircle.FillAlpha > 0)
                {
                    aGraphics.BeginFill(lCircle.Color, lCircle.FillAlpha);
                    aGraphics.DrawCircle(cx, cy, r, true);
                    aGraphics.FillPath(FillMode.Fill);
                }
                // ShowCenter controls both the center point and the radius point.
                if (lCircle.ShowCenter)
                {
                    mPointPainter.Draw(lCircle.Center, aGraphics, aConverter);
                    mPointPainter.Draw(lCircle.RadiusPoint, aGraphics, aConverter);
                }
            }
        }
    }
}
