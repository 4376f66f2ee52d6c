/*
 * Draws one diagonal stroke from (Width, bottom edge) to a point inset by Width from the top-right
 * corner.
 */
namespace Geometry.UI.Controls.Icons
{
    public class LineIcon : ProgrammaticIcon
    {
        public LineIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(Width, IconSize);
            Graphics.LineTo(IconSize - Width, Width);
        }
    }
}
