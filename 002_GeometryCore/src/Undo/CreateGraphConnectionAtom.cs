/*
 * Undo step for creating a connection, built from a copy of the connection's objects. Undo
 * disconnects it and then empties the object list. Redo adds each copied object back through
 * AddObject, which starts from the empty list that undo left, and then recalculates the
 * connection.
 */
using System.Collections.Generic;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Undo
{
    public class CreateGraphConnectionAtom : IUndoRedoAtom
    {
        private readonly GraphObjectConnection mConnection;
        private readonly List<GraphObject> mObjects;

        public CreateGraphConnectionAtom(GraphObjectConnection aConnection)
        {
            mConnection = aConnection;
            mObjects = new List<GraphObject>(mConnection.Objects);
        }

        public void undo()
        {
            mConnection.Disconnect();
            mConnection.Objects = new List<GraphObject>();
        }

        public void redo()
        {
            var aObjects = mObjects;
            if (aObjects != null)
            {
                foreach (var pObject in aObjects)
                {
                    mConnection.AddObject(pObject);
                }
            }
            mConnection.Recalc(null);
        }

    }

}
