/*
 * Models a circular arc by its center, radius and start and end angles in radians. The start, end
 * and midpoint vertices and the two radius lines are not set directly; CommitChanges recomputes
 * them from those numbers. An end angle below the start angle is treated as wrapping forward
 * through zero by adding 2π. When ShowAngle is on, the sweep is written in degrees into a label
 * placed at the start point and aimed by the snapped start angle. IsSector and LineStyle are only
 * stored and copied here.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Painters;

namespace Geometry.Core.Model
{
    public class ArcGraphObject : EnclosedGraphObject
    {
        private readonly LabelGraphObject mAngleLabel;
        private readonly VertexGraphObject mCenter;
        private readonly VertexGraphObject mEnd;
        private readonly LineGraphObject mRadiusEnd;
        private readonly VertexGraphObject mRadiusPoint;
        private readonly LineGraphObject mRadiusStart;
        private readonly VertexGraphObject mStart;
        private LineStyle mLineStyle;
        private bool mbIsSector;
        private bool mbShowCenter = true;
        private bool mbShowValue = true;
        /// <summary>
        /// The sweep in radians, written only by CommitChanges.
        /// </summary>
        private double mdAngle;
        private double mdAngleEnd;
        private double mdAngleStart;
        private double mdRadius;

        public ArcGraphObject()
        {
            // New arcs are dotted.
            mLineStyle = LineStyle.Dot;

            mCenter = new VertexGraphObject();
            mCenter.ShowCoordinates = false;
            mCenter.Name = string.Empty;
            mCenter.Label.AxisAngle = 270;
            mCenter.Owner = this;
            mCenter.IsPrinted = true;
            Parts.Add(mCenter);

            mStart = new VertexGraphObject();
            mStart.ShowCoordinates = false;
            mStart.Name = string.Empty;
            mStart.Label.AxisAngle = 270;
            mStart.Owner = this;
            Parts.Add(mStart);

            mEnd = new VertexGraphObject();
            mEnd.ShowCoordinates = false;
            mEnd.Name = string.Empty;
            mEnd.Label.AxisAngle = 270;
            mEnd.Owner = this;
            Parts.Add(mEnd);

            mRadiusPoint = new VertexGraphObject();
            mRadiusPoint.ShowCoordinates = false;
            mRadiusPoint.Name = string.Empty;
            mRadiusPoint.Label.AxisAngle = 270;
            mRadiusPoint.Owner = this;
            Parts.Add(mRadiusPoint);

            mRadiusStart = new LineGraphObject();
            mRadiusStart.Owner = this;
            Parts.Add(mRadiusStart);

            mRadiusEnd = new LineGraphObject();
            mRadiusEnd.Owner = this;
            Parts.Add(mRadiusEnd);

            mAngleLabel = new LabelGraphObject();
            Parts.Add(mAngleLabel);
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Arc; }
        }

        public VertexGraphObject Center
        {
            get { return mCenter; }
        }

        public double Radius
        {
            get { return mdRadius; }
            set { mdRadius = value; }
        }

        public VertexGraphObject Start
        {
            get { return mStart; }
        }

        public LineGraphObject RadiusStart
        {
            get { return mRadiusStart; }
        }

        public double StartAngle
        {
            get { return mdAngleStart; }
            set { mdAngleStart = value; }
        }

        public VertexGraphObject End
        {
            get { return mEnd; }
        }

        public LineGraphObject RadiusEnd
        {
            get { return mRadiusEnd; }
        }

        public double EndAngle
        {
            get { return mdAngleEnd; }
            set { mdAngleEnd = value; }
        }

        public VertexGraphObject RadiusPoint
        {
            get { return mRadiusPoint; }
        }


        /// <summary>
        /// Toggles the center vertex and its label together. The start and end vertices are not
        /// affected.
        /// </summary>
        public bool ShowCenter
        {
            get { return mbShowCenter; }
            set
            {
                mbShowCenter = value;
                Center.Visible = value;
                Center.Label.Visible = value;
            }
        }


        public bool ShowAngle
        {
            get { return mbShowValue; }
            set { mbShowValue = value; }
        }

        public LineStyle LineStyle
        {
            get { return mLineStyle; }
            set { mLineStyle = value; }
        }

        /// <summary>
        /// Uses the center's name while the center is shown; otherwise joins the start and end
        /// names, e.g. "AB".
        /// </summary>
        public override string Name
        {
            get
            {
                if (ShowCenter)
                {
                    return Center.Name;
                }

                return Start.Name + End.Name;
            }
        }

        /// <summary>
        /// The setter moves EndAngle to StartAngle + value. The getter keeps returning the old
        /// sweep until CommitChanges recomputes it. The comparison is against that stored sweep.
        /// Example: start 1.0 and value 0.5 give an end of 1.5.
        /// </summary>
        public double Angle
        {
            get { return mdAngle; }
            set
            {
                if (mdAngle != value)
                {
                    EndAngle = StartAngle + value;
                }
            }
        }

        public bool IsSector
        {
            get { return mbIsSector; }
            set { mbIsSector = value; }
        }

        /// <summary>
        /// Base first, which recalculates connections and recommits dependents. The arc's own
        /// points are rebuilt after that.
        /// </summary>
        public override void CommitChanges()
        {
            base.CommitChanges();

            // Polar to Cartesian: center (0,0), radius 2 and start angle 0 put Start at (2,0).
            Start.X = Center.X + Radius * Math.Cos(StartAngle);
            Start.Y = Center.Y + Radius * Math.Sin(StartAngle);

            End.X = Center.X + Radius * Math.Cos(EndAngle);
            End.Y = Center.Y + Radius * Math.Sin(EndAngle);

            // Each radius line is pinned to the center and its arc end, then committed so its own
            // parts follow.
            RadiusStart.Start.X = Center.X;
            RadiusStart.Start.Y = Center.Y;
            RadiusStart.End.X = Start.X;
            RadiusStart.End.Y = Start.Y;
            RadiusStart.CommitChanges();

            RadiusEnd.Start.X = Center.X;
            RadiusEnd.Start.Y = Center.Y;
            RadiusEnd.End.X = End.X;
            RadiusEnd.End.Y = End.Y;
            RadiusEnd.CommitChanges();

            // Midpoint of the forward sweep. Example: start 5.5 and end 0.5 give an end of 6.783
            // after the wrap, so the middle is about 6.142, between the two ends.
            double dMiddle = StartAngle;
            double dEnd = EndAngle;
            if (dEnd < dMiddle)
            {
                dEnd += 2 * Math.PI;
            }

            dMiddle = (dMiddle + dEnd) / 2;

            RadiusPoint.X = Center.X + Radius * Math.Cos(dMiddle);
            RadiusPoint.Y = Center.Y + Radius * Math.Sin(dMiddle);

            // Same wrap for the sweep: 0.5 - 5.5 + 2π ≈ 1.283 rad. Equal start and end angles give
            // 0, not a full turn.
            double dAngle = EndAngle >= StartAngle
                                ? EndAngle - StartAngle
                                : EndAngle - StartAngle + 2 * Math.PI;

            mdAngle = dAngle;
            if (ShowAngle)
            {
                dAngle = Calc.GeometryTools.toDegree(dAngle);
                mAngleLabel.Text = FormatterUtil.formatAngle(dAngle);

                mAngleLabel.X = Start.X;
                mAngleLabel.Y = Start.Y;

                // The start angle, not the midpoint, aims the label. A negative start angle gets
                // one 2π added before snapping.
                dMiddle = StartAngle;
                if (dMiddle < 0)
                {
                    dMiddle += 2 * Math.PI;
                }

                // Snapped through snapAngleTo, then rounded to whole degrees. A result of exactly
                // 360 is folded to 0.
                dMiddle = GeometryTools.snapAngleTo(dMiddle, 45, 45);
                dMiddle = Math.Round(GeometryTools.toDegree(dMiddle));
                if (dMiddle == 360)
                {
                    dMiddle = 0;
                }

                mAngleLabel.AxisAngle = dMiddle;
            }
            else
            {
                mAngleLabel.Text = string.Empty;
            }
        }


        /// <summary>
        /// Builds a new list on each call, with the angle label first and then the center, start
        /// and end labels.
        /// </summary>
        public override List<GraphObject> Labels
        {
            get
            {
                List<GraphObject> laLabels = new List<GraphObject>();
                laLabels.Add(mAngleLabel);
                laLabels.Add(Center.Label);
                laLabels.Add(Start.Label);
                laLabels.Add(End.Label);
                return laLabels;
            }
        }

        /// <summary>
        /// Copies the defining center, angles, radius and flags, plus Start and End, which the next
        /// commit rewrites anyway. The ShowCenter setter also applies visibility to the copied
        /// center.
        /// </summary>
        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);

            ArcGraphObject lSource = aSource as ArcGraphObject;

            Center.Copy(lSource.Center);
            Start.Copy(lSource.Start);
            End.Copy(lSource.End);
            StartAngle = lSource.StartAngle;
            EndAngle = lSource.EndAngle;
            Radius = lSource.Radius;
            ShowCenter = lSource.ShowCenter;
            ShowAngle = lSource.ShowAngle;
            LineStyle = lSource.LineStyle;
            IsSector = lSource.IsSector;
        }

        protected override GraphObject NewInstance()
        {
            return new ArcGraphObject();
        }
    }
}
