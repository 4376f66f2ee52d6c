/*
 * Holds a pair of graph objects whose crossing is of interest; the constructor stores them as
 * given, and both fields stay public and writable.
 */
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Controllers.Tools;

namespace Geometry.Core.Controllers.Tools {
    public class GraphObjectIntersection
    {
        public GraphObject object1 = null;
        public GraphObject object2 = null;

        public GraphObjectIntersection(GraphObject aObj1, GraphObject aObj2)
        {
            this.object1 = aObj1;
            this.object2 = aObj2;
        }
    }
}
