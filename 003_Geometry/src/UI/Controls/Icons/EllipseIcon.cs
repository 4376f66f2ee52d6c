/*
 * Draws a centred ellipse whose semi-minor axis is 2 shorter than its semi-major axis, and marks
 * its centre and the right end of the major axis.
 */
using Android.Graphics;
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class EllipseIcon : ProgrammaticIcon
    {
        public EllipseIcon()
        {
        }

        protected override void Draw()
        {
            double semiMajor = IconSize / 2 - Width;
            double semiMinor = semiMajor - 2;
            double x = IconSize / 2 ;
            double y = IconSize / 2;

            PainterUtils.drawEllipse(Graphics, x, y, semiMajor, semiMinor, 0.0, false, true);

            RenderPointAt( x, y );
            RenderPointAt( x + semiMajor, y );
        }
    }
}
