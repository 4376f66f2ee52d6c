/*
 * Provides the shared base for controllers that react to touches on a GraphPaper: virtual touch
 * handlers that do nothing, option flags for grid and object snapping, and a family of hit tests
 * and snap routines. Hit tests convert an object's logical coordinates to screen pixels through
 * the paper's converter and compare them with a tolerance read when Paper is assigned. Snap
 * routines take a screen position and write a logical position into a caller's Point, recording
 * the matched object in mSnappedObject or the matched intersection in mSnappedIntersection.
 * snapPoint tries intersections, then objects, then the grid. Paper must be assigned before any
 * hit test or snap.
 */
namespace Geometry.Core.Controllers
{
    using System;
    using System.Collections.Generic;

    using Geometry.Core.Calc;
    using Geometry.Core.Model;
    using Geometry.Core.Model.Connections;
    using Geometry.Core.Model.Intersections;
    using Geometry.Core.Painters;
    using Geometry.Core.UI;
    using Geometry.Core.UI.Objects;
    using Geometry.Core.Undo;

    using Common.Core.UndoRedo;
    using Common.Core;

    /// <summary>
    /// Subclasses override the touch handlers and hooks such as snapToObject, getHitDistance,
    /// canSnapToIntersection and onSnappedToObject; the helpers here share the snap state fields
    /// below, so each snap call overwrites what the previous one recorded.
    /// </summary>
    public class BaseGraphController
    {
        /// <summary>
        /// Global override for the hit tolerance in screen pixels. NaN means use the paper's
        /// "controllers"/"hitRadius" style instead; the value is copied into mdHitDistance only
        /// when Paper is assigned, so a later change takes effect on the next assignment.
        /// </summary>
        public static double HitDistance = double.NaN;

        private GraphPaper mPaper = null;
        private object mSettings = null;
        /// <summary>
        /// Intersection matched by the last snapToObjectIntersections call; that method clears it
        /// at the start of every call, so it is null whenever the last search found nothing.
        /// </summary>
        protected ObjectsIntersection mSnappedIntersection = null;
        /// <summary>
        /// Object matched by the most recent successful snap; snapPoint resets it to null, and the
        /// snap helpers overwrite it on every hit, so after several hits it holds the last writer,
        /// except in chooseClosestPoint, which sets the winner's object.
        /// </summary>
        protected GraphObject mSnappedObject = null;

        /// <summary>
        /// Kept apart from Options: intersection snapping is on by default and is toggled only
        /// through the protected SnapToIntersections property.
        /// </summary>
        private bool mbSnapToIntersections = true;
        /// <summary>
        /// Tolerance returned by getHitDistance; set in the Paper setter from HitDistance or from
        /// the paper style, which falls back to 0.0 so that only exact hits succeed when the style
        /// is absent.
        /// </summary>
        private double mdHitDistance;
        /// <summary>
        /// Cached grid step and the PixelScale it was computed for, used by snapCoordinate;
        /// starting the scale at -1 makes the first use compute the step unless PixelScale is
        /// itself -1.
        /// </summary>
        private double mdGridStep = -1.0d;
        private double mdGridStepScale = -1.0d;
        private GraphControllerOption miOptions;
        /// <summary>
        /// Index within mSnappedIntersection's point list of the matched point; -1 means no
        /// intersection matched.
        /// </summary>
        protected int miIntersectionIndex = -1;

        #region class SnappedPoint

        /// <summary>
        /// Candidate for the closest-point choice in the curve snaps: a point in screen coordinates
        /// paired with the object that was snapped when it was added.
        /// </summary>
        private class SnappedPoint
        {
            public readonly GraphObject Object;
            public readonly Point Point;
            public SnappedPoint(Point point, GraphObject obj)
            {
                Point = point;
                Object = obj;
            }
        }

        #endregion  

        #region Public Common Methods

        public virtual GraphPaper Paper
        {
            get { return mPaper; }
            set
            {
                mPaper = value;
                // The setter reads Styles from the new paper whenever HitDistance is NaN, so a
                // null paper cannot be assigned in that case.
                if (double.IsNaN(HitDistance))
                {
                    mdHitDistance = mPaper.Styles.GetNumberStyle("controllers", "hitRadius", 0.0d);
                }
                else
                {
                    mdHitDistance = HitDistance;
                }
            }
        }

        public virtual GraphControllerPriority Priority
        {
            get { return GraphControllerPriority.Default; }
        }

        public virtual GraphControllerOption Options 
        {
            get { return miOptions; }
            set { miOptions = value; }
        }

        public virtual object CustomSettings 
        {
            get { return mSettings; }
            set { mSettings = value; }
        }

        public virtual bool IsMultyTouch
        {
            get { return false; }
        }

        /// <summary>
        /// The base returns -1.0 without looking at the touch; subclasses supply their own value.
        /// </summary>
        public virtual double HitTouch(CommonTouchSequence aEvent)
        {
            return -1.0d;
        }

		// Button pressed
		public virtual bool OnTouchBegin (CommonTouchSequence aEvent)
		{
			return false;
		}

		// Mouse moved
		public virtual bool OnTouchMove (CommonTouchSequence aEvent)
		{
			return false;
		}

		// Mouse moved without pressing any button
		public virtual void OnMouseMove(CommonTouch aEvent)
		{
		}

		// Button released
		public virtual bool OnTouchEnd (CommonTouchSequence aEvent)
		{
			return false;
		}

		// Touch sequence is cancelled
		public virtual void OnTouchCancel (CommonTouchSequence aEvent)
		{
		}

		// The controller is activated
		public virtual void Activate ()
		{
		}

		// The controller is deactivated
		public virtual void Deactivate ()
		{
		}

        public virtual bool SnapToGrid
        {
            // True only when the flag is set and the paper shows its grid; the setter changes only
            // the flag, so enabling it while the grid is hidden still reads false.
            get { return ((Options & GraphControllerOption.SnapToGrid) != 0) && Paper.ShowGrid; }
            set
            {
                // Sets or clears just the SnapToGrid bit, leaving the other option bits unchanged.
                if (value)
                    Options = Options | GraphControllerOption.SnapToGrid;
                else
                    Options = Options & ~GraphControllerOption.SnapToGrid;
            }
        }

        public virtual bool SnapToObjects
        {
            // Unlike SnapToGrid, this depends on the option bit alone and not on the paper's grid
            // visibility.
            get { return (Options & GraphControllerOption.SnapToObjects) != 0; }
            set
            {
                if (value)
                    Options = Options | GraphControllerOption.SnapToObjects;
                else
                    Options = Options & ~GraphControllerOption.SnapToObjects;
            }
        }

        #endregion

        #region Protected Methods (settings)

        protected uint DefaultShapeColor
        {
            // Each default reads the paper presets with a fallback: colour 0, width 2, a solid
            // stroke and the "circle" point style; the two style properties go through string
            // formatters, so the preset holds the formatted name.
            get { return Paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0); }
        }

        protected double DefaultStrokeWidth
        {
            get { return Paper.Presets.getOptionFloat(GraphPaperPresetKey.Width, 2); }
        }

        protected LineStyle DefaultStrokeStyle
        {
            // The fallback is LineStyle.Solid formatted to a string, so FromString turns it
            // straight back into Solid when no preset exists.
            get { return EnumFormatters.FLineStyle.FromString(Paper.Presets.getOption(GraphPaperPresetKey.Style, EnumFormatters.FLineStyle.ToString(LineStyle.Solid))); }
        }

