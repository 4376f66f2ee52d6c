/*
 * Models an angle as a vertex joined to two handle points by two sides that stop at their ends,
 * plus a text label, and registers all of them as owned parts. CommitChanges recommits every part
 * and then derives two results from the current coordinates. The first is which quarter around the
 * vertex the two sides leave free, which decides where the vertex's own label is aimed. The second
 * is the angle swept from handle 1 to handle 2, which the angle label shows as text while
 * ShowAngleValue is on. The displayed name reads handle 2, vertex, handle 1.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Painters;

namespace Geometry.Core.Model
{
    public class AngleGraphObject : StrokedGraphObject
    {
        /// <summary>
        /// Each quarter is a single bit, so any set of quarters fits in one uint. The value 15 has
        /// all four bits set.
        /// </summary>
        private const uint QUARTER_1 = 1;
        private const uint QUARTER_2 = 2;
        private const uint QUARTER_3 = 4;
        private const uint QUARTER_4 = 8;

        private readonly LabelGraphObject mAngleLabel;
        private readonly VertexGraphObject mAnglePoint;
        private readonly VertexGraphObject mHandlePoint1;
        private readonly VertexGraphObject mHandlePoint2;
        private readonly PolygonSideGraphObject mHandleSide1;
        private readonly PolygonSideGraphObject mHandleSide2;
        /// <summary>
        /// Defaults to true in the constructor, so a new angle shows its value.
        /// </summary>
        private bool mbShowAngleValue;
        private double mdAngleValue;
        private int miAngleMarks;

        /// <summary>
        /// Builds the parts and adds them to Parts. Both sides use mAnglePoint as their Start, so
        /// moving the vertex moves both sides. The handle names start empty, so Name is just "A"
        /// until they are set.
        /// </summary>
        public AngleGraphObject()
        {
            //Points
            mAnglePoint = new VertexGraphObject();
            mAnglePoint.ShowCoordinates = false;
            mAnglePoint.Name = "A";
            mAnglePoint.Owner = this;
            Parts.Add(mAnglePoint);

            mHandlePoint1 = new VertexGraphObject();
            mHandlePoint1.Name = string.Empty;
            mHandlePoint1.ShowCoordinates = false;
            mHandlePoint1.Owner = this;
            Parts.Add(mHandlePoint1);

            mHandlePoint2 = new VertexGraphObject();
            mHandlePoint2.Name = string.Empty;
            mHandlePoint2.ShowCoordinates = false;
            mHandlePoint2.Owner = this;
            Parts.Add(mHandlePoint2);
            //Handles

            mHandleSide1 = new PolygonSideGraphObject();
            mHandleSide1.Start = mAnglePoint;
            mHandleSide1.End = mHandlePoint1;
            mHandleSide1.IsStartExtended = false;
            mHandleSide1.IsEndExtended = false;
            mHandleSide1.ShowLength = false;
            mHandleSide1.Owner = this;
            Parts.Add(mHandleSide1);

            mHandleSide2 = new PolygonSideGraphObject();
            mHandleSide2.Start = mAnglePoint;
            mHandleSide2.End = mHandlePoint2;
            mHandleSide2.IsStartExtended = false;
            mHandleSide2.IsEndExtended = false;
            mHandleSide2.ShowLength = false;
            mHandleSide2.Owner = this;
            Parts.Add(mHandleSide2);

            //Label
            mAngleLabel = new LabelGraphObject();
            mAngleLabel.Owner = this;
            Parts.Add(mAngleLabel);

            mbShowAngleValue = true;
            miAngleMarks = 1;
        }

        public VertexGraphObject AnglePoint
        {
            get { return mAnglePoint; }
        }


        public VertexGraphObject HandlePoint1
        {
            get { return mHandlePoint1; }
        }


        public VertexGraphObject HandlePoint2
        {
            get { return mHandlePoint2; }
        }


        public PolygonSideGraphObject HandleSide1
        {
            get { return mHandleSide1; }
        }


        public PolygonSideGraphObject HandleSide2
        {
            get { return mHandleSide2; }
        }


        public bool ShowAngleValue
        {
            get { return mbShowAngleValue; }
            set
            {
                // Only a real change calls CommitChanges, which either rebuilds the label text or
                // clears it.
                if (mbShowAngleValue != value)
                {
                    mbShowAngleValue = value;
                    CommitChanges();
                }
            }
        }


        public int AngleMarkCount
        {
            get { return miAngleMarks; }
            // Only stores the count. Nothing is recalculated or recommitted here.
            set { miAngleMarks = value; }
        }


        /// <summary>
        /// Measured in degrees and written only by CommitChanges. It reflects the points as they
        /// were at the last commit and is 0 before the first one.
        /// </summary>
        public double AngleValue
        {
            get { return mdAngleValue; }
        }


        public LabelGraphObject AngleLabel
        {
            get { return mAngleLabel; }
        }


        public override string Name
        {
            // Example: handles named "B" and "C" with vertex "A" give "CAB".
            get { return HandlePoint2.Name + AnglePoint.Name + HandlePoint1.Name; }
        }

        /// <summary>
        /// Base first, so connections and dependents are handled. Then every part is recommitted
        /// before any value is derived from their coordinates.
        /// </summary>
        public override void CommitChanges()
        {
            base.CommitChanges();

            mAnglePoint.CommitChanges();
            mHandlePoint1.CommitChanges();
            mHandlePoint2.CommitChanges();

            mHandleSide1.CommitChanges();
            mHandleSide2.CommitChanges();

            mAngleLabel.CommitChanges();

            // The angle label is anchored on the vertex itself. Only the vertex label's aim
            // changes below.
            mAngleLabel.X = AnglePoint.X;
            mAngleLabel.Y = AnglePoint.Y;

            double dLabelAngle = 0.0;

            // Starts with all four quarters free. Each side then clears the quarter it points
            // into, as seen from the vertex.
            uint uQuarter = 15;

            uQuarter &= ~getQuarterMask(mAnglePoint, mHandlePoint1);
            uQuarter &= ~getQuarterMask(mAnglePoint, mHandlePoint2);

            // Picks the first free quarter in the order 1, 2, 3. Example: handle 1 up-right (mask
            // 1) and handle 2 up-left (mask 2) give 15 & ~1 & ~2 = 12. Bits 1 and 2 are clear and
            // bit 4 is set, so the label aims at 225.
            if ((uQuarter & QUARTER_1) != 0)
            {
                dLabelAngle = 45.0;
            }
            else if ((uQuarter & QUARTER_2) != 0)
            {
                dLabelAngle = 135.0;
            }
            else if ((uQuarter & QUARTER_3) != 0)
            {
                dLabelAngle = 225.0;
            }
            else
            {
                dLabelAngle = 315.0;
            }

            // This aims the vertex's label, not mAngleLabel, into the free quarter so it does not
            // sit on a side.
            AnglePoint.Label.AxisAngle = dLabelAngle;

            mdAngleValue = 0;

            double dStartSegmentAngle = GeometryTools.calcSegmentAngle2(mAnglePoint, mHandlePoint1);
            double dEndSegmentAngle = GeometryTools.calcSegmentAngle2(mAnglePoint, mHandlePoint2);
            // Converts the radian difference to degrees. Example: handle 1 at 90° and handle 2 at
            // 30° give -60, which the next step turns into 300.
            mdAngleValue = (dEndSegmentAngle - dStartSegmentAngle) * 180 / Math.PI;

            if (mdAngleValue < 0)
            {
                mdAngleValue = 360 + mdAngleValue;
            }

            // When the value is hidden, the label keeps its position but gets empty text.
            if (ShowAngleValue)
            {
                mAngleLabel.Text = FormatterUtil.formatAngle(mdAngleValue);
            }
            else
            {
                mAngleLabel.Text = string.Empty;
            }
        }

        /// <summary>
        /// Sorts the direction from start to end into a quarter. Ties count as "not less": a point
        /// straight right, straight up or on the vertex gives QUARTER_1, straight left gives
        /// QUARTER_2, and straight down gives QUARTER_4.
        /// </summary>
        private uint getQuarterMask(PointGraphObject aPointStart, PointGraphObject aPointEnd)
        {
            if ((aPointEnd.X >= aPointStart.X) && (aPointEnd.Y >= aPointStart.Y))
            {
                return QUARTER_1;
            }

            if ((aPointEnd.X < aPointStart.X) && (aPointEnd.Y >= aPointStart.Y))
            {
                return QUARTER_2;
            }

            if ((aPointEnd.X < aPointStart.X) && (aPointEnd.Y < aPointStart.Y))
            {
                return QUARTER_3;
            }

            return QUARTER_4;
        }


        /// <summary>
        /// Builds a new list on each call: the vertex label, the two handle labels, then the angle
        /// label.
        /// </summary>
        public override List<GraphObject> Labels
        {
            get
            {
                List<GraphObject> laLabels = new List<GraphObject>();
                laLabels.Add(mAnglePoint.Label);
                laLabels.Add(mHandlePoint1.Label);
                laLabels.Add(mHandlePoint2.Label);
                laLabels.Add(mAngleLabel);
                return laLabels;
            }
        }

        /// <summary>
        /// Copies the mark count first. The ShowAngleValue setter may commit at once, before the
        /// points are copied. The angle value and label text are not copied and are rebuilt by the
        /// next CommitChanges.
        /// </summary>
        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            AngleGraphObject lSource = aSource as AngleGraphObject;

            AngleMarkCount = lSource.AngleMarkCount;
            ShowAngleValue = lSource.ShowAngleValue;
            AnglePoint.Copy(lSource.AnglePoint);
            HandlePoint1.Copy(lSource.HandlePoint1);
            HandlePoint2.Copy(lSource.HandlePoint2);
            HandleSide1.Copy(lSource.HandleSide1);
            HandleSide2.Copy(lSource.HandleSide2);
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Angle; }
        }

        /// <summary>
        /// Supplies the empty instance that Clone fills through Copy.
        /// </summary>
        protected override GraphObject NewInstance()
        {
            return new AngleGraphObject();
        }
    }
}
