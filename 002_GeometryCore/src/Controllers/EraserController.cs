/*
 * Erases freehand strokes under the finger, grouping all removals of one drag into a single undo
 * command. startDragging opens the command and erases at the touch point at once, and each dragTo
 * removes every freehand object hit at the current screen position. Both stopDragging and
 * cancelDragging commit, so a cancelled drag keeps its erasures as an undoable step.
 */
using Common.Core;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.UI.Objects;
using System.Collections.Generic;

namespace Geometry.Core.Controllers
{
    public class EraserController : BaseDraggingController
    {
        public EraserController()
        {
        }

        public override GraphControllerPriority Priority
        {
            get { return GraphControllerPriority.High; }
        }

        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
            // Any touch may start erasing.
            return true;
        }

        protected override void startDragging(CommonTouchSequence aEvent)
        {
            base.startDragging(aEvent);

            startUndoRedoCommand();

            // erase existing objects while starting to drag
            dragTo(aEvent.Touches[0].X, aEvent.Touches[0].Y,
                Converter.ScreenXToLogical(aEvent.Touches[0].X), Converter.ScreenYToLogical(aEvent.Touches[0].Y));
        }

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            base.stopDragging(aEvent);

            commitUndoRedoCommand();

        }

        protected override void cancelDragging(CommonTouchSequence aEvent)
        {
            base.cancelDragging(aEvent);

            commitUndoRedoCommand();
        }

        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
            base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);

            List<GraphObject> removeObjects = null;
            // erase existing freehand objects
            for (var i = Paper.Objects.Count - 1; i >= 0; i--)
            {
                var graphObjectLayerEntry = Paper.Objects[i];
                if ((graphObjectLayerEntry.get_object().Type == GraphObjectType.Freehand) &&
                    hitTestFreehand(graphObjectLayerEntry.get_object(), adScreenX, adScreenY, null))
                {
                    if (removeObjects == null)
                    {
                        removeObjects = new List<GraphObject>();
                    }

                    removeObjects.Add(graphObjectLayerEntry.get_object());
                }
            }
            if (removeObjects != null)
            {
                foreach (var graphObject in removeObjects)
                {
                    // Passing mCommand adds each removal to the open command.
                    Paper.RemoveObject(graphObject, mCommand);
                }
            }
        }
    }
}
