/*
 * Gives ShapeVertexMoveHelper a shortcut that makes every vertex of a polygon rotate around a
 * chosen center when a drag falls back to rotation.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers.Tools {
    public class PolygonVertexMoveHelper : ShapeVertexMoveHelper 
    {
        public PolygonVertexMoveHelper(ICoordinateConverter aConverter, BaseGraphController aController)
	        : base(aConverter, aController)
        {
        }

        public void setRotation(PointGraphObject aCenter, PolygonGraphObject aPolygon)
        {
            setRotationPoints(aCenter, aPolygon.Vertices);
        }
    }
}
