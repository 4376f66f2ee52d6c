/*
 * Records one property's value on a graph object so it can be turned into an undo/redo atom later.
 * The property is read by name through reflection twice: once at construction for the old value
 * and once in createAtom for the new one. The object must therefore be constructed before the
 * change is made and createAtom called after it.
 */
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Geometry.Core.Undo;

namespace Geometry.Core.Transformations
{
	/// <summary>
	/// Summary description for DeferredPropertyChange.
	/// </summary>
	public class DeferredPropertyChange
	{
		private readonly GraphObject mObject;
		private object mValue;
		private string msPropName;

		// ------------------------------------------------------------------------------
		// ###
		// ###  Constructor / Destructor

		// ###
		public DeferredPropertyChange(GraphObject aObject, string asPropName)
		{
			mObject = aObject;
			msPropName = asPropName;
			// The value read here becomes the undo value.
			mValue = ReflectionTools.GetProperty(mObject, msPropName);
		}


		// ------------------------------------------------------------------------------
		// ###
		// ###  Methods


		// ------------------------------------------------------------------------------
		// ###
		// ###  createAtom

		// ###
		public IUndoRedoAtom createAtom(GraphPaper aPaper)
		{
			// The atom is tied to the outermost owner when there is one, and to the object itself
			// otherwise.
			GraphObject outer = mObject.TopOwner;

			if (null == outer)
			{
				outer = mObject;
			}

			return new ChangeGraphPropertyAtom(aPaper, outer, mObject, msPropName, mValue,
			                                   ReflectionTools.GetProperty(mObject, msPropName));
		}
	}
}
