/*
 * Reworks the rectangle helper's setup for parallelograms. The side at the dragged vertex's index
 * and the side before it become move axes. Whichever axis is chosen, the previous vertex, which is
 * also the rotation center, is shifted by the same offset as the dragged point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers.Tools {
    public class ParallelogramVertexMoveHelper : RectangleVertexMoveHelper 
    {
        public ParallelogramVertexMoveHelper(ICoordinateConverter aConverter, BaseGraphController aController)
	        : base(aConverter, aController)
        {
        }

        public override void setVertex(PointGraphObject aValue)
        {
            base.setVertex(aValue);

            // Discards the axes and rotation center set by the base call, so only the ones added
            // below apply; mVertex from the base call stays.
            clear();   // remove lines from base class

            PolygonGraphObject poly = aValue.Owner as PolygonGraphObject;
            int iVertexIdx = poly.Vertices.IndexOf(aValue as VertexGraphObject);

            maVertices = new System.Collections.Generic.List<PointGraphObject>();

            int iPrevIdx = iVertexIdx > 0 ? iVertexIdx - 1 : poly.VertexCount - 1;

            maVertices.Add(poly.Vertices[iPrevIdx]);

            addMoveAxis(poly.Sides[iVertexIdx].Start, poly.Sides[iVertexIdx].End);
            addMoveAxis(poly.Sides[iPrevIdx].Start, poly.Sides[iPrevIdx].End);

            // Both slots hold the previous vertex, so movePointToLinePosition moves that same
            // vertex whichever of the two axes is picked.
            maVertices.Add(poly.Vertices[iPrevIdx]);

            setRotation(poly.Vertices[iPrevIdx], poly);

            maLocations = new Point[maVertices.Count];
            for (int i = 0; i < maVertices.Count; i++)
                maLocations[i] = new Point(maVertices[i].X, maVertices[i].Y);
        }
    }
}
