/*
 * Strokes a freehand object as straight segments between consecutive vertices, using unrounded
 * screen coordinates. A segment is drawn when at least one of its endpoints is on screen. A
 * segment that crosses the screen with both ends outside is skipped, and fewer than two vertices
 * draws nothing.
 */
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class FreehandObjectPainter : StrokePainterBase, IGraphObjectPainter
    {
        public FreehandObjectPainter(IMobileStyleManager aStyles) : base(aStyles)
        {
        }

        public void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            var lFH = aObject as FreehandGraphObject;
            double s = calcWidth(lFH);
            aGraphics.LineStyle(s, lFH.Color, 1, false, "normal", CapsStyle.Round, JointStyle.Round);

            VertexGraphObject lStart = null;
            VertexGraphObject lEnd = null;
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            // The loop stops at Count - 1 because each step pairs vertex i with vertex i + 1. For
            // 5 vertices that gives 4 segments.
            for (int i = 0; i < lFH.Vertices.Count - 1; ++i)
            {
                lStart = lFH.Vertices[i];
                lEnd = lFH.Vertices[i + 1];
                x1 = aConverter.LogicalXToScreen(lStart.X);
                y1 = aConverter.LogicalYToScreen(lStart.Y);
                x2 = aConverter.LogicalXToScreen(lEnd.X);
                y2 = aConverter.LogicalYToScreen(lEnd.Y);

                if (GeometryTools.isPointVisible(x1, y1, aConverter)
                    || GeometryTools.isPointVisible(x2, y2, aConverter))
                {
                    // Each segment starts with its own MoveTo, so a skipped segment leaves a gap
                    // instead of joining its neighbours.
                    aGraphics.MoveTo(x1, y1);
                    aGraphics.LineTo(x2, y2, false);
                }
            }
        }
    }
}
