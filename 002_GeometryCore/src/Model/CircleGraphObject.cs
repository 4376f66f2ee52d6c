/*
 * Models a circle as a center vertex plus a radius point. The radius is not stored; it is always
 * measured as the distance between the two, so dragging either vertex changes it. ShowCenter shows
 * or hides the center, its label and the radius point together. Only the center's label is
 * reported among Labels.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
    public class CircleGraphObject : EnclosedGraphObject
    {
        private readonly VertexGraphObject mCenter;
        private readonly VertexGraphObject mRadiusPoint;
        private bool mbShowCenter = true;

        public CircleGraphObject()
        {
            mCenter = new VertexGraphObject();
            mCenter.ShowCoordinates = false;
            mCenter.Name = "O";
            mCenter.Label.AxisAngle = 270;
            mCenter.Owner = this;
            mCenter.IsPrinted = true;
            Parts.Add(mCenter);

            mRadiusPoint = new VertexGraphObject();
            mRadiusPoint.ShowCoordinates = false;
            mRadiusPoint.Name = string.Empty;
            mRadiusPoint.Owner = this;
            Parts.Add(mRadiusPoint);
        }


        public override string Name
        {
            get { return Center.Name; }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Circle; }
        }


        public VertexGraphObject Center
        {
            get { return mCenter; }
        }


        public VertexGraphObject RadiusPoint
        {
            get { return mRadiusPoint; }
        }

        /// <summary>
        /// Setting a different radius moves the radius point onto the horizontal through the
        /// center, whatever direction it had before; e.g. center (2,3) and value 5 give (7,3).
        /// Setting the current value leaves it untouched.
        /// </summary>
        public double Radius
        {
            get { return GeometryTools.pointDistance(Center, mRadiusPoint); }
            set
            {
                if (value != Radius)
                {
                    RadiusPoint.X = Center.X + value;
                    RadiusPoint.Y = Center.Y;
                }
            }
        }

        public bool ShowCenter
        {
            get { return mbShowCenter; }
            set
            {
                mbShowCenter = value;
                Center.Visible = value;
                Center.Label.Visible = value;
                RadiusPoint.Visible = value;
            }
        }


        public override List<GraphObject> Labels
        {
            get
            {
                List<GraphObject> laLabels = new List<GraphObject>();
                laLabels.Add(Center.Label);
                return laLabels;
            }
        }

        #region GraphObject implementations

        protected override GraphObject NewInstance()
        {
            return new CircleGraphObject();
        }

        /// <summary>
        /// Copying both vertices carries the radius too, since the radius is measured from them.
        /// </summary>
        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);

            CircleGraphObject lSource = aSource as CircleGraphObject;

            Center.Copy(lSource.Center);
            RadiusPoint.Copy(lSource.RadiusPoint);
            ShowCenter = lSource.ShowCenter;
        }

        /// <summary>
        /// Only the center is recommitted here. The radius point is not.
        /// </summary>
        public override void CommitChanges()
        {
            base.CommitChanges();

            Center.CommitChanges();
        }

        #endregion
    }
}
