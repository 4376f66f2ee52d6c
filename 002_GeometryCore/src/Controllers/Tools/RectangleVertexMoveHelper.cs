/*
 * Drags a polygon vertex along the directions of two sides, shifting a neighbouring vertex by the
 * same offset. setVertex picks the axes, the neighbour paired with each axis and the rotation
 * center, and startDragging records where the point started. Each move then offsets the paired
 * neighbour from its stored location by the point's total displacement.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers.Tools {
    public class RectangleVertexMoveHelper : PolygonVertexMoveHelper 
    {
        private PointGraphObject mVertex;
        protected Point[] maLocations;
        protected List<PointGraphObject> maVertices;
        private double mdPointStartX;
        private double mdPointStartY;

        public RectangleVertexMoveHelper(ICoordinateConverter aConverter, BaseGraphController aController)
	        : base(aConverter, aController)
        {
        }

        public PointGraphObject getVertex()
        {
            return mVertex;
        }

        public virtual void setVertex(PointGraphObject aValue)
        {
            clear();
            mVertex = aValue;

            PolygonGraphObject poly = aValue.Owner as PolygonGraphObject;
            int iVertexIdx = poly.Vertices.IndexOf(aValue as VertexGraphObject);

            // maVertices[i] is the vertex moved when axis i is chosen: the previous vertex for the
            // side at the dragged vertex's index, and the next vertex for the side before it.
            maVertices = new System.Collections.Generic.List<PointGraphObject>();

            int iPrevIdx = iVertexIdx > 0 ? iVertexIdx - 1 : poly.VertexCount - 1;

            maVertices.Add(poly.Vertices[iPrevIdx]);

            addMoveAxis(poly.Sides[iVertexIdx].Start, poly.Sides[iVertexIdx].End);
            setRotation(poly.Vertices[iPrevIdx], poly);
            addMoveAxis(poly.Sides[iPrevIdx].Start, poly.Sides[iPrevIdx].End);
            // The modulo wraps the last vertex to the first: vertex 3 of 4 gives 0.
            iPrevIdx = (iVertexIdx + 1) % poly.VertexCount;
            maVertices.Add(poly.Vertices[iPrevIdx]);

            maLocations = new Point[maVertices.Count];
            for (int i = 0; i < maVertices.Count; i++)
                maLocations[i] = new Point(maVertices[i].X, maVertices[i].Y);
        }

        public override void startDragging(PointGraphObject aPoint, bool abSnapToGrid, double adHitDistance)
        {
            base.startDragging(aPoint, abSnapToGrid, adHitDistance);

            mdPointStartX = aPoint.X;
            mdPointStartY = aPoint.Y;
        }

        protected override void movePointToLinePosition(int iLineIdx, Point ptNew)
        {
            // The offset runs from the drag start, not from the previous move, and is applied to
            // the locations captured in setVertex. A point moved from (2,1) to (5,1) shifts the
            // paired vertex by (3,0) from where it stood.
            PointGraphObject vertex = (PointGraphObject)maVertices[iLineIdx];
            vertex.X = maLocations[iLineIdx].X + ptNew.X - mdPointStartX;
            vertex.Y = maLocations[iLineIdx].Y + ptNew.Y - mdPointStartY;

            base.movePointToLinePosition(iLineIdx, ptNew);
        }
    }
}
