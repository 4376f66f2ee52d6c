/*
 * Strokes a closed right triangle with the right angle in the bottom-left padded corner. Its legs
 * run along the padded left and bottom edges.
 */
namespace Geometry.UI.Controls.Icons
{
    public class RightTriangleIcon : ProgrammaticIcon
    {
        public RightTriangleIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(BorderPadding, BorderPadding);
            Graphics.LineTo(BorderPadding, IconSize - BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, IconSize - BorderPadding);
            Graphics.LineTo(BorderPadding, BorderPadding);
        }
    }
}
