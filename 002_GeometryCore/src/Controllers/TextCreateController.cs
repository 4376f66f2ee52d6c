/*
 * Creates a text annotation when a touch sequence ends. canStartDragging accepts every sequence.
 * After the base stopDragging, the annotation is centred on the first touch, given preset colours
 * and the prompt text, added to the paper, recorded as one undo step, and then handed to
 * selection. cancelDragging removes any annotation the field still holds. The field is cleared at
 * the end of stopDragging, so a finished annotation is not removed by a later cancel.
 */
using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;
using Geometry.Core.Calc;


namespace Geometry.Core.Controllers
{
	public class TextCreateController : GraphObjectDraggingController {
		private TextAnnotationGraphObject text;
		
		public TextCreateController()
            : base(GraphObjectType.TextAnnotation)
        {
		}
		
		public override GraphControllerPriority Priority {
			get {
				return GraphControllerPriority.High;
			}
		}

        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
			return true;
		}
        
        protected override void startDragging(CommonTouchSequence aEvent) {
			base.startDragging(aEvent);
		}
        
        protected override void cancelDragging(CommonTouchSequence aEvent) {
            base.cancelDragging(aEvent);
			if (text != null) {
				Paper.RemoveObject(text, null);
				text = null;
			}
		}
		
		/// <summary>
		/// Left empty, so ending the drag reports no click.
		/// </summary>
		protected override void notifyObjectClicked() {
		}
		
        protected override void stopDragging(CommonTouchSequence aEvent) {
			base.stopDragging(aEvent);
			text = new TextAnnotationGraphObject();
			mObject = text;
			
			// a little offset for the aEvent to consider text width and height
			text.X = aEvent.Touches[0].X - text.Width / 2d;
			// With a negative vertical direction the screen Y is used as is; otherwise it is
			// flipped against the screen height, e.g. height 1000, touch Y 200, text height 40
			// gives 1000 − 200 − 20 = 780.
			if (Paper.Converter.ScreenVerticalDirection < 0) {
				text.Y = aEvent.Touches[0].Y - text.Height / 2d;
			} else {
				text.Y = Paper.Converter.ScreenHeight - aEvent.Touches[0].Y - text.Height  / 2d;	
			}

            text.IsPinned = false;
			text.TextColor = Paper.Presets.getOptionUint(GraphObjectPresetId.TextColor, 0x000000); // Android.Graphics.Color.Black
			text.BackgroundColor = Paper.Presets.getOptionUint(GraphObjectPresetId.TextBackground, 0xF0F000);
			text.BackgroundAlpha = Paper.Presets.getOptionFloat(GraphObjectPresetId.TextAlpha, 0.7f);
			
			text.Text = ResourceManager.Instance.getString(CoreBundles.Text, CoreResourceId.LbTextPrompt);
			text.Selected = true;
			text.IsUnderConstruction = true;
			Paper.AddObject(text);
			
			// Start, record and commit wrap the addition into a single undo step.
			startUndoRedoCommand();
			recordAddObject();
			commitUndoRedoCommand();

			OnComplete();
			
			Paper.OnObjectSelected(text, aEvent.Touches[0].X, aEvent.Touches[0].Y, null);
			// Cleared after the annotation is committed, so cancelDragging no longer removes it.
			text = null;
		}
	}
}
