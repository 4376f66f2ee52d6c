/*
 * Shared static routines that turn lines, arcs, ellipses, parabolas, hyperbolas, styled points and
 * right-angle marks into MoveTo/LineTo paths on an IGraphics. Curves are approximated by sampling
 * at a step derived from the curve's parameters or the visible extent. Several routines flip an
 * angle or a y term depending on the sign of VerticalDirection. Logical lines are converted to
 * screen coordinates, clipped to the screen rectangle and handed to drawLineScreen, which strokes
 * them and can recurse once per end to add extension rays. mdArrowWidth is shared static state
 * that initializeScreen raises from 1 to 2.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using System;
using System.Collections.Generic;
using Geometry.Core.Model.Intersections;
using Geometry.Core.Selection;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    /// <summary>
    /// Dash pattern handed to IGraphics.SetLineDash; Solid carries an empty array, and the others
    /// carry length sequences such as 4,3 for Dash.
    /// </summary>
    public class LineStyle
    {
        public LineStyle(int[] parts)
        {
            Parts = parts;
        }

        public int[] Parts { get; private set; }

        public static readonly LineStyle Solid = new LineStyle(new int[]{});
        public static readonly LineStyle Dot = new LineStyle(new int[]{1,2});
        public static readonly LineStyle Dash = new LineStyle(new int[]{4,3});
        public static readonly LineStyle DashDot = new LineStyle(new int[]{4,3,1,3});
    };

    public class PainterUtils
    {
        /// <summary>
        /// Smallest change in y between emitted vertices in drawPlainHyperbolaBranch, so nearly
        /// flat stretches need fewer segments.
        /// </summary>
        private const double CURVE_MIN_CHANGE = 3d;
        /// <summary>
        /// Base value whose ratio to |a| sets the parabola sampling step through a square root.
        /// </summary>
        private const double PARABOLA_SEGMENT_WIDTH = 0.5;
        /// <summary>
        /// Sampling step along y in drawHyperbolaBranch before it is divided by the equation's b.
        /// </summary>
        private const double HYPERBOLA_SEGMENT_WIDTH = 5;
        /// <summary>
        /// Step used by drawPlainHyperbolaBranch when a range would give fewer than 30 default
        /// steps.
        /// </summary>
        private const double HYPERBOLA_MIN_STEP = 2;
        private const double HYPERBOLA_MAX_STEP = 10;
        /// <summary>
        /// Fewest y samples drawHyperbolaBranch allows across the bounds height.
        /// </summary>
        private const double HYPERBOLA_MIN_STEPS = 20;
        /// <summary>
        /// Outline width of arrow markers; it is shared by all callers and changed only by
        /// initializeScreen.
        /// </summary>
        private static double mdArrowWidth = 1;

        public static void initializeScreen()
        {
            mdArrowWidth = 2;
        }

        /// <summary>
        /// Draws a point marker at screen position (x, y) as a circle, an outline circle, a square
        /// or an arrow. The marker is sized by calcWidth from the width plus two and then scaled by
        /// adSizeScale. Selected filled styles get a border in the selection width and colour,
        /// drawn one pixel inside the shape. adLineAngle is used only by the arrow style.
        /// </summary>
        public static void drawStyledPoint(IGraphics aGraphics, double x, double y, PointStyle aStyle, uint anColor, double adLineAngle, double adWidth,
            double adWidthStep, bool abSelected = false, double adSizeScale = 1,
            double selectionBorderWidth = 0, uint selectionBorderColor = 0 )
        {
            // For width 1, step 2 and scale 1 this gives (1 + 2) * 2 = 6, or 8 in momentary
            // selection mode, where calcWidth first adds one.
            double dWidth = calcWidth(adWidth + 2, adWidthStep, abSelected) * adSizeScale;
            // Persistent mode adds two pixels here to leave room for the stroked border. Momentary
            // mode already grew the size in calcWidth, so only one of the two adjustments applies.
            if( abSelected && GraphSelectionManager.Mode == SelectionMode.Persistent)
            {
                dWidth += 2.0;    // the selected point with stroke has to be bigger
            }

            switch (aStyle)
            {
                case PointStyle.Circle:
                    {
                        aGraphics.BeginFill(anColor, 1);
                        aGraphics.DrawCircle(x, y, dWidth, true);

                        aGraphics.FillPath( FillMode.Fill );

                        if (abSelected )
                        {
                            aGraphics.LineStyle( selectionBorderWidth, selectionBorderColor, 1, false,
                                null, CapsStyle.Round, JointStyle.Round );

                            aGraphics.SetLineDash( LineStyle.Solid, selectionBorderWidth );                            
                            // Radius reduced by one so the border sits just inside the filled
                            // disc.
                            aGraphics.DrawCircle( x, y, dWidth - 1, true );                            
                            aGraphics.FillPath( FillMode.FillStroke );
                        }
                        break;
                    }
                // Outline only. The stroke width is the raw width times the step, without the plus
                // two or any selection growth, and no selection border is added.
                case PointStyle.Empty:
                    {
                        aGraphics.SetLineDash( LineStyle.Solid, 1 );
                        aGraphics.LineStyle( adWidth * adWidthStep, anColor, 1, false, 
                            null, CapsStyle.Round, JointStyle.Round );
                        aGraphics.DrawCircle(x, y, dWidth, false);
                        break;
                    }
                case PointStyle.Square:
                    {
                        aGraphics.BeginFill(anColor, 1);
                        // The square extends dWidth on each side of the centre, so its side is 2 *
                        // dWidth; for dWidth 6 that is a 12-pixel square.
                        aGraphics.DrawRect(x - dWidth, y - dWidth, 2 * dWidth, 2 * dWidth, true);

                        aGraphics.FillPath(FillMode.Fill);
                        if (abSelected)
                        {
                            aGraphics.LineStyle(selectionBorderWidth, selectionBorderColor, 1, false,
                                null, CapsStyle.Round, JointStyle.Round);

                            aGraphics.SetLineDash(LineStyle.Solid, selectionBorderWidth);

                            // Inset by one pixel on every side, matching the circle's border.
                            aGraphics.DrawRect(x - dWidth + 1, y - dWidth + 1, 2 * dWidth - 2, 2 * dWidth - 2, 
                                true);

                            aGraphics.FillPath(abSelected ? FillMode.FillStroke : FillMode.Fill);
                        }
                        break;
                    }
                case PointStyle.Arrow:
                {
                    // Arrow length is three times the marker size, so dWidth 6 gives 18 pixels.
                    double dHeight = dWidth*3;
                    // With a positive vertical direction, the angle is mirrored to 2π minus itself
                    // to match the flipped y axis.
                    if (aGraphics.VerticalDirection > 0)
                    {
                        adLineAngle = Math.PI*2 - adLineAngle;
                    }
                    aGraphics.BeginFill(anColor, 1);
                    aGraphics.LineStyle(mdArrowWidth, anColor, 1, true, "normal", 
                        CapsStyle.None, JointStyle.Miter);
                    AddArrow(aGraphics, dHeight, x, y, adLineAngle);
                    aGraphics.FillPath(FillMode.FillStroke);

                    if (abSelected)
                    {
                        aGraphics.LineStyle(selectionBorderWidth, selectionBorderColor, 1, true, "normal", 
                            CapsStyle.None, JointStyle.Miter );

                        aGraphics.SetLineDash( LineStyle.Solid, selectionBorderWidth );

                        double scale = 1;

                        // The border arrow is shifted one pixel back along the line and made two
                        // pixels shorter (dHeight - 2 with scale 1), so it lies inside the filled
                        // arrow.
                        AddArrow(aGraphics, dHeight - scale - 1, x - scale*Math.Cos(adLineAngle), 
                            y + scale * Math.Sin(adLineAngle), adLineAngle);

                        aGraphics.FillPath( FillMode.Stroke );
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// Traces a closed triangle with its tip at (x, y). The base centre lies dSize behind the
        /// tip against the angle, and the two base corners lie dSize / 2 to either side at right
        /// angles to it. For angle 0 and size 18, the base centre is (x - 18, y) and the corners
        /// are (x - 18, y - 9) and (x - 18, y + 9).
        /// </summary>
        static void AddArrow(IGraphics g, double dSize, double x, double y, double angle)
        {
            g.MoveTo(x, y);
            double dArrowLineSize = dSize;
            double xLinePoint = x - dArrowLineSize * Math.Cos(angle);
            double yLinePoint = y + dArrowLineSize * Math.Sin(angle);
            double dArrowHeadLineSize = dSize / 2.0;
            double headLineAngle = angle + Math.PI/2;

            g.LineTo( xLinePoint + dArrowHeadLineSize * Math.Cos(headLineAngle), 
                yLinePoint - dArrowHeadLineSize * Math.Sin(headLineAngle), true );

            g.LineTo(xLinePoint - dArrowHeadLineSize * Math.Cos(headLineAngle),
                yLinePoint + dArrowHeadLineSize*Math.Sin(headLineAngle), true);

            g.LineTo(x, y, true);
        }

        /// <summary>
        /// Draws an arc around the centre between the directions toward the two chord points, with
        /// both angles taken from getSegmentAngle. The angles are swapped when the vertical
        /// direction is positive, and 2π is added to the start when it is below the end. The arc
        /// therefore always runs upward from the end angle, so start -π/2 and end π/2 give a
        /// half-turn from π/2 to 3π/2.
        /// </summary>
        public static void drawArcBetweenLines(IGraphics aGraphics, double centerX, double centerY, double radius, double chord1X,
            double chord1Y, double chord2X, double chord2Y, bool addToPath=false)
        {
            double startAngle = getSegmentAngle(centerX, centerY, chord1X, chord1Y);
            double endAngle = getSegmentAngle(centerX, centerY, chord2X, chord2Y);

            if (aGraphics.VerticalDirection > 0)
            {
                double temp = startAngle;
                startAngle = endAngle;
                endAngle = temp;
            }
            if (startAngle < endAngle)
            {
                startAngle += 2 * Math.PI;
            }
            drawAnglesArc(aGraphics, centerX, centerY, radius, endAngle, startAngle, addToPath);
        }
        /// <summary>
        /// Adds one unit for a selected object in momentary mode and then multiplies by the step;
        /// width 3 and step 2 give 6, or 8 when selected.
        /// </summary>
        public static double calcWidth(double adWidth, double adStep, bool abSelected)
        {
            double dWidth = adWidth;
            if (abSelected && GraphSelectionManager.Mode == SelectionMode.Momentary)
            {
                dWidth += 1;
            }
            dWidth *= adStep;
            return dWidth;
        }

        /// <summary>
        /// EvaluateReverse gives the x positions where the curve reaches startY and endY, and -eq.b
        /// serves as the dividing value between the two branches. When both positions lie on the
        /// same side of it, one branch is drawn between them. Otherwise, each side that falls
        /// inside startX..endX is drawn from the screen edge to the crossing on that side. With -b
        /// = 100 and crossings at 40 and 160, this draws startX..40 and 160..endX.
        /// </summary>
        public static void drawPlainHyperbola(IGraphics graphics, PlainHyperbolaEquation eq, double startX, double endX, 
            double startY, double endY)
        {
            double hyperbolaYMinValue = eq.EvaluateReverse(startY);
            double hyperbolaYMaxValue = eq.EvaluateReverse(endY);

            double restrictedYStart = 0;
            double restrictedYEnd = 0;

            double restrictedValue = -eq.b;
            if ((hyperbolaYMinValue < restrictedValue && hyperbolaYMaxValue < restrictedValue) ||
                (hyperbolaYMinValue > restrictedValue && hyperbolaYMaxValue > restrictedValue))
            {
                restrictedYStart = Math.Min(hyperbolaYMinValue, hyperbolaYMaxValue);
                restrictedYEnd = Math.Max(hyperbolaYMinValue, hyperbolaYMaxValue);
                drawPlainHyperbolaBranch(graphics, eq, restrictedYStart, restrictedYEnd);
            }
            else
            {
                if (startX < -eq.b)
                {
                    restrictedYStart = startX;
                    restrictedYEnd = (hyperbolaYMinValue < -eq.b) ? hyperbolaYMinValue : hyperbolaYMaxValue;
                    drawPlainHyperbolaBranch(graphics, eq, restrictedYStart, restrictedYEnd);
                }
                if (-eq.b < endX)
                {
                    restrictedYStart = (-eq.b < hyperbolaYMinValue) ? hyperbolaYMinValue : hyperbolaYMaxValue;
                    restrictedYEnd = endX;
                    drawPlainHyperbolaBranch(graphics, eq, restrictedYStart, restrictedYEnd);
                }
            }
        }
        /// <summary>
        /// Samples y = Evaluate(x) from startX to endX. A vertex is emitted only when y has moved
        /// at least minWidthChange since the last emitted vertex, or when the next step would pass
        /// endX. The path always ends exactly at endX.
        /// </summary>
        private static void drawPlainHyperbolaBranch(IGraphics graphics, PlainHyperbolaEquation eq, double startX, double endX)
        {
            double segmentWidth = 3;
            double minWidthChange = CURVE_MIN_CHANGE;

            // Ranges shorter than 30 steps of 3 switch to a step of 2 with a threshold of 1. A
            // range of 60 gives 60 / 3 = 20 < 30, so it is drawn in 30 steps of 2.
            if ((endX - startX) / segmentWidth < 30)
            {
            	segmentWidth = HYPERBOLA_MIN_STEP;
            	minWidthChange = 1;
            }

            double y = 0;
            double lastY = eq.Evaluate(startX);
            double x = startX;
            graphics.MoveTo(startX, lastY);
            x += segmentWidth;

            for (; x < endX; x += segmentWidth)
            {
                y = eq.Evaluate(x);
                // lastY moves only when a vertex is emitted, so a slow drift still builds up until
                // it crosses the threshold.
                if (Math.Abs(y - lastY) >= minWidthChange || x + segmentWidth >= endX)
                {
                    graphics.LineTo(x, y, false);
                    lastY = y;
                }
            }

            graphics.LineTo(endX, eq.Evaluate(endX), false);
        }

        /// <summary>
        /// Draws the positive-side branch and then the negative-side branch, using identical bounds
        /// and transform.
        /// </summary>
        public static void drawHyperbola(IGraphics graphics, HyperbolaEquation eq, 
            double boundsX, double boundsY, double boundsWidth, double boundsHeight, double scale, double offsetX, double offsetY, int aiDirectionY)
        {
            drawHyperbolaBranch(graphics, eq, boundsX, boundsY, boundsWidth, boundsHeight,
            scale, offsetX, offsetY, aiDirectionY, true);

            drawHyperbolaBranch(graphics, eq, boundsX, boundsY, boundsWidth, boundsHeight,
            scale, offsetX, offsetY, aiDirectionY, false);
        }

        /// <summary>
        /// Steps y from boundsY to one step past the bottom of the bounds and computes this
        /// branch's screen x for each y. When a sample falls outside the left or right edge, y is
        /// snapped to the precomputed crossing with that edge (shYS for left, enYS for right), so
        /// the path ends on the edge. Once those crossings run out, further out-of-bounds samples
        /// are skipped.
        /// </summary>
        public static void drawHyperbolaBranch(IGraphics graphics, HyperbolaEquation eq, 
            double boundsX, double boundsY, double boundsWidth, double boundsHeight, double scale, double offsetX, double offsetY,
            int aiDirectionY, bool abPositive)
        {
            // For b = 0.5 the step is 5 / 0.5 = 10.
            double dY = HYPERBOLA_SEGMENT_WIDTH / eq.b;

            // Undoes the offset and scale so the bounds' left and right edges are expressed in
            // equation x.
            double boundsLeftX = (boundsX - offsetX) / scale;
            double boundsRightX = boundsLeftX + (boundsWidth) / scale;

            // Crossings with the left edge, mapped to screen y and sorted ascending so they can be
            // taken from the front as y grows.
            var shYS = solveHyperbolaForX(eq, boundsLeftX);
            convertY(shYS, scale, offsetY, aiDirectionY);

            var enYS = solveHyperbolaForX(eq, boundsRightX);
            convertY(enYS, scale, offsetY, aiDirectionY);

            double y = boundsY;

            // Too few steps for the height makes the step height / 20, but never less than 1.
            // Height 100 with dY 10 gives only 10 steps, so dY becomes 5.
            if (boundsHeight / dY < HYPERBOLA_MIN_STEPS)
            {
                dY = Math.Max(1, boundsHeight / HYPERBOLA_MIN_STEPS);
            }

            double x = 0;
            bool wasSpecialPoint = false;
            bool pathBegan = false;

            for (; y < boundsY + boundsHeight + dY; y += dY)
            {
                wasSpecialPoint = false;
                x = calcHyperbolaX(eq, y, scale, offsetX, offsetY, abPositive);

                if (x < boundsX)
                {
                    if (shYS.Count > 0)
                    {
                        // Drops a left-edge crossing that has already been passed, then snaps y to
                        // the next one ahead; the loop continues stepping from that snapped y.
                        if (shYS[0] < y)
                        {
                            shYS.RemoveAt(0);
                        }
                        if (shYS.Count > 0 && shYS[0] >= y)
                        {
                            y = shYS[0];
                            shYS.RemoveAt(0);
                            wasSpecialPoint = true;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                if (x > boundsX + boundsWidth)
                {
                    if (enYS.Count > 0)
                    {
                        y = enYS[0];
                        enYS.RemoveAt(0);
                        wasSpecialPoint = true;
                    }
                    else
                    {
                        continue;
                    }
                }

                // x is recomputed at the snapped y so the vertex lies on the curve at the edge.
                if (wasSpecialPoint)
                {
                    x = calcHyperbolaX(eq, y, scale, offsetX, offsetY, abPositive);
                    wasSpecialPoint = false;
                }
                // The first accepted sample starts the path. Skipped samples never restart it, so
                // later samples join across the gap.
                if (pathBegan)
                {	
                	graphics.LineTo(x, y, false);
                }
                else
                {
                    graphics.MoveTo(x, y);
                    pathBegan = true;
                }
            }
        }

        /// <summary>
        /// Returns the two y values ±b·sqrt(x²/a² - 1) at equation x. The list is empty when |x| is
        /// not above |a| or compareNumbers treats them as equal. For a = 2, b = 3 and x = 4, the
        /// result is about 5.196 and -5.196.
        /// </summary>
        private static List<double> solveHyperbolaForX(
            HyperbolaEquation eq,
            double x)
        {
            var result = new List<double>();
            if (Math.Abs(x) > Math.Abs(eq.a) && 
                !GeometryTools.compareNumbers(Math.Abs(x), Math.Abs(eq.a)))
            {
                result.Add(eq.b * Math.Sqrt(x * x / (eq.a * eq.a) - 1));
                result.Add(-result[0]);
            }
            return result;
        }

        /// <summary>
        /// Removes offsetY from screen y, evaluates ±a·sqrt(1 + y'²/b²) with y' divided by scale,
        /// then scales the result back and adds offsetX. At y = offsetY it returns offsetX ±
        /// a·scale.
        /// </summary>
        private static double calcHyperbolaX(HyperbolaEquation eq,
            double y, double scale, double offsetX, double offsetY, bool abPositive)
        {
            double yDash = y - offsetY;
            return offsetX + (abPositive ? 1 : -1) * eq.a * scale * Math.Sqrt(1 + yDash * yDash / (scale * scale * eq.b * eq.b));
        }

        /// <summary>
        /// Converts the values to screen y in place and sorts them ascending. With scale 10,
        /// direction -1 and offset 200, the values 5.196 and -5.196 become 148.04 and 251.96.
        /// </summary>
        private static void convertY(List<double> y, double scale, double offset, int aiDirection)
        {
            for (int i = 0; i < y.Count; ++i)
            {
                y[i] = y[i]*scale*aiDirection + offset;
            }
            y.Sort();
        }

        /// <summary>
        /// Samples y = a·x² + b·x + c from startX to past endX and draws the parts where y stays
        /// within startY..endY plus a one-unit margin. When a sample leaves that range, x jumps to
        /// a root of the crossed boundary (rootsa for startY, rootsb for endY), so each visible
        /// piece ends on that boundary. A sample still outside after the jump breaks the path, and
        /// the next visible sample starts a new one.
        /// </summary>
        public static void drawParabola(IGraphics graphics, ParabolaEquation eq, double startX, 
            double endX, double startY, double endY)
        {
            double x = startX;

            bool pathStarted = false;

            // With a equal to zero there is no parabola, so nothing is drawn.
            if (eq.a == 0)
            {
                return;
            }

            double width = Math.Sqrt(Math.Abs(PARABOLA_SEGMENT_WIDTH / eq.a));

            if (!Double.IsNaN(width) || Double.IsInfinity(width) || 
                Math.Abs(width) < 1)
            {
                width = 1;
            }
            
            // Boundary crossings for the top and bottom limits; roots are removed as they are
            // used, so each crossing is visited once.
            var rootsa = GeometryTools.solveQuadraticEquation(eq.a, eq.b, eq.c - startY);
            var rootsb = GeometryTools.solveQuadraticEquation(eq.a, eq.b, eq.c - endY);
            List<double> adjustedRoots = null;

            for (; x <= endX + width; x += width)
            {
                double y = eq.a * x * x + eq.b * x + eq.c;

                if (y < startY || y > endY)
                {
                	adjustedRoots = (y < startY) ? rootsa : rootsb;

                    if (adjustedRoots != null && adjustedRoots.Count > 0)
                    {
                        double originalX = adjustedRoots[0];
                        // The root nearer the current x is used. For roots 2 and 8 at x = 7.5,
                        // root 8 is nearer and larger, so both roots are removed and x moves to 8.
                        // When the chosen root is the smaller or only one, just that root is
                        // removed and the other stays for a later crossing.
                        if ((adjustedRoots.Count == 2 && Math.Abs(x - originalX) > Math.Abs(x - 
                            adjustedRoots[1])))
                        {
                            originalX = adjustedRoots[1];
                            if (adjustedRoots[1] < adjustedRoots[0])
                            {
                                adjustedRoots.RemoveAt(1); // remove 2nd
                            }
                            else
                                adjustedRoots.RemoveRange(0, 2);
                        }
                        else
                        {
                            if (adjustedRoots.Count == 1 || adjustedRoots[1] > adjustedRoots[0])
                            {
                                adjustedRoots.RemoveAt(0); // remove 1st
                            }
                            else 
                            {
                                adjustedRoots.RemoveRange(0, 2);
                            }
                        }

                        // The loop keeps stepping from the root, so x may move backward or
                        // forward.
                        x = originalX;
                        y = eq.a * x * x + eq.b * x + eq.c;
                    }
                }

                // The one-unit margin keeps root points, which sit on a boundary, inside the drawn
                // range despite rounding.
                if (y >= startY - 1 && y <= endY + 1)
                {
                    if (pathStarted)
                    {
                        graphics.LineTo(x, y, false);
                    }
                    else
                    {
                        graphics.MoveTo(x, y);
                        pathStarted = true;
                    }
                }
                else
                {
                    pathStarted = false;
                }
            }
        }

        /// <summary>
        /// Direction in radians from the first point to the second, in the range (-π, π]. Vertical
        /// lines give ±π/2 depending on the y order. Any other line takes Math.Atan of the
        /// equation's K, which adjustSegmentAngle then moves into the correct half-plane.
        /// </summary>
        private static double getSegmentAngle(double x1, double y1, double x2, double y2)
        {
                LineEquation eq = GeometryTools.lineEquation(x1, y1, x2, y2);
                double angle = 0;
                if (eq.IsVertical)
                {
                    if (y2 < y1)
                    {
                        angle = -Math.PI / 2;
                    }
                    else
                    {
                        angle = Math.PI / 2;
                    }
                }
                else
                {
                    angle = Math.Atan(eq.K);
                    angle = adjustSegmentAngle(x1, y1, x2, y2, angle);
                }
                return angle;
        }
        
        /// <summary>
        /// Arc between the directions given by GeometryTools.calcSegmentAngle, with no swapping or
        /// wrap to 2π. The arc spans the plain numeric difference between the two angles.
        /// </summary>
        public static void drawArc(IGraphics aGraphics, double centerX, double centerY, double adRadius, double chord1X,
            double chord1Y, double chord2X, double chord2Y)
        {
            double startAngle = GeometryTools.calcSegmentAngle( centerX, centerY, chord1X, chord1Y);
            double endAngle = GeometryTools.calcSegmentAngle(centerX, centerY, chord2X, chord2Y);
            drawAnglesArc( aGraphics, centerX, centerY, adRadius, startAngle, endAngle );
        }

        /// <summary>
        /// Approximates the arc with chords about 5 units long. Each chord covers 2·asin(5 / 2r)
        /// radians, and the span is split into the ceiling of the span divided by that. Radius 50
        /// gives about 0.1 rad per chord, so a quarter-turn uses 16 segments. Equal angles give
        /// zero segments and draw nothing.
        /// </summary>
        public static void drawAnglesArc( IGraphics aGraphics, double centerX, double centerY, double adRadius,
            double adAngle1, double adAngle2, bool addToPath=false )
        {
            const double SEGMENT_WIDTH = (double)5;
            
            double dSegmentAngle = 2*Math.Asin(SEGMENT_WIDTH/(2*adRadius));
            double arcAngle = Math.Abs( adAngle2 - adAngle1 );
            int segNum = (int)Math.Ceiling(arcAngle / dSegmentAngle);
            double dArcAngle = (adAngle2 - adAngle1) / segNum;
            double angle;
            bool pathStarted = false;
            
            for (int i = 0; i < segNum; ++i)
            {
                // Only the first iteration moves to the arc's start point.
                if (!pathStarted)
                {
                    angle = adAngle1 + dArcAngle * i;
                    aGraphics.MoveTo(centerX + adRadius * Math.Cos(angle), centerY + adRadius * Math.Sin(angle));
                    pathStarted = true;
                }
                angle = adAngle1 + dArcAngle * (i + 1);
                aGraphics.LineTo(centerX + adRadius * Math.Cos(angle), centerY + adRadius * Math.Sin(angle), 
                    addToPath);
            }    
        }

        /// <summary>
        /// Traces an ellipse with semi-axes a and b rotated by adRotation, stepping phi from 0 to
        /// 2π in steps of π / max(a, b); a = 50 and b = 20 give about 100 points. The path is
        /// closed back to its first point and then stroked, or filled and stroked, unless fillPath
        /// is false.
        /// </summary>
        public static void drawEllipse(IGraphics aGraphics, double centerX, double centerY, double a, double b, 
            double adRotation, bool fill = false, bool fillPath = true)
        {
            double step = Math.PI/Math.Max(a, b);
            double x;
            double y;
            double firstX = 0;
            double firstY = 0;
            double xr;
            double yr;
            double phi;

            for (phi = 0; phi <= 2 * Math.PI; phi += step)
            {
                x = (a * Math.Cos(phi));
                y = (b * Math.Sin(phi));
                xr = (x * Math.Cos(adRotation) + y * Math.Sin(adRotation) + centerX);
                // The rotated y offset is negated unless the vertical direction is negative.
                if (aGraphics.VerticalDirection < 0)
                {
                    yr = ((-x * Math.Sin(adRotation) + y * Math.Cos(adRotation) + centerY));
                }
                else
                {
                    yr = ((x * Math.Sin(adRotation) - y * Math.Cos(adRotation) + centerY));
                }

                // phi is exactly 0 only on the first pass, which starts the path.
                if (phi == 0)
                {
                    aGraphics.MoveTo(xr, yr);
                    firstX = xr;
                    firstY = yr;
                }
                else
                {
                    aGraphics.LineTo(xr, yr, true);
                }
            }
            aGraphics.LineTo(firstX, firstY, true);
            if (fillPath)
            {
                aGraphics.FillPath(fill ? FillMode.FillStroke : FillMode.Stroke);
            }
        }
        
        /// <summary>
        /// Draws part of a circle as y = centerY + yMult·sqrt(r² - (x - centerX)²), stepping x by
        /// one unit from x1 toward x2. The sign of yMult picks the half. The loop stops before
        /// drawing x2, so x1 = 0 and x2 = 3 emit x = 0, 1 and 2, and x1 equal to x2 draws nothing.
        /// </summary>
        public static void drawSemiSphereArc(IGraphics aGraphics, double centerX, double centerY, double adRadius, 
            double x1, double x2, double yMult)
        {
            double x = x1;
            double y;
            double xDif = (x2 > x1)? 1 : -1;
            double dr2 = adRadius*adRadius;
            double xDashDif;
            

            while (x != x2)
            {
                xDashDif = x - centerX;
                y = centerY + yMult * Math.Sqrt(dr2 - xDashDif * xDashDif);
                if (x == x1)
                {
                    aGraphics.MoveTo(x, y);                    
                }
                else
                {
                    aGraphics.LineTo(x, y, false);
                }
                x += xDif;
                if ((xDif > 0 && x > x2) || (xDif < 0 && x < x2))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Converts a logical segment to screen coordinates and draws its visible part, with
        /// optional extension rays past either end in aExtensionStyle. With shortEnd, the second
        /// end is pulled back along the segment by twice the stroke thickness, which is 4 pixels at
        /// thickness 2. Clipping finds where the segment meets the screen rectangle, and nothing is
        /// drawn when no such point is found.
        /// </summary>
        public static void drawLineLogical( IGraphics aGraphics, ICoordinateConverter aConverter,
            double x1, double y1, double x2, double y2, LineStyle aStyle, bool abExtend1 = false,
            bool abExtend2 = false, LineStyle aExtensionStyle = null, bool abClipToScreen = true, 
                bool shortEnd=false)
        {
            double x1Screen = aConverter.LogicalXToScreen(x1);
            double y1Screen = aConverter.LogicalYToScreen(y1);
            double x2Screen = aConverter.LogicalXToScreen(x2);
            double y2Screen = aConverter.LogicalYToScreen(y2);

            if (shortEnd)
            {
                double delta = aGraphics.Thickness*2;
                double angle = GeometryTools.calcSegmentAngle(x1Screen, y1Screen, x2Screen, y2Screen);
                x2Screen -= delta*Math.Cos(angle);
                y2Screen -= delta*Math.Sin(angle);
            }

            Point p = null;      
            bool pointOutsideScreen = abClipToScreen
                ? !GeometryTools.isPointVisible(x1Screen, y1Screen, aConverter)
                : false;
            bool anotherPointOutsideScreen = abClipToScreen
                ? !GeometryTools.isPointVisible(x2Screen, y2Screen, aConverter)
                : false;

            // With both ends off screen, only the stretch between the two rectangle hits can show.
            // It is drawn in aStyle when both hits lie inside the segment. It is drawn in
            // aExtensionStyle when both hits lie on an extension enabled by abExtend1 or
            // abExtend2.
            if (pointOutsideScreen && anotherPointOutsideScreen)
            {
                List<Point> points = GeometryTools.calcRayRectIntersections(x1Screen, y1Screen, x2Screen, y2Screen, 
                    0, 0, aConverter.ScreenWidth, aConverter.ScreenHeight);
                // Any count of hits other than two draws nothing.
                if (points.Count != 2) return;

                Point p1 = points[0];
                Point p2 = points[1];
                bool p1Extended = abExtend1 && GeometryTools.isExtensionPoint(p1.X, p1.Y, x2Screen, y2Screen, x1Screen, y1Screen) &&
                    GeometryTools.isExtensionPoint(p2.X, p2.Y, x2Screen, y2Screen, x1Screen, y1Screen);
                bool p2Extended = abExtend2 && GeometryTools.isExtensionPoint(p1.X, p1.Y, x1Screen, y1Screen, x2Screen, y2Screen) &&
                    GeometryTools.isExtensionPoint(p2.X, p2.Y, x1Screen, y1Screen, x2Screen, y2Screen);
                bool viaScreen = GeometryTools.isPointInsideSegment(p1.X, p1.Y, x1Screen, y1Screen, x2Screen, y2Screen)
                    && GeometryTools.isPointInsideSegment(p2.X, p2.Y, x1Screen, y1Screen, x2Screen, y2Screen);

                if (p1Extended || p2Extended || viaScreen)
                {
                    var lineStyle = (p1Extended || p2Extended) ? aExtensionStyle : aStyle;
                    drawLineScreen(aGraphics, aConverter, p1.X, p1.Y, p2.X, p2.Y, lineStyle);
                }
            }
            else
            {
                // The on-screen end is used as the ray origin, so the hit is where the segment
                // leaves the screen toward the hidden end.
                if (pointOutsideScreen)
                {
                    p = GeometryTools.calcRayRectIntersection(x2Screen, y2Screen, x1Screen, y1Screen, 0, 0, aConverter.ScreenWidth, aConverter.ScreenHeight);
                    if (p == null) return;
                    x1Screen = p.X;
                    y1Screen = p.Y;
                }

                if (anotherPointOutsideScreen)
                {
                    p = GeometryTools.calcRayRectIntersection(x1Screen, y1Screen, x2Screen, y2Screen, 0, 0, aConverter.ScreenWidth, aConverter.ScreenHeight);
                    if (p == null) return;
                    x2Screen = p.X;
                    y2Screen = p.Y;
                }
                // Extension requests pass through; drawLineScreen draws them from the clipped
                // ends.
                drawLineScreen(aGraphics, aConverter, x1Screen, y1Screen, x2Screen, y2Screen,
                    aStyle, abExtend1, abExtend2, aExtensionStyle);
            }
        }

        /// <summary>
        /// Strokes the segment in aStyle, then adds a ray from each requested end to where the
        /// line's extension meets the screen rectangle. Each ray is drawn by a recursive call in
        /// aExtensionStyle that requests no further extensions. Coincident ends draw nothing, not
        /// even the extensions.
        /// </summary>
        public static void drawLineScreen(IGraphics aGraphics, ICoordinateConverter aConverter, 
            double x1, double y1, double x2, double y2, LineStyle aStyle,
            bool abExtend1, bool abExtend2, LineStyle aExtensionStyle)
        {
            if (x1 == x2 && y1 == y2) return;
            aGraphics.SetLineDash( aStyle, aGraphics.Thickness );

            const double halfPixel = 0.5;
            // At thickness 1, the rounded ends are shifted by half a pixel so the stroke covers a
            // single pixel row or column. For example, x = 10.4 is placed at 9.5.
            double pixelOffset = aGraphics.Thickness == 1 ? halfPixel : 0;
            aGraphics.MoveTo(Math.Round(x1) - pixelOffset, Math.Round(y1) - pixelOffset);
            aGraphics.LineTo(Math.Round(x2) - pixelOffset, Math.Round(y2) - pixelOffset, true );
            aGraphics.FillPath(FillMode.Stroke);
            // Dash state is reset after the stroke so it does not carry into later paths.
            aGraphics.SetLineDash(0, null);
            Point p = null;
            // The ray starts at the second end and points away from the first; the block below
            // does the same for the first end with the points reversed.
            if (abExtend2)
            {
                p = GeometryTools.calcExtLineRectIntersection(x1, y1, x2, y2, 0, 0, aConverter.ScreenWidth, aConverter.ScreenHeight);
                if (p != null)
                {
                    drawLineScreen(aGraphics, aConverter, x2, y2, p.X, p.Y,
                        aExtensionStyle);			
                }
            }
            if (abExtend1)
            {
                p = GeometryTools.calcExtLineRectIntersection(x2, y2, x1, y1, 0, 0, aConverter.ScreenWidth, aConverter.ScreenHeight);
                if (p != null)
                {
                    drawLineScreen(aGraphics, aConverter, x1, y1, p.X, p.Y,
                        aExtensionStyle);            
                }
            }
        }

        /// <summary>
        /// Convenience overloads that supply no extension style and turn off the extensions they do
        /// not name.
        /// </summary>
        public static void drawLineScreen(IGraphics aGraphics, ICoordinateConverter aConverter, double x1, double y1, double x2, double y2, 
            LineStyle aStyle, bool abExtend1, bool abExtend2)
        {
            drawLineScreen( aGraphics, aConverter, x1, y1, x2, y2, aStyle, abExtend1, abExtend2, null );
        }

        public static void drawLineScreen(IGraphics aGraphics, ICoordinateConverter aConverter, double x1,
            double y1, double x2, double y2, LineStyle aStyle, bool abExtend1)
        {
            drawLineScreen( aGraphics, aConverter, x1, y1, x2, y2, aStyle, abExtend1, false, null );
        }

        public static void drawLineScreen(IGraphics aGraphics, ICoordinateConverter aConverter, double x1,
            double y1, double x2, double y2, LineStyle aStyle)
        {
            drawLineScreen(aGraphics, aConverter, x1, y1, x2, y2, aStyle, false, false, null);
        }

        /// <summary>
        /// Draws the corner mark of a right angle from rounded screen positions, as a polyline from
        /// side 1 through the bisector to side 2. Side points sit adMarkPadding·√2/2 from the
        /// vertex, and the bisector point sits adMarkPadding from it. For perpendicular sides this
        /// traces a square with side about 7.07 when the padding is 10. The path is left unstroked
        /// for the caller.
        /// </summary>
        public static void drawRightAngleMark(IGraphics aGraphics, ICoordinateConverter aConverter,
            double adCenterX, double adCenterY, double adSide1X, double adSide1Y, double adSide2X, double adSide2Y, double adMarkPadding)
        {
            double centerX = aConverter.LogicalXToScreenRound(adCenterX);
            double centerY = aConverter.LogicalYToScreenRound(adCenterY);
            double side1X = aConverter.LogicalXToScreenRound(adSide1X);
            double side1Y = aConverter.LogicalYToScreenRound(adSide1Y);
            double side2X = aConverter.LogicalXToScreenRound(adSide2X);
            double side2Y = aConverter.LogicalYToScreenRound(adSide2Y);

            LineEquation side1Line = GeometryTools.lineEquation(centerX, centerY, side1X, side1Y);
            LineEquation side2Line = GeometryTools.lineEquation(centerX, centerY, side2X, side2Y);
            double side1Angle = GeometryTools.calcLineSegmentAngle(side1Line, centerX, centerY, side1X, side1Y);
            double side2Angle = GeometryTools.calcLineSegmentAngle(side2Line, centerX, centerY, side2X, side2Y);
            double bisectorAngle = GeometryTools.calcBisectorAngle(side1Angle, side2Angle);
            double bisectorX = (double) (centerX + adMarkPadding * Math.Cos(bisectorAngle));
            double bisectorY = (double) (centerY + adMarkPadding * Math.Sin(bisectorAngle));
            double sideCenterDistance = (double) (adMarkPadding * Math.Sqrt(2) / 2);
            aGraphics.MoveTo(centerX + sideCenterDistance * Math.Cos(side1Angle),
                centerY + sideCenterDistance * Math.Sin(side1Angle));
            aGraphics.LineTo(bisectorX, bisectorY, false);
            aGraphics.LineTo(centerX + sideCenterDistance * Math.Cos(side2Angle),
                centerY + sideCenterDistance * Math.Sin(side2Angle), false);
        }
        /// <summary>
        /// Moves an arctangent result from (-π/2, π/2) into the half-plane of the direction. A
        /// negative angle with rising y gains π, a positive angle with falling y loses π, and zero
        /// pointing toward smaller x becomes π. For example, -π/4 with y2 &gt; y1 becomes 3π/4.
        /// </summary>
        private static double adjustSegmentAngle(double x1, double y1, double x2, double y2, double adAngle)
        {
            if (adAngle < 0 && y2 > y1)
            {
                return adAngle + Math.PI;
            }
            if (adAngle > 0 && y2 < y1)
            {
                return adAngle - Math.PI;
            }
            if (adAngle == 0 && x2 < x1)
            {
                return Math.PI;
            }
            return adAngle;
        }
    }
}
