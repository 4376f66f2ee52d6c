/*
 * Draws a polygon side as a plain line with round caps and no end markers. When MarksCount is
 * above zero, it adds that many short ticks at right angles to the side, the usual equal-length
 * notation. The tick math runs in screen space: the first tick is centered on the side's midpoint,
 * and each later one is shifted by markGap along the side's angle.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class PolygonSidePainter: LinePainter
    {
      private readonly double mdMarkGap;
      private readonly double mdMarkSize;
      private readonly double mdMarkThickness;

		public PolygonSidePainter(IMobileStyleManager aStyles): base(aStyles)
		{
          mdMarkSize = aStyles.GetNumberStyle("painters.side", "markSize");
          mdMarkGap = aStyles.GetNumberStyle("painters.side", "markGap");
          mdMarkThickness = aStyles.GetNumberStyle("painters.side", "markThickness");
			// Sides never show start or end decorations; only the stroke and the ticks are drawn.
			IsLineEndVisible=false;
			IsLineStartVisible=false;
			Caps=CapsStyle.Round;
		}

		public override void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
		{
            base.Draw(aObject, aGraphics, aConverter);
			PolygonSideGraphObject lSide=aObject as PolygonSideGraphObject;
			if(lSide.MarksCount > 0)
			{
				//setup centers for marks and orientation angle
				double startX=aConverter.LogicalXToScreenRound(lSide.Start.X);
				double startY=aConverter.LogicalYToScreenRound(lSide.Start.Y);
				double endX=aConverter.LogicalXToScreenRound(lSide.End.X);
				double endY=aConverter.LogicalYToScreenRound(lSide.End.Y);
				Geometry.Core.Calc.LineEquation lLine=GeometryTools.lineEquation(startX, startY, endX, endY);
				double lineAngle=lLine.Angle;
				double centerX=(startX+endX)/2;
				double centerY=(startY+endY)/2;
				// The normal through the midpoint gives the direction of each tick, perpendicular
				// to the side.
				Geometry.Core.Calc.LineEquation lMNormal=GeometryTools.normalEquation(lLine, centerX, centerY);
				double markAngle=lMNormal.Angle;

				//prepare styles for marks
				aGraphics.LineStyle(mdMarkThickness, lSide.Color, 1, false, null, CapsStyle.Round, JointStyle.Round);


				//place marks with given style and color
				double lineX=centerX;
				double lineY=centerY;
				double halfMarkSize=mdMarkSize/2;
				// The ticks are not centered as a group. With 3 marks and markGap 4, the tick
				// centers fall 0, 4 and 8 pixels from the midpoint, all on the lineAngle side.
				for(int i=0; i < lSide.MarksCount; i++)
				{
					// Each tick reaches halfMarkSize on either side of its center along the
					// normal, so its full length is markSize.
					aGraphics.MoveTo(lineX+halfMarkSize*System.Math.Cos(markAngle), lineY + halfMarkSize * System.Math.Sin(markAngle));
					aGraphics.LineTo(lineX-halfMarkSize*System.Math.Cos(markAngle), lineY - halfMarkSize * System.Math.Sin(markAngle), false);
					//update center of mark
					lineX+=mdMarkGap*System.Math.Cos(lineAngle);
					lineY+=mdMarkGap*System.Math.Sin(lineAngle);
				}
			}
		}
    }
}
