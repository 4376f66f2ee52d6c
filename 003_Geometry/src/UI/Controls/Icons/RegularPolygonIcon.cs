/*
 * Strokes a regular hexagon with flat top and bottom edges. Its left and right vertices sit on the
 * padded side edges at mid height.
 */
using System;

namespace Geometry.UI.Controls.Icons
{
    public class RegularPolygonIcon : ProgrammaticIcon
    {
        public RegularPolygonIcon()
        {
        }

        protected override void Draw()
        {
            double h = (IconSize - 1) / 2;
            // w is the vertical extent: twice the rounded h·sin 60°. For IconSize 32, h = 15.5 and
            // w = 2·13 = 26, so the flat edges lie at y = 3 and y = 29 and span x 8.25 to 23.75.
            double w = Math.Round(h * Math.Sin(Math.PI / 3)) * 2;
            Graphics.MoveTo((IconSize - h) / 2, (IconSize - w) / 2);
            Graphics.LineTo((IconSize + h) / 2, (IconSize - w) / 2);
            Graphics.LineTo(IconSize - BorderPadding, IconSize / 2f);
            Graphics.LineTo((IconSize + h) / 2, (IconSize + w) / 2);
            Graphics.LineTo((IconSize - h) / 2, (IconSize + w) / 2);
            Graphics.LineTo(BorderPadding, IconSize / 2f);
            Graphics.LineTo((IconSize - h) / 2, (IconSize - w) / 2);
        }
    }
}
