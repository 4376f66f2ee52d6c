using System;

using Geometry.Core.Model;

namespace Geometry.Core.Events
{
    /// <summary>
    /// Event data carrying the object that was constructed.
    /// </summary>
    public class ObjectConstructionEventArgs : EventArgs
    {
        private readonly GraphObject mObject;

        public ObjectConstructionEventArgs(GraphObject aObject)
        {
            mObject = aObject;
        }

        public GraphObject Object()
        {
            return mObject;
        }
    }
}
