/*
 * Draws a sector as two radii meeting at a right angle in the bottom-left corner, inset by d. The
 * arc is drawn by PainterUtils.drawArcBetweenLines on the same icon graphics.
 */
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class SectorIcon : ProgrammaticIcon
    {
        public SectorIcon()
        {
        }

        protected override void Draw()
        {
            // d = 1.5·Width keeps the ends of the radii clear of the icon border; for Width 2, d
            // is 3.
            float d = 3 * Width / 2f;
            PainterUtils.drawArcBetweenLines(Graphics,
                                             Width,
                                             IconSize - Width,
                                             IconSize - 5 * Width / 2f,
                                             IconSize - d,
                                             IconSize - d,
                                             d, d, false);
            Graphics.MoveTo(d, d);
            Graphics.LineTo(d, IconSize - d);
            Graphics.LineTo(IconSize - d, IconSize - d);
        }
    }
}
