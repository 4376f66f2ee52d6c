/*
 * Undo step for adding an object to the paper. Undo removes it from the paper and from its owner's
 * dependents; redo adds it back to both and then commits its changes.
 */
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.UI;

namespace Geometry.Core.Undo
{
    public class AddGraphObjectAtom : IUndoRedoAtom
    {
        private readonly GraphObject mObject;
        private readonly GraphPaper mPaper;

        public AddGraphObjectAtom(GraphPaper aPaper, GraphObject aObject)
        {
            mPaper = aPaper;
            mObject = aObject;
        }

        public void undo()
        {
            mPaper.RemoveObject(mObject, null);
            if (mObject.Owner != null)
            {
                mObject.Owner.RemoveDependent(mObject);
            }
        }

        public void redo()
        {
            mPaper.AddObject(mObject);
            if (mObject.Owner != null)
            {
                mObject.Owner.Dependents.Add(mObject);
            }
            // The object's changes are committed only after it is back on the paper and linked to
            // its owner.
            mObject.CommitChanges();
        }

    }

}
