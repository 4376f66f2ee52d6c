/*
 * Strokes a circle and a line that touches it at the point 45° up and to the left of the centre.
 */
using System;
using Geometry.Core.Calc;
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class TangentIcon : ProgrammaticIcon
    {
        public TangentIcon()
        {
        }

        protected override void Draw()
        {
            float r = IconSize / 3f - Width;
            float x = IconSize / 2f;
            float y = IconSize / 2f;
            Graphics.DrawCircle(x + 1, y, r);

            // Dividing r by √2 on each axis gives the 45° point on the circle. The normal to the
            // radius line at that point is the tangent.
            float px = x - r / (float)Math.Sqrt(2);
            float py = y - r / (float)Math.Sqrt(2);
            LineEquation line1 = GeometryTools.lineEquation(x, x, px, py);
            LineEquation n = GeometryTools.normalEquation(line1, px, py);

            // The normal is treated as y = K·x + B. Its height at x = 1 gives one end, and its x
            // at y = 1, found by dividing by K, gives the other.
            Graphics.MoveTo(1, n.K + n.B);
            Graphics.LineTo((1 - n.B) / n.K, 1);
        }
    }
}
