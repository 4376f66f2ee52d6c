/*
 * Strokes an irregular closed triangle with vertices on the padded top, the right edge and the
 * bottom-left corner, returning to the first vertex to close it.
 */
namespace Geometry.UI.Controls.Icons
{
    public class TriangleIcon : ProgrammaticIcon
    {
        public TriangleIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(IconSize / 3f, BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, 3 * IconSize / 4f);
            Graphics.LineTo(BorderPadding, IconSize - BorderPadding);
            Graphics.LineTo(IconSize / 3f, BorderPadding);
        }
    }
}
