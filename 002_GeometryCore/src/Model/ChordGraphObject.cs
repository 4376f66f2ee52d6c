/*
 * A line segment used as a circle's chord. When its Owner is a CircleGraphObject, CommitChanges
 * places both ends on that circle at AngleStart and AngleEnd, in radians, before the usual line
 * commit. With any other owner the ends stay where they are.
 */
using System;

using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
    public class ChordGraphObject : LineGraphObject
    {
        private double mdAngleEnd;
        private double mdAngleStart;

        /// <summary>
        /// Drawn as a plain segment: not extended either way, no coordinates, empty end labels and
        /// no length.
        /// </summary>
        public ChordGraphObject()
        {
            IsStartExtended = false;
            IsEndExtended = false;
            Start.ShowCoordinates = false;
            Start.Label.Text = string.Empty;
            End.ShowCoordinates = false;
            End.Label.Text = string.Empty;
            ShowLength = false;
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.ChordLine; }
        }

        public double AngleStart
        {
            get { return mdAngleStart; }
            set { mdAngleStart = value; }
        }

        public double AngleEnd
        {
            get { return mdAngleEnd; }
            set { mdAngleEnd = value; }
        }

        /// <summary>
        /// False unless the owner is a circle. Otherwise the segment length is compared with twice
        /// the radius through compareNumbers; e.g. radius 3 and length 6 give true.
        /// </summary>
        public bool IsDiameter
        {
            get
            {
                CircleGraphObject lCircle = Owner as CircleGraphObject;
                if (lCircle == null)
                {
                    return false;
                }

                double dSegmentLength = GeometryTools.lengthSegment(this);
                return GeometryTools.compareNumbers(dSegmentLength, lCircle.Radius*2);
            }
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            ChordGraphObject lSource = aSource as ChordGraphObject;
            AngleStart = lSource.AngleStart;
            AngleEnd = lSource.AngleEnd;
        }

        /// <summary>
        /// Example: center (1,1), radius 2, AngleStart 0 and AngleEnd π give ends at (3,1) and
        /// about (-1,1).
        /// </summary>
        public override void CommitChanges()
        {
            CircleGraphObject lCircle = Owner as CircleGraphObject;
            if (lCircle != null)
            {
                Start.X = lCircle.Center.X + lCircle.Radius*Math.Cos(AngleStart);
                Start.Y = lCircle.Center.Y + lCircle.Radius*Math.Sin(AngleStart);

                End.X = lCircle.Center.X + lCircle.Radius*Math.Cos(AngleEnd);
                End.Y = lCircle.Center.Y + lCircle.Radius*Math.Sin(AngleEnd);
            }
            base.CommitChanges();
        }

        protected override GraphObject NewInstance()
        {
            return new ChordGraphObject();
        }
    }
}
