/*
 * Adapts ConnectionHandler to triangle incircles: a TriangleIncircle connection on the target
 * counts as similar, and a new link is a TriangleIncircleConnection regardless of the master.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Controllers.Connections {
    public class IncircleConnectionHandler : ConnectionHandler
    {
        public IncircleConnectionHandler()
        {
        }

        protected override bool IsSimilarConnection(GraphObjectConnection aConnection) 
        {
	        return (aConnection.Type == GraphObjectConnectionType.TriangleIncircle);
        }

        protected override GraphObjectConnection CreateConnection(GraphObject aMasterObject)
        {
            return new TriangleIncircleConnection();
        }
    }
}
