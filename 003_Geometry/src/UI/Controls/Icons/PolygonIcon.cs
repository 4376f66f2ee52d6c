/*
 * Strokes an irregular closed pentagon whose vertices touch all four padded edges. The path ends
 * back at the starting vertex, a third of the way along the top.
 */
namespace Geometry.UI.Controls.Icons
{
    public class PolygonIcon : ProgrammaticIcon
    {
        public PolygonIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(IconSize / 3f, BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, IconSize / 4f);
            Graphics.LineTo(IconSize - BorderPadding, 3 * IconSize / 4f);
            Graphics.LineTo(IconSize / 4f, IconSize - BorderPadding);
            Graphics.LineTo(BorderPadding, IconSize / 2f);
            Graphics.LineTo(IconSize / 3f, BorderPadding);
        }
    }
}
