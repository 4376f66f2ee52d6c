/*
 * Adapts ConnectionHandler to fixed tangents: TangentLineFixed connections count as similar ones
 * to keep or break, and a new link is a TangentLineFixedConnection whatever master is passed.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Controllers.Connections {
    public class FixedTangentConnectionHandler : ConnectionHandler
    {
        public FixedTangentConnectionHandler()
        {
        }

        protected override bool IsSimilarConnection(GraphObjectConnection aConnection) 
        {
	        return (aConnection.Type == GraphObjectConnectionType.TangentLineFixed);
        }

        protected override GraphObjectConnection CreateConnection(GraphObject aMasterObject)
        {
            return new TangentLineFixedConnection();
        }
    }
}
