/*
 * An undo step for one property change. It records a target, a property name and the old and new
 * values, and undo or redo writes the matching value back through reflection.
 */
using System.Reflection;

namespace Common.Core.UndoRedo
{
	public class ChangePropertyAtom: IUndoRedoAtom
	{
		private object mTarget;
		private string msProperty;
		
		private object mOldValue;
		private object mNewValue;

		
		public ChangePropertyAtom(object aTarget, string asProperty, object aOldValue, object aNewValue)
		{
			mTarget = aTarget;
			msProperty = asProperty;
			mOldValue = aOldValue;
			mNewValue = aNewValue;
		}

		public virtual void undo()
		{
			this.SetFieldValue(mOldValue);
		}

		public virtual void redo()
		{
			this.SetFieldValue(mNewValue);
		}

		private void SetFieldValue(object v)
		{
			var type = mTarget.GetType();
			// The name must match a public settable property of the target's runtime type.
			PropertyInfo prop = type.GetProperty(msProperty);
			prop.SetValue(mTarget, v, null);
		}
	}
}
