/*
 * Draws an angle icon: two strokes meet at the inner bottom-left corner, one rising to the
 * top-right corner and one running along the bottom.
 */
using Android.Graphics;
using Geometry.Core.Painters;
namespace Geometry.UI.Controls.Icons
{
    public class AngleIcon : ProgrammaticIcon
    {
        public AngleIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(IconSize - BorderPadding, BorderPadding);
            Graphics.LineTo(BorderPadding, IconSize - BorderPadding, false);
            Graphics.LineTo(IconSize - BorderPadding, IconSize - BorderPadding, false);
        }
    }
}
