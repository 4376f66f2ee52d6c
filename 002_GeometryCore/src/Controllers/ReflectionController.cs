/*
 * Shows a temporary reflection line with a flip button and mirrors the drawing's objects across
 * that line when the button is clicked. Activate builds the line as a tool object with both ends
 * extended, adds and selects it, wraps it in a ReflectTransformation and creates the button.
 * Deactivate removes the button, the converter handler and the line before calling the base. The
 * line is dragged through the inherited line controller. The button is re-centered on the line's
 * midpoint after each drag step and whenever the converter changes.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Transformations;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Common.Core;
using Geometry.Core.Painters;

namespace Geometry.Core.Controllers
{
	public class ReflectionController: LineMoveController
	{
		
		private LineGraphObject	mLine = null;
		private ReflectTransformation mTransformation;
		private INativeButtonControl _flipButton;

		public ReflectionController()
		{
			this.miDragStartDelay = 0;
		}


		public override GraphControllerPriority Priority
		{
			get
			{
				return GraphControllerPriority.High;
			}
		}


		public override void Activate ()
		{
			base.Activate ();
			
			this.mLine = new LineGraphObject();
			// The line runs from one third across and a quarter down the screen to two thirds
			// across and three quarters down. On a 900 by 600 screen that is (300, 150) to (600,
			// 450) in screen units, converted to logical units with X rounded.
			this.mLine.Start.X = Math.Round(this.Converter.ScreenXToLogical(this.Converter.ScreenWidth / 3d));
			this.mLine.Start.Y = this.Converter.ScreenYToLogical(this.Converter.ScreenHeight / 4d);
			this.mLine.Start.ShowCoordinates = false;
			this.mLine.Start.Name = string.Empty;
			this.mLine.Start.Width = 2d;
			this.mLine.End.X = Math.Round(this.Converter.ScreenXToLogical(2d * this.Converter.ScreenWidth / 3d));
			this.mLine.End.Y = this.Converter.ScreenYToLogical(3d * this.Converter.ScreenHeight / 4d);
			this.mLine.End.ShowCoordinates = false;
			this.mLine.End.Name = string.Empty;
			this.mLine.End.Width = 2d;
			this.mLine.IsStartExtended = true;
			this.mLine.IsEndExtended = true;
			this.mLine.Style = LineStyle.Solid;
			this.mLine.ExtensionStyle = LineStyle.Solid;
			this.mLine.Color = this.Paper.Styles.GetColorStyle("theme.reflection", "color", 0);
			
			this.mLine.IsToolObject = true;
			
			this.Paper.AddObject(this.mLine);
			this.Paper.Selection.select(this.mLine);
			
			
			this.mTransformation = new ReflectTransformation(this.mLine);
			// Settings present at activation are copied now; later changes reach the
			// transformation through the CustomSettings setter.
			this.mTransformation.Settings = this.CustomSettings as TransformationCustomSettings;
			
			// Keeps the button on the line when the coordinate conversion changes; Deactivate
			// unsubscribes it.
			this.Converter.Changed += new EventHandler(onConverterChange);
			
			this._flipButton = this.Paper.View.CreateControl(NativeControlKind.FlipButton) as INativeButtonControl;
			this._flipButton.Clicked += (sender, e) => this.flipTransform();
			// Placed once here, because no drag or converter change has happened yet.
			this.moveFlipButton();
		}

		
		public override object CustomSettings
		{
			set
			{
				base.CustomSettings = value;
				
				// Before Activate there is no transformation, so only the base value is stored.
				if(mTransformation!=null)
				{
					mTransformation.Settings = this.CustomSettings as TransformationCustomSettings;
				}
			}
		}


		public override void Deactivate()
		{
			if(this._flipButton != null)
			{
				this.Paper.View.RemoveControl(this._flipButton);
				this._flipButton = null;
			}
			
			this.Converter.Changed-=onConverterChange;
			
			if (this.mLine != null)
			{
				this.Paper.Selection.unselect(this.mLine);
				this.Paper.RemoveObject(this.mLine, null);
				this.mLine = null;
			}
			
			base.Deactivate();
		}

		#region Touch event processing
		
		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
			moveFlipButton();
		}

		/// <summary>
		/// Empty, so a tap on the reflection line raises no click notification.
		/// </summary>
		protected override void notifyObjectClicked()
		{
		}
		#endregion


		/// <summary>
		/// Empty override, so dragging the reflection line starts no undo command.
		/// </summary>
		protected override void startUndoRedoCommand()
		{
		}


		protected override bool isPersistentSnappingEnabled(PointGraphObject aPoint)
		{
			// persistent snapping should be ignored, as the reflection line can be
			// moved regardless of the grid.
			return false;
		}


		private void moveFlipButton()
		{
			if(this.mLine == null || this._flipButton == null)
			{
				return;
			}

			var halfWidth = this._flipButton.Size.Width / 2d;
			var halfHeight = this._flipButton.Size.Height / 2d;
			// The line's midpoint in logical units is turned into screen pixels, and subtracting
			// half the button size centers the button on it. For example, a 40 by 40 button on
			// midpoint (300, 300) is placed at (280, 280).
			var center_x = this.Converter.LogicalXToScreenRound((this.mLine.Start.X + this.mLine.End.X) / 2);
			var center_y = this.Converter.LogicalYToScreenRound((this.mLine.Start.Y + this.mLine.End.Y) / 2);
			var x = center_x - halfWidth;
			var y = center_y - halfHeight;
			this._flipButton.Position = new Point (x, y);
		}

		private void onFlip()
		{
			flipTransform ();
		}

		private void flipTransform()
		{
			var objects = mTransformation.GetAllInputObjects(this.Paper);
			// The reflection line itself is removed from the list so it is not transformed.
			objects.Remove (this.mLine);
			mTransformation.Prepare(objects);
			mTransformation.Transform(Paper, objects, null);
			// The transform runs first, then one undo entry is recorded for it.
			mTransformation.CreateUndoRedo (Paper);
		}
	
		
		private void onConverterChange (object sender, EventArgs aEvent)
		{
			moveFlipButton ();
		}
			
		
	}
}
