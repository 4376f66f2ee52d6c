/*
 * Draws a diagonal across the icon, a line from the top-left corner to the centre, and two short
 * tick marks crossing the diagonal at its quarter points to show the halves are equal.
 */
using System;

namespace Geometry.UI.Controls.Icons
{
    public class MedianIcon : ProgrammaticIcon
    {
        public MedianIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(1, IconSize - 1);
            Graphics.LineTo(IconSize - 1, 1);
            Graphics.MoveTo(1, 1);
            Graphics.LineTo(IconSize / 2f, IconSize / 2f);

            // Offsetting both axes by w·√2/2 moves w along the perpendicular (1, 1) direction, so
            // each tick is 2w = 4·Width long. Both tick centres satisfy x + y = IconSize, so they
            // lie on the diagonal.
            float w = Width * 2;
            float x = IconSize / 4f;
            float y = 3 * IconSize / 4f;
            float factor = (float)Math.Sqrt(2);
            Graphics.MoveTo(x - w * factor / 2, y - w * factor / 2);
            Graphics.LineTo(x + w * factor / 2, y + w * factor / 2);

            x = 3 * IconSize / 4f;
            y = IconSize / 4f;
            Graphics.MoveTo(x - w * factor / 2, y - w * factor / 2);
            Graphics.LineTo(x + w * factor / 2, y + w * factor / 2);
        }
    }
}
