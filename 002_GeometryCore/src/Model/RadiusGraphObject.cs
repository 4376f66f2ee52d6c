/*
 * A radius of a circle. When owned by a circle, each commit rebuilds it from the circle's center
 * to the rim at the stored Angle. Endpoint labels, extensions and length display are turned off.
 */
using System;

namespace Geometry.Core.Model
{
    public class RadiusGraphObject : LineGraphObject
    {
        /// <summary>
        /// The angle in radians, since it feeds Math.Cos and Math.Sin directly.
        /// </summary>
        private double mdAngle;
    
        public RadiusGraphObject()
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
            get { return GraphObjectType.RadiusLine; }
        }

        public double Angle
        {
            get { return mdAngle; }
            set { mdAngle = value; }
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            RadiusGraphObject lValue = (aSource is RadiusGraphObject) ? (RadiusGraphObject)aSource : null;
            Angle = lValue.Angle;
        }

        /// <summary>
        /// The endpoints are set before the base commit runs, so the base works with the new
        /// positions. For example, center (1,1), radius 2 and angle π/2 give an end of (1,3).
        /// Without a circle owner the endpoints stay unchanged.
        /// </summary>
        public override void CommitChanges()
        {
            CircleGraphObject lOwner = Owner as CircleGraphObject;
            if (lOwner != null)
            {
                Start.X = lOwner.Center.X;
                Start.Y = lOwner.Center.Y;
                End.X = Start.X + lOwner.Radius * Math.Cos(Angle);
                End.Y = Start.Y + lOwner.Radius * Math.Sin(Angle);
            }
            base.CommitChanges();
        }

        protected override GraphObject NewInstance()
        {
            return new RadiusGraphObject();
        }
    }
}
