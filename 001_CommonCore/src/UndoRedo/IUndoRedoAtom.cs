/*
 * Contract for one reversible step: undo reverts it and redo reapplies it.
 */
namespace Common.Core.UndoRedo
{
	public interface IUndoRedoAtom
	{
		void undo();
		void redo();
	}
}
