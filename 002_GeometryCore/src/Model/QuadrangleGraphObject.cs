/*
 * A polygon fixed at four vertices, with a quadrangle kind that is copied along with it.
 */
namespace Geometry.Core.Model
{
    public class QuadrangleGraphObject : PolygonGraphObject
    {
        private QuadrangleType mKind = QuadrangleType.Default;

        /// <summary>
        /// Passes 4 to the polygon base, which creates four vertices and four closing sides.
        /// </summary>
        public QuadrangleGraphObject()
            : base(4)
        {
        }

        public QuadrangleType Kind
        {
            get { return mKind; }
            set { mKind = value; }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Quadrangle; }
        }

        protected override GraphObject NewInstance()
        {
            // Clones start as four-vertex quadrangles of the default kind until Copy fills them.
            return new QuadrangleGraphObject();
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            QuadrangleGraphObject lValue = (aSource is QuadrangleGraphObject) ? (QuadrangleGraphObject)aSource : null;
            Kind = lValue.Kind;
        }
    }
}
