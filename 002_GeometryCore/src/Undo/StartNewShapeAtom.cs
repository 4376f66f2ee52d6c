using Common.Core.UndoRedo;
using Geometry.Core.Controllers;

namespace Geometry.Core.Undo
{
    /// <summary>
    /// Atom to start a new shape. The purpose of this is to undo the current dragging operation if user hits undo.
    /// </summary>
    public class StartNewShapeAtom : IUndoRedoAtom
    {
        /// <summary>
        /// The controller whose in-progress shape is dropped on undo.
        /// </summary>
        private readonly ShapeMoveController mController;

        public StartNewShapeAtom(ShapeMoveController aController)
        {
            mController = aController;
        }

        public void undo()
        {
            mController.cancelNewShape();
        }

        public void redo()
        {
            // do nothing: the next atom will take care of finishing the shape.
        }
    }

}
