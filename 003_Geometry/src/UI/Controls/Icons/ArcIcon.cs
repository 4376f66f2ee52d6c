/*
 * Draws an arc icon with one PainterUtils.drawArcBetweenLines call whose coordinates and radius
 * are multiples of Width, so it scales with Width.
 */
using Android.Graphics;
using Geometry.Core.Painters;
namespace Geometry.UI.Controls.Icons
{
    public class ArcIcon : ProgrammaticIcon
    {
        public ArcIcon()
        {
        }

        protected override void Draw()
        {
            float radius = 3 * Width / 2;    // the arc radius
            PainterUtils.drawArcBetweenLines(Graphics, Width, IconSize - Width, IconSize - 5 * Width / 2, IconSize - radius, IconSize - radius, radius, radius, false);
        }
    }
}
