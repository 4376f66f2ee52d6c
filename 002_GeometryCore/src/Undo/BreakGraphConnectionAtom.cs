/*
 * Undo step for breaking a connection. Redo disconnects it. Undo adds the connection back to each
 * listed object, skipping objects that already hold it so it is never added twice, then enables
 * the connection and recalculates it.
 */
using Common.Core.UndoRedo;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Undo
{
    public class BreakGraphConnectionAtom : IUndoRedoAtom
    {
        private readonly GraphObjectConnection mConnection;

        public BreakGraphConnectionAtom(GraphObjectConnection aConnection)
        {
            mConnection = aConnection;
        }

        public void undo()
        {
            var aObjects = mConnection.Objects;
            if (aObjects != null)
            {
                foreach (var pObject in aObjects)
                {
                    if (pObject.Connections.IndexOf(mConnection) < 0)
                    {
                        pObject.Connections.Add(mConnection);
                    }
                }
            }
            // The connection is enabled before Recalc so that the recalculation works on an active
            // connection.
            mConnection.Enabled = true;
            mConnection.Recalc(null);
        }

        public void redo()
        {
            mConnection.Disconnect();
        }

    }

}
