/*
 * Draws a line object and its decorations. The segment goes through PainterUtils.drawLineLogical
 * with its extensions and dash style. Its start, end, midpoint and golden-section points go
 * through a vertex painter. Each perpendicular connection the line does not depend on adds a
 * right-angle mark, and parallelism is shown by a double chevron. Mark sizes come from style
 * values read once in the constructor. Subclasses such as ChordPainter override Draw, and the
 * protected IsLineEndVisible and Caps properties let them change what is drawn.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Model.Connections;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class LinePainter : StrokePainterBase, IGraphObjectPainter
    {
        private readonly IGraphObjectPainter mPointPainter;
        private readonly double mdMarkPadding = 0;
        private readonly double mdMarkThickness = 0;
        private readonly double mdParallelMarkSize = 0;
        private readonly double mdParallelMarkGap = 0;

        protected bool IsLineStartVisible
        {
            get; set;
        }

        protected bool IsLineEndVisible
        {
            get; set;
        }

        protected CapsStyle Caps { get; set; }        

        public LinePainter(IMobileStyleManager aStyles)
            : base(aStyles)
        {
            mPointPainter = new VertexPainter(aStyles);
            // Mark thickness and padding are read from the triangle painter's style group, and
            // chevron size and gap from the parallel-line group. Each falls back to 0 when
            // missing.
            mdMarkThickness = aStyles.GetNumberStyle("painters.triangle", "markThickness", 0d);
            mdMarkPadding = aStyles.GetNumberStyle("painters.triangle", "markPadding", 0d);
            mdParallelMarkSize = aStyles.GetNumberStyle("painters.line.parallel", "markSize", 0d);
            mdParallelMarkGap = aStyles.GetNumberStyle("painters.line.parallel", "markGap", 0d);
            // These are the defaults a subclass can change: the end point is shown and the line
            // has no caps.
            IsLineEndVisible = true;
            IsLineStartVisible = true;
            Caps = CapsStyle.None;
        }

        public virtual void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            var lLine = aObject as LineGraphObject;
            double lineWidth = calcWidth(lLine);
            aGraphics.LineStyle(lineWidth, lLine.Color, 1, false, "normal", Caps, JointStyle.Round);

            // The end point's arrow style is handed to drawLineLogical as its last argument.
            bool reverseArrowEnd = (lLine.End.PointStyle == PointStyle.Arrow);
            PainterUtils.drawLineLogical(aGraphics, aConverter, lLine.Start.X, lLine.Start.Y, lLine.End.X, lLine.End.Y,
                lLine.Style, lLine.IsStartExtended, lLine.IsEndExtended, lLine.ExtensionStyle, true, reverseArrowEnd);

            // While a line is still under construction, only the segment and the marks are drawn,
            // not its points.
            if (!lLine.IsUnderConstruction)
            {
                mPointPainter.Draw(lLine.Start, aGraphics, aConverter);
                if (IsLineEndVisible)
                {
                    mPointPainter.Draw(lLine.End, aGraphics, aConverter);
                }
                if (lLine.ShowMidPoint)
                {
                    mPointPainter.Draw(lLine.MidPoint, aGraphics, aConverter);
                }
                if (lLine.ShowGoldenSectionPoint)
                {
                    mPointPainter.Draw(lLine.GoldenSectionPoint, aGraphics, aConverter);
                }

            }

            var lConnections = aObject.Connections;
            // This starts from the line's own ShowParallelMarks flag. Any non-empty ParallelLines
            // connection clears the flag, so the only parallel mark then comes from that
            // connection, and it appears only if the lines really are parallel.
            bool bDrawParallelMark = lLine.ShowParallelMarks;
            if (lConnections != null)
            {
                foreach (var lConnection in lConnections)
                {
                    if (lConnection.IsEmpty)
                        continue;
                    //draw opposite lines with right angle mark
                    if (lConnection.Type == GraphObjectConnectionType.PerpendicularLines
                        && !lConnection.IsDependentObject(aObject))
                    {
                        var lAnotherObj = (lConnection.Objects.IndexOf(aObject) == 0)? lConnection.Objects[1] 
                            : lConnection.Objects[0];

                        // The right-angle mark is drawn only when both lines are visible.
                        if (lAnotherObj.Visible && lLine.Visible)
                            drawRightAngleMark(lLine, lAnotherObj as LineGraphObject, aGraphics, aConverter);
                    }
                    else if (lConnection.Type == GraphObjectConnectionType.ParallelLines)
                    {
                        drawConnectionParallelMark(lConnection, lLine, aGraphics, aConverter);
                        bDrawParallelMark = false;
                    }
                }
            }

            if (bDrawParallelMark)
            {
                drawParallelMark(lLine, aGraphics, aConverter);
            }
        }


        /// <summary>
        /// Draws a right-angle square where the two lines meet. It does so only if they intersect
        /// and their angle compares equal to π/2. On each line it picks the endpoint farther from
        /// the intersection, so the square opens toward the longer part of that line. For example,
        /// an intersection at 1 on a line from 0 to 5 picks the end at 5.
        /// </summary>
        private void drawRightAngleMark(LineGraphObject aMasterLine, LineGraphObject aLine, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            Point lIntersection = GeometryTools.lineObjectIntersection(aMasterLine, aLine);
            if (lIntersection == null)
                return;

            if (!GeometryTools.compareNumbers(GeometryTools.calcIntersectionAngle(aMasterLine.Start, aMasterLine.End, aLine.Start, aLine.End), Math.PI / 2))
                return;

            PointGraphObject lStart = null;
            if (GeometryTools.distance(lIntersection.X, lIntersection.Y, aMasterLine.Start.X, aMasterLine.Start.Y)
                    > GeometryTools.distance(lIntersection.X, lIntersection.Y, aMasterLine.End.X, aMasterLine.End.Y))
            {
                lStart = aMasterLine.Start;
            }
            else
            {
                lStart = aMasterLine.End;
            }
            PointGraphObject lEnd = null;
            if (GeometryTools.distance(lIntersection.X, lIntersection.Y, aLine.Start.X, aLine.Start.Y)
                    > GeometryTools.distance(lIntersection.X, lIntersection.Y, aLine.End.X, aLine.End.Y))
            {
                lEnd = aLine.Start;
            }
            else
            {
                lEnd = aLine.End;
            }

            // The square is stroked in the master line's color, at the mark thickness read from
            // styles.
            aGraphics.LineStyle(mdMarkThickness, aMasterLine.Color, 1, false, null, CapsStyle.Round, JointStyle.Round);

            PainterUtils.drawRightAngleMark(aGraphics, aConverter,
                                         lIntersection.X, lIntersection.Y,
                                         lStart.X, lStart.Y,
                                         lEnd.X, lEnd.Y,
                                         mdMarkPadding);
        }

        /// <summary>
        /// Checks parallelism using the first two connection objects. An angle of 0 or π counts as
        /// parallel; anything else draws nothing. The mark itself is placed on aLine, the line
        /// being painted.
        /// </summary>
        private void drawConnectionParallelMark(GraphObjectConnection aConn, LineGraphObject aLine, IGraphics aGraphics, 
            ICoordinateConverter aConverter)
        {
            var lMasterLine = aConn.Objects[0] as LineGraphObject;
            var lOtherLine = aConn.Objects[1] as LineGraphObject;

            double angle = GeometryTools.calcIntersectionAngle(lMasterLine.Start, lMasterLine.End, lOtherLine.Start, lOtherLine.End);
            if (!GeometryTools.compareNumbers(angle, 0) && !GeometryTools.compareNumbers(angle, Math.PI))
                return;

            drawParallelMark(aLine, aGraphics, aConverter);
        }

        /// <summary>
        /// Places two chevrons near the on-screen midpoint of the line, pointing along it. The
        /// angle is always taken from the endpoint with the smaller X to the one with the larger X.
        /// This way the chevrons point toward increasing X for both lines of a parallel pair,
        /// whatever their start and end order.
        /// </summary>
        private void drawParallelMark(LineGraphObject aLine, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            double lineCenterX = (aConverter.LogicalXToScreen(aLine.Start.X) + aConverter.LogicalXToScreen(aLine.End.X))/2;
            double lineCenterY = (aConverter.LogicalYToScreen(aLine.Start.Y) + aConverter.LogicalYToScreen(aLine.End.Y))/2;

            double lineAngle;
            if(aLine.Start.X < aLine.End.X)
            {
                lineAngle = GeometryTools.calcSegmentAngle2(aLine.Start, aLine.End);                        
            }else
            {
                lineAngle = GeometryTools.calcSegmentAngle2(aLine.End, aLine.Start);
            }
            
            double d = 0;
            var lSide = aLine as PolygonSideGraphObject;
            int nCount = 0;
            // The chevrons are pushed along the line, past the midpoint and side tick marks. Each
            // of those marks counts as 2 × thickness, plus one padding. For example, a shown
            // midpoint plus 2 side marks, with thickness 1.5 and padding 4, gives 3 × 3 + 4 = 13
            // px.
            if (aLine.ShowMidPoint) nCount++;
            if (lSide != null)
            {
                nCount += lSide.MarksCount;
            }

            if( nCount > 0)
            {
                d = nCount * mdMarkThickness * 2 + mdMarkPadding;
                lineCenterX += d * Math.Cos(lineAngle);
                // Multiplying by VerticalDirection turns the logical angle's Y component into a
                // screen-space Y step.
                lineCenterY += d * Math.Sin(lineAngle)*aGraphics.VerticalDirection;
            }

            aGraphics.LineStyle(mdMarkThickness*2, aLine.Color, 1, true, "normal", CapsStyle.None, JointStyle.Round);
            
            drawParallelMarkSingle(aGraphics, lineCenterX, lineCenterY, lineAngle);
            // The second chevron is shifted further along the line by the parallel mark gap, which
            // produces the double mark.
            d = mdParallelMarkGap;
            lineCenterX += d * Math.Cos(lineAngle);
            lineCenterY += d * Math.Sin(lineAngle)*aGraphics.VerticalDirection;
            drawParallelMarkSingle(aGraphics, lineCenterX, lineCenterY, lineAngle);
        }


        /// <summary>
        /// Draws one chevron with its tip at (x, y). Two arms of length mdParallelMarkSize run back
        /// from the tip at ±30° (π/6) to the line direction. They are drawn as one polyline from
        /// one arm end, through the tip, to the other arm end.
        /// </summary>
        private void drawParallelMarkSingle(IGraphics aGraphics, double x, double y, double adLineAngle)
        {
            double da = Math.PI / 6;

            double a = adLineAngle + da;
            double x1 = x - mdParallelMarkSize * Math.Cos(a);
            double y1 = y - mdParallelMarkSize * Math.Sin(a) * aGraphics.VerticalDirection;
            aGraphics.MoveTo(x1, y1);
            aGraphics.LineTo(x, y, false);
            a = adLineAngle - da;
            x1 = x - mdParallelMarkSize * Math.Cos(a);
            y1 = y - mdParallelMarkSize * Math.Sin(a) * aGraphics.VerticalDirection;
            aGraphics.LineTo(x1, y1, false);
        }


        /// <summary>
        /// This is true when both coordinates of the two points compare equal through
        /// compareNumbers.
        /// </summary>
        private bool pointEqual(Point aPoint1, PointGraphObject aPoint2)
        {
            return GeometryTools.compareNumbers(aPoint1.X, aPoint2.X) && GeometryTools.compareNumbers(aPoint1.Y, aPoint2.Y);
        }
    }


}
