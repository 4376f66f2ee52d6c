using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    /// <summary>
    /// Line painter that adds a right-angle mark where an altitude meets its side.
    /// </summary>
    public class PolygonLinePainter: LinePainter
    {
      private readonly RightAnglePainter mRightAnglePainter;



		public PolygonLinePainter(IMobileStyleManager aStyles): base(aStyles)
		{
			mRightAnglePainter=new RightAnglePainter(aStyles);
		}

		public override void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
		{
            base.Draw(aObject, aGraphics, aConverter);
			PolygonLineGraphObject line=aObject as PolygonLineGraphObject;
			if(line.Kind == PolygonLineType.Altitude)
			{
                // See where the side intersects the altitude
                Point lIntersection = GeometryTools.lineObjectIntersection(line, line.Side);
                // No mark is drawn when the altitude and side do not intersect.
                if (lIntersection != null)
				{
					double endX=line.Side.End.X;
					double endY=line.Side.End.Y;
					//if the intersection is the same as the end of the side use the start of the side
					if(GeometryTools.compareNumbers(lIntersection.X, endX) && GeometryTools.compareNumbers(lIntersection.Y, endY))
					{
						endX=line.Side.Start.X;
						endY=line.Side.Start.Y;
					}

						mRightAnglePainter.draw(aGraphics, aConverter, line.Color, lIntersection.X, lIntersection.Y, line.Vertex.X, line.Vertex.Y, endX, endY);
				}
			}
		}
    }
}