        protected PointStyle DefaultPointStyle
        {
            get { return EnumFormatters.FPointStyle.FromString(Paper.Presets.getOption(GraphPaperPresetKey.PointStyle, "circle")); }
        }

        protected bool SnapToIntersections
        {
            get { return mbSnapToIntersections; }
            set { mbSnapToIntersections = value; }
        }

        #endregion

        #region Protected Methods (converter)

        protected CoordinateConverter Converter
        {
            // Shortcut to the paper's converter; every hit test uses it to map between logical
            // coordinates and screen pixels, so any of them throws if Paper has not been set.
            get { return mPaper.Converter; }
        }

        #endregion

        #region Protected hit test methods

        // @see parabola
        protected virtual bool hitTestPoint(PointGraphObject aPoint, double adX, double adY, Point aObjectPoint)
        {
            // adX and adY are screen coordinates; the point's logical position is converted to
            // screen before comparing, and on a hit aObjectPoint, when given, receives that screen
            // position.
            return hitTestPointCoordinates(aPoint.X, aPoint.Y, adX, adY, aObjectPoint);
        }

        // @see parabola
        protected bool hitTestPoint(PointGraphObject aPoint, double adX, double adY)
        {
            return hitTestPoint(aPoint, adX, adY, null);
        }

        // @see hyperbola
        protected bool hitTestPointCoordinates(double adPointX, double adPointY, double adX, double adY, Point aObjectPoint)
        {
            double dX = Converter.LogicalXToScreen(adPointX);
            double dY = Converter.LogicalYToScreen(adPointY);

            return hitTestPointScreen(dX, dY, adX, adY, aObjectPoint);
        }

        // @see hyperbola
        protected bool hitTestPointCoordinates(double adPointX, double adPointY, double adX, double adY)
        {
            return hitTestPointCoordinates(adPointX, adPointY, adX, adY, null);
        }

        // @see hyperbola
        protected bool hitTestPointScreen(double dScreenX, double dScreenY, double adX, double adY, Point aObjectPoint)
        {
            // The test is a square, not a circle: each axis difference must be within the hit
            // distance. With a hit distance of 10 and a point at (100, 100), a touch at (108, 108)
            // hits even though its straight-line distance is about 11.3.
            bool bHit = (Math.Abs(dScreenX - adX) <= getHitDistance()) && (Math.Abs(dScreenY - adY) <= getHitDistance());
            // The out point is written only on a hit and holds screen coordinates; snapToPoint
            // ignores it and writes the object's logical coordinates instead.
            if (bHit && (aObjectPoint != null))
            {
                aObjectPoint.X = dScreenX;
                aObjectPoint.Y = dScreenY;
            }

            return bHit;
        }

        // @see hyperbola
        protected bool hitTestPointScreen(double dScreenX, double dScreenY, double adX, double adY)
        {
            return hitTestPointScreen(dScreenX, dScreenY, adX, adY, null);
        }

        // @see angle
        protected bool hitTestGraphLine(LineGraphObject aLine, double x, double y, Point aLinePoint, bool abHitStart, bool abHitEnd)
        {
            // Passes the line's own extension flags, so an extended side is tested beyond its
            // defining point; the shorter overloads default both endpoint hits to true.
            return hitTestLine(aLine.Start, aLine.End, x, y, aLine.IsStartExtended, aLine.IsEndExtended, aLinePoint, abHitStart, abHitEnd);
        }

        // @see angle
        protected bool hitTestGraphLine(LineGraphObject aLine, double x, double y, Point aLinePoint, bool abHitStart)
        {
            return hitTestGraphLine(aLine, x, y, aLinePoint, abHitStart, true);
        }

        // @see angle
        protected bool hitTestGraphLine(LineGraphObject aLine, double x, double y, Point aLinePoint)
        {
            return hitTestGraphLine(aLine, x, y, aLinePoint, true, true);
        }

        // @see angle
        protected bool hitTestGraphLine(LineGraphObject aLine, double x, double y)
        {
            return hitTestGraphLine(aLine, x, y, null, true, true);
        }

        // @see parabola
        protected bool hitTestFreehand(GraphObject aObject, double x, double y, Point aObjectPoint)
        {
            // aObject must be a FreehandGraphObject, since the cast result is used without a
            // check. Consecutive vertex pairs are tested as unextended segments and the first
            // segment that hits returns, not the nearest; fewer than two vertices means the loop
            // never runs and the result is false.
            FreehandGraphObject aFreehand = aObject as FreehandGraphObject;
            for (int i = 0; i < (aFreehand.Vertices.Count - 1); i++)
            {
                VertexGraphObject v1 = aFreehand.Vertices[i];
                VertexGraphObject v2 = aFreehand.Vertices[i + 1];
                // Endpoint hits stay enabled here, so a touch near a vertex reports that vertex as
                // the hit point.
                if (hitTestLine(v1, v2, x, y, false, false, aObjectPoint))
                {
                    return true;
                }
            }

            return false;
        }

        // @see parabola
        protected bool hitTestFreehand(GraphObject aObject, double x, double y)
        {
            return hitTestFreehand(aObject, x, y, null);
        }

        //hyperbola
        protected bool hitTestLine(
            PointGraphObject aStart, PointGraphObject aEnd,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint, bool abHitStart, bool abHitEnd)
        {
            return hitTestLineCoordinates(aStart.X, aStart.Y, aEnd.X, aEnd.Y, x, y, abExtendStart, abExtendEnd, aLinePoint, abHitStart, abHitEnd);
        }

        //hyperbola
        protected bool hitTestLine(
            PointGraphObject aStart, PointGraphObject aEnd,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint, bool abHitStart)
        {
            return hitTestLine(aStart, aEnd, x, y, abExtendStart, abExtendEnd, aLinePoint, abHitStart, true);
        }

        //hyperbola
        protected bool hitTestLine(
            PointGraphObject aStart, PointGraphObject aEnd,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint)
        {
            return hitTestLine(aStart, aEnd, x, y, abExtendStart, abExtendEnd, aLinePoint, true, true);
        }

        //parabola, hyperbola
        protected bool hitTestLine(
            PointGraphObject aStart, PointGraphObject aEnd,
            double x, double y,
            bool abExtendStart, bool abExtendEnd)
        {
            return hitTestLine(aStart, aEnd, x, y, abExtendStart, abExtendEnd, null);
        }

        //parabola, hyperbola
        protected bool hitTestLineCoordinates(
            double dStartX, double dStartY, double dEndX, double dEndY,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint,
            bool abHitStart, bool abHitEnd)
        {
            // Only the line's defining points are converted; x and y are already screen
            // coordinates, as in every hit test here.
            dStartX = Converter.LogicalXToScreen(dStartX);
            dStartY = Converter.LogicalYToScreen(dStartY);
            dEndX = Converter.LogicalXToScreen(dEndX);
            dEndY = Converter.LogicalYToScreen(dEndY);

            return hitTestLineScreen(dStartX, dStartY, dEndX, dEndY, x, y, abExtendStart, abExtendEnd, aLinePoint, abHitStart, abHitEnd);
        }

