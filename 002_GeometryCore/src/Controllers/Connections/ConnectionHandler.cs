/*
 * Keeps a target graph object linked to a master object through one connection of a kind chosen by
 * subclasses, and records each break and creation as an atom of an undo command. UpdateConnection
 * does the work. It scans the target's connections and uses the IsSimilarConnection hook to find
 * one of its own kind. It breaks unrelated ones and builds a replacement through the
 * CreateConnection hook, asking ShouldBreakConnection whether an old link must go.
 * BeginObjectChange and EndObjectChange are empty hooks around an edit, and EnableConnections lets
 * subclasses switch an object's dependent connections.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Common.Core.UndoRedo;
using Geometry.Core.Undo;

namespace Geometry.Core.Controllers.Connections {
    public class ConnectionHandler
    {
        public ConnectionHandler()
        {
        }

        public virtual void BeginObjectChange(GraphObject aObject)
        {
        }

        public virtual void EndObjectChange(GraphObject aObject)
        {
        }

        /// <summary>
        /// Returns null without changes when either object's TopOwner is the other. A null master
        /// means detach: the similar connection is broken and returned, or null comes back if there
        /// is none.
        /// </summary>
        public GraphObjectConnection UpdateConnection(GraphObject aTargetObject, GraphObject aMasterObject, UndoRedoCommand aCommand)
        {
            if (aMasterObject != null) 
            {
                if (aTargetObject.TopOwner == aMasterObject || aMasterObject.TopOwner == aTargetObject) 
                {
                    return null;
                }
            }

            GraphObjectConnection conn;
            GraphObjectConnection conSimilar = null;

            // Only connections marked BreakAutomatically are touched. Walking from the end keeps
            // indices valid if Disconnect removes entries from this list. When several similar
            // connections exist, the one nearest the front ends up in conSimilar.
            for (int i = aTargetObject.Connections.Count - 1; i >= 0; i--) 
            {
                conn = aTargetObject.Connections[i];
                if (conn.BreakAutomatically)
                {
                    if (IsSimilarConnection(conn)) 
                    {
                        conSimilar = conn;
                    } 
                    else if (conn.IsDependentObject(aTargetObject) && aMasterObject != null) 
                    {
                        aCommand.addAtom(new BreakGraphConnectionAtom(conn));
                        conn.Disconnect();
                    }
                }
            }

            // The target is not driven by this connection, so it is returned unchanged, with no
            // undo atoms and no recalculation.
            if (conSimilar != null && !conSimilar.IsDependentObject(aTargetObject))
            {
                return conSimilar;
            }

            if (aMasterObject == null)
            {
                if (conSimilar != null && conSimilar.BreakAutomatically)
                {
                    aCommand.addAtom(new BreakGraphConnectionAtom(conSimilar));
                    conSimilar.Disconnect();
                }
            } 
            else 
            {
                // looks like we should't reconnect simple to similar connection, as it will lead
                // to fact that view connections will not be recreated, since there already will be existing connection
                if (conSimilar != null && conSimilar.BreakAutomatically && ShouldBreakConnection(conSimilar, aMasterObject))
                {
                    aCommand.addAtom(new BreakGraphConnectionAtom(conSimilar));
                    conSimilar.Disconnect();
                    conSimilar = null;
                }

                if (conSimilar == null)
                {
                    // The new connection lists the target, then the master, then their top owners
                    // when those differ from the objects themselves. Subclasses used with a
                    // non-null master have to return a connection here.
                    conSimilar = CreateConnection(aMasterObject);
                    conSimilar.AddObject(aTargetObject);
                    conSimilar.AddObject(aMasterObject);

                    if (aTargetObject.TopOwner != aTargetObject)
                    {
                        conSimilar.AddObject(aTargetObject.TopOwner);
                    }

                    if (aMasterObject.TopOwner != aMasterObject)
                    {
                        conSimilar.AddObject(aMasterObject.TopOwner);
                    }

                    aCommand.addAtom(new CreateGraphConnectionAtom(conSimilar));
                }

                RecalcConnection(conSimilar);
            }

            return conSimilar;
        }

        /// <summary>
        /// By default an old similar connection is replaced only when the new master is not already
        /// among its objects, so re-linking to the same master keeps it.
        /// </summary>
        protected virtual bool ShouldBreakConnection(GraphObjectConnection aOldConnection, GraphObject aNewMaster)
        {
            return aOldConnection.Objects.IndexOf(aNewMaster) < 0;
        }

        /// <summary>
        /// Touches only connections in which aObject is a dependent object; abRecalc also
        /// recomputes their metrics after the flag is set.
        /// </summary>
        protected void EnableConnections(GraphObject aObject, bool abEnable, bool abRecalc)
        {
            IList<GraphObjectConnection> connections = aObject.Connections;
            if (connections != null)
            {
                foreach (GraphObjectConnection connection in connections)
                {
                    if (!connection.IsDependentObject(aObject))
                    {
                        continue;
                    }
                    connection.Enabled = abEnable;
                    if (abRecalc)
                    {
                        connection.RecalcMetrics();
                    }
                }
            }
        }

        protected void EnableConnections(GraphObject aObject, bool abEnable)
        {
            EnableConnections(aObject, abEnable, false);
        }

        protected virtual bool IsSimilarConnection(GraphObjectConnection aConnection)
        {
            return false;
        }

        protected virtual GraphObjectConnection CreateConnection(GraphObject aMasterObject)
        {
            return null;
        }

        protected void RecalcConnection(GraphObjectConnection aConnection)
        {
            aConnection.RecalcMetrics();
        }
    }
}
