/*
 * A line drawn from a polygon vertex. It is a median to the midpoint of a side, an altitude to the
 * foot of the perpendicular on a side's line, or an angle bisector, depending on Kind. The
 * geometry is recomputed in CommitChanges only while Vertex and Owner are both set. The start
 * always sits on the vertex.
 */
using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
    public class PolygonLineGraphObject : LineGraphObject
    {
        private PolygonLineType mKind;

        /// <summary>
        /// Endpoint labels, coordinates, extensions and length display are all off, so only the
        /// bare segment shows.
        /// </summary>
        public PolygonLineGraphObject()
        {
            Start.Label.Text = string.Empty;
            Start.ShowCoordinates = false;
            End.Label.Text = string.Empty;
            End.ShowCoordinates = false;
            IsStartExtended = false;
            IsEndExtended = false;
            ShowLength = false;
        }

        public PolygonLineType Kind
        {
            get { return mKind; }
            set { mKind = value; }
        }

        public VertexGraphObject Vertex { get; set; }

        public PolygonSideGraphObject Side { get; set; }

        // LineGraphObject

        public override void CommitChanges()
        {
            base.CommitChanges();
            // Without a vertex and an owner the line keeps whatever endpoints it already had.
            if ((Vertex != null) && (Owner != null))
            {
                Start.X = Vertex.X;
                Start.Y = Vertex.Y;

                switch (Kind)
                {
                    case PolygonLineType.Median:
                        // Median and altitude need a Side; the bisector is computed from the owner
                        // polygon alone.
                        if (Side != null)
                        {
                            calcMedian();
                        }
                        break;

                    case PolygonLineType.Altitude:
                        if (Side != null)
                        {
                            calcAltitude();
                        }
                        break;

                    case PolygonLineType.Bisector:
                        calcBisector();
                        break;
                }
            }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.PolygonLine; }
        }

        protected override GraphObject NewInstance()
        {
            return new PolygonLineGraphObject();
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            PolygonLineGraphObject lValue = (aSource is PolygonLineGraphObject) ? (PolygonLineGraphObject)aSource : null;
            // Only Kind is copied here; Vertex and Side are not.
            Kind = lValue.Kind;
        }

        private void calcMedian()
        {
            // For a side from (0,0) to (4,2), the median ends at (2,1).
            End.X = (Side.Start.X + Side.End.X)/2.0;
            End.Y = (Side.Start.Y + Side.End.Y)/2.0;
        }

        private void calcAltitude()
        {
            // The foot is found on the infinite line through the side, so it can fall outside the
            // segment itself.
            LineEquation equation1 = GeometryTools.lineEquationPoints(Side.Start, Side.End);
            LineEquation equation2 = GeometryTools.normalEquation(equation1, Vertex.X, Vertex.Y);
            Point point = GeometryTools.lineIntersection(equation1, equation2);
            End.X = point.X;
            End.Y = point.Y;
        }

        private void calcBisector()
        {
            Point point = GeometryTools.calcBisectorEnd(Owner as PolygonGraphObject, Vertex);
            if (point != null)
            {
                End.X = point.X;
                End.Y = point.Y;
            }
            // The line is hidden whenever no bisector end is found, and it keeps its old End in
            // that case.
            Visible = (point != null) ? true : false;
        }
    }
}
