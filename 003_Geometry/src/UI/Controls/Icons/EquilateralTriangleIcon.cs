/*
 * Strokes a closed triangle centred in the icon, with its apex at the top middle and its base
 * raised by the stroke Width. The height and the base width are both IconSize·sin 60°.
 */
using System;

namespace Geometry.UI.Controls.Icons
{
    public class EquilateralTriangleIcon : ProgrammaticIcon
    {
        public EquilateralTriangleIcon()
        {
        }

        protected override void Draw()
        {
            // For IconSize 32, h ≈ 27.7, so the apex sits at y ≈ 2.1.
            double h = IconSize * Math.Sin(Math.PI / 3);
            double w = h;
            Graphics.MoveTo(IconSize / 2f, (IconSize - h) / 2.0);
            Graphics.LineTo((IconSize + w) / 2.0, (IconSize + h) / 2.0 - Width);
            Graphics.LineTo((IconSize - w) / 2.0, (IconSize + h) / 2.0 - Width);
            Graphics.LineTo(IconSize / 2f, (IconSize - h) / 2.0);
        }
    }
}
