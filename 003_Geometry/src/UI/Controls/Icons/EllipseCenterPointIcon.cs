/*
 * Draws a centred ellipse, semi-minor axis 2 shorter than semi-major, then marks its centre, its
 * right vertex and the curve point at parameter angle π/3; y is subtracted so that point lies
 * above the centre.
 */
using System;
using Android.Graphics;
using Geometry.Core.Painters;
namespace Geometry.UI.Controls.Icons
{
    public class EllipseCenterPointIcon : ProgrammaticIcon
    {
        public EllipseCenterPointIcon()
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

            double angle = Math.PI / 3;
            RenderPointAt( x + semiMajor * Math.Cos(angle), y - semiMinor * Math.Sin(angle));
        }
    }
}
