/*
 * Draws a circle inset by Width and three points on it, at 45°, 135° and −45°.
 */
using System;

namespace Geometry.UI.Controls.Icons
{
    public class ThreePointCircleIcon : ProgrammaticIcon
    {
        #region implemented abstract members of ProgrammaticIcon

        protected override void Draw()
        {

            var c = IconSize / 2;
            var cy = IconSize / 2;
            var radius = IconSize / 2 - Width;
            Graphics.DrawCircle(c, cy, radius, false);

            var angle = Math.PI / 4;
            // With IconSize 32 and Width 2, the radius is 14, so this point lands at about (25.9,
            // 25.9).
            RenderPointAt(c + radius * Math.Cos(angle), cy + radius * Math.Sin(angle));

            angle = 3 * Math.PI / 4;
            RenderPointAt(c + radius * Math.Cos(angle), cy + radius * Math.Sin(angle));

            angle = -Math.PI / 4;
            RenderPointAt(c + radius * Math.Cos(angle), cy + radius * Math.Sin(angle));
        }
        #endregion

    }
}
