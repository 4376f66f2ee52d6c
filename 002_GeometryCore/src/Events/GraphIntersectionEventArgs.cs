/*
 * Event data for an intersection request. It holds a logical-coordinate position and the objects
 * involved there. Both coordinates and the list are fixed at construction, and the list reference
 * is returned as given.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Model;

namespace Geometry.Core.Events
{
    public class GraphIntersectionEventArgs : EventArgs
    {
        private readonly List<GraphObject> maObjects;
        private readonly double mdLogicalX;
        private readonly double mdLogicalY;

        public GraphIntersectionEventArgs( double adLogicalX, double adLogicalY, List<GraphObject> aObjects)
		{
			maObjects = aObjects;
			mdLogicalX = adLogicalX;
			mdLogicalY = adLogicalY;
		}

        public double getLogicalX()
        {
            return mdLogicalX;
        }

        public double getLogicalY()
        {
            return mdLogicalY;
        }

        public List<GraphObject> getObjects()
        {
            return maObjects;
        }
    }
}
