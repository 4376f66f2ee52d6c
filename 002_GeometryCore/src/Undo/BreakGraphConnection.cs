/*
 * Undo step for breaking a connection. Redo disconnects it; undo adds the connection back to the
 * Connections list of each object it still lists, without checking whether it is already there.
 */
using Common.Core.UndoRedo;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Undo
{
    public class BreakGraphConnection : IUndoRedoAtom
    {
        private readonly GraphObjectConnection mConnection;

        public BreakGraphConnection(GraphObjectConnection aConnection)
        {
            mConnection = aConnection;
        }

        public void undo()
        {
            // Undo needs Objects to still list the connected objects after Disconnect.
            var aObjects = mConnection.Objects;
            if (aObjects != null)
            {
                foreach (var pObject in aObjects)
                {
                    pObject.Connections.Add(mConnection);
                }
            }
        }

        public void redo()
        {
            mConnection.Disconnect();
        }

    }

}