        //parabola, hyperbola
        protected bool hitTestLineCoordinates(
            double dStartX, double dStartY, double dEndX, double dEndY,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint, bool abHitStart)
        {
            return hitTestLineCoordinates(dStartX, dStartY, dEndX, dEndY, x, y, abExtendStart, abExtendEnd, aLinePoint, abHitStart, true);
        }

        //parabola, hyperbola
        protected bool hitTestLineCoordinates(
            double dStartX, double dStartY, double dEndX, double dEndY,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint)
        {
            return hitTestLineCoordinates(dStartX, dStartY, dEndX, dEndY, x, y, abExtendStart, abExtendEnd, aLinePoint, true, true);
        }

        //parabola
        protected bool hitTestLineCoordinates(
            double dStartX, double dStartY, double dEndX, double dEndY,
            double x, double y,
            bool abExtendStart, bool abExtendEnd)
        {
            return hitTestLineCoordinates(dStartX, dStartY, dEndX, dEndY, x, y, abExtendStart, abExtendEnd, null, true, true);
        }

        //@see parabola
        protected bool hitTestLineScreen(
            double dStartX, double dStartY, double dEndX, double dEndY,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint,
            bool abHitStart, bool abHitEnd)
        {
            // Works entirely in screen space: finds the foot of the perpendicular from the touch
            // to the line, checks the endpoints first, then the perpendicular distance, then
            // whether the foot lies inside the segment under the extension flags.
            LineEquation equation = GeometryTools.lineEquation(dStartX, dStartY, dEndX, dEndY);
            Point p = null;

            // For a vertical line B holds its x position, as hitTestCurve also sets it; if the
            // touch already lies on the line it is its own foot and no normal is built.
            if ((equation.IsVertical && GeometryTools.compareNumbers(equation.B, x))
                || (!equation.IsVertical && GeometryTools.compareNumbers(y, equation.K * x + equation.B)))
            {
                p = new Point(x, y);
            }
            else
            {
                // Otherwise the foot is where the normal through the touch crosses the line; a
                // null crossing makes the whole test fail.
                LineEquation normal = GeometryTools.normalEquation(equation, x, y);
                p = GeometryTools.lineIntersection(equation, normal);
            }

            if (p == null)
            {
                return false;
            }

            // Endpoints are tested before the perpendicular distance, by straight-line distance,
            // and each can be switched off. A touch within range of the start returns the start
            // itself, even where the foot would lie outside the segment.
            if ((GeometryTools.distance(x, y, dStartX, dStartY) <= getHitDistance()) && abHitStart)
            {
                if (aLinePoint != null)
                {
                    aLinePoint.X = dStartX;
                    aLinePoint.Y = dStartY;
                }

                return true;
            }

            if ((GeometryTools.distance(x, y, dEndX, dEndY) <= getHitDistance()) && abHitEnd)
            {
                if (aLinePoint != null)
                {
                    aLinePoint.X = dEndX;
                    aLinePoint.Y = dEndY;
                }
                
                return true;
            }

            // Example: segment (0,0)-(100,0), hit distance 5, touch (50,3): the foot is (50,0) at
            // distance 3 and inside the segment, so it hits at (50,0). Touch (120,3) is about 20.2
            // from the end and its foot (120,0) is within 3, but lies past the end, so the outcome
            // rests on isPointInsideLine2 and the end's extension flag.
            if (GeometryTools.distance(p.X, p.Y, x, y) > getHitDistance())
            {
                return false;
            }

            if (!GeometryTools.isPointInsideLine2(p.X, p.Y, dStartX, dStartY, dEndX, dEndY, abExtendStart, abExtendEnd))
            {
                return false;
            }

            // On success the out point is the foot of the perpendicular in screen coordinates, not
            // the touch itself.
            if (aLinePoint != null)
            {
                aLinePoint.X = p.X;
                aLinePoint.Y = p.Y;
            }

            return true;
        }

        //@see parabola
        protected bool hitTestLineScreen(
            double dStartX, double dStartY, double dEndX, double dEndY,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint,
            bool abHitStart)
        {
            return hitTestLineScreen(dStartX, dStartY, dEndX, dEndY, x, y, abExtendStart, abExtendEnd, aLinePoint, abHitStart, true);
        }
        
        //@see parabola
        protected bool hitTestLineScreen(
            double dStartX, double dStartY, double dEndX, double dEndY,
            double x, double y,
            bool abExtendStart, bool abExtendEnd,
            Point aLinePoint)
        {
            return hitTestLineScreen(dStartX, dStartY, dEndX, dEndY, x, y, abExtendStart, abExtendEnd, aLinePoint, true, true);
        }

        //parabola
        protected bool hitTestLineScreen(
            double dStartX, double dStartY, double dEndX, double dEndY,
            double x, double y,
            bool abExtendStart, bool abExtendEnd)
        {
            return hitTestLineScreen(dStartX, dStartY, dEndX, dEndY, x, y, abExtendStart, abExtendEnd, null, true, true);
        }

        //parabola
        protected bool hitTestParabola(ParabolaGraphObject aParabola, double x, double y, Point aHitPoint)
        {
            // The stored equation is converted into screen space so hitTestCurve can measure pixel
            // distances; Equation must be a ParabolaEquation for the cast to yield a value.
            ParabolaEquation pEquation = ConverterUtils.convertParabola(aParabola.Equation as ParabolaEquation, Converter);

            return hitTestCurve(pEquation, x, y, aHitPoint);
        }

        //parabola
        protected bool hitTestParabola(ParabolaGraphObject aParabola, double x, double y)
        {
            return hitTestParabola(aParabola, x, y, null);
        }

        //hyperbola
        protected bool hitTestPlainHyperbola(PlainHyperbolaGraphObject aHyperbola, double x, double y, Point aHitPoint)
        {
            // Same scheme as hitTestParabola; Equation must be a PlainHyperbolaEquation.
            PlainHyperbolaEquation hEquation = ConverterUtils.convertPlainHyperbola(aHyperbola.Equation as PlainHyperbolaEquation, Converter);

            return hitTestCurve(hEquation, x, y, aHitPoint);
        }

        //hyperbola
        protected bool hitTestPlainHyperbola(PlainHyperbolaGraphObject aHyperbola, double x, double y)
        {
            return hitTestPlainHyperbola(aHyperbola, x, y, null);
        }

        //hyperbola
        protected bool hitTestHyperbola(HyperbolaGraphObject aHyperbola, double x, double y, Point aHitPoint)
        {
            // Same scheme as hitTestParabola; Equation must be a HyperbolaEquation, converted to a
            // generic form before the curve test.
            HyperbolaGenericEquation hEquation = ConverterUtils.convertHyperbola(aHyperbola.Equation as HyperbolaEquation, Converter);

            return hitTestCurve(hEquation, x, y, aHitPoint);
        }

        //hyperbola
        protected bool hitTestHyperbola(HyperbolaGraphObject aHyperbola, double x, double y)
        {
            return hitTestHyperbola(aHyperbola, x, y, null);
        }

