/*
 * A polygon side: a segment not extended past its endpoints, carrying a count of marks that is
 * copied along with it.
 */
namespace Geometry.Core.Model
{
    public class PolygonSideGraphObject : LineGraphObject
    {
        private int miMarksCount;
        
        public PolygonSideGraphObject()
        {
            IsStartExtended = false;
            IsEndExtended = false;
        }

        /// <summary>
        /// The value is stored without any range check.
        /// </summary>
        public int MarksCount
        {
            get { return miMarksCount; }
            set { miMarksCount = value; }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Side; }
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            // Copy needs the source to be a side as well, since the count is read from it.
            PolygonSideGraphObject lValue = (aSource is PolygonSideGraphObject) ? (PolygonSideGraphObject)aSource : null;
            MarksCount = lValue.MarksCount;
        }

        protected override GraphObject NewInstance()
        {
            return new PolygonSideGraphObject();
        }
    }

}
