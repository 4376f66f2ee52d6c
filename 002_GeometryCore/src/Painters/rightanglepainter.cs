/*
 * Draws the square corner mark of a right angle. It sets the stroke from the painters.triangle
 * markThickness style and the given color, then hands the corner, one point on each arm and
 * markPadding to PainterUtils.drawRightAngleMark.
 */
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class RightAnglePainter
    {
      private readonly double mdMarkPadding;
      private readonly double mdMarkThickness;
      public RightAnglePainter(IMobileStyleManager aStyles)
		{
			mdMarkThickness = aStyles.GetNumberStyle("painters.triangle", "markThickness");
			mdMarkPadding = aStyles.GetNumberStyle("painters.triangle", "markPadding");
		}

		/// <summary>
		/// Callers pass model coordinates, meaning vertex or intersection X and Y, and the
		/// converter is forwarded along with them.
		/// </summary>
		public void draw(IGraphics aGraphics, ICoordinateConverter aConverter, uint anColor, double adCenterX, double adCenterY, double adSide1X, double adSide1Y, double adSide2X, double adSide2Y)
		{
            aGraphics.LineStyle(mdMarkThickness, anColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
			PainterUtils.drawRightAngleMark(aGraphics, aConverter, adCenterX, adCenterY, adSide1X, adSide1Y, adSide2X, adSide2Y, mdMarkPadding);
		}
    }
}
