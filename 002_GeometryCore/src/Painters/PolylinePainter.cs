/*
 * Draws a polyline as its visible sides followed by all its vertices, so the points are painted
 * over the lines.
 */
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class PolylinePainter : IGraphObjectPainter
    {
        private const double MAX_DISTANCE = 700;
        private IGraphObjectPainter mSidePainter;
        private IGraphObjectPainter _pointPainter;

        public PolylinePainter(IMobileStyleManager aStyles)
        {
            mSidePainter = new PolygonSidePainter(aStyles);
            _pointPainter = new VertexPainter(aStyles);
        }

        public virtual void Draw(GraphObject aObject, IGraphics aGraphics, Calc.ICoordinateConverter aConverter)
        {
            PolylineGraphObject obj = aObject as PolylineGraphObject;

            // Count - 1 stops before the last side, which is never drawn here whatever its Visible
            // flag says.
            for (int i = 0; i < obj.Sides.Count - 1; i++)
            {
                PolygonSideGraphObject side = obj.Sides[i];
                if (side.Visible)
                    mSidePainter.Draw(side, aGraphics, aConverter);
            }

            foreach (PointGraphObject p in obj.Vertices)
            {
                _pointPainter.Draw(p, aGraphics, aConverter);
            } // loop
        } // Draw()
    }
}
