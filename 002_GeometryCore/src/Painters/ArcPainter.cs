/*
 * Draws an arc object. It sets the stroke from calcWidth and the arc's dash style, converts
 * center, start and end to rounded screen coordinates, and skips all drawing when the center lies
 * more than one radius outside the screen. A full turn is drawn as a circle. Otherwise the arc is
 * added from the end angle to the start angle, and when filled it is closed through the center. On
 * graphics that cannot fill and stroke in different colors, the arc gets a second stroke pass. The
 * dash is reset to solid, then the center with its radius lines and the defining points follow,
 * unless the arc serves another object.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class ArcPainter : StrokePainterBase, IGraphObjectPainter
    {
        private readonly PointPainter mPointPainter;

        public ArcPainter(IMobileStyleManager aStyles) : base(aStyles)
        {
            mPointPainter = new PointPainter(aStyles);
        }

        public void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            var lArc = aObject as ArcGraphObject;

            double s = calcWidth(lArc);
            aGraphics.LineStyle(s, lArc.Color, 1, false, "normal", CapsStyle.Round, JointStyle.Round);
            aGraphics.SetLineDash(lArc.Style, s);

            double arcCenterX = aConverter.LogicalXToScreenRound(lArc.Center.X);
            double arcCenterY = aConverter.LogicalYToScreenRound(lArc.Center.Y);
            double arcStartX = aConverter.LogicalXToScreenRound(lArc.Start.X);
            double arcStartY = aConverter.LogicalYToScreenRound(lArc.Start.Y);
            double arcEndX = aConverter.LogicalXToScreenRound(lArc.End.X);
            double arcEndY = aConverter.LogicalYToScreenRound(lArc.End.Y);
            // The radius is in logical units and is scaled to pixels. For example, radius 2 at
            // PixelScale 40 gives 80 px.
            double dwRadius = aConverter.PixelScale * lArc.Radius;

            // This culls on the center with a margin of one radius. With a width of 800 and a
            // radius of 80, a center at x = 870 is drawn, but one at x = 881 is not. Returning
            // here also skips the center lines and the start, end and radius points.
            if (arcCenterX < -dwRadius || arcCenterX > aConverter.ScreenWidth + dwRadius
                || arcCenterY < -dwRadius || arcCenterY > aConverter.ScreenHeight + dwRadius)
            {
                return;
            }

            // Any positive FillAlpha turns on filling; zero or a negative value leaves a stroke
            // only.
            bool lbFill = (lArc.FillAlpha > 0);

            if (lbFill)
                aGraphics.BeginFill(lArc.Color, lArc.FillAlpha);

            // A sweep equal to 2π would give equal start and end angles, so the closed case uses
            // DrawCircle instead of AddArc.
            if (GeometryTools.compareNumbers(lArc.Angle, 2 * Math.PI))
            {
                aGraphics.DrawCircle(arcCenterX, arcCenterY, dwRadius, true);
                aGraphics.FillPath(lbFill ? FillMode.FillStroke : FillMode.Stroke);
            }
            else
            {
                // Both angles are measured from the screen center toward an endpoint. The end
                // point's angle is passed first and the start point's angle second.
                aGraphics.AddArc(arcCenterX, arcCenterY, dwRadius,
                                 GeometryTools.calcSegmentAngle(arcCenterX, arcCenterY, arcEndX, arcEndY),
                                 GeometryTools.calcSegmentAngle(arcCenterX, arcCenterY, arcStartX, arcStartY),
                                 false);

                if (lbFill)
                {
                    //create new path
                    aGraphics.LineStyle(0, 0, 0, false, "normal", CapsStyle.None, JointStyle.Round); //implicitly create new path
                    // Lines to the center and then to the end point form the contour that FillPath
                    // fills.
                    aGraphics.LineTo(arcCenterX, arcCenterY, true);
                    aGraphics.LineTo(arcEndX, arcEndY, true);

                    // When fill and stroke colors can be combined, the real stroke style is
                    // restored before the single FillStroke pass. Otherwise the zero-width style
                    // set above stays in effect for the fill.
                    if (aGraphics.IsFeatureSupported(GraphicsFeature.FillStrokeColors))
                    {
                        aGraphics.LineStyle(s, lArc.Color, 1, false, "normal", CapsStyle.Round, JointStyle.Round);
                    }
                    aGraphics.FillPath(FillMode.FillStroke);

                    // where fill and stroke colors are not supported together,
                    // the arc is drawn explicitly after the filled contour
                    if (!aGraphics.IsFeatureSupported(GraphicsFeature.FillStrokeColors))
                    {
                        aGraphics.LineStyle(s, lArc.Color, 1, false, "normal", CapsStyle.Round, JointStyle.Round);
                        aGraphics.AddArc(arcCenterX, arcCenterY, dwRadius,
                                 GeometryTools.calcSegmentAngle(arcCenterX, arcCenterY, arcEndX, arcEndY),
                                 GeometryTools.calcSegmentAngle(arcCenterX, arcCenterY, arcStartX, arcStartY),
                                 false);
                        aGraphics.FillPath(FillMode.Stroke);
                    }
                }
                else
                {
                    aGraphics.FillPath(FillMode.Stroke);
                }

            }
            
            // Resetting the dash keeps the center lines, the points and anything drawn later from
            // inheriting the arc's dash pattern.
            aGraphics.SetLineDash(LineStyle.Solid, 0);

            //Draw center if any
            if (lArc.ShowCenter && !lArc.IsServingObject)
            {
                // The two radius lines run from the center to the start and to the end, using the
                // arc's LineStyle with both extensions turned off.
                PainterUtils.drawLineLogical(aGraphics, aConverter, 
                    lArc.Center.X, lArc.Center.Y, lArc.Start.X, lArc.Start.Y, lArc.LineStyle, false, false, null, true, false);
                PainterUtils.drawLineLogical(aGraphics, aConverter, 
                    lArc.Center.X, lArc.Center.Y, lArc.End.X, lArc.End.Y, lArc.LineStyle, false, false, null, true, false);

                mPointPainter.Draw(lArc.Center, aGraphics, aConverter);
            }

            // Objects serving another object skip their start, end and radius points as well as
            // the center.
            if(!lArc.IsServingObject)
            {
                mPointPainter.Draw(lArc.Start, aGraphics, aConverter);
                mPointPainter.Draw(lArc.End, aGraphics, aConverter);
                mPointPainter.Draw(lArc.RadiusPoint, aGraphics, aConverter);
            }
        }
    }
}
