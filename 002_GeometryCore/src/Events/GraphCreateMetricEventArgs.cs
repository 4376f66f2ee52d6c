/*
 * Event data for creating a metric from the current selection. It hands back the selected objects
 * and a separate list of points, and returns the given list references without copying them.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Model;

namespace Geometry.Core.Events
{
    public class GraphCreateMetricEventArgs : EventArgs
    {
        private readonly List<GraphObject> mObjects;
        private readonly List<Point> mPoints;

        public GraphCreateMetricEventArgs(List<GraphObject> aObjects, List<Point> aPoints)
		{
			mObjects = aObjects;
			mPoints = aPoints;
		}

        public List<GraphObject> getSelectedObjects()
        {
            return mObjects;
        }

        public List<Point> getSelectedObjectsPoints()
        {
        	return mPoints;
        }
    }
}
