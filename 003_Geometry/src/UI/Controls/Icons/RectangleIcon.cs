/*
 * Strokes a wide rectangle across the padded width. Its top and height are rounded to whole
 * pixels, e.g. top 6 and height 19 for IconSize 32.
 */
using System;

namespace Geometry.UI.Controls.Icons
{
    public class RectangleIcon : ProgrammaticIcon
    {
        public RectangleIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.DrawRect(BorderPadding,
                              Math.Round(IconSize / 5f),
                              IconSize - BorderPadding * 2,
                              Math.Round(3 * IconSize / 5f));
        }
    }
}
