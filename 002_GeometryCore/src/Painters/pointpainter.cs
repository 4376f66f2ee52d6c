/*
 * Draws one point marker. It converts the point's model coordinates to rounded screen coordinates
 * and skips points that are hidden while printing or that lie off screen. A point owned by a line
 * is turned to face along that line, and a selected point gets the selection fill color.
 * PainterUtils.drawStyledPoint then draws the marker. The selection border color, fill color and
 * border width are read from styles once, in the constructor.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class PointPainter: StrokePainterBase, IGraphObjectPainter
    {
      private double _borderWidth;

      private uint _borderColor;

      private uint _fillColor;



		public PointPainter(IMobileStyleManager aStyles): base(aStyles)
		{
          _borderColor = aStyles.GetColorStyle("theme.selection.point", "borderColor");
          _fillColor = aStyles.GetColorStyle("theme.selection.point", "fillColor");
          _borderWidth = aStyles.GetNumberStyle("painters.point", "selectionBorder");
		}

        public virtual void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
          PointGraphObject lPoint=aObject as PointGraphObject;
			if(aGraphics.IsPrintingMode && !lPoint.IsPrinted)
				return;
			double x=aConverter.LogicalXToScreenRound(lPoint.X);
			double y=aConverter.LogicalYToScreenRound(lPoint.Y);
			if(!GeometryTools.isPointVisible(x, y, aConverter))
				return;

			double angle=0;
			// The point's own style may change below: an arrow that has no owning line becomes a
			// circle.
			PointStyle style=lPoint.PointStyle;
			if(lPoint.Owner is LineGraphObject)
			{
				LineGraphObject l=(LineGraphObject)(lPoint.Owner);
				// start is the line's other endpoint and end is this point, so the angle points
				// from the far end towards this point, as an arrow tip needs.
				PointGraphObject start=l.Start == lPoint ? l.End : l.Start;
				PointGraphObject end=l.Start == lPoint ? l.Start : l.End;
				angle=GeometryTools.calcSegmentAngle2(start, end);
			}
			else if(style == PointStyle.Arrow)
				style=PointStyle.Circle;
			bool boolHilite=lPoint.Selected && !lPoint.IsUnderConstruction;
			uint aColor = lPoint.Color;
			// A point with the Empty style keeps its own color even when it is highlighted.
			if (boolHilite && style != PointStyle.Empty)
				aColor = _fillColor;

			PainterUtils.drawStyledPoint(aGraphics, x, y, style, aColor, angle, lPoint.Width,
				mdWidthStep, boolHilite, aConverter.ScaleDefaults, _borderWidth, _borderColor);
		}
    }
}
