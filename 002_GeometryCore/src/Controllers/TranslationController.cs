/*
 * Moves the transformation's input objects by the drag offset and shows that offset in a label at
 * the finger. Activate builds the transformation and the label. startDragging gathers the input
 * objects, prepares them and places the label. Each dragTo applies the offset from the drag start,
 * rounded when grid snapping is on. stopDragging removes the label and creates the undo step.
 * cancelDragging removes the label and applies a zero offset.
 */
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Transformations;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.Controllers {
	public class TranslationController : BaseDraggingController {
        private FilledTextLabel mLabel;
		private List<GraphObject> mObjects;
		private TranslateTransformation mTransformation;

		public TranslationController() {
		}
		
		public override GraphControllerPriority Priority {
			get {
				return GraphControllerPriority.High;
			}
		}

		public override void Activate() {
			base.Activate();
			mTransformation = new TranslateTransformation();
			// Settings of any other type leave the transformation with null settings.
			mTransformation.Settings = CustomSettings is TransformationCustomSettings ? (TransformationCustomSettings)CustomSettings : null;

			mLabel = new FilledTextLabel(Paper.Styles, Paper.RuleLabelFactory);
            mLabel.getBaseLabel().setAxisAngle(90);
			mLabel.getBaseLabel().setTextPadding(Paper.Styles.GetNumberStyle("graph.loupe", "touchOffset", 0.0));
		}

		public override object CustomSettings {
			set {
				base.CustomSettings = value;
				// Before Activate the transformation does not exist yet, so the value is only
				// stored and Activate picks it up.
				if (mTransformation != null) {
					mTransformation.Settings = CustomSettings is TransformationCustomSettings ? (TransformationCustomSettings)CustomSettings : null;
				}
			}
		}
			
        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
			return true;
		}
        
        protected override void startDragging(CommonTouchSequence aEvent) {
			base.startDragging(aEvent);
			
			mObjects = mTransformation.GetAllInputObjects(Paper);
			mTransformation.Prepare(mObjects);
			Paper.AddItem(mLabel);
            mLabel.getBaseLabel().setLocationX(getDragStartXLogical());
            mLabel.getBaseLabel().setLocationY(getDragStartYLogical());
            mLabel.getBaseLabel().Text = formatOffsetValue(0, 0);
			mLabel.Invalidate();
		}
        
        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY) {
			double dx = adLogicalX - getDragStartXLogical();
			double dy = adLogicalY - getDragStartYLogical();
			if (SnapToGrid) {
				// Rounds to whole logical units, e.g. dx 2.6 becomes 3 and dy −1.4 becomes −1.
				dx = System.Math.Round(dx);
				dy = System.Math.Round(dy);
			}
			
			mLabel.getBaseLabel().setLocationX(adLogicalX);
			mLabel.getBaseLabel().setLocationY(adLogicalY);
			mLabel.getBaseLabel().Text = formatOffsetValue(dx, dy);
			mLabel.Invalidate();

            if (mObjects != null) {
				// The offset is always measured from the drag start, not added up across moves, so
				// each call passes the total displacement.
				mTransformation.Transform(Paper, mObjects, dx, dy);
			}
		}
        
        protected override void stopDragging(CommonTouchSequence aEvent) {
			base.stopDragging(aEvent);
			Paper.RemoveItem(mLabel);
			mTransformation.CreateUndoRedo(Paper);
		}
        
        protected override void cancelDragging(CommonTouchSequence aEvent) {
			base.cancelDragging(aEvent);
			Paper.RemoveItem(mLabel);
			if (mObjects != null) {
				// A zero offset, measured from the drag start like every other call, puts the
				// objects back where the drag began.
				mTransformation.Transform(Paper, mObjects, 0d, 0d);
			}
		}

		private string formatOffsetValue(double dx, double dy) {
			// Builds the label text from the formatted delta names for X and Y followed by the
			// formatted offset pair.
			return "(" + FormatterUtil.formatDelta("X") + ", " + FormatterUtil.formatDelta("Y") + ") = " + FormatterUtil.formatPosition(dx, dy);
		}
	}
}
