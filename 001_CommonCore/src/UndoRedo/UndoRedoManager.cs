/*
 * Keeps two command lists. New commands go on the undo list and reset the redo list. Undo reverts
 * the newest command and moves it to the front of the redo list, and redo reapplies the front one
 * and moves it back. The Change event fires only from addCommand, not from undo, redo or clear.
 */
using System;
using System.Collections.Generic;

namespace Common.Core.UndoRedo
{
	public class UndoRedoManager
	{
		private List<UndoRedoCommand> maUndoStack = new List<UndoRedoCommand>();
		private List<UndoRedoCommand> maRedoStack = new List<UndoRedoCommand>();

		public UndoRedoManager ()
		{
		}
		
        public event EventHandler Change;
		
        public void addCommand(UndoRedoCommand aCommand)
        {
            // Empty commands are dropped, so an undo step always reverts something.
            if (aCommand.getIsEmpty())
            {
                return;
            }
            maUndoStack.Add(aCommand);
            // A new action discards the redo history, since those commands were recorded against
            // the state that existed before it.
            maRedoStack = new List<UndoRedoCommand>();

            if (this.Change != null) {
                this.Change(this, EventArgs.Empty);
            }
        }

        public void clear()
        {
            maUndoStack = new List<UndoRedoCommand>();
            maRedoStack = new List<UndoRedoCommand>();
        }

        public bool CanUndo
        {
            get {
                return maUndoStack.Count > 0;
            }
        }

        public bool CanRedo
        {
            get {
                return maRedoStack.Count > 0;
            }
        }

        public void undo()
        {
            if (maUndoStack.Count > 0)
            {
                maUndoStack[maUndoStack.Count - 1].undo();
                // Index 0 of the redo list holds the most recently undone command; e.g. after
                // commands A and B, two undos leave the redo list as [A, B], so redo restores A
                // first.
                maRedoStack.Insert(0, maUndoStack[maUndoStack.Count - 1]);
                maUndoStack.RemoveAt(maUndoStack.Count - 1);
            }
        }

        public void redo()
        {
            if (maRedoStack.Count > 0)
            {
                maRedoStack[0].redo();
                maUndoStack.Add(maRedoStack[0]);
                maRedoStack.RemoveAt(0);
            }
        }
	}
}
