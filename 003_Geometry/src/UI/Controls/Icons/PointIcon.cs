/*
 * Fills a single dot of radius Width near the middle of the icon, using the icon Color.
 */
namespace Geometry.UI.Controls.Icons
{
    public class PointIcon : ProgrammaticIcon
    {
        public PointIcon()
        {
        }

        protected override void Draw()
        {
            float w = Width;
            Graphics.BeginFill(Color);
            Graphics.DrawCircle((IconSize - w) / 2f, (IconSize - w) / 2f, w);
            Graphics.EndFill();
        }
    }
}
