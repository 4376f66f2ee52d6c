/*
 * Draws one centred circle whose radius, IconSize / 2 - Width, leaves a Width gap to each edge.
 */
using Android.Graphics;
using Geometry.Core.Painters;
namespace Geometry.UI.Controls.Icons
{
    public class CircleIcon:ProgrammaticIcon
    {
        public CircleIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.DrawCircle(IconSize / 2, IconSize / 2, IconSize / 2 - Width, false);
        }
    }
}
