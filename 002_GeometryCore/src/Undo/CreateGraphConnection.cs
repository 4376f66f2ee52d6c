/*
 * Undo step for creating a connection. It copies the connection's objects at construction time;
 * undo replaces the list with an empty one, and redo sets that copied list back, the same instance
 * each time.
 */
using System.Collections.Generic;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Undo
{
    public class CreateGraphConnection : IUndoRedoAtom
    {
        private readonly GraphObjectConnection mConnection;
        private readonly List<GraphObject> mObjects;

        public CreateGraphConnection(GraphObjectConnection aConnection)
        {
            mConnection = aConnection;
            mObjects = new List<GraphObject>(mConnection.Objects);
        }

        public void undo()
        {
            mConnection.Objects = new List<GraphObject>();
        }

        public void redo()
        {
            mConnection.Objects = mObjects;
        }

    }

}
