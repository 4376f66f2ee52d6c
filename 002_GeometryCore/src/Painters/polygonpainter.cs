/*
 * Paints a polygon in three passes. Visible sides go through PolygonSidePainter, then every vertex
 * goes through VertexPainter, and last comes a translucent fill built from the vertices' screen
 * coordinates. The fill is skipped when FillAlpha is zero or below, or when any vertex lies more
 * than MAX_DISTANCE pixels outside the screen. The vertices are drawn after the sides, so they sit
 * on top of the side strokes.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class PolygonPainter: IGraphObjectPainter
    {
      /// <summary>
      /// Margin, in screen pixels, around the screen bounds within which a vertex still counts as
      /// close enough to take part in the fill.
      /// </summary>
      private const double MAX_DISTANCE=700;

      private IGraphObjectPainter mSidePainter;

      private IGraphObjectPainter _pointPainter;



		public PolygonPainter(IMobileStyleManager aStyles)
		{
			mSidePainter=new PolygonSidePainter(aStyles);
			_pointPainter=new VertexPainter(aStyles);
		}

        public virtual void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
          PolygonGraphObject lPolygon=aObject as PolygonGraphObject;

          //draw the sides
          foreach(PolygonSideGraphObject lSide in lPolygon.Sides)
		  {
			  if(lSide.Visible)
				mSidePainter.Draw(lSide, aGraphics, aConverter);
		  }

          //draw the vertices
          foreach(PointGraphObject lPoint in lPolygon.Vertices)
			_pointPainter.Draw(lPoint, aGraphics, aConverter);

          if(lPolygon.FillAlpha <= 0)
			return;
          //if any points are too far off screen, don't attempt to draw the fill
		  Point lLastPoint=null;
          System.Collections.Generic.List<Point> lPoints = new System.Collections.Generic.List<Point>();
		  // The loop stops at the first vertex that is too far away, so lPoints.Count equals
		  // VertexCount only when every vertex passed. For example, with 4 vertices and the third
		  // at x = -800, the count is 2 and no fill is drawn.
		  for(int lIdx=0; lIdx < lPolygon.VertexCount; lIdx++)
		  {
              VertexGraphObject lVertex = lPolygon.Vertices[lIdx];
                lLastPoint = new Point(0, 0);
                lLastPoint.X = aConverter.LogicalXToScreenRound(lVertex.X);
                lLastPoint.Y = aConverter.LogicalYToScreenRound(lVertex.Y);
				if(!isCloseToScreen(lLastPoint, aConverter))
					break;
				lPoints.Add(lLastPoint);
		  }
		  if(lPoints.Count == lPolygon.VertexCount)
		  {
			  // The zero-width line style keeps an outline from being stroked around the filled
			  // area.
			  aGraphics.LineStyle(0, lPolygon.Color, 0, false, null, CapsStyle.Round, JointStyle.Round);
			  aGraphics.BeginFill(lPolygon.Color, lPolygon.FillAlpha);

			  aGraphics.MoveTo(lPoints[0].X, lPoints[0].Y);

			  // Adding the first point again closes the path back at its start.
			  lPoints.Add(lPoints[0]);
			  for(int lIdx=1; lIdx < lPoints.Count; lIdx++)
                aGraphics.LineTo(lPoints[lIdx].X, lPoints[lIdx].Y, true);

			  aGraphics.FillPath(FillMode.Fill);
		  }
		}

      /// <summary>
      /// The lower bounds are inclusive and the upper bounds exclusive. With ScreenWidth 1024, an x
      /// from -700 up to just under 1724 passes.
      /// </summary>
      private bool isCloseToScreen(Point aPoint, ICoordinateConverter aConverter)
		{
			return aPoint.X >= -MAX_DISTANCE && aPoint.Y >= -MAX_DISTANCE &&
				   aPoint.X < aConverter.ScreenWidth+MAX_DISTANCE && aPoint.Y < aConverter.ScreenHeight+MAX_DISTANCE;
		}
    }
}
