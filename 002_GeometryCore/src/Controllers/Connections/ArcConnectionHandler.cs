/*
 * Adapts ConnectionHandler to arcs: an existing Arc2Object connection is the similar one to reuse
 * or break, and a new link is built as an Arc2ObjectConnection.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Controllers.Connections {
    public class ArcConnectionHandler : ConnectionHandler
    {
        public ArcConnectionHandler()
        {
        }

        protected override bool IsSimilarConnection(GraphObjectConnection aConnection) 
        {
	        return (aConnection.Type == GraphObjectConnectionType.Arc2Object);
        }

        protected override GraphObjectConnection CreateConnection(GraphObject aMasterObject)
        {
            return new Arc2ObjectConnection();
        }
    }
}
