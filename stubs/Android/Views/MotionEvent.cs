// Stand-in for Android.Views.MotionEvent of Mono.Android: the touches the host delivers.
using System;

namespace Android.Views
{
	/// <summary>
	/// Only these actions exist in this stub; the Mono.Android enum also has values such as
	/// HoverMove and Scroll.
	/// </summary>
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }

	public sealed class MotionEvent : Java.Lang.Object
	{
		readonly float[] _x, _y;
		readonly int[] _ids;

		public MotionEvent(MotionEventActions action, int actionIndex, int[] ids, float[] x, float[] y)
		{
			ActionMasked = action;
			ActionIndex = actionIndex;
			_ids = ids; _x = x; _y = y;
		}

		public MotionEventActions ActionMasked { get; private set; }
		public int ActionIndex { get; private set; }
		public MotionEventActions Action { get { return (MotionEventActions)((int)ActionMasked | (ActionIndex << 8)); } }
		public int PointerCount { get { return _ids.Length; } }

		public int GetPointerId(int index) { return _ids[index]; }
		public float GetX(int index) { return _x[index]; }
		public float GetY(int index) { return _y[index]; }
		public float GetX() { return _x[0]; }
		public float GetY() { return _y[0]; }

		/// <summary>A copy moved by (dx, dy), as a parent hands an event to its child.</summary>
		internal MotionEvent Offset(float dx, float dy)
		{
			var x = (float[])_x.Clone(); var y = (float[])_y.Clone();
			for (int i = 0; i < x.Length; i++) { x[i] += dx; y[i] += dy; }
			return new MotionEvent(ActionMasked, ActionIndex, _ids, x, y);
		}

		internal MotionEvent WithAction(MotionEventActions action)
		{
			return new MotionEvent(action, ActionIndex, _ids, _x, _y);
		}
	}
}
