/*
 * Turns a vertex drag into a translation of the whole polygon, so its shape never changes.
 */
using System.Collections.Generic;

using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers.Tools {
    public class RightPolygonVertexMoveHelper : PolygonVertexMoveHelper 
    {

        public RightPolygonVertexMoveHelper(ICoordinateConverter aConverter, BaseGraphController aController)
	        : base(aConverter, aController)
        {
        }

        /// <summary>
        /// Skips the base axis and rotation logic entirely. The controller snaps the pointer first,
        /// and the snapped offset from the dragged point is added to every vertex of its owner
        /// polygon. A point not owned by a polygon is left unmoved.
        /// </summary>
        public override void dragTo(double x, double y)
        {
            Point pt = new Point(mPoint.X, mPoint.Y);
            mController.snapPointTo(pt, x, y);
            x = pt.X;
            y = pt.Y;

            double dx = x - mPoint.X;
            double dy = y - mPoint.Y;

            PolygonGraphObject poly = mPoint.Owner as PolygonGraphObject;
            if (poly != null)
            {
                IList<VertexGraphObject> vertices = poly.Vertices;
                if (vertices != null)
                {
                    foreach (VertexGraphObject vertex in vertices)
                    {
                        vertex.X = vertex.X + dx;
                        vertex.Y = vertex.Y + dy;
                    }
                }
            }
        }
    }
}
