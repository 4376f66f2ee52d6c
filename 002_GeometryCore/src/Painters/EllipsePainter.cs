/*
 * Draws an ellipse object by passing the rounded screen center, the pixel-scaled semi-axes and the
 * angle to PainterUtils.drawEllipse. When the graphics support separate fill and stroke colors,
 * fill is begun before the single call. Otherwise a filled ellipse is traced a second time and
 * filled with FillMode.Fill. The center with its axis points, and the two foci, are drawn
 * afterwards as independent options.
 */
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class EllipsePainter : StrokePainterBase, IGraphObjectPainter
    {
        private readonly PointPainter mPointPainter;

        public EllipsePainter(IMobileStyleManager aStyles)
            : base(aStyles)
        {
            mPointPainter = new PointPainter(aStyles);
        }

        public void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            var lEllipse = aObject as EllipseGraphObject;
            aGraphics.LineStyle(calcWidth(lEllipse), lEllipse.Color, 1, false, "normal", CapsStyle.None, JointStyle.Round);
            aGraphics.SetLineDash(lEllipse.Style, lEllipse.Width);

            bool lbFill = (lEllipse.FillAlpha > 0);
            // This flag records whether fill was begun before the outline call. It is passed to
            // the first drawEllipse call and prevents the second fill pass below.
            bool bStrokeBurshColors = false;

            if (aGraphics.IsFeatureSupported(GraphicsFeature.FillStrokeColors) && lbFill)
            {
                aGraphics.BeginFill(lEllipse.Color, lEllipse.FillAlpha);
                bStrokeBurshColors = true;
            }

            double cx = aConverter.LogicalXToScreenRound(lEllipse.Center.X);
            double cy = aConverter.LogicalYToScreenRound(lEllipse.Center.Y);

            // The semi-axes are in logical units and are scaled by PixelScale; for example, 3 at
            // scale 40 gives 120 px.
            PainterUtils.drawEllipse(
                    aGraphics,
                    cx, cy,
                    aConverter.PixelScale * lEllipse.MajorSemiAxis,
                    aConverter.PixelScale * lEllipse.MinorSemiAxis,
                    lEllipse.Angle,
                    bStrokeBurshColors, true);

            // This is the fallback path: fill was requested but could not be combined with the
            // stroke, so the ellipse is traced again and filled on its own.
            if (lbFill && !bStrokeBurshColors)
            {
                aGraphics.BeginFill(lEllipse.Color, lEllipse.FillAlpha);

                PainterUtils.drawEllipse(
                    aGraphics,
                    cx, cy,
                    aConverter.PixelScale * lEllipse.MajorSemiAxis,
                    aConverter.PixelScale * lEllipse.MinorSemiAxis,
                    lEllipse.Angle,
                    false, false);

                aGraphics.FillPath(FillMode.Fill);
            }

            // ShowCenter and ShowFocus are checked separately, so both sets of points can appear
            // together.
            if (lEllipse.ShowCenter)
            {
                mPointPainter.Draw(lEllipse.Center, aGraphics, aConverter);
                mPointPainter.Draw(lEllipse.MajorAxisPoint, aGraphics, aConverter);
                mPointPainter.Draw(lEllipse.MinorAxisPoint, aGraphics, aConverter);
            }
            if (lEllipse.ShowFocus)
            {
                mPointPainter.Draw(lEllipse.Focus1, aGraphics, aConverter);
                mPointPainter.Draw(lEllipse.Focus2, aGraphics, aConverter);
            }
        }
    }
}
