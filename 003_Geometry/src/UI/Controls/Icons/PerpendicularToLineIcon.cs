/*
 * Draws a vertical line at x = IconSize/3, from BorderPadding down to a highlighted horizontal
 * base at y = IconSize − 2·Width. A point marks the crossing, with a right-angle box beside it.
 */
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class PerpendicularToLineIcon : ProgrammaticIcon
    {
        #region implemented abstract members of ProgrammaticIcon

        protected override void Draw()
        {
            var horzPadding = Width * 2;
            // No LineStyle has been set yet, so the vertical uses the current Graphics style.
            Graphics.MoveTo(IconSize / 3, BorderPadding);
            Graphics.LineTo(IconSize / 3, IconSize - horzPadding, false);

            Graphics.LineStyle(Width, HighlightColor);
            Graphics.MoveTo(BorderPadding, IconSize - horzPadding);
            Graphics.LineTo(IconSize - horzPadding, IconSize - horzPadding, false);

            // small circle at intersection
            RenderPointAt(IconSize / 3, IconSize - horzPadding);

            // draw box
            var tabSize = Width * 4;
            // Only the box's top and right sides are stroked, since the lines form the rest. The
            // stroke is Width − 1 wide with square caps and mitre joins, and the box side is
            // 4·Width, so Width 3 gives 12.
            Graphics.LineStyle((Width - 1), Color, 1, false, null, CapsStyle.Square, JointStyle.Miter);
            Graphics.MoveTo(IconSize / 3, IconSize - tabSize - horzPadding);
            Graphics.LineTo(IconSize / 3 + tabSize, IconSize - tabSize - horzPadding, false);
            Graphics.LineTo(IconSize / 3 + tabSize, IconSize - horzPadding, false);
        }

        #endregion
    }
}
