/*
 * Draws a chord through the inherited line drawing. When the chord is a diameter of its owning
 * circle, it adds a dot on the circle's center. The dot is filled in the chord's color and
 * outlined in the theme's intersection color, which the constructor reads once.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    /// <summary>
    /// Draws chord of circle as line segment, and if it passes through center of circle,
    /// also draws colored marker indicating the center.
    /// </summary>
    public class ChordPainter : LinePainter
    {
        private readonly uint mnColor;
        public ChordPainter(IMobileStyleManager aStyles)
            : base(aStyles)
        {
            // The value falls back to 0 when the theme has no intersectionColor entry.
            mnColor = aStyles.GetColorStyle("theme.graph", "intersectionColor", 0u);
        }
        
        public override void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            base.Draw(aObject, aGraphics, aConverter);

            var lCircle = aObject.Owner as CircleGraphObject;
            var lChord = aObject as ChordGraphObject;

            // Three conditions must all hold: the owner must cast to a circle, the object must
            // cast to a chord, and IsDiameter must be set.
            if (lCircle != null && lChord != null && lChord.IsDiameter)
            { //draw center marker
                
                // The dot radius is the width calcWidth gives for a line two units wider than the
                // chord, so the dot stands out around the stroke. Selection enlarges it the same
                // way it enlarges the chord.
                double r = PainterUtils.calcWidth(lChord.Width + 2, mdWidthStep, lChord.Selected);
                double w = mdWidth;
                double cx = aConverter.LogicalXToScreenRound(lCircle.Center.X);
                double cy = aConverter.LogicalYToScreenRound(lCircle.Center.Y);

                // Only the center itself is tested, so a dot whose center is just off screen is
                // skipped entirely.
                if (GeometryTools.isPointVisible(cx, cy, aConverter))
                {
                    aGraphics.BeginFill(lChord.Color, 1);
                    aGraphics.LineStyle(w, mnColor, 1, false, "normal", CapsStyle.None, JointStyle.Bevel);
                    aGraphics.DrawCircle(cx, cy, r, false);
                    aGraphics.EndFill();
                }
            }
        }
    }
}
