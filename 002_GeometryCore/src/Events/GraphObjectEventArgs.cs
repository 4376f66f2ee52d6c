using Geometry.Core.Model;
using System;

namespace Geometry.Core.Events
{
    /// <summary>
    /// Event args base for object-related events of GraphPaper
    /// </summary>
    public class GraphObjectEventArgs: EventArgs
    {
        /// <summary>
        /// Create instance
        /// </summary>
        /// <param name="obj">Graph object</param>
        public GraphObjectEventArgs(GraphObject obj)
        {
            // Object is read-only after construction, so handlers all see the same object.
            Object = obj;
        }

        /// <summary>
        /// Generic graph object event args properties
        /// </summary>
        public GraphObject Object { get; private set; }
    }
}
