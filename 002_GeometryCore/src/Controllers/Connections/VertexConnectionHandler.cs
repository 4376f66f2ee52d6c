/*
 * Specialises connection handling for a vertex being moved: while an object is being changed its
 * connections are switched off, and they are switched back on when the change ends. It recognises
 * the vertex-to-X connection types as its own and builds a new connection object to match the kind
 * of master object the vertex is attached to.
 */
using System;
using Geometry.Core.Edit;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.UI;

namespace Geometry.Core.Controllers.Connections
{
    public class VertexConnectionHandler : ConnectionHandler
    {
        public VertexConnectionHandler()
        {
        }


        /// <summary>
        /// The base bookkeeping runs first and the connections are disabled after it.
        /// EndObjectChange is the only place in this class that turns them back on, so each begin
        /// needs a matching end.
        /// </summary>
        public override void BeginObjectChange(GraphObject aObject)
        {
            base.BeginObjectChange(aObject);
            EnableConnections(aObject, false);
        }
        
        
        public override void EndObjectChange(GraphObject aObject)
        {
            base.EndObjectChange(aObject);
            EnableConnections(aObject, true);
        }
        
        
        /// <summary>
        /// Nine types count as similar here. Vertex2Intersection is among them even though
        /// CreateConnection never builds one.
        /// </summary>
        protected override bool IsSimilarConnection(GraphObjectConnection aConnection)
        {
            return aConnection.Type == GraphObjectConnectionType.Vertex2Vertex ||
                   aConnection.Type == GraphObjectConnectionType.Vertex2Line ||
                   aConnection.Type == GraphObjectConnectionType.Vertex2Circle ||
                   aConnection.Type == GraphObjectConnectionType.Vertex2Arc ||
                   aConnection.Type == GraphObjectConnectionType.Vertex2Ellipse ||
                   aConnection.Type == GraphObjectConnectionType.Vertex2Intersection ||
                   aConnection.Type == GraphObjectConnectionType.Vertex2Parabola ||
                   aConnection.Type == GraphObjectConnectionType.Vertex2Hyperbola ||
                   aConnection.Type == GraphObjectConnectionType.Vertex2PlainHyperbola;
        }


        /// <summary>
        /// The type tests run top to bottom and the first match wins, so if one of these classes
        /// derives from an earlier one, the earlier branch takes it. Any master not listed yields
        /// null.
        /// </summary>
        protected override GraphObjectConnection CreateConnection(GraphObject aMasterObject)
        {
            if (aMasterObject is PointGraphObject)
                return new Vertex2VertexConnection();
            if (aMasterObject is LineGraphObject)
                return new Vertex2LineConnection();
            if (aMasterObject is CircleGraphObject)
                return new Vertex2CircleConnection();
            if (aMasterObject is ArcGraphObject)
                return new Vertex2ArcConnection();
            if (aMasterObject is EllipseGraphObject)
                return new Vertex2EllipseConnection();
            if (aMasterObject is ParabolaGraphObject)
                return new Vertex2ParabolaConnection();
            if (aMasterObject is HyperbolaGraphObject)
                return new Vertex2HyperbolaConnection();
            if (aMasterObject is PlainHyperbolaGraphObject)
                return new Vertex2PlainHyperbolaConnection();
            return null;
        }
    }
}
