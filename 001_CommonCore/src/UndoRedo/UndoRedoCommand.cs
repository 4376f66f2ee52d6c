/*
 * Groups atoms into one undoable command. Undo walks the atoms last to first, so later changes are
 * reverted before the earlier ones they may rest on; redo replays them in insertion order.
 */
using System.Collections.Generic;

namespace Common.Core.UndoRedo
{
	public class UndoRedoCommand
	{
		private List<IUndoRedoAtom> maAtoms = new List<IUndoRedoAtom>();

		public UndoRedoCommand()
		{
			
		}

		public void addAtom(IUndoRedoAtom aValue)
		{
			maAtoms.Add(aValue);
		}

		public bool getIsEmpty()
		{
			return maAtoms.Count == 0;
		}

		public void undo()
		{
			for (int i = this.maAtoms.Count - 1; i >= 0; i--)
			{
				maAtoms[i].undo();
			}
		}

		public void redo()
		{
			for (int i = 0; i < this.maAtoms.Count; i++)
			{
				maAtoms[i].redo();
			}
		}
	}
}
