/*
 * Plugs angle-bisector connections into the shared ConnectionHandler update logic: an existing
 * AngleBisector connection counts as similar, and a new link is created as an
 * AngleBisectorConnection.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Controllers.Connections {
    public class AngleBisectorConnectionHandler : ConnectionHandler
    {
        public AngleBisectorConnectionHandler()
        {
        }

        protected override bool IsSimilarConnection(GraphObjectConnection aConnection) 
        {
	        return (aConnection.Type == GraphObjectConnectionType.AngleBisector);
        }

        protected override GraphObjectConnection CreateConnection(GraphObject aMasterObject)
        {
            return new AngleBisectorConnection();
        }
    }
}