        //parabola, hyperbola
        protected bool hitTestCurve(PlaneCurveEquation equation, double x, double y, Point aHitPoint)
        {
            // Approximates the closest curve point by intersecting the curve with four lines
            // through the touch: vertical, horizontal, and the diagonals of slope 1 and -1. Among
            // all crossings within the hit distance the nearest wins; a curve point reachable only
            // off these four directions is never found.
            LineEquation l = new LineEquation();
            List<Point> curvePoints = null;
            double dDistance = -1.0;
            Point bestPoint = null;

            // Example: for a touch at (10, 20) the probe lines are x = 10, y = 20, y = x + 10 and
            // y = -x + 30.
            for (int i = 0; i < 4; i++)
            {
                // One LineEquation is reused; each case resets IsVertical and B, and K matters
                // only for the non-vertical cases.
                switch (i)
                {
                    case 0:
                        l.IsVertical = true;
                        l.B = x;
                        break;

                    case 1:
                        l.IsVertical = false;
                        l.K = 0;
                        l.B = y;
                        break;

                    case 2:
                        l.IsVertical = false;
                        l.K = 1;
                        l.B = y - x;
                        break;

                    case 3:
                        l.IsVertical = false;
                        l.K = -1;
                        l.B = y + x;
                        break;
                }
                curvePoints = GeometryTools.curveLineIntersections(l, equation);
                if (curvePoints != null)
                {
                    foreach (Point p in curvePoints)
                    {
                        double pDistance = GeometryTools.distance(p.X, p.Y, x, y);
                        if (pDistance <= getHitDistance())
                        {
                            // dDistance starts at -1 as a no-candidate marker; only a strictly
                            // smaller distance replaces the best, so ties keep the earlier probe's
                            // point.
                            if ((dDistance < 0) || (pDistance < dDistance))
                            {
                                dDistance = pDistance;
                                bestPoint = p;
                            }
                        }
                    }
                }
            }

            // The out point gets screen coordinates and is left unchanged on a miss.
            if ((bestPoint != null) && (aHitPoint != null))
            {
                aHitPoint.X = bestPoint.X;
                aHitPoint.Y = bestPoint.Y;
            }

            return bestPoint != null;
        }

        //hyperbola
        protected bool hitTestCurve(PlaneCurveEquation equation, double x, double y)
        {
            return hitTestCurve(equation, x, y, null);
        }

        // @see arc
        protected bool hitTestEllipse(EllipseGraphObject aEllipse, double x, double y, Point aHitPoint)
        {
            // Compares the touch's distance from the centre with the ellipse's radius along the
            // same direction, all in screen pixels; the check is radial, not the shortest distance
            // to the curve.
            bool bHit = false;
            double dCx = Converter.LogicalXToScreen(aEllipse.Center.X);
            double dCy = Converter.LogicalYToScreen(aEllipse.Center.Y);
            // Semi-axes are logical lengths scaled by PixelScale into pixels.
            double dSemiMajor = Converter.PixelScale * aEllipse.MajorSemiAxis;
            double dSemiMinor = Converter.PixelScale * aEllipse.MinorSemiAxis;
            double dV = x - dCx;
            double dU = y - dCy;

            double dX = dV;
            double dY = dU;
            double dAngle = 0.0;
            // The offset from the centre is rotated into the ellipse's own frame; the rotation
            // angle depends on the sign of ScreenVerticalDirection, PI plus the ellipse angle when
            // positive and minus the angle otherwise.
            if (Paper.Converter.ScreenVerticalDirection > 0)
            {
                dAngle = Math.PI + aEllipse.Angle;
            }
            else
            {
                dAngle = -aEllipse.Angle;
            }
			dV = (dX * Math.Cos(dAngle) + dY * Math.Sin(dAngle));
			dU = (- dX * Math.Sin(dAngle) + dY * Math.Cos(dAngle));

            // In the ellipse frame dAngle is the offset's direction and dSemiDistance is the
            // ellipse's polar radius there, a·b / sqrt((a·sinθ)² + (b·cosθ)²). Example: a = 100, b
            // = 50 gives 100 at θ = 0 and 50 at θ = 90°.
            dAngle = GeometryTools.calcSegmentAngle(0, 0, dV, dU);
            double lEllipseDistance = GeometryTools.distance(dCx, dCy, x, y);
            double dS1 = dSemiMajor * Math.Sin(dAngle);
            double dS2 = dSemiMinor * Math.Cos(dAngle);
            double dSemiDistance = (dSemiMajor * dSemiMinor) / Math.Sqrt((dS1 * dS1) + (dS2 * dS2));

            // A hit means the touch is within the hit distance of the ellipse along that ray; with
            // the 100 by 50 ellipse and a hit distance of 5, a touch 97 pixels out along the major
            // axis hits.
            if (Math.Abs(dSemiDistance - lEllipseDistance) <= getHitDistance())
            {
                bHit = true;
                if (aHitPoint != null)
                {
                    // The hit point is the ellipse point on the same ray in the local frame,
                    // rotated back with the opposite angle and shifted by the centre, so it ends
                    // in screen coordinates.
                    double dPx = dSemiDistance * Math.Cos(dAngle);
                    double dPy = dSemiDistance * Math.Sin(dAngle);
                    if (Paper.Converter.ScreenVerticalDirection > 0)
                    {
                        dAngle = Math.PI - aEllipse.Angle;
                    }
                    else
                    {
                        dAngle = aEllipse.Angle;
                    }
                    
                    aHitPoint.X = dPx * Math.Cos(dAngle) + dPy * Math.Sin(dAngle);
                    aHitPoint.Y = - dPx * Math.Sin(dAngle) + dPy * Math.Cos(dAngle);

                    aHitPoint.X = aHitPoint.X + dCx;
                    aHitPoint.Y = aHitPoint.Y + dCy;
                }
            }

            return bHit;
        }

        // @see arc
        protected bool hitTestEllipse(EllipseGraphObject aEllipse, double x, double y)
        {
            return hitTestEllipse(aEllipse, x, y, null);
        }

        protected bool hitTestArc(ArcGraphObject aArc, double x, double y, Point aHitPoint)
        {
            // The caller's out point is saved because hitTestCircle writes it on a circle hit; if
            // the touch then falls outside the arc's angular range, the saved values are restored
            // so that a miss leaves it unchanged.
            double adHitPointX = aHitPoint != null ? aHitPoint.X : 0.0d;
            double adHitPointY = aHitPoint != null ? aHitPoint.Y : 0.0d;
            bool bHit = false;
            if (hitTestCircle(aArc.Center, aArc.Radius, x, y, aHitPoint))
            {
                double dLogicalX = Converter.ScreenXToLogical(x);
                double dLogicalY = Converter.ScreenYToLogical(y);
                // The range check uses the touch position converted to logical coordinates, not
                // the projected circle point.
                bHit = GeometryTools.isPointInsideArc(dLogicalX, dLogicalY, aArc.Center.X, aArc.Center.Y, aArc.Radius, aArc.StartAngle, aArc.EndAngle);
                if (!bHit && aHitPoint != null)
                {
                    aHitPoint.X = adHitPointX;
                    aHitPoint.Y = adHitPointY;
                }
            }
            
            // Sectors, and arcs that show their centre, also count hits on the two radius segments
            // from the centre to Start and to End, which are not extended.
            if (aArc.IsSector || aArc.ShowCenter)
            {
                if (!bHit)
                {
                    bHit = hitTestLine(aArc.Center, aArc.Start, x, y, false, false, aHitPoint) || hitTestLine(aArc.Center, aArc.End, x, y, false, false, aHitPoint);
                }
            }
            
            return bHit;
        }

