/*
 * Draws the marks inside an angle as one or more arcs between its two sides. Line thickness, the
 * start padding and the gap between arcs come from the style manager. Each value defaults to 0
 * when its style is missing. The vertex and side points are converted to rounded screen
 * coordinates before drawing.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;
namespace Geometry.Core.Painters
{
	public class AngleMarksPainter
	{
		private readonly double mdMarkGap;
		private readonly double mdMarkThickness;
		/// <summary>
		/// The only style value that can be changed after construction, through setMarkPadding.
		/// </summary>
		private double mdMarkPadding;
		public AngleMarksPainter(IMobileStyleManager aStyles)
		{
			this.mdMarkThickness = aStyles.GetNumberStyle("painters.angle", "markThickness", 0.0);
			this.mdMarkGap = aStyles.GetNumberStyle("painters.angle", "markGap", 0.0);
			this.mdMarkPadding = aStyles.GetNumberStyle("painters.angle", "markPadding", 0.0);
		}
		public double getMarkPadding()
		{
			return this.mdMarkPadding;
		}
		public void setMarkPadding(double adValue)
		{
			this.mdMarkPadding = adValue;
		}
		public double getMarkGap()
		{
			return this.mdMarkGap;
		}
		public void drawMarks(IGraphics aGraphics, ICoordinateConverter aConverter, PointGraphObject aVertex, PointGraphObject aSide1, PointGraphObject aSide2, uint anColor, int aiMarksCount)
		{
			this.drawMarks2(aGraphics, aConverter, aVertex.X, aVertex.Y, aSide1.X, aSide1.Y, aSide2.X, aSide2.Y, anColor, aiMarksCount);
		}
		public void drawMarks2(IGraphics aGraphics, ICoordinateConverter aConverter, double aVertexX, double aVertexY, double aSide1X, double aSide1Y, double aSide2X, double aSide2Y, uint anColor, int aiMarksCount)
		{
			// The line style is set before the visibility check, so it stays in effect even when
			// nothing is drawn.
			aGraphics.LineStyle(this.mdMarkThickness, anColor, 1.0, false, null, CapsStyle.Round, JointStyle.Round);
			double num = this.mdMarkPadding;
			double num2 = aConverter.LogicalXToScreenRound(aVertexX);
			double num3 = aConverter.LogicalYToScreenRound(aVertexY);
			double num4 = aConverter.LogicalXToScreenRound(aSide1X);
			double num5 = aConverter.LogicalYToScreenRound(aSide1Y);
			double num6 = aConverter.LogicalXToScreenRound(aSide2X);
			double num7 = aConverter.LogicalYToScreenRound(aSide2Y);
			// The whole call is skipped when the vertex is off screen.
			if (!GeometryTools.isPointVisible(num2, num3, aConverter))
			{
				return;
			}
			// Each arc is drawn one gap further out than the last. With padding 10, gap 3 and
			// three marks, the arcs are drawn at 10, 13 and 16. A count of zero or less draws
			// nothing.
			for (int i = 0; i < aiMarksCount; i++)
			{
				PainterUtils.drawArcBetweenLines(aGraphics, num2, num3, num, num4, num5, num6, num7, false);
				num += this.mdMarkGap;
			}
		}
	}
}
