/*
 * Draws a vertical line at x = IconSize/3 and a highlighted horizontal base at y = IconSize −
 * 2·Width. A point marks the vertical's far end, and a right-angle box sits where the two lines
 * meet.
 */
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class PerpendicularFromIcon : ProgrammaticIcon
    {
        #region implemented abstract members of ProgrammaticIcon

        protected override void Draw()
        {
            double vertPadding = Width * 2;
            double horzPadding = Width * 2;
            // No LineStyle has been set yet, so the vertical uses whatever style Graphics
            // currently holds.
            Graphics.MoveTo(IconSize / 3, vertPadding);
            Graphics.LineTo(IconSize / 3, IconSize - horzPadding, false);

            Graphics.LineStyle(Width, HighlightColor);
            Graphics.MoveTo(BorderPadding, IconSize - horzPadding);
            Graphics.LineTo(IconSize - horzPadding, IconSize - horzPadding, false);

            // small circle at intersection
            RenderPointAt(IconSize / 3, vertPadding);

            // draw box
            var tabSize = Width * 4;
            // Thinner square-capped, mitred strokes draw only the top and right sides of the box,
            // since the two lines already form the other sides. With Width 2, the box side tabSize
            // is 8.
            Graphics.LineStyle((Width - 1), Color, 1, false, null, CapsStyle.Square, JointStyle.Miter);
            Graphics.MoveTo(IconSize / 3, IconSize - tabSize - horzPadding);
            Graphics.LineTo(IconSize / 3 + tabSize, IconSize - tabSize - horzPadding, false);
            Graphics.LineTo(IconSize / 3 + tabSize, IconSize - horzPadding, false);
        }
        #endregion
    }
}
