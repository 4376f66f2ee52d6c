/*
 * Draws the y-axis ruler: a vertical bar at the screen x of logical 0, kept at the left or right
 * edge when the axis is off screen, plus a tick at each grid step and optional integer labels from
 * the base class label pool.
 */
using System;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Painters;
using Geometry.Core.Style;

// ReSharper disable once CheckNamespace
namespace Geometry.Core.UI.Objects
{
    public class VerticalRuler : RulerBase
    {
        public VerticalRuler(IFactory<GraphTextLabel> aLabelFactory, IMobileStyleManager aStyles)
            : base(aLabelFactory, aStyles)
        {
        }

        protected override void drawAxis(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            var screenX = aConverter.LogicalXToScreenRound(0);
            // When the axis is off screen, the bar is moved to that edge and inset by half its
            // thickness so all of it stays visible. A thickness of 3 gives an inset of
            // Math.Round(1.5) = 2.
            if (screenX < 0)
            {
                screenX = Math.Round(mdThickness/2);
            }
            else if (screenX >= aConverter.ScreenWidth)
            {
                screenX = aConverter.ScreenWidth - Math.Round(mdThickness/2);
            }

            double aHeight = aConverter.ScreenHeight - 1;
            double x = screenX;
            aGraphics.DrawRect(x - mdThickness/2, 0, mdThickness, aHeight, true);
        }

        protected override void drawMarkers(IGraphics aGraphics, ICoordinateConverter aConverter, double adStep)
        {

            
            // These are the logical y values at the top and bottom screen rows. The swap below
            // makes dEndY the smaller one, so the loop counts upward.
            var dStartY0 = Math.Round(aConverter.ScreenYToLogical(0));
            var dEndY = Math.Round(aConverter.ScreenYToLogical(aConverter.ScreenHeight));

            var dMarkerSize = 0.0;
            var dMarkerY = 0.0;
            var dMarkerX0 = aConverter.LogicalXToScreenRound(0);
            var dMarkerX = 0.0;
            var dCoord = 0.0;
            // Labels are rotated 180 by default and not rotated when the axis is within two
            // long-tick lengths of the left edge.
            var dRotateAngle = 180;

            // Ruler x coordinate.
            if (dMarkerX0 < 2*mdMarker10Size) dRotateAngle = 0; // flip labels near left
            // After this block dMarkerX0 holds a logical x: the logical x of the screen edge when
            // the axis is off screen, otherwise 0.
            if (dMarkerX0 < 0) // move to left
                dMarkerX0 = aConverter.ScreenXToLogical(0);
            else if (dMarkerX0 >= aConverter.ScreenWidth) // move to right
                dMarkerX0 = aConverter.ScreenXToLogical(aConverter.ScreenWidth - 1);
            else
                dMarkerX0 = 0; // one or more axis crossings are visible

            dMarkerX = aConverter.LogicalXToScreenRound(dMarkerX0);

            var nLabelDensity = getLabelDensity(aConverter);
            var nCurLable = 0;
            GraphTextLabel textLabel = null;
            int nCoord = 0;
            hideLabels();

            // Swap end-points, if required.
            if (dEndY > dStartY0)
            {
                var d = dEndY;
                dEndY = dStartY0;
                dStartY0 = d;
            }

            // Both bounds are snapped to multiples of the step. C# % keeps the sign of the
            // dividend, so a bound of -7 with step 2 becomes -6, and 9 becomes 8.
            dEndY -= dEndY % adStep;
            dStartY0 -= dStartY0 % adStep;

            // Draw markers.
            for (double y = dEndY; y <= dStartY0; y += adStep)
            {
                dMarkerY = aConverter.LogicalYToScreenRound(y);
                // Ticks on the top pixel row and outside the screen are skipped.
                if (dMarkerY == 0)
                    continue;
                if ((dMarkerY < 0) || (dMarkerY >= aConverter.ScreenHeight))
                    continue;

                dCoord = y;
                dMarkerSize = calcMarkerSize(dCoord, aConverter);

                aGraphics.DrawRect(dMarkerX - dMarkerSize, dMarkerY - mdThickness / 2, dMarkerSize*2, mdThickness, true);

                nCoord = (int)dCoord;
                // A label is shown only for a non-zero integer coordinate that is a multiple of
                // the density when labels are on. At density 5, 10 is labelled and 12 is not.
                if ((dCoord == (int)dCoord) && (nCoord != 0) && getShowLabels() && (nCoord % nLabelDensity == 0))
                {
                    textLabel = getLabel(nCurLable);
                    textLabel.Visible = true;
                    textLabel.Text = "" + nCoord;
                    // The label is placed in logical coordinates at the ruler's x and the tick's
                    // y, and padded by the long-tick length so it clears the ticks.
                    textLabel.moveTo(dMarkerX0, dCoord);
                    textLabel.setAxisAngle(dRotateAngle);
                    textLabel.setTextPadding(mdMarker10Size);
                    nCurLable++;
                }
            }
        }
    }
}
