/*
 * Places the angle label for one polygon vertex. It finds the vertex's two neighbouring vertices
 * through the polygon's sides, orders them by direction so that the angle is always described in
 * the same rotational sense, and passes them with the vertex's mark count to the base class
 * placement. calcAngleLabelPosition swaps the two points when the screen's vertical direction is
 * positive, so the order still holds when the y axis is flipped.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Common.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Selection;
using Geometry.Core.Style;

// ReSharper disable once CheckNamespace
namespace Geometry.Core.UI.Objects
{
    public class VertexAngleLabelLayerEntry : AngleLabelEntryBase
    {
        public VertexAngleLabelLayerEntry(GraphObject aOwner, GraphObject aLabel, IFactory<ITextLabel> labelFactory)
            : base(aOwner, aLabel, labelFactory)
        {
        }

        protected override void recalcPosition(ICoordinateConverter aConverter, double align)
        {
            // The data must be a VertexGraphObject owned by a PolygonGraphObject; both this method
            // and getVertexAngleSides depend on that.
            var vertex = getData() as VertexGraphObject;
            var sidePoints = getVertexAngleSides(vertex);
            recalcLabelPosition(aConverter, vertex.X, vertex.Y, sidePoints[0].X, sidePoints[0].Y, sidePoints[1].X, sidePoints[1].Y, vertex.AngleMarksCount);
        }

        protected override Point calcTextPosition(ICoordinateConverter aConverter, Size aSize, double adLeftPadding, double adRightPadding, double adTopPadding, double adBottomPadding, double adVertAlign)
        {
            var vertex = getData() as VertexGraphObject;
            var sidePoints = getVertexAngleSides(vertex);
            return calcAngleLabelPosition(aConverter, vertex.X, vertex.Y, sidePoints[0].X, sidePoints[0].Y, sidePoints[1].X, sidePoints[1].Y, vertex.AngleMarksCount, aSize);
        }

        protected override Point calcAngleLabelPosition(ICoordinateConverter aConverter, double adAnglePointX, double adAnglePointY, double adHandlePoint1X, double adHandlePoint1Y, double adHandlePoint2X, double adHandlePoint2Y, int aiMarksCount, Size aSize)
        {
            // With a positive vertical direction the two handles are passed in reverse order to
            // the base placement.
            if (aConverter.ScreenVerticalDirection > 0)
                return base.calcAngleLabelPosition(aConverter, adAnglePointX, adAnglePointY, adHandlePoint2X, adHandlePoint2Y, adHandlePoint1X, adHandlePoint1Y, aiMarksCount, aSize);
            return base.calcAngleLabelPosition(aConverter, adAnglePointX, adAnglePointY, adHandlePoint1X, adHandlePoint1Y, adHandlePoint2X, adHandlePoint2Y, aiMarksCount, aSize);
        }

        private List<PointGraphObject> getVertexAngleSides(VertexGraphObject v)
        {
            var polygon = v.Owner as PolygonGraphObject;
            var angleSides = new List<PointGraphObject>();
            // Sides[i] is taken as the side leaving vertex i (its End is the next vertex) and
            // Sides[i-1] as the side arriving at it (its Start is the previous vertex). Index 0
            // wraps to the last side: for a square, vertex 0 uses sides 0 and 3.
            var vertexIndex = polygon.Vertices.IndexOf(v);
            var side1 = polygon.Sides[vertexIndex];
            vertexIndex--;
            if (vertexIndex < 0)
                vertexIndex = polygon.VertexCount - 1;
            var side2 = polygon.Sides[vertexIndex];

            double angle1 = GeometryTools.calcSegmentAngle2(v, side1.End);
            double angle2 = GeometryTools.calcSegmentAngle2(v, side2.Start);
            // Puts side1.End first when side2.Start lies less than π counterclockwise from it,
            // allowing for the wrap at 2π. For example, angles 0.2 and 1.0 take this branch, and
            // so do 6.0 and 0.5, since their difference of 5.5 is greater than π.
            if ((angle1 < angle2 && angle2 - angle1 < Math.PI) || (angle1 > angle2 && angle1 - angle2 > Math.PI))
            {
                angleSides.Add((PointGraphObject)side1.End);
                angleSides.Add((PointGraphObject)side2.Start);
            }
            else
            {
                angleSides.Add((PointGraphObject)side2.Start);
                angleSides.Add((PointGraphObject)side1.End);
            }
            return angleSides;
        }
    }
}
