/*
 * Draws a polygon vertex as a point and then, if the vertex belongs to a polygon and has angle
 * marks, draws those marks through AngleMarksPainter. The neighbours on either side are found in
 * the owner's vertex list, wrapping around at both ends. The order in which they are passed
 * depends on how the two edge directions relate by angle.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class VertexPainter: PointPainter
    {
      private readonly AngleMarksPainter mMarksPainter;
		public VertexPainter(IMobileStyleManager aStyles): base(aStyles)
		{
			mMarksPainter=new AngleMarksPainter(aStyles);
		}

		public override void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
		{
			base.Draw(aObject, aGraphics, aConverter);
			VertexGraphObject lVertex=aObject as VertexGraphObject;
			PolygonGraphObject lPolygon=lVertex.Owner as PolygonGraphObject;
			if(lPolygon != null && lVertex.AngleMarksCount > 0)
			{
				int lIdx=lPolygon.Vertices.IndexOf(lVertex);
              // Wraps around: the next vertex after the last one is the first, and the vertex
              // before the first one is the last.
              VertexGraphObject lNext = lIdx < lPolygon.VertexCount - 1 ? lPolygon.Vertices[lIdx + 1] : lPolygon.Vertices[0];
              VertexGraphObject lPrevious = lIdx > 0 ? lPolygon.Vertices[lIdx - 1] : lPolygon.Vertices[lPolygon.VertexCount - 1];
				//calc segment angle direction
				double angle1=GeometryTools.calcSegmentAngle2(lVertex, lPrevious);
				double angle2=GeometryTools.calcSegmentAngle2(lVertex, lNext);
				//if abs difference is greater than Pi going counter cw then move in the other direction
				if((angle2 > angle1 && angle2 - angle1 < System.Math.PI) || (angle1 > angle2 && angle1 - angle2 > System.Math.PI))
				{
					mMarksPainter.drawMarks(aGraphics, aConverter, lVertex, lPrevious, lNext, lVertex.Color, lVertex.AngleMarksCount);
				}
				else
					mMarksPainter.drawMarks(aGraphics, aConverter, lVertex, lNext, lPrevious, lVertex.Color, lVertex.AngleMarksCount);
			}
		}
    }
}