        protected bool hitTestArc(ArcGraphObject aArc, double x, double y)
        {
            return hitTestArc(aArc, x, y, null);
        }

        protected bool hitTestCircle(PointGraphObject aCenter, double adRadius, double x, double y, Point aHitPoint)
        {
            // The centre goes through the rounding converters, so the test uses pixel-rounded
            // centre coordinates. A hit lies in the ring from radius minus to radius plus the hit
            // distance; with a 50 pixel radius and a hit distance of 5, distances from 45 to 55
            // hit.
            double dCx = Converter.LogicalXToScreenRound(aCenter.X);
            double dCy = Converter.LogicalYToScreenRound(aCenter.Y);
            double dSemiMajor = Converter.PixelScale * adRadius;
            double lCircleDistance = GeometryTools.distance(dCx, dCy, x, y);
            bool bHit = (((dSemiMajor - getHitDistance()) <= lCircleDistance) && (lCircleDistance <= (dSemiMajor + getHitDistance())));

            if (bHit && (aHitPoint != null))
            {
                // The hit point comes from intersecting the line through the centre and the touch
                // with the circle and taking the crossing nearer the touch. Example: centre (0,0),
                // radius 50, touch (0,48) gives (0,50) and (0,-50), and (0,50) is chosen.
                List<Point> intersections = GeometryTools.getLineCircleIntersectionPoints(dCx, dCy, x, y, dCx, dCy, dSemiMajor);
                if (intersections != null)
                {
                    if ((intersections.Count == 1) || (GeometryTools.distance(x, y, intersections[0].X, intersections[0].Y) < GeometryTools.distance(x, y, intersections[1].X, intersections[1].Y)))
                    {
                        aHitPoint.X = intersections[0].X;
                        aHitPoint.Y = intersections[0].Y;
                    }
                    else
                    {
                        aHitPoint.X = intersections[1].X;
                        aHitPoint.Y = intersections[1].Y;
                    }
                }
            }

            return bHit;
        }

        protected bool hitTestCircle(PointGraphObject aCenter, double adRadius, double x, double y)
        {
            return hitTestCircle(aCenter, adRadius, x, y, null);
        }

        #endregion

        #region Protected Methods - common

        /// <summary>
        /// Every hit test reads the tolerance through this method, so an override changes it for
        /// all of them at once.
        /// </summary>
        protected virtual double getHitDistance()
        {
            return mdHitDistance;
        }

        protected GraphObject getSnappedObject()
        {
            return mSnappedObject;
        }

        protected void setSnappedObject(GraphObject aValue)
        {
            mSnappedObject = aValue;
        }

        protected bool snapPointToObjects(Point aPoint, double adNewX, double adNewY)
        {
            bool bSnap = false;
            // Walks every paper object with a screen position; each successful snap overwrites
            // aPoint and mSnappedObject, so the last matching object wins, except that the loop
            // stops once the match is a point object.
            List<GraphObjectLayerEntry> objects = Paper.Objects;
            if (objects != null)
            {
                foreach (GraphObjectLayerEntry lEntry in objects)
                {
                    if (snapToObject(lEntry.get_object(), aPoint, adNewX, adNewY))
                    {
                        bSnap = true;
                        // mSnappedObject may be a sub-object such as a line's endpoint, so a line
                        // snapped at its end also stops the search.
                        if (mSnappedObject is PointGraphObject)
                        {
                            break;
                        }
                    }
                }
            }

            return bSnap;
        }

        protected virtual bool snapToObject(GraphObject obj, Point aPoint, double adNewX, double adNewY)
        {
            return snapToObjectBase(obj, aPoint, adNewX, adNewY);
        }

        protected bool snapToObjectBase(GraphObject obj, Point aPoint, double adNewX, double adNewY)
        {
            // Invisible objects never snap; the type picks the snap helper, and each cast assumes
            // Type matches the object's class.
            if (!obj.Visible)
            {
                return false;
            }

            switch (obj.Type)
            {
                case GraphObjectType.Point:
                case GraphObjectType.Intersection:
                    return snapToPoint(obj as PointGraphObject, aPoint, adNewX, adNewY);

                case GraphObjectType.Line:
                case GraphObjectType.PolygonLine:
                case GraphObjectType.RadiusLine:
                case GraphObjectType.ChordLine:
                    return snapToLine(obj as LineGraphObject, aPoint, adNewX, adNewY);

                case GraphObjectType.Polygon:
                case GraphObjectType.Triangle:
                case GraphObjectType.Quadrangle:
                case GraphObjectType.RegularPolygon:
                case GraphObjectType.Polyline:
                    return snapToPolygon(obj as PolygonGraphObject, aPoint, adNewX, adNewY);

                case GraphObjectType.Circle:
                    return snapToCircle(obj as CircleGraphObject, aPoint, adNewX, adNewY);

                case GraphObjectType.Arc:
                    return snapToArc(obj as ArcGraphObject, aPoint, adNewX, adNewY);

                case GraphObjectType.Angle:
                    return snapToAngle(obj as AngleGraphObject, aPoint, adNewX, adNewY);

                case GraphObjectType.Ellipse:
                    return snapToEllipse(obj as EllipseGraphObject, aPoint, adNewX, adNewY);

                case GraphObjectType.PlaneCurve:
                    return snapToCurve(obj as PlaneCurveGraphObject, aPoint, adNewX, adNewY);

                default:
                    // Other types have no shape of their own to snap to; their dependents are
                    // tried through the virtual snapToObject, each hit overwriting aPoint, so the
                    // last matching dependent's point is kept.
                    bool bSnap = false;
                    List<GraphObject> lDependents = obj.Dependents;
                    if (lDependents != null)
                    {
                        foreach (GraphObject lDependent in lDependents)
                        {
                            if (snapToObject(lDependent, aPoint, adNewX, adNewY))
                            {
                                bSnap = true;
                            }
                        }
                    }

                    return bSnap;
            }
        }

        protected virtual bool snapToPoint(PointGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            // adNewX and adNewY are screen coordinates while aPoint receives the point's logical
            // coordinates; every snap helper keeps this split.
            if (hitTestPoint(aObject, adNewX, adNewY))
            {
                aPoint.X = aObject.X;
                aPoint.Y = aObject.Y;
                mSnappedObject = aObject;
                return true;
            }

            return false;
        }

        // @see hyperbola, parabola, angle, triangle
        protected virtual bool snapToLine(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            bool bHit = false;
            // The line body is tried first and its screen hit point converted to logical. The
            // endpoints, midpoint and golden-section point are then tried in turn; each later hit
            // overwrites aPoint and mSnappedObject, so the last of them to hit takes precedence
            // over the body.
            if (hitTestGraphLine(aObject, adNewX, adNewY, aPoint))
            {
                aPoint.X = Converter.ScreenXToLogical(aPoint.X);
                aPoint.Y = Converter.ScreenYToLogical(aPoint.Y);
                mSnappedObject = aObject;
                bHit = true;
            }

            if (snapToPoint(aObject.Start, aPoint, adNewX, adNewY))
            {
                bHit = true;
            }

            if (snapToPoint(aObject.End, aPoint, adNewX, adNewY))
            {
                bHit = true;
            }

            if (aObject.ShowMidPoint && snapToPoint(aObject.MidPoint, aPoint, adNewX, adNewY))
            {
                bHit = true;
            }

            if (aObject.ShowGoldenSectionPoint && snapToPoint(aObject.GoldenSectionPoint, aPoint, adNewX, adNewY))
            {
                bHit = true;
            }
            
            return bHit;
        }

