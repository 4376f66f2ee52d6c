/*
 * Fills a start dot of radius Width whose centre is inset 2·Width from the bottom-left corner. The
 * ray then runs from that centre to the top-right corner, inset by Width.
 */
namespace Geometry.UI.Controls.Icons
{
    public class RayIcon : ProgrammaticIcon
    {
        public RayIcon()
        {
        }

        protected override void Draw()
        {
            float r = Width;
            Graphics.BeginFill(Color);
            Graphics.DrawCircle(r + Width, IconSize - r - Width, r);
            Graphics.EndFill();
            Graphics.MoveTo(r + Width, IconSize - r - Width);
            Graphics.LineTo(IconSize - Width, Width);
        }
    }
}
