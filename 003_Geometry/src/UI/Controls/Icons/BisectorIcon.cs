/*
 * Draws a right angle inset by BorderPadding, its left side and base meeting at the bottom-left
 * corner, then a diagonal and an arc marking the angle it bisects.
 */
using Android.Graphics;
using Geometry.Core.Painters;
namespace Geometry.UI.Controls.Icons
{
    public class BisectorIcon : ProgrammaticIcon
    {
        public BisectorIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(BorderPadding, BorderPadding);
            Graphics.LineTo(BorderPadding, IconSize - BorderPadding, false);
            Graphics.LineTo(IconSize - BorderPadding, IconSize - BorderPadding, false);
            // The diagonal runs corner to corner of the inset square, splitting the right angle
            // into two 45-degree halves.
            Graphics.MoveTo(BorderPadding, IconSize - BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, BorderPadding, false);

            // draw bisectors
            PainterUtils.drawArcBetweenLines(Graphics, BorderPadding, IconSize - BorderPadding, Width * 6, Width * 6, IconSize - BorderPadding, BorderPadding, IconSize - Width * 6 - BorderPadding, false);
        }
    }
}
