/*
 * Models an ellipse by a center vertex, two semi-axis lengths and a rotation angle in radians. The
 * major and minor axis points and both foci are outputs, rewritten from those numbers on each
 * CommitChanges. The focal distance comes from GeometryTools.calcEllipseFocus and is laid off
 * along the major axis in both directions. ShowCenter toggles the center, its label and both axis
 * points; ShowFocus toggles the foci and their labels.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
    public class EllipseGraphObject : EnclosedGraphObject
    {
        private readonly VertexGraphObject mCenter;
        private readonly VertexGraphObject mFocus1;
        private readonly VertexGraphObject mFocus2;
        private readonly VertexGraphObject mMajorAxisPoint;
        private readonly VertexGraphObject mMinorAxisPoint;
        /// <summary>
        /// Rotation of the major axis in radians, since it goes straight into Math.Cos and
        /// Math.Sin.
        /// </summary>
        private double mdAngle;
        /// <summary>
        /// The semi-axis lengths are only stored. Nothing here orders them or checks their sign.
        /// </summary>
        private double mdMajorSemiAxis;
        private double mdMinorSemiAxis;
        private bool mbShowCenter = true;
        private bool mbShowFocus = true;

        public EllipseGraphObject()
        {
            // The center and both foci are marked IsPrinted here; the axis points are not.
            mCenter = new VertexGraphObject();
            mCenter.ShowCoordinates = false;
            mCenter.Name = string.Empty;
            mCenter.Label.AxisAngle = 270;
            mCenter.Owner = this;
            mCenter.IsPrinted = true;
            Parts.Add(mCenter);

            mFocus1 = new VertexGraphObject();
            mFocus1.ShowCoordinates = false;
            // The foci get fixed names. The center's name starts empty, so Name is empty until it
            // is set.
            mFocus1.Name = "F1";
            mFocus1.Label.AxisAngle = 270;
            mFocus1.Owner = this;
            mFocus1.IsPrinted = true;
            Parts.Add(mFocus1);

            mFocus2 = new VertexGraphObject();
            mFocus2.ShowCoordinates = false;
            mFocus2.Name = "F2";
            mFocus2.Label.AxisAngle = 270;
            mFocus2.Owner = this;
            mFocus2.IsPrinted = true;
            Parts.Add(mFocus2);

            mMajorAxisPoint = new VertexGraphObject();
            mMajorAxisPoint.ShowCoordinates = false;
            mMajorAxisPoint.Name = string.Empty;
            mMajorAxisPoint.Label.AxisAngle = 270;
            mMajorAxisPoint.Owner = this;
            Parts.Add(mMajorAxisPoint);

            mMinorAxisPoint = new VertexGraphObject();
            mMinorAxisPoint.ShowCoordinates = false;
            mMinorAxisPoint.Name = string.Empty;
            mMinorAxisPoint.Label.AxisAngle = 270;
            mMinorAxisPoint.Owner = this;
            Parts.Add(mMinorAxisPoint);
        }

        public VertexGraphObject Center
        {
            get { return mCenter; }
        }

        public VertexGraphObject Focus1
        {
            get { return mFocus1; }
        }

        public VertexGraphObject Focus2
        {
            get { return mFocus2; }
        }

        public VertexGraphObject MajorAxisPoint
        {
            get { return mMajorAxisPoint; }
        }

        public VertexGraphObject MinorAxisPoint
        {
            get { return mMinorAxisPoint; }
        }

        public double MajorSemiAxis
        {
            get { return mdMajorSemiAxis; }
            set { mdMajorSemiAxis = value; }
        }

        public double MinorSemiAxis
        {
            get { return mdMinorSemiAxis; }
            set { mdMinorSemiAxis = value; }
        }

        public double Angle
        {
            get { return mdAngle; }
            set { mdAngle = value; }
        }

        /// <summary>
        /// Hides the axis points with the center. The foci stay under ShowFocus.
        /// </summary>
        public bool ShowCenter
        {
            get { return mbShowCenter; }
            set
            {
                mbShowCenter = value;
                Center.Visible = value;
                Center.Label.Visible = value;
                MajorAxisPoint.Visible = value;
                MinorAxisPoint.Visible = value;
            }
        }

        public bool ShowFocus
        {
            get { return mbShowFocus; }
            set
            {
                mbShowFocus = value;
                Focus1.Visible = value;
                Focus1.Label.Visible = value;
                Focus2.Visible = value;
                Focus2.Label.Visible = value;
            }
        }

        public override string Name
        {
            get { return Center.Name; }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Ellipse; }
        }

        public override List<GraphObject> Labels
        {
            get
            {
                List<GraphObject> laLabels = new List<GraphObject>();
                laLabels.Add(Center.Label);
                laLabels.Add(Focus1.Label);
                laLabels.Add(Focus2.Label);
                laLabels.Add(MajorAxisPoint.Label);
                laLabels.Add(MinorAxisPoint.Label);
                return laLabels;
            }
        }

        /// <summary>
        /// Copies the vertices and the defining numbers. The axis points and foci are rewritten
        /// from Center, the semi-axes and Angle on the next commit.
        /// </summary>
        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);

            EllipseGraphObject lSource = aSource as EllipseGraphObject;

            Center.Copy(lSource.Center);
            Focus1.Copy(lSource.Focus1);
            Focus2.Copy(lSource.Focus2);
            MajorAxisPoint.Copy(lSource.MajorAxisPoint);
            MinorAxisPoint.Copy(lSource.MinorAxisPoint);
            FillAlpha = lSource.FillAlpha;
            ShowCenter = lSource.ShowCenter;
            ShowFocus = lSource.ShowFocus;
            MajorSemiAxis = lSource.MajorSemiAxis;
            MinorSemiAxis = lSource.MinorSemiAxis;
            Angle = lSource.Angle;
        }

        /// <summary>
        /// Base first. The derived vertices are then placed from the current center.
        /// </summary>
        public override void CommitChanges()
        {
            base.CommitChanges();

            //Calc the MajorAxisPoint
            MajorAxisPoint.X = Center.X + MajorSemiAxis*Math.Cos(Angle);
            // Example: center (0,0), Angle 0 and semi-axes 5 and 3 give a major point at (5,0).
            // The minor point lands at about (0,3), a quarter turn ahead.
            MajorAxisPoint.Y = Center.Y + MajorSemiAxis*Math.Sin(Angle);

            //Calc the MinorAxisPoint
            MinorAxisPoint.X = Center.X + MinorSemiAxis*Math.Cos(Angle + Math.PI/2);
            MinorAxisPoint.Y = Center.Y + MinorSemiAxis*Math.Sin(Angle + Math.PI/2);

            //Calc focus
            double dFocus = GeometryTools.calcEllipseFocus(MajorSemiAxis, MinorSemiAxis);

            // Focus1 lies on the major-axis point's side, and Focus2 is opposite by adding π. A
            // focal distance d with Angle 0 gives (d,0) and (-d,0) around the center.
            Focus1.X = Center.X + dFocus*Math.Cos(Angle);
            Focus1.Y = Center.Y + dFocus*Math.Sin(Angle);

            Focus2.X = Center.X + dFocus*Math.Cos(Angle + Math.PI);
            Focus2.Y = Center.Y + dFocus*Math.Sin(Angle + Math.PI);
        }

        protected override GraphObject NewInstance()
        {
            return new EllipseGraphObject();
        }
    }
}