        // @see parabola, radiusLine
        protected bool snapToPointCoordinates(double adPointX, double adPointY, double adNewX, double adNewY, Point aPoint)
        {
            // Unlike snapToPoint, this takes bare logical coordinates, writes them unchanged into
            // aPoint and leaves mSnappedObject alone.
            if (hitTestPointCoordinates(adPointX, adPointY, adNewX, adNewY))
            {
                aPoint.X = adPointX;
                aPoint.Y = adPointY;
                return true;
            }

            return false;
        }

        // @see updateSnappedObject
        protected bool snapToAngle(AngleGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            // Short-circuits: the second side is tried only when the first one misses.
            return snapToLine(aObject.HandleSide1, aPoint, adNewX, adNewY) || snapToLine(aObject.HandleSide2, aPoint, adNewX, adNewY);
        }

        protected virtual bool snapToPolygon(PolygonGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            bool bSnap = false;
            // Hidden sides are skipped; all visible sides are tried and the last hit wins.
            foreach (PolygonSideGraphObject lObject in aObject.Sides)
            {
                if (!lObject.Visible)
                {
                    continue;
                }

                if (snapToLine(lObject, aPoint, adNewX, adNewY))
                {
                    bSnap = true;
                }
            }

            return bSnap;
        }

        // @see updateSnappedObject
        protected bool snapToCurve(PlaneCurveGraphObject aCurve, Point aPoint, double adNewX, double adNewY)
        {
            // Dispatches on the SubType string and assumes the object's class matches it; any
            // other subtype does not snap.
            if (aCurve.SubType == "parabola")
            {
                return snapToParabola(aCurve as ParabolaGraphObject, aPoint, adNewX, adNewY);
            }
            else if (aCurve.SubType == "hyperbola")
            {
                return snapToHyperbola(aCurve as HyperbolaGraphObject, aPoint, adNewX, adNewY);
            }
            else if (aCurve.SubType == "plainHyperbola")
            {
                return snapToPlainHyperbola(aCurve as PlainHyperbolaGraphObject, aPoint, adNewX, adNewY);
            }

            return false;
        }

        protected virtual bool snapToParabola(ParabolaGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            // Candidates come from the shown focus, the shown directrix and the curve, and the one
            // closest to the touch wins. Focus and directrix snaps yield logical points that
            // addSnappedPoint converts to screen, while the curve hit is already screen, so all
            // candidates compare in pixels.
            Point p = new Point(0, 0);
            List<SnappedPoint> snappedPoints = new List<SnappedPoint>();
            if (aObject.ShowFocus && snapToPoint(aObject.Focus, p, adNewX, adNewY))
            {
                addSnappedPoint(snappedPoints, p);
            }

            if (aObject.ShowDirectrix && snapToLine(aObject.Directrix, p, adNewX, adNewY))
            {
                addSnappedPoint(snappedPoints, p);
            }

            // The curve test stays last: addSnappedPointScreen stores p itself, which the earlier
            // snaps reuse as scratch, so any snap after it would change the stored candidate.
            if (hitTestParabola(aObject, adNewX, adNewY, p))
            {
                // setSnappedObject runs before adding so that the candidate records the curve as
                // its object.
                setSnappedObject(aObject);
                addSnappedPointScreen(snappedPoints, p);
            }

            return chooseClosestPoint(snappedPoints, adNewX, adNewY, aPoint);
        }

        protected virtual bool snapToHyperbola(HyperbolaGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            Point p = new Point(0, 0);
            List<SnappedPoint> snappedPoints = new List<SnappedPoint>();
            // Same scheme as snapToParabola with both foci, both directrices and both asymptotes,
            // each pair gated by its own Show flag.
            if (aObject.ShowFocus)
            {
                if (snapToPoint(aObject.FocusLeft, p, adNewX, adNewY))
                {
                    addSnappedPoint(snappedPoints, p);
                }
                if (snapToPoint(aObject.FocusRight, p, adNewX, adNewY))
                {
                    addSnappedPoint(snappedPoints, p);
                }
            }

            if (aObject.ShowDirectrix)
            {
                if (snapToLine(aObject.DirectrixLeft, p, adNewX, adNewY))
                {
                    addSnappedPoint(snappedPoints, p);
                }
                if (snapToLine(aObject.DirectrixRight, p, adNewX, adNewY))
                {
                    addSnappedPoint(snappedPoints, p);
                }
            }

            if (aObject.ShowAsymptote)
            {
                if (snapToLine(aObject.Asymptote1, p, adNewX, adNewY))
                {
                    addSnappedPoint(snappedPoints, p);
                }
                if (snapToLine(aObject.Asymptote2, p, adNewX, adNewY))
                {
                    addSnappedPoint(snappedPoints, p);
                }
            }

            if (hitTestHyperbola(aObject, adNewX, adNewY, p))
            {
                setSnappedObject(aObject);
                addSnappedPointScreen(snappedPoints, p);
            }

            return chooseClosestPoint(snappedPoints, adNewX, adNewY, aPoint);
        }

        protected virtual bool snapToPlainHyperbola(PlainHyperbolaGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            Point p = new Point(0, 0);
            List<SnappedPoint> snappedPoints = new List<SnappedPoint>();
            // Both vertices are always candidates; no flag hides them.
            if (snapToPoint(aObject.VertexLeft, p, adNewX, adNewY))
            {
                addSnappedPoint(snappedPoints, p);
            }
            if (snapToPoint(aObject.VertexRight, p, adNewX, adNewY))
            {
                addSnappedPoint(snappedPoints, p);
            }

            if (hitTestPlainHyperbola(aObject, adNewX, adNewY, p))
            {
                setSnappedObject(aObject);
                addSnappedPointScreen(snappedPoints, p);
            }

            return chooseClosestPoint(snappedPoints, adNewX, adNewY, aPoint);
        }

        private void addSnappedPoint(List<SnappedPoint> aPoints, Point aPoint)
        {
            // Converts a logical snap result to screen so every candidate in the list shares one
            // coordinate space.
            addSnappedPointScreen(aPoints, new Point(Converter.LogicalXToScreen(aPoint.X), Converter.LogicalYToScreen(aPoint.Y)));
        }

        private void addSnappedPointScreen(List<SnappedPoint> aPoints, Point aPoint)
        {
            // The object recorded is whatever was snapped last, so callers snap or set it
            // immediately before adding.
            aPoints.Add(new SnappedPoint(aPoint, getSnappedObject()));
        }

        private bool chooseClosestPoint(List<SnappedPoint> aPoints, double adNewX, double adNewY, Point aPoint)
        {
            // Picks the candidate nearest the screen position; the first always beats an empty
            // best, ties keep the earlier one, and mSnappedObject follows the winner. An empty
            // list returns false and leaves aPoint and mSnappedObject untouched.
            double dBestDist = -1;
            Point pBest = null;
            double dNewDist;
            foreach (SnappedPoint sp in aPoints)
            {
                Point pCurrent = sp.Point;
                dNewDist = GeometryTools.distance(adNewX, adNewY, pCurrent.X, pCurrent.Y);
                if ((pBest == null) || (dNewDist < dBestDist))
                {
                    pBest = pCurrent;
                    dBestDist = dNewDist;
                    setSnappedObject(sp.Object);
                }
            }

            if ((pBest != null) && (aPoint != null))
            {
                // The winner is converted back to logical coordinates, matching what the other
                // snap helpers write.
                aPoint.X = Converter.ScreenXToLogical(pBest.X);
                aPoint.Y = Converter.ScreenYToLogical(pBest.Y);
            }

            return pBest != null;
        }

