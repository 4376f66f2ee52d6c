/*
 * Shows a temporary pointer marker on the paper while a touch is held. The first touch adds a
 * PointerObject at the position of the first touch. Moves reposition it, and ending or cancelling
 * the touch removes it. At most one marker exists at a time, held in mPointer, which is set back
 * to null whenever the marker leaves the paper.
 */
using Common.Core;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.Controllers
{
	public class PointerController : BaseDraggingController
	{
		/// <summary>
		/// Marker currently on the paper, or null when no touch is active.
		/// </summary>
		private PointerObject mPointer;

		public PointerController ()
		{
		}

		public override void Activate()
		{
			base.Activate();
		}

		public override void Deactivate()
		{
			base.Deactivate();

			// Removes a marker left over from an unfinished touch, so none stays on the paper
			// after the controller is deactivated.
			if (mPointer != null)
			{
				Paper.RemoveItem(mPointer);
				mPointer = null;
			}
		}

		public override GraphControllerPriority Priority { get { return GraphControllerPriority.High; } }

		public override bool IsMultyTouch { get { return true; } }

		public override bool OnTouchBegin(CommonTouchSequence aEvent)
		{
			base.OnTouchBegin(aEvent);

			// A further touch while a marker already exists does not add a second one.
			if (mPointer == null)
			{
				PointerObject ptr = new PointerObject(Paper.Styles);
				
				ptr.setX(aEvent.Touches[0].X);
				ptr.setY(aEvent.Touches[0].Y);
				
				Paper.AddItem(ptr);
				
				mPointer = ptr;
			}
			
			return true;
		}

		public override bool OnTouchMove(CommonTouchSequence aEvent)
		{
			base.OnTouchMove(aEvent);

			if (mPointer != null)
			{
				mPointer.setX(aEvent.Touches[0].X);
				mPointer.setY(aEvent.Touches[0].Y);
				// Changing the coordinates alone does not repaint, so Invalidate is called to
				// redraw the marker at its new position.
				mPointer.Invalidate();
			}
			
			return true;
		}

		public override bool OnTouchEnd(CommonTouchSequence aEvent)
		{
			base.OnTouchEnd(aEvent);
			
			removeTouch();
			
			return true;
		}

		public override void OnTouchCancel(CommonTouchSequence aEvent)
		{
			base.OnTouchCancel(aEvent);
			
			removeTouch();
		}

		private void removeTouch()
		{
			if (mPointer != null)
			{
				Paper.RemoveItem(mPointer);
				mPointer = null;
			}
		}
	}
}
