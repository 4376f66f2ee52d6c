/*
 * Event data for selecting an object at a local position. It can also name a sub-part of the
 * object that was hit.
 */
using System;

using Geometry.Core.Model;

namespace Geometry.Core.Events
{
    public class GraphSelectionEventArgs : EventArgs
    {
        private readonly GraphObject mObject;
        private readonly double mdLocalX;
        private readonly double mdLocalY;

        /// <summary>
        /// objectPart defaults to null, so callers that hit the whole object can omit it.
        /// </summary>
        public GraphSelectionEventArgs(GraphObject aObject, double adLocalX, double adLocalY, GraphObject objectPart=null)
        {
            mObject = aObject;
            mdLocalX = adLocalX;
            mdLocalY = adLocalY;
	        ObjectPart = objectPart;
        }

        public GraphObject graphObject()
        {
            return mObject;
        }

        public double getLocalX()
        {
            return mdLocalX;
        }

        public double getLocalY()
        {
            return mdLocalY;
        }

        /// <summary>
        /// Unlike the other values, this one has a public setter, so handlers can change it after
        /// construction.
        /// </summary>
        public GraphObject ObjectPart { get; set; }
    }
}
