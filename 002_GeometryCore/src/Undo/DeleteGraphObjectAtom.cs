/*
 * Undo step for deleting an object. It copies the object's dependents at construction. Redo
 * removes the object from the paper and from its owner's dependents. Undo first relinks the
 * dependents (with the back-reference to their owner) and re-adds the object to each of its
 * connections, then returns it to the paper and to its owner and commits it.
 */
using System.Collections.Generic;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.UI;

namespace Geometry.Core.Undo
{
    public class DeleteGraphObjectAtom : IUndoRedoAtom
    {
        private readonly List<GraphObject> maChildren;
        private readonly GraphObject mObject;
        private readonly GraphPaper mPaper;

        public DeleteGraphObjectAtom(GraphPaper aPaper, GraphObject aObject)
        {
            mPaper = aPaper;
            mObject = aObject;

            // The copy is taken before any removal, so undo can restore exactly the dependents the
            // object had then.
            maChildren = new List<GraphObject>(mObject.Dependents);

        }

        public void undo()
        {
            var aChildren = maChildren;
            if (aChildren != null)
            {
                foreach (var child in aChildren)
                {
                    mObject.Dependents.Add(child);
                    // Both sides of the link are restored: the child goes into Dependents and its
                    // Owner points back to this object.
                    child.Owner = mObject;
                }
            }

            var aConnections = mObject.Connections;
            if (aConnections != null)
            {
                foreach (var connection in aConnections)
                {
                    // This relies on the object's own Connections list still holding its
                    // connections after the removal.
                    connection.Objects.Add(mObject);
                }
            }

            mPaper.AddObject(mObject);
            if (mObject.Owner != null)
            {
                mObject.Owner.Dependents.Add(mObject);
            }
            mObject.CommitChanges();

        }

        public void redo()
        {
            mPaper.RemoveObject(mObject, null);
            if (mObject.Owner != null)
            {
                mObject.Owner.RemoveDependent(mObject);
            }

        }

    }

}
