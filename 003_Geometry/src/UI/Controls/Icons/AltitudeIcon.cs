/*
 * Draws a right-angle icon: a vertical stroke a third of the way across meets a base along the
 * bottom edge, with a small square corner mark where they meet.
 */
using System;
using Android.Graphics;
using Geometry.Core.Painters;
namespace Geometry.UI.Controls.Icons
{
    public class AltitudeIcon: ProgrammaticIcon
    {
        public AltitudeIcon()
        {
        }

        protected override void Draw()
        {
            float margin = (float)Math.Round(IconSize / 3);
            Graphics.MoveTo(margin, BorderPadding);
            Graphics.LineTo(margin, IconSize - BorderPadding, false);
            Graphics.MoveTo(BorderPadding, IconSize - BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, IconSize - BorderPadding, false);
            
            // The mark is a Width * 4 square; with Width 2 it reaches 8 units right of the stroke
            // and 8 above the base.
            float offset = Width * 4;
            Graphics.LineStyle(Width - 1, Color, 1.0, false, null, CapsStyle.Round, JointStyle.Round);
            Graphics.MoveTo(margin, IconSize - offset - BorderPadding);
            Graphics.LineTo(margin + offset, IconSize - offset - BorderPadding, false);
            Graphics.LineTo(margin + offset, IconSize - BorderPadding, false);
        }
    }
}
