/*
 * Drags a rhombus vertex along the diagonal toward its opposite vertex, and rotates around that
 * opposite vertex when the drag falls back to rotation. After each move, the diagonal is stretched
 * to the length that the current angle at the vertex requires.
 */
using System;

using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers.Tools {
    public class RhombusVertexMoveHelper : PolygonVertexMoveHelper 
    {
        private VertexGraphObject mOppositeVertex;
        private PolygonSideGraphObject mSide;
        private VertexGraphObject mVertex;

        public RhombusVertexMoveHelper(ICoordinateConverter aConverter, BaseGraphController aController)
	        : base(aConverter, aController)
        {
        }

        public PointGraphObject getVertex()
        {
            return mVertex;
        }

        public void setVertex(PointGraphObject aValue)
        {
            mVertex = aValue as VertexGraphObject;
            clear();

            PolygonGraphObject poly = aValue.Owner as PolygonGraphObject;
            int iVertexIdx = poly.Vertices.IndexOf(aValue as VertexGraphObject);

            mSide = poly.Sides[iVertexIdx];
            // Two steps around the polygon, modulo its vertex count, give the opposite corner:
            // vertex 3 of 4 gives 1.
            iVertexIdx = (iVertexIdx + 2) % poly.VertexCount;
            mOppositeVertex = poly.Vertices[iVertexIdx];

            setRotation(mOppositeVertex, poly);
            addMoveAxis(mOppositeVertex, mVertex);
        }

        protected override void movePointToLinePosition(int iLineIdx, Point ptNew)
        {
            base.movePointToLinePosition(iLineIdx, ptNew);

            double dMovingVertexAngle = GeometryTools.calcVertexAngle(mVertex);

            double dSideLength = GeometryTools.lengthSide(mSide);
            // Half the diagonal is side·cos(angle/2). With a side of 10 and a vertex angle of π/3,
            // the diagonal becomes 2·10·cos(π/6) ≈ 17.32.
            double dLength = dSideLength * Math.Cos(dMovingVertexAngle / 2);

            GeometryTools.stretchSegment(mVertex, mOppositeVertex, 2 * dLength);
        }
    }
}
