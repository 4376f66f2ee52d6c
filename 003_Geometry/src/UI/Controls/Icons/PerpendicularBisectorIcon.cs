/*
 * Draws a vertical line through the centre, standing on a horizontal base line, and then a
 * right-angle mark in the corner where they meet.
 */
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class PerpendicularBisectorIcon : ProgrammaticIcon
    {
        public PerpendicularBisectorIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(IconSize / 2f, BorderPadding);
            Graphics.LineTo(IconSize / 2f, IconSize - BorderPadding);

            Graphics.MoveTo(BorderPadding, IconSize - BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, IconSize - BorderPadding);

            // The mark is a square corner of side w = 4·Width, drawn with a thinner Width − 1
            // stroke and miter joints. Render sets the stroke again before the next Draw.
            float w = Width * 4;
            Graphics.LineStyle(Width - 1f, Color, 1, false, null, CapsStyle.None, JointStyle.Miter);
            Graphics.MoveTo(IconSize / 2f, IconSize - w - BorderPadding);
            Graphics.LineTo(IconSize / 2f + w, IconSize - w - BorderPadding);
            Graphics.LineTo(IconSize / 2f + w, IconSize - BorderPadding);
        }
    }
}
