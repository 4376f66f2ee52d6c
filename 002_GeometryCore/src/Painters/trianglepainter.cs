/*
 * Extends polygon painting for right triangles. After the sides, vertices and fill are drawn, each
 * vertex whose angle equals PI/2 within compareNumbers gets a right-angle mark, so the marks lie
 * on top of the polygon.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class TrianglePainter: PolygonPainter
    {
      private readonly RightAnglePainter mRightAnglePainter;

		public TrianglePainter(IMobileStyleManager aStyles): base(aStyles)
		{
			mRightAnglePainter=new RightAnglePainter(aStyles);
		}

		public override void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
		{
            base.Draw(aObject, aGraphics, aConverter);
			TriangleGraphObject lTriangle=aObject as TriangleGraphObject;
			if(lTriangle.Kind == TriangleType.Right)
			{
				//detect right angle and draw a half square in it
				for(int lIdx=0; lIdx < lTriangle.VertexCount; lIdx++)
				{
					// Every vertex is tested, so more than one mark is drawn if several angles
					// compare equal to PI/2.
					if(GeometryTools.compareNumbers(GeometryTools.calcVertexAngle(lTriangle.Vertices[lIdx]), System.Math.PI/2))
						drawRightAngleMark(lTriangle, lIdx, aGraphics, aConverter);
				}
			}
		}

      private void drawRightAngleMark(TriangleGraphObject aTriangle, int idx, IGraphics aGraphics, ICoordinateConverter aConverter)
		{
			// The other two vertices are found by index modulo 3, which assumes three vertices.
			// For example, idx 2 gives prevIdx 0 and nextIdx 1.
			int prevIdx = (idx + 1) % 3;
			int nextIdx = (idx + 2) % 3;
			mRightAnglePainter.draw(aGraphics, aConverter, aTriangle.Color, aTriangle.Vertices[idx].X, aTriangle.Vertices[idx].Y,
									aTriangle.Vertices[prevIdx].X, aTriangle.Vertices[prevIdx].Y, aTriangle.Vertices[nextIdx].X, aTriangle.Vertices[nextIdx].Y);
		}
    }
}
