/*
 * Property change undo step for graph objects. After the base class applies the old or new value,
 * the object's changes are committed and the paper is told to redraw it. The target whose property
 * changes can be a different object from the one committed and invalidated.
 */
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.UI;

namespace Geometry.Core.Undo
{
    public class ChangeGraphPropertyAtom : ChangePropertyAtom
    {
        protected GraphObject mObject;
        protected GraphPaper mPaper;

        public ChangeGraphPropertyAtom(GraphPaper aPaper, GraphObject aObject, object aTarget, string asProperty, object aOldValue, object aNewValue)
            : base(aTarget, asProperty, aOldValue, aNewValue)
        {
            mPaper = aPaper;
            mObject = aObject;
        }

        public override void redo()
        {
            base.redo();
            mObject.CommitChanges();
            mPaper.InvalidateObject(mObject);
        }

        public override void undo()
        {
            base.undo();
            mObject.CommitChanges();
            mPaper.InvalidateObject(mObject);
        }

    }

}
