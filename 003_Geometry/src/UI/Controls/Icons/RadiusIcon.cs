/*
 * Strokes a centred circle of radius IconSize/2 − Width, then a radius from its centre to the
 * point at 45° up and right. √2/2 is cos 45° = sin 45°.
 */
using System;

namespace Geometry.UI.Controls.Icons
{
    public class RadiusIcon : ProgrammaticIcon
    {
        public RadiusIcon()
        {
        }

        protected override void Draw()
        {
            var length = IconSize / 2f - Width;
            var x = IconSize / 2f;
            var y = IconSize / 2f;
            Graphics.DrawCircle(x, y, length);
            Graphics.MoveTo(x, y);
            Graphics.LineTo(x + length * Math.Sqrt(2) / 2, y - length * Math.Sqrt(2) / 2);
        }
    }
}
