/*
 * Holds per-touch state for a measuring tool: the touch position, an optional pair of intersected
 * objects, the objects under the point, a measurements view and the touch id.
 */
using System.Collections.Generic;

using Geometry.Core.Controllers.Tools;
using Geometry.Core.Model;
using Geometry.Core.UI;

namespace Geometry.Core.Controllers.Tools {
    public class MeasureToolTouchMeta
    {
        public Point location = new Point(0, 0);
        public GraphObjectIntersection intersection = null;
        public List<GraphObject> objectsAtPoint;
        public INativeMeasurementsView tooltip = null;
        public int touchID;
    }
}
