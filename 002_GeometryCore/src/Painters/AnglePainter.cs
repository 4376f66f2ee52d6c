/*
 * Draws an angle object. Both handle sides go through one shared line painter, and then the vertex
 * is decorated. If the angle value compares equal to 90, the vertex gets a right-angle square.
 * Otherwise it gets the inherited arc marks, using the angle's mark count. The line and
 * right-angle painters are built once, from the same style manager passed to the base marks
 * painter.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class AnglePainter : AngleMarksPainter, IGraphObjectPainter
    {
        private readonly IGraphObjectPainter mLinePainter;
        private readonly RightAnglePainter mRightAnglePainter;

        public AnglePainter(IMobileStyleManager aStyles)
            : base(aStyles)
        {
            mLinePainter = new LinePainter(aStyles);
            mRightAnglePainter = new RightAnglePainter(aStyles);
        }

        public void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            var lAngle = aObject as AngleGraphObject;
            mLinePainter.Draw(lAngle.HandleSide1, aGraphics, aConverter);
            mLinePainter.Draw(lAngle.HandleSide2, aGraphics, aConverter);

            // The angle value is compared with 90, not with π/2. A value such as 89.5 falls
            // through to the mark branch.
            if (GeometryTools.compareNumbers(lAngle.AngleValue, 90))
            {
                mRightAnglePainter.draw(aGraphics, aConverter, lAngle.Color, lAngle.AnglePoint.X, lAngle.AnglePoint.Y,
                                        lAngle.HandlePoint1.X, lAngle.HandlePoint1.Y, lAngle.HandlePoint2.X,
                                        lAngle.HandlePoint2.Y);
            }
            else
            {
                // Arc marks take their color from the first handle side, while the right-angle
                // square uses the angle object's own Color.
                drawMarks(aGraphics, aConverter, lAngle.AnglePoint, lAngle.HandlePoint1, lAngle.HandlePoint2,
                          lAngle.HandleSide1.Color, lAngle.AngleMarkCount);
            }
        }
    }
}
