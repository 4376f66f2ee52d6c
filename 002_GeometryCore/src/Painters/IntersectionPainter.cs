/*
 * Draws an intersection point through the inherited point painter. If the point has a non-empty
 * connection, it then draws marks for the four angles formed by the two connected lines. The angle
 * between the lines is computed once: at π/2 every shown angle gets a right-angle square,
 * otherwise arc marks. The Start1-End2 and End1-Start2 angles use a reduced padding. They also get
 * one extra mark when either angle of the other pair is shown, so the two pairs differ in mark
 * count. The shared marks painter's padding is restored before the second pair.
 */
using System;
using Geometry.Core.Calc;
using Geometry.Core.Model;

using Geometry.Core.Model.Connections;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class IntersectionPainter : PointPainter
    {
        private readonly AngleMarksPainter mMarksPainter;
        private readonly RightAnglePainter mRightAnglePainter;

        public IntersectionPainter(IMobileStyleManager aStyles) 
            : base(aStyles)
        {
            mMarksPainter = new AngleMarksPainter(aStyles);
            mRightAnglePainter = new RightAnglePainter(aStyles);
        }

        public override void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            base.Draw(aObject, aGraphics, aConverter);

            var lIntersection = aObject as IntersectionGraphObject;

            GraphObjectConnection connection = lIntersection.FindConnection();
            if (connection != null && !connection.IsEmpty)
            {
                // The two lines are taken from positions 1 and 2 of the connection's object list.
                var lLine1 = connection.Objects[1] as LineGraphObject;
                var lLine2 = connection.Objects[2] as LineGraphObject;

                double padd = mMarksPainter.getMarkPadding();
                // The tighter padding is the normal padding minus half the mark gap, rounded. For
                // example, a padding of 20 and a gap of 6 give 17.
                double dpadd = Math.Round(padd - mMarksPainter.getMarkGap()/2);
                double angle = GeometryTools.calcIntersectionAngle(lLine1.Start, lLine1.End, lLine2.Start, lLine2.End);
                bool rightAngle = GeometryTools.compareNumbers(angle, Math.PI/2);

                int markCount = 0;
                // Example: with AngleMarksCount 1 and the Start1-Start2 angle shown, the
                // Start1-End2 and End1-Start2 angles get 2 marks while the other pair gets 1.
                if (lIntersection.ShowStart1Start2Angle || lIntersection.ShowEnd1End2Angle)
                {
                    markCount = lIntersection.AngleMarksCount + 1;
                }
                else
                {
                    markCount = lIntersection.AngleMarksCount;
                }
                // setMarkPadding changes the shared marks painter's state, so it has to be set
                // back to padd before the second pair is drawn.
                mMarksPainter.setMarkPadding(dpadd);
                drawAngleMarks(aGraphics, aConverter, lIntersection, lIntersection.ShowStart1End2Angle,
                               lIntersection.Start1End2AngleLabel, lIntersection.Line1Start, lIntersection.Line2End,
                               markCount, rightAngle);
                drawAngleMarks(aGraphics, aConverter, lIntersection, lIntersection.ShowEnd1Start2Angle,
                               lIntersection.End1Start2AngleLabel, lIntersection.Line1End, lIntersection.Line2Start,
                               markCount, rightAngle);

                mMarksPainter.setMarkPadding(padd);
                drawAngleMarks(aGraphics, aConverter, lIntersection, lIntersection.ShowStart1Start2Angle,
                               lIntersection.Start1Start2AngleLabel, lIntersection.Line1Start, lIntersection.Line2Start,
                               lIntersection.AngleMarksCount, rightAngle);
                drawAngleMarks(aGraphics, aConverter, lIntersection, lIntersection.ShowEnd1End2Angle,
                               lIntersection.End1End2AngleLabel, lIntersection.Line1End, lIntersection.Line2End,
                               lIntersection.AngleMarksCount, rightAngle);
            }
        }


        /// <summary>
        /// Draws one angle at the intersection, between the rays toward aPoint1 and aPoint2. It
        /// returns early when the angle is hidden or degenerate.
        /// </summary>
        private void drawAngleMarks(IGraphics aGraphics, ICoordinateConverter aConverter, IntersectionGraphObject aIntersection,
            bool isVisible, LabelGraphObject label, Point aPoint1, Point aPoint2, int aiMarksCount, bool abRightAngle)
        {
            if (isVisible)
            {
                // If the intersection coincides with either point, or the two points coincide,
                // there is no ray direction or no angle, so nothing is drawn.
                if (pointsEqual(aIntersection.X, aIntersection.Y, aPoint1.X, aPoint1.Y) ||
                    pointsEqual(aIntersection.X, aIntersection.Y, aPoint2.X, aPoint2.Y) ||
                    pointsEqual(aPoint1.X, aPoint1.Y, aPoint2.X, aPoint2.Y))
                {
                    return;
                }

                double a = GeometryTools.calcSegmentAngle(aIntersection.X, aIntersection.Y, aPoint1.X, aPoint1.Y);
                double a1 = GeometryTools.calcSegmentAngle(aIntersection.X, aIntersection.Y, aPoint2.X, aPoint2.Y);

                // a1 is raised by full turns until it is at least a, so a1 - a is the
                // counter-clockwise sweep from aPoint1 to aPoint2, in [0, 2π).
                while (a1 < a)
                    a1 += 2 * Math.PI;

                Point startPoint = null;
                Point endPoint = null;
                // A sweep under π selects the smaller angle. For example, a = 0.2 and a1 = 5.9
                // give a sweep of 5.7, which is above π, so the points are swapped and the marks
                // span the 0.58 radian side instead.
                if ((a1 - a) < Math.PI)
                {
                    startPoint = aPoint1;
                    endPoint = aPoint2;
                }
                else
                {
                    startPoint = aPoint2;
                    endPoint = aPoint1;
                }

                if (abRightAngle)
                {
                    mRightAnglePainter.draw(aGraphics, aConverter, aIntersection.Color, aIntersection.X, aIntersection.Y,
                                            startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
                }
                else
                {
                    mMarksPainter.drawMarks2(aGraphics, aConverter, aIntersection.X, aIntersection.Y, startPoint.X, 
                        startPoint.Y, endPoint.X, endPoint.Y, aIntersection.Color, aiMarksCount);
                }
            }
        }

        /// <summary>
        /// Two points count as equal when both coordinate pairs compare equal through
        /// compareNumbers.
        /// </summary>
        private bool pointsEqual(double aPoint1X, double aPoint1Y, double aPoint2X, double aPoint2Y)
        {
            return GeometryTools.compareNumbers(aPoint1X, aPoint2X) && GeometryTools.compareNumbers(aPoint1Y, aPoint2Y);
        }
    }
}
