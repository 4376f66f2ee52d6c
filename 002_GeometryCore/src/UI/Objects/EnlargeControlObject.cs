/*
 * Draws a scale-factor ruler from a center point through a start point. The axis joins the two
 * points, and ticks every tenth of their distance are labelled 0 at the center, 1 at the start
 * point, 2 at twice that distance and so on. Ticks continue until one leaves the screen or 101
 * have been drawn. Both drawing overrides honour the visibility flag.
 */
using System;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Selection;
using Geometry.Core.Style;


namespace Geometry.Core.UI.Objects
{
    public class EnlargeControlObject : RulerBase
    {
        private readonly PointGraphObject mCenter;
        private readonly double mdWidth;
        /// <summary>
        /// Start and end are Point instances created at the origin, and the getters return those
        /// same instances.
        /// </summary>
        private readonly Model.Point mPointEnd = new Model.Point(0, 0);
        private readonly Model.Point mPointStart = new Model.Point(0, 0);
        private bool mbVisible = true;

        public EnlargeControlObject(PointGraphObject aCenter, IFactory<GraphTextLabel> aLabelFactory, IMobileStyleManager aStyles)
            : base(aLabelFactory, aStyles)
        {
            mCenter = aCenter;
            // The marker color comes from the reflection theme and the stroke width from the
            // general line thickness.
            mnMarkerColor = aStyles.GetColorStyle("theme.reflection", "color", 0u);
            mdWidth = aStyles.GetNumberStyle("painters.line", "thickness", 0d);
        }

        public Model.Point getStart()
        {
            return mPointStart;
        }

        public Model.Point getEnd()
        {
            return mPointEnd;
        }

        public bool getVisible()
        {
            return mbVisible;
        }

        public void setVisible(bool abValue)
        {
            // No Invalidate here; the new value shows on the next draw.
            mbVisible = abValue;
        }


        protected override void drawAxis(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            if (getVisible())
            {
                aGraphics.LineStyle(mdWidth, mnMarkerColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
                // The axis is drawn in logical coordinates from the center to the start point.
                PainterUtils.drawLineLogical(aGraphics, aConverter, mCenter.X, mCenter.Y, getStart().X, getStart().Y, LineStyle.Solid, false, true, LineStyle.Solid, true, false);
            }
        }

        protected override void drawMarkers(IGraphics aGraphics, ICoordinateConverter aConverter, double adStep)
        {
            // Every draw hides all labels first, and only those reused in this pass are shown
            // again; a hidden ruler therefore shows no labels.
            hideLabels();
            if (!getVisible())
            {
                return;
            }
            // A step of 0.1 places ten ticks across each center-to-start distance.
            double step = 0.1f;

            double segmentLength = GeometryTools.distance(mCenter.X, mCenter.Y, getStart().X, getStart().Y);
            double segmentAngle = GeometryTools.calcSegmentAngle(mCenter.X, mCenter.Y, getStart().X, getStart().Y);

            // шкала будет нарисована в пределах видимой области
            var rect = new Rectangle(0, 0, aConverter.ScreenWidth, aConverter.ScreenHeight);

            // чтобы метки были перпендикулярны прямой 
            double markStartX = mCenter.X;
            double markStartY = mCenter.Y;
            double markEndX = 0;
            double markEndY = 0;
            // The normal to the axis is folded into the range 0 to π, and markAngle points the
            // opposite way. Each tick runs from markHeight back along one to markHeight back along
            // the other, so it is centered on the axis with length twice markHeight. For example,
            // segmentAngle 0 gives π/2 and 3π/2, which is a vertical tick.
            double lineEndAngle = segmentAngle - Math.PI / 2.0;
            if (lineEndAngle < 0)
            {
                lineEndAngle += Math.PI;
            } else
            {
                if (lineEndAngle > Math.PI)
                {
                    lineEndAngle -= Math.PI;
                }
            }

            double markAngle = lineEndAngle + Math.PI;
            // цикл
            int nMark = 0;
            double fPos = 0;
            double markHeight, markXInScreen, markYInScreen;
            // The negated VerticalDirection scales the y offsets so ticks follow the screen's y
            // axis.
            double verticalDirection = -aGraphics.VerticalDirection;
            aGraphics.LineStyle(mdWidth, mnMarkerColor, 1, true, "normal", CapsStyle.None, JointStyle.Round);
            GraphTextLabel tempLabel = null;
            int labelIndex = 0;
            while (true)
            {
                markXInScreen = Math.Ceiling(aConverter.LogicalXToScreen(markStartX));
                markYInScreen = Math.Ceiling(aConverter.LogicalYToScreen(markStartY));
                // The loop ends at the first tick off screen; if the center itself is off screen,
                // no tick is drawn.
                if (!rect.Contains(markXInScreen, markYInScreen))
                {
                    break;
                }
                // Every tenth tick, including tick 0, is longest, every fifth is medium and the
                // rest are short.
                if (nMark % 10 == 0)
                {
                    markHeight = mdMarker10Size;
                } else if (nMark % 5 == 0)
                {
                    markHeight = mdMarker5Size;
                } else
                {
                    markHeight = mdMarker1Size;
                }

                markEndX = markXInScreen - Math.Ceiling(markHeight * Math.Cos(lineEndAngle));
                markEndY = markYInScreen + Math.Ceiling(verticalDirection * markHeight * Math.Sin(lineEndAngle));
                aGraphics.MoveTo(markEndX, markEndY);

                markEndX = markXInScreen - Math.Ceiling(markHeight * Math.Cos(markAngle));
                markEndY = markYInScreen + Math.Ceiling(verticalDirection * markHeight * Math.Sin(markAngle));
                aGraphics.LineTo(markEndX, markEndY, false);

                // Every fifth tick gets a label: tick 10 shows "1" and tick 15 shows "1.5".
                if (nMark % 10 == 0 || nMark % 5 == 0)
                {
                    tempLabel = getLabel(labelIndex);
                    labelIndex++;
                    tempLabel.setLocationX(markStartX);
                    tempLabel.setLocationY(markStartY);
                    if (nMark % 10 == 0)
                    {
                        tempLabel.Text = (nMark / 10).ToString();
                    } else
                    {
                        tempLabel.Text = (nMark / 10.0).ToString("F1");
                    }

                    tempLabel.setAxisAngle(90);
                    tempLabel.setTextPadding(mdMarker10Size);
                    tempLabel.Visible = true;
                    tempLabel.TextColor = mnMarkerColor;
                }

                nMark++;
                // Ticks 0 to 100 are drawn, so the scale reaches at most 10; this also ends the
                // loop when center and start coincide and all ticks fall on one point.
                if (nMark > 100)
                {
                    break;
                }
                fPos += step;
                // fPos 0 gives the center, 1 the start point and 2 twice as far; with center (0,0)
                // and start (2,0), fPos 0.5 gives x = 2 + 2·(−0.5) = 1.
                markStartX = getStart().X + segmentLength * (fPos - 1) * Math.Cos(segmentAngle);
                markStartY = getStart().Y + segmentLength * (fPos - 1) * Math.Sin(segmentAngle);
            }
        }
    }
}
