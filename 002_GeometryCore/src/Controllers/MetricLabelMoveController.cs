/*
 * Drags a metric label on the paper. It hit-tests the label's rectangle, moves the label origin by
 * the logical offset since the drag began, and on cancel restores the origin saved at the start.
 * While dragging, the label is the only selected object, and it is unselected at the end only in
 * momentary selection mode. A loupe follows the label origin when the inherited loupe setting
 * allows it.
 */
using System;
	
using Geometry.Core.Model;
using Geometry.Core.UI.Objects;
using Geometry.Core.Selection;

namespace Geometry.Core.Controllers
{
	public class MetricLabelMoveController : GraphObjectDraggingController
	{
		private	MetricLabelGraphObject mLabel;
		private GraphLoupeObject mLoupe;
		/// <summary>
		/// The origin saved at drag start; it is the base for each dragTo offset and the value
		/// restored on cancel.
		/// </summary>
		private	double mdOriginalX;
		private	double mdOriginalY;

		public MetricLabelMoveController() : base(GraphObjectType.MetricLabel)
		{
			// Delays the start of a drag by 200, in the unit used by the base class.
			miDragStartDelay = 200;
		}

		#region GraphController overrides

		public override GraphControllerPriority Priority
		{
			get
			{
				return GraphControllerPriority.High;
			}
		}

		protected override bool hitTestLayerObject(GraphObjectLayerEntry aObject, double x, double y, Point aObjectPoint)
		{
			if (aObject.get_object() is MetricLabelGraphObject)
				return hitTestMetricLabel(aObject, x, y, aObjectPoint);
			
			return base.hitTestLayerObject(aObject, x, y, aObjectPoint);
		}

		/// <summary>
		/// Left empty so that a long tap on a label does nothing.
		/// </summary>
		protected override void handleLongTap()
		{
		}

		protected override void startDraggingObject(GraphObject aObject, Common.Core.CommonTouchSequence aEvent)
		{
			base.startDraggingObject(aObject, aEvent);

			mLabel = aObject as MetricLabelGraphObject;
			if (mLabel != null)
			{
				mdOriginalX = mLabel.Origin.X;
				mdOriginalY = mLabel.Origin.Y;

				mLabel.Selected = true;
				// Clears the whole selection so the dragged label is the only selected object.
				Paper.Selection.clear();
				Paper.Selection.select(mLabel);
				Paper.InvalidateObject(mLabel);
			}
			showLoupe();
		}

		protected override void stopDragging(Common.Core.CommonTouchSequence aEvent)
		{
			hideLoupe();
			if (mLabel != null)
			{
				UnselectIfRequired();

				Paper.InvalidateObject(mLabel);
				mLabel = null;
			}
			base.stopDragging(aEvent);
		}

		protected override void cancelDragging(Common.Core.CommonTouchSequence aEvent)
		{
			hideLoupe();
			if (mLabel != null)
			{
				mLabel.Origin.X = mdOriginalX;
				mLabel.Origin.Y = mdOriginalY;
				// Recalculates the first connection's metrics, if there is one, so it matches the
				// restored origin before the changes are committed.
				if (mLabel.Connections.Count > 0) 
					mLabel.Connections[0].RecalcMetrics();
				mLabel.CommitChanges();

				Paper.InvalidateObject(mLabel);

				UnselectIfRequired();

				Paper.InvalidateObject(mLabel);
				mLabel = null;
			}
			base.cancelDragging(aEvent);
		}

		private void UnselectIfRequired()
		{
			if (GraphSelectionManager.Mode == SelectionMode.Momentary)
			{
				mLabel.Selected = false;
				Paper.Selection.unselect(mLabel);
			}
		}

		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			if (mLabel != null)
			{
				// Offset-based move: with an original origin of (2,3), a drag start at (5,5) and a
				// current point of (6,7), the origin becomes (3,5).
				mLabel.Origin.X = mdOriginalX + adLogicalX - getDragStartXLogical();
				mLabel.Origin.Y = mdOriginalY + adLogicalY - getDragStartYLogical();
                if (mLabel.Connections.Count > 0) 
					mLabel.Connections[0].RecalcMetrics();
                mLabel.CommitChanges();

				Paper.InvalidateObject(mLabel);
			}
			moveLoupe();
		}
		#endregion

		private bool hitTestMetricLabel(GraphObjectLayerEntry aObj, double x, double y, Point objectPoint = null)
		{
			// Only the first label of the entry is tested; an entry with no labels never hits.
			if (aObj.getLabels().Count == 0)
					return false;

			var label = aObj.getLabels()[0];
			
			// Half the hit distance is used as a margin on each side; for example, cx=10, width=40
			// and d=5 accept x in [5,55).
			var d = getHitDistance() / 2;
			var cx = label.X;
			var cy = label.Y;
			var width = label.Size.Width;
			var height = label.Size.Height;

			var indide = (x >= cx - d && x < cx + d + width);
			if (indide)
			{
				// The sign of the screen's vertical direction decides whether the box extends from
				// cy toward larger y or toward smaller y.
				if (Converter.ScreenVerticalDirection < 0)
					indide = y >= cy - d && y < cy + height + d;
				else
					indide = y < cy + d && y >= cy - height - d;
			}

			if (indide && objectPoint != null)
			{
				// Reports the label's corner position instead of the touch position.
				objectPoint.X = label.X;
				objectPoint.Y = label.Y;
			}

			return indide;
		}

		protected void hideLoupe()
		{
			if (mLoupe != null) {
				Paper.RemoveLoupe(mLoupe);
				mLoupe = null;
			}
		}

		protected void moveLoupe()
		{
			if (mLoupe != null && mLabel != null) {
				mLoupe.setLocationX(mLabel.Origin.X);
				mLoupe.setLocationY(mLabel.Origin.Y);
				// Refreshes the loupe's contents at its new location.
				mLoupe.Capture();
			}
		}

		private void showLoupe()
		{
			// Nothing is created when the loupe is hidden, and moveLoupe and hideLoupe then do
			// nothing.
			if (getIsLoupeVisible () && mLabel != null) {
				mLoupe = Paper.CreateLoupe ();
				moveLoupe ();
			}
		}
	}
}