        // @see updateSnappedObject
        protected virtual bool snapToEllipse(EllipseGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            // Named points are tried in a fixed order, centre, major axis point, minor axis point,
            // then the two foci, and the first hit returns.
            if ((snapToPoint(aObject.Center, aPoint, adNewX, adNewY))
                || (snapToPoint(aObject.MajorAxisPoint, aPoint, adNewX, adNewY))
                || (snapToPoint(aObject.MinorAxisPoint, aPoint, adNewX, adNewY))
                || (snapToPoint(aObject.Focus1, aPoint, adNewX, adNewY))
                || (snapToPoint(aObject.Focus2, aPoint, adNewX, adNewY)))
            {
                return true;
            }

            // On a curve hit aPoint gets the logical version of the screen hit point, and the
            // ellipse becomes the snapped object.
            if (hitTestEllipse(aObject, adNewX, adNewY, aPoint))
            {
                double dX = aPoint != null ? Converter.ScreenXToLogical(aPoint.X) : 0.0d;
                double dY = aPoint != null ? Converter.ScreenYToLogical(aPoint.Y) : 0.0d;
                if ((aPoint != null) && GeometryTools.isEllipsePoint(dX, dY, aObject))
                {
                    aPoint.X = dX;
                    aPoint.Y = dY;
                    setSnappedObject(aObject);
                    return true;
                }
                
                if (aPoint != null)
                {
                    aPoint.X = dX;
                    aPoint.Y = dY;
                }
                
                setSnappedObject(aObject);
                return true;
            }

            return false;
        }

        // @see updateSnappedObject
        protected virtual bool snapToArc(ArcGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            // Serving objects snap only on their body; other arcs first try the centre, start, end
            // and radius points, returning on the first hit.
            if (!aObject.IsServingObject)
            {
                if ((snapToPoint(aObject.Center, aPoint, adNewX, adNewY))
                    || (snapToPoint(aObject.Start, aPoint, adNewX, adNewY))
                    || (snapToPoint(aObject.End, aPoint, adNewX, adNewY))
                    || (snapToPoint(aObject.RadiusPoint, aPoint, adNewX, adNewY)))
                {
                    return true;
                }
                
                // user can snap to an arc's handle lines only if sector is drawn or the center is visible
                if (aObject.IsSector || aObject.ShowCenter)
                {
                    // Radius lines count only when a sector is drawn or the centre is shown,
                    // matching the extra radius test in hitTestArc.
                    if (snapToLine(aObject.RadiusStart, aPoint, adNewX, adNewY) || snapToLine(aObject.RadiusEnd, aPoint, adNewX, adNewY))
                    {
                        return true;
                    }
                }
            }

            if (hitTestArc(aObject, adNewX, adNewY, aPoint))
            {
                double dX = aPoint != null ? Converter.ScreenXToLogical(aPoint.X) : 0.0d;
                double dY = aPoint != null ? Converter.ScreenYToLogical(aPoint.Y) : 0.0d;
                // If the hit point is not at Radius from the centre, as when hitTestArc matched a
                // radius segment, the touch direction is projected onto the arc's circle in
                // logical space. Example: centre (0,0), radius 2, touch at logical (1,1) gives an
                // angle of 45° and the point (1.414, 1.414).
                if ((aPoint != null) && !GeometryTools.compareDistance(aObject.Radius, aObject.Center.X, aObject.Center.Y, dX, dY))
                {
                    double x = Converter.ScreenXToLogical(adNewX);
                    double y = Converter.ScreenYToLogical(adNewY);

                    double dAngle = GeometryTools.calcSegmentAngle(aObject.Center.X, aObject.Center.Y, x, y);
                    aPoint.X = aObject.Center.X + aObject.Radius * Math.Cos(dAngle);
                    aPoint.Y = aObject.Center.Y + aObject.Radius * Math.Sin(dAngle);
                    setSnappedObject(aObject);
                    return true;
                }
                
                if (aPoint != null)
                {
                    aPoint.X = dX;
                    aPoint.Y = dY;
                }
                
                setSnappedObject(aObject);
                return true;
            }

            return false;
        }

        // @see updateSnappedObject
        protected virtual bool snapToCircle(CircleGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            // Centre and radius point take precedence over the circle itself.
            if (snapToPoint(aObject.Center, aPoint, adNewX, adNewY))
            {
                return true;
            }

            if (snapToPoint(aObject.RadiusPoint, aPoint, adNewX, adNewY))
            {
                return true;
            }

            // No out point is passed to the circle test; the snapped position is instead the touch
            // direction projected onto the circle in logical coordinates, so aPoint must not be
            // null here.
            if (hitTestCircle(aObject.Center, aObject.Radius, adNewX, adNewY))
            {
                double x = Converter.ScreenXToLogical(adNewX);
                double y = Converter.ScreenYToLogical(adNewY);

                double dAngle = GeometryTools.calcSegmentAngle(aObject.Center.X, aObject.Center.Y, x, y);
                aPoint.X = aObject.Center.X + aObject.Radius * Math.Cos(dAngle);
                aPoint.Y = aObject.Center.Y + aObject.Radius * Math.Sin(dAngle);
                setSnappedObject(aObject);
                return true;
            }

            return false;
        }

        // @see snapNewPointToIntersections
        protected virtual bool supportsIntersections(GraphObject aObject)
        {
            return GeometryTools.checkForIntersection(aObject);
        }

        protected virtual void snapPointCoordinate(Point aPoint)
        {
            // Isometric dot paper always snaps here without checking SnapToGrid, while other paper
            // goes through snapCoordinate, which does check it. X snaps to steps of 0.5; when it
            // lands on a half step, Y is shifted by 0.3 around rounding to a 0.6 step, so
            // half-step columns use rows offset by 0.3.
            if (Paper.IsometricDotPaper)
            {
                aPoint.X = GeometryTools.roundTo(aPoint.X, 0.5);
                if (!GeometryTools.compareNumbers(Math.Round(aPoint.X), aPoint.X))
                {
                    aPoint.Y = aPoint.Y - 0.3f; // to avoid left to right shifting of rounding result
                }

                aPoint.Y = GeometryTools.roundTo(aPoint.Y, 0.6f);
                if (!GeometryTools.compareNumbers(Math.Round(aPoint.X), aPoint.X))
                {
                    aPoint.Y = aPoint.Y + 0.3f;
                }
            }
            else
            {
                aPoint.X = snapCoordinate(aPoint.X, true);
                aPoint.Y = snapCoordinate(aPoint.Y, false);
            }
        }

