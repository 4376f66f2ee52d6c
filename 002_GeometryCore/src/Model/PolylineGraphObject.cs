/*
 * Represents a polyline as a polygon whose last side is hidden, so only the chain between
 * consecutive vertices shows.
 */
namespace Geometry.Core.Model
{
	public class PolylineGraphObject : PolygonGraphObject
	{

		public PolylineGraphObject(int vertexCount) : base(vertexCount)
		{
		}
		public override GraphObjectType Type 
		{
            get
            {
                return GraphObjectType.Polyline;
            } // get
		} // Type
		public override int VertexCount 
		{
            get
            {
                return base.VertexCount;
            } // get

            set
            {
                base.VertexCount = value;

                // Every side except the last is shown; for example, 4 vertices give sides 0–2
                // visible and side 3 hidden.
                for (int i = 0; i < VertexCount - 1; i++)
                    Sides[i].Visible = true;
                if (VertexCount > 0)
                    Sides[VertexCount - 1].Visible = false;
            } // set
		} // VertexCount

        public bool HasAngle(VertexGraphObject v)
        {
            int index = Vertices.IndexOf(v);
            // True only for interior vertices. The first vertex, the last vertex, or one not in
            // the list (index -1) has no angle.
            return index > 0 && index < Vertices.Count - 1;
        }
		
		protected override GraphObject NewInstance()
        {
            return new PolylineGraphObject(VertexCount);
        }
	}
}
