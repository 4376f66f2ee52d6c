/*
 * Declares VertexControl, built from a regular polygon object and a graph paper.
 */
using Geometry.Core.Model;

namespace Geometry.Core.UI
{
    public class VertexControl
    {
        public VertexControl(RegularPolygonGraphObject aPolygon, GraphPaper aPaper)
        {
        }
    }
}