        protected double snapCoordinate(double adValue, bool abX)
        {
            // Returns the value unchanged unless grid snapping is active; abX matters only on
            // isometric paper, where X and Y use different steps.
            if (SnapToGrid)
            {
                if (Paper.IsometricDotPaper)
                {
                    return GeometryTools.roundTo(adValue, abX ? 0.5 : 0.6f);
                }
                else
                {
                    // The grid step is recomputed only when it is 0 or PixelScale has changed
                    // since the last computation, so zooming refreshes the cached step.
                    if ((mdGridStep == 0) || (mdGridStepScale != Converter.PixelScale))
                    {
                        mdGridStepScale = Converter.PixelScale;
                        mdGridStep = GraphPaperGrid.calculateGridStep(Converter);
                    }

                    return GeometryTools.roundTo(adValue, mdGridStep);
                }
            }

            return adValue;
        }

        /// <summary>
        /// Public entry for callers outside the class hierarchy; the coordinates are logical.
        /// </summary>
        public void snapPointTo(Point aPoint, double adNewX, double adNewY)
        {
            snapPoint(aPoint, adNewX, adNewY);
        }

        protected virtual void snapPoint(Point aPoint, double adNewX, double adNewY)
        {
            // The previous match is cleared first so mSnappedObject reflects only this call; the
            // logical target is converted to screen because the intersection and object snaps work
            // in pixels.
            mSnappedObject = null;

            double dX = Converter.LogicalXToScreen(adNewX);
            double dY = Converter.LogicalYToScreen(adNewY);

            // Intersections are tried before objects, and objects only if no intersection matched;
            // only when both fail is the raw target written and then grid-snapped.
            if (snapToObjectIntersections(aPoint, dX, dY) || snapToGraphObjects(aPoint, dX, dY))
            {
                onSnappedToObject();
            }
            else
            {
                aPoint.X = adNewX;
                aPoint.Y = adNewY;

                snapPointCoordinate(aPoint);
            }
        }

        /// <summary>
        /// Hook called by snapPoint after a successful intersection or object snap; the base does
        /// nothing.
        /// </summary>
        protected virtual void onSnappedToObject()
        {
        }

        protected virtual bool snapToObjectIntersections(Point aPoint, double adScreenX, double adScreenY)
        {
            // Both markers are reset before the enabled check, so a disabled or failed search
            // leaves no stale intersection behind.
            mSnappedIntersection = null;
            miIntersectionIndex = -1;

            if (!SnapToIntersections)
            {
                return false;
            }

            List<ObjectsIntersection> intersections = Paper.Intersections.Intersections;
            if (intersections != null)
            {
                // Takes the first intersection point within range in list order, not the nearest,
                // and records which intersection and point index matched; mSnappedObject is not
                // set here.
                foreach (ObjectsIntersection iPoint in intersections)
                {
                    if (!canSnapToIntersection(iPoint))
                    {
                        continue;
                    }

                    List<Point> intersectionPoints = iPoint.Points;
                    if (intersectionPoints != null)
                    {
                        for (int i = 0; i < intersectionPoints.Count; i++)
                        {
                            Point p = intersectionPoints[i];
                            // Intersection points are logical; snapToPointCoordinates converts
                            // them for the test and writes them unchanged into aPoint.
                            if (snapToPointCoordinates(p.X, p.Y, adScreenX, adScreenY, aPoint))
                            {
                                mSnappedIntersection = iPoint;
                                miIntersectionIndex = i;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        protected virtual bool canSnapToIntersection(ObjectsIntersection aObj)
        {
            // The base accepts every intersection; overrides can narrow which ones
            // snapToObjectIntersections considers.
            return true;
        }

        protected virtual bool snapToGraphObjects(Point aPoint, double adScreenX, double adScreenY)
        {
            // The flag is checked first so no object is examined when object snapping is off.
            return SnapToObjects && snapPointToObjects(aPoint, adScreenX, adScreenY);
        }

        protected void raiseFeatureActivateEvent(FeatureId aiFeatureId)
        {
            Paper.OnFeatureActivate(aiFeatureId);
        }

        protected LabelGraphObject hitTestObjectLabels(GraphObjectLayerEntry aObject, double x, double y, Point aObjectPoint)
        {
            LabelGraphObject lResult = null;
            List<LabelObjectLayerEntry> objLabels = aObject.getLabels();
            if (objLabels != null)
            {
                foreach (LabelObjectLayerEntry lLabelEntry in objLabels)
                {
                    // Label boxes are half-open: the left and top edges count, the right and
                    // bottom edges do not. x and y are compared directly with the label entry's
                    // position without conversion, and the first matching label wins.
                    if ((lLabelEntry.X <= x) && (x < lLabelEntry.X + lLabelEntry.Size.Width)
                        && (lLabelEntry.Y <= y) && (y < lLabelEntry.Y + lLabelEntry.Size.Height))
                    {
                        lResult = lLabelEntry.getLabel();
                        if (aObjectPoint != null)
                        {
                            // The out point is the label's own logical position converted to
                            // screen, not the touch position.
                            aObjectPoint.X = Converter.LogicalXToScreen(lLabelEntry.getLabel().X);
                            aObjectPoint.Y = Converter.LogicalYToScreen(lLabelEntry.getLabel().Y);
                        }

                        return lResult;
                    }
                }
            }

            return null;
        }

        protected LabelGraphObject hitTestObjectLabels(GraphObjectLayerEntry aObject, double x, double y)
        {
            return hitTestObjectLabels(aObject, x, y, null);
        }

        #endregion

        #region Common Straightedge and compass processing

        // @see UndoLocationRotateAtom
        // @see UndoLocationMoveAtom
        public static void breakDependentObjectConnections(GraphObject aObj, UndoRedoCommand aCommand)
        {
            // Walks the connections from the end, which keeps the remaining indices valid if
            // Disconnect removes the entry from aObj.Connections. Only connections marked to break
            // automatically, where aObj is the dependent side, are broken.
            for (int i = aObj.Connections.Count - 1; i >= 0; i--)
            {
                GraphObjectConnection lConnection = aObj.Connections[i];
                if (lConnection.BreakAutomatically && lConnection.IsDependentObject(aObj))
                {
                    // The break is recorded in the undo command before the disconnect, so the
                    // command carries an atom for every connection this call breaks.
                    aCommand.addAtom(new BreakGraphConnectionAtom(lConnection));
                    lConnection.Disconnect();
                }
            }
        }

        protected void getObjectsAtPoint(double adLocalX, double adLocalY, List<GraphObject> aObjects, List<Point> aObjectPoints)
        {
            // One scratch point is reused for every object, so each result is copied into a new
            // Point before it is stored.
            Point p = new Point(0, 0);
            List<GraphObjectLayerEntry> objects = Paper.Objects;
            if (objects != null)
            {
                foreach (GraphObjectLayerEntry entry in objects)
                {
                    // The coordinates go to snapToObject, which treats them as screen coordinates
                    // and writes a logical point into p.
                    if (snapToObject(entry.get_object(), p, adLocalX, adLocalY))
                    {
                        aObjects.Add(entry.get_object());
                        aObjectPoints.Add(new Point(p.X, p.Y));

                        // When the snap resolved to a different object, such as a line's endpoint,
                        // that object is listed too with the same point, unless it is already in
                        // the list.
                        if ((getSnappedObject() != entry.get_object()) && (getSnappedObject() != null)
                            && (aObjects.IndexOf(getSnappedObject()) < 0))
                        {
                            aObjects.Add(getSnappedObject());
                            aObjectPoints.Add(new Point(p.X, p.Y));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
