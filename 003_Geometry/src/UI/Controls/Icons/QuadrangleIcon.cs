/*
 * Strokes an irregular closed quadrilateral. Each of its four vertices lies on a different padded
 * edge of the icon: top, right, bottom and left.
 */
namespace Geometry.UI.Controls.Icons
{
    public class QuadrangleIcon : ProgrammaticIcon
    {
        public QuadrangleIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(IconSize / 3f, BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, 3 * IconSize / 4f);
            Graphics.LineTo(IconSize / 4f, IconSize - BorderPadding);
            Graphics.LineTo(BorderPadding, IconSize / 2f);
            Graphics.LineTo(IconSize / 3f, BorderPadding);
        }
    }
}
