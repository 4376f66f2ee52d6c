/*
 * A three-vertex polygon with a triangle kind and a cached incenter. The incenter is computed on
 * first read and dropped on every commit, so the next read reflects the committed vertices.
 */
using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
    public class TriangleGraphObject : PolygonGraphObject
    {
        /// <summary>
        /// A null value means no incenter is cached yet.
        /// </summary>
        private Point mIncenter;
        private TriangleType mKind = TriangleType.Default;
      
        /// <summary>
        /// Passes 3 to the polygon base, which creates three vertices and three sides.
        /// </summary>
        public TriangleGraphObject()
            : base(3)
        {
            mKind = TriangleType.Default;
        }

        public TriangleType Kind
        {
            get { return mKind; }
            set { mKind = value; }
        }

        public Point Incenter
        {
            get
            {
                // Moving vertices without a commit leaves any cached incenter in place.
                if (mIncenter == null)
                {
                    mIncenter = GeometryTools.calcTriangleIncenter(this);
                }
                return mIncenter;
            }
        }

        // PolygonGraphObject
        public override void CommitChanges()
        {
            // The cache is cleared before the base commit, so nothing reads an incenter computed
            // from the old vertices.
            mIncenter = null;
            base.CommitChanges();
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Triangle; }
        }

        protected override GraphObject NewInstance()
        {
            return new TriangleGraphObject();
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            TriangleGraphObject lValue = (aSource is TriangleGraphObject) ? (TriangleGraphObject)aSource : null;
            // Only Kind is copied here; the incenter is left to be computed again.
            Kind = lValue.Kind;
        }
    }
}
