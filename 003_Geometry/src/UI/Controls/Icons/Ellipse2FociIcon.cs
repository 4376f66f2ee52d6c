/*
 * Draws a centred ellipse whose semi-minor axis is 2 shorter than its semi-major axis, then marks
 * both foci and one point on the curve.
 */
using System;
using Android.Graphics;
using Geometry.Core.Painters;
namespace Geometry.UI.Controls.Icons
{
    public class Ellipse2FociIcon : ProgrammaticIcon
    {
        public Ellipse2FociIcon()
        {
        }

        protected override void Draw()
        {
            double semiMajor = IconSize / 2 - Width;
            double semiMinor = semiMajor - 2;
            double x = IconSize / 2 ;
            double y = IconSize / 2;

            PainterUtils.drawEllipse(Graphics, x, y, semiMajor, semiMinor, 0.0, false, true);

            // Focal distance is sqrt(a² - b²); with semiMajor 20 and semiMinor 18 that is
            // sqrt(76), about 8.7 either side of centre.
            double foci = Math.Sqrt(semiMajor * semiMajor - semiMinor * semiMinor);
            RenderPointAt( x - foci, y );
            RenderPointAt( x + foci, y);

            double angle = Math.PI / 3;
            RenderPointAt( x + semiMajor * Math.Cos(angle), y - semiMinor * Math.Sin(angle));
        }
    }
}
