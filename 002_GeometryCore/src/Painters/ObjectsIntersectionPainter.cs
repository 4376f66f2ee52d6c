/*
 * Marks the points where two graph objects intersect, and draws nothing when printing. A ring in
 * the theme's intersection colour, read once at construction, is stroked around each visible
 * point. The inside is then filled in the second object's colour when that object is stroked, or
 * with colour 0 otherwise. Marker size comes from that object's width plus two, and it grows when
 * either object is selected.
 */
using System.Collections.Generic;
using Geometry.Core.Model.Intersections;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class ObjectsIntersectionPainter : StrokePainterBase
    {
        private readonly uint mnColor;
        
        public ObjectsIntersectionPainter(IMobileStyleManager aStyles) : base(aStyles)
        {
            mnColor = aStyles.GetColorStyle("theme.graph", "intersectionColor", 0);
        }

        public void draw(ObjectsIntersection aObj, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
        	if (aGraphics.IsPrintingMode)
        	{
        		return;
        	}
            List<Point> lstPoints = aObj.Points;
            if (null != lstPoints)
            {
                double textWidth = 0;
                uint textColor = 0;
                // Passed to calcWidth, which adds one width unit only in momentary selection mode.
                bool bSelected = aObj.Object1.Selected || aObj.Object2.Selected;
                if (aObj.Object2 is StrokedGraphObject)
                {
                    textWidth = (aObj.Object2 as StrokedGraphObject).Width;
                    textColor = (aObj.Object2 as StrokedGraphObject).Color;
                }
                // For example, width 1 and a step of 2 give (1 + 2) * 2 = 6, or (1 + 2 + 1) * 2 =
                // 8 when selected in momentary mode.
                double width = PainterUtils.calcWidth(textWidth + 2, mdWidthStep, bSelected);
                double thickness = mdWidth;

                foreach (var p in lstPoints)
                {
                	double x = aConverter.LogicalXToScreenRound(p.X);
                	double y = aConverter.LogicalYToScreenRound(p.Y);
                    if (GeometryTools.isPointVisible(x, y, aConverter))
                    {
                        aGraphics.LineStyle(thickness, mnColor, 1, false, "normal", CapsStyle.None, JointStyle.Bevel);                        
                        aGraphics.DrawCircle(x, y, width, true);                        
                        aGraphics.FillPath(FillMode.Stroke);
                                                
                        // Second pass draws the same circle filled with a zero-width outline over
                        // the stroked ring.
                        aGraphics.BeginFill(textColor, 1);
                        aGraphics.LineStyle(0, 0, 1, false, "normal", CapsStyle.None, JointStyle.Bevel);
                        aGraphics.DrawCircle(x, y, width, true );                        
                        aGraphics.FillPath(FillMode.Fill);
                    }
                }
            }
        }
    }
}
