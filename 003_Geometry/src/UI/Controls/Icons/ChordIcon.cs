/*
 * Draws a circle inset by Width from each edge, then a chord from its topmost point (y = Width) to
 * the point 45 degrees below-right of centre.
 */
using System;
using Android.Graphics;
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class ChordIcon: ProgrammaticIcon
    {
        public ChordIcon()
        {
        }

        protected override void Draw()
        {
            float r = IconSize / 2 - Width;
            float x = IconSize / 2;
            float y = IconSize / 2;	
            Graphics.DrawCircle(x, y, r, false);

            Graphics.MoveTo(x, Width);
            Graphics.LineTo(x + r * Math.Sqrt(2) / 2, y + r*Math.Sqrt(2)/2, false); 
        }
    }
}
