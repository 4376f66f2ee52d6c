/*
 * Drags a base vertex of an isosceles triangle while keeping both legs at their original length.
 * startDragging records the apex, the leg length and the base side. Each dragTo lets the polygon
 * helper move the point, then places the apex on the base's perpendicular bisector, or undoes the
 * move when the new base is too long for those legs.
 */
using System;

using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers.Tools {
    public class IsoscelesBaseVertexMoveHelper : PolygonVertexMoveHelper 
    {
        private PolygonSideGraphObject mBaseSide;
        private PointGraphObject mVertex;
        private double mdSideLength;

        public IsoscelesBaseVertexMoveHelper(ICoordinateConverter aConverter, BaseGraphController aController)
	        : base(aConverter, aController)
        {
        }

        /// <summary>
        /// When getIsoscelesVertexIdx finds no apex and returns a negative index, mVertex and
        /// mdSideLength keep their earlier values, which are null and 0 on a fresh helper.
        /// </summary>
        public override void startDragging(PointGraphObject aPoint, bool abSnapToGrid, double adHitDistance)
        {
            PolygonGraphObject poly = aPoint.Owner as PolygonGraphObject;

            int idx = GeometryTools.getIsoscelesVertexIdx(poly);
            if (idx >= 0)
            {
                mVertex = poly.Vertices[idx];
                mdSideLength = GeometryTools.lengthSide(poly.Sides[idx]);
            }

            mBaseSide = GeometryTools.getIsoscelesBase(poly);

            base.startDragging(aPoint, abSnapToGrid, adHitDistance);
        }

        public override void dragTo(double x, double y)
        {
            double dLocalXSave = mPoint.X;
            double dLocalYSave = mPoint.Y;

            base.dragTo(x, y);

            if (!mbRotation)
            {
                double dSideLength = (mBaseSide != null ? GeometryTools.lengthSide(mBaseSide) : 0);
                // A base of length b fits under legs of length s only if b < 2s. Otherwise, or
                // when there is no base side, the dragged point is put back where it was.
                if (mBaseSide != null && dSideLength < 2 * mdSideLength)
                {
                    // apply base length change
                    mBaseSide.CommitChanges();

                    // apply vertex location movement
                    double dBaseAngle = GeometryTools.calcSegmentAngle2(mBaseSide.Start, mBaseSide.End);
                    // Apex height over the base midpoint is sqrt(s² − (b/2)²); legs of 5 and a
                    // base of 6 give sqrt(25 − 9) = 4.
                    double dLength = Math.Sqrt(mdSideLength * mdSideLength - dSideLength * dSideLength / 4);
                 
                    Point paOption1 = calcVertexLocation(dLength, dBaseAngle + Math.PI / 2);
                    Point paOption2 = calcVertexLocation(dLength, dBaseAngle - Math.PI / 2);

                    // Of the two candidates on either side of the base, the one nearer the current
                    // apex is chosen, so the triangle does not flip over its base.
                    Point ptNew = null;
                    if (GeometryTools.distance(paOption1.X, paOption1.Y, mVertex.X, mVertex.Y)
                        < GeometryTools.distance(paOption2.X, paOption2.Y, mVertex.X, mVertex.Y))
                    {
                        ptNew = paOption1;
                    }
                    else
                    {
                        ptNew = paOption2;
                    }

                    mVertex.X = ptNew.X;
                    mVertex.Y = ptNew.Y;
                }
                else
                {
                    mPoint.X = dLocalXSave;
                    mPoint.Y = dLocalYSave;
                }
            }
        }

        private Point calcVertexLocation(double adLength, double adAngle)
        {
            Point pt = new Point(mBaseSide.MidPoint.X + adLength * Math.Cos(adAngle), mBaseSide.MidPoint.Y + adLength * Math.Sin(adAngle));
            return pt;
        }
    }
}
