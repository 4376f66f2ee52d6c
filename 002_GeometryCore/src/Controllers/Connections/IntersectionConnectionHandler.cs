/*
 * Links a point to one crossing of two objects. The part at the given index in Parts1 acts as
 * master, and the matching part of Parts2 is added afterwards. Because ShouldBreakConnection
 * always answers true, a similar connection the target depends on is always replaced by a fresh
 * Vertex2IntersectionConnection.
 */
using System;
using System.Linq;

using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Model.Intersections;
using Common.Core.UndoRedo;

namespace Geometry.Core.Controllers.Connections {
    public class IntersectionConnectionHandler : VertexConnectionHandler
    {
        public IntersectionConnectionHandler()
        {
        }

        /// <summary>
        /// Returns null when the index falls outside either parts list, when the target and the
        /// second part own each other, or when UpdateConnection yields another connection type.
        /// </summary>
        public GraphObjectConnection connectToIntersection(GraphObject aTargetObject, ObjectsIntersection aIntersection, int aiIndex, UndoRedoCommand aCommand)
        {
            if (aiIndex < 0 || aIntersection.Parts1.Count <= aiIndex || aIntersection.Parts2.Count <= aiIndex) 
            {
                return null;
            }

            GraphObject obj1 = aIntersection.Parts1[aiIndex];
            GraphObject obj2 = aIntersection.Parts2[aiIndex];

            if (aIntersection != null)
            {
                if (aTargetObject.TopOwner == obj2 || obj2.TopOwner == aTargetObject) 
                {
                    return null;
                }
            }

            Vertex2IntersectionConnection connection = UpdateConnection(aTargetObject, obj1, aCommand) as Vertex2IntersectionConnection;
           
            if (connection != null) 
            {
                // In a connection just created by UpdateConnection, slots 0 and 1 hold the target
                // and the first part, so the second part goes right after them.
                connection.AddObjectAt(obj2, 2);
                if (obj2.TopOwner != obj2) 
                {
                    connection.AddObject(obj2.TopOwner);
                }
                connection.RecalcMetrics();
            }

            return connection;
        }

        protected override bool ShouldBreakConnection(GraphObjectConnection aOldConnection, GraphObject aNewMaster)
        {
            return true;
        }

        protected override GraphObjectConnection CreateConnection(GraphObject aMasterObject)
        {
            return new Vertex2IntersectionConnection();
        }
    }
}
