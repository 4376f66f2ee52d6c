/*
 * A regular polygon defined by a Center point and an Origin point. Origin fixes both the radius
 * and the position of the first vertex. Each commit places all vertices evenly on that circle,
 * then lets the polygon base commit the sides and place the labels. Center and Origin are extra
 * parts beyond the vertices and sides.
 */
using Geometry.Core.Calc;
using System;

namespace Geometry.Core.Model
{

    public class RegularPolygonGraphObject : PolygonGraphObject
    {
        private readonly VertexGraphObject mCenter;
        private readonly VertexGraphObject mOrigin;
        private bool mbShowVertexControl = true;
        public static bool VertexControlEnabled = true;

        public RegularPolygonGraphObject(int aiVertexCount)
            : base(aiVertexCount)
        {
            // Center and Origin are added to Parts after the base has added the vertices and
            // sides.
            mCenter = new VertexGraphObject();
            mCenter.Name = string.Empty;
            mCenter.ShowCoordinates = false;
            mCenter.Owner = this;
            Parts.Add(mCenter);

            mOrigin = new VertexGraphObject();
            mOrigin.Name = string.Empty;
            mOrigin.ShowCoordinates = false;
            mOrigin.Owner = this;
            Parts.Add(mOrigin);
        }

        public VertexGraphObject Center
        {
            get { return mCenter; }
        }

        public VertexGraphObject Origin
        {
            get { return mOrigin; }
        }

        public bool ShowVertexControl
        {
            get { return mbShowVertexControl; }
            set { mbShowVertexControl = value; }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.RegularPolygon; }
        }

        public override void CommitChanges()
        {
            // Consecutive vertices are 2π/n apart; n = 4 gives π/2.
            double lfRotationAngle = 2 * Math.PI / VertexCount;
            double lfRadius = GeometryTools.pointDistance(Center, Origin);
            double lfPointAngle = GeometryTools.calcSegmentAngle2(Center, Origin);
            for (int i = 0; i < VertexCount; i++)
            {
                // Vertex 0 lands on Origin. For example, center (0,0) and origin (1,0) with four
                // vertices give about (1,0), (0,1), (-1,0) and (0,-1).
                Vertices[i].X = Center.X + lfRadius * Math.Cos(lfPointAngle);
                Vertices[i].Y = Center.Y + lfRadius * Math.Sin(lfPointAngle);
                lfPointAngle += lfRotationAngle;
            }

            // The base commit runs after the vertices are placed, so sides and labels use the new
            // positions.
            base.CommitChanges();
        }

        protected override GraphObject NewInstance()
        {
            return new RegularPolygonGraphObject(VertexCount);
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            RegularPolygonGraphObject lValue = (aSource is RegularPolygonGraphObject) ? (RegularPolygonGraphObject)aSource : null;
            // Center and Origin are copied into this object's own points rather than shared with
            // the source.
            Center.Copy(lValue.Center);
            Origin.Copy(lValue.Origin);
            ShowVertexControl = lValue.ShowVertexControl;
        }

    }

}
