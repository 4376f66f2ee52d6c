/*
 * Draws a diagonal shaft from the bottom-left to the top-right corner, each inset by one pixel. An
 * arrow head is then drawn at the top-right end through PainterUtils.drawStyledPoint, using
 * PointStyle.Arrow, the icon Color, angle π/4 and the stroke Width.
 */
using System;
using Geometry.Core.Model;
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class VectorIcon : ProgrammaticIcon
    {
        public VectorIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(1, IconSize - 1);
            Graphics.LineTo(IconSize - 1, 1);
            PainterUtils.drawStyledPoint(Graphics,
                                         IconSize - 1,
                                         1,
                                         PointStyle.Arrow,
                                         Color,
                                         Math.PI / 4,
                                         Width,
                                         1);
        }
    }
}
