/*
 * Builds a new polygon one vertex per touch on top of the polygon dragging logic. Creation never
 * completes by point count, only through a native finish button. While at least two points exist,
 * a dotted helper line joins the first vertex to the newest one, and the finish button is centred
 * on that line. Pressing the button hides the line, shows the closing side and completes the
 * object. Deactivate removes the button, and cancelling a shape removes the helper line.
 */
using System;

using Common.Core;
using Geometry.Core.Controllers.Tools;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.Controllers
{
	public class PolygonCreateController : PolygonMoveController
	{
		/// <summary>
		/// Dotted preview from vertex 0 to the newest vertex; a new one is made on each activation,
		/// and it is kept out of snapping.
		/// </summary>
		private LineGraphObject  mCompleteLine;
		/// <summary>
		/// Records whether mCompleteLine is on the paper, so it is added only once and removed only
		/// when present.
		/// </summary>
		private bool             mbLineAdded = false;
		private INativeButtonControl finishButton;
		
		public PolygonCreateController() : base(GraphObjectType.Polygon)
		{
			setIsCreationModeActive(true);
		}
		
		public override void Activate()
		{
			base.Activate();
			
			mCompleteLine = new LineGraphObject();
			
			mCompleteLine.Start.ShowCoordinates = false;
			mCompleteLine.Start.Name = string.Empty;
			mCompleteLine.End.ShowCoordinates = false;
			mCompleteLine.End.Name = string.Empty;
			mCompleteLine.IsStartExtended = false;
			mCompleteLine.IsEndExtended = false;
			mCompleteLine.Style = LineStyle.Dot;
			mCompleteLine.Color = Paper.Styles.GetColorStyle("theme.reflection", "color", 0);
			
			finishButton = (INativeButtonControl)Paper.View.CreateControl(NativeControlKind.FinishPolygonButton);
			
			// When no polygon is being built at the time of the click, the button only hides
			// itself.
			finishButton.Clicked += (object sender, EventArgs e) => {
				if (getPolygon() != null)
				{
					 completeNewObject();
				}
				else
				{
					finishButton.Visible = false;
				}
			};
			
			finishButton.Visible = false;
		}
		
		public override void Deactivate ()
		{
			Paper.View.RemoveControl(finishButton);
			finishButton = null;
			
			base.Deactivate();
		}

		public override void cancelNewShape ()
		{
			removeLine();
			base.cancelNewShape ();
		}

		protected override GraphObject createObject()
		{
			PolygonGraphObject poly = new PolygonGraphObject(1);

			return poly;
		}
		
		/// <summary>
		/// Always false, so the number of points never ends creation; only the finish button does.
		/// </summary>
		protected override bool isCreationComplete(int aiPointsCount)
		{
			return false;
		}
		
		protected override void startDragging (CommonTouchSequence aEvent)
		{
			// Before the base places the next point, the vertex count is raised to one more than
			// the points counted. For example, 2 points give 3 vertices, and index 2 is the vertex
			// being dragged.
			if (getPolygon () != null && getPointCounter () > 0)
			{
				getPolygon ().VertexCount = getPointCounter () + 1;
			}
			
			base.startDragging (aEvent);

			Paper.RemoveObject(getPolygon(), null);
			getPolygon ().Color = this.DefaultShapeColor;
			Paper.AddObject (getPolygon ());
			
			updateCompleteLine ();
		}
		
		protected override void stopDragging (CommonTouchSequence aEvent)
		{
			// The button shows only after a release that leaves no touch down with at least two
			// points placed; updateCompleteLine hides it again during every drag.
			finishButton.Visible = getPointCounter () >= 2 && aEvent.ActiveTouchCount == 0;
			
			base.stopDragging (aEvent);
		}
		
		protected override void dragTo (double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			base.dragTo (adScreenX, adScreenY, adLogicalX, adLogicalY);
			
			updateCompleteLine ();
		}
		
		protected void updateCompleteLine ()
		{
			finishButton.Visible = false;
			
			if (getPointCounter () >= 2)
			{
				if (! mbLineAdded)
				{
					Paper.AddObject (mCompleteLine);
				}
				
				mbLineAdded = true;
				
				// Vertices[getPointCounter()] is the newest vertex, because startDragging set the
				// vertex count to the counter plus one.
				mCompleteLine.Start.X = getPolygon ().Vertices [0].X;
				mCompleteLine.Start.Y = getPolygon ().Vertices [0].Y;
				mCompleteLine.End.X = getPolygon ().Vertices [getPointCounter ()].X;
				mCompleteLine.End.Y = getPolygon ().Vertices [getPointCounter ()].Y;
				
				Paper.InvalidateObject (mCompleteLine);
				
				// The midpoint is taken in logical coordinates, converted to screen, then shifted
				// by half the button size so the button is centred. For example, a 40x20 button at
				// screen midpoint (200,100) is placed at (180,90).
				double midX = (mCompleteLine.Start.X + mCompleteLine.End.X) / 2;
				double midY = (mCompleteLine.Start.Y + mCompleteLine.End.Y) / 2;
				
				midX = Converter.LogicalXToScreenRound(midX);
				midY = Converter.LogicalYToScreenRound(midY);
				
				midX -= finishButton.Size.Width / 2.0;
				midY -= finishButton.Size.Height / 2.0;
				
				finishButton.Position = new Point((float)midX, (float)midY);
				
				// The side at index VertexCount-2 is shown, while the last side stays hidden as
				// long as the dotted line stands in its place; completeNewObject shows that last
				// side.
				if (getPolygon ().VertexCount > 2)
				{
					getPolygon ().Sides [getPolygon ().VertexCount - 2].Visible = true;
				}
				
				getPolygon ().Sides [getPolygon ().VertexCount - 1].Visible = false;
			}
		}

		protected override bool snapToLine (LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
		{
			// Dragged points must not snap onto the controller's own preview line.
			if (aObject == mCompleteLine)
			{
				return false;
			}
			return base.snapToLine (aObject, aPoint, adNewX, adNewY);
		}
		
		protected override void completeNewObject ()
		{
			finishButton.Visible = false;
			removeLine ();
			
			// Shows the last side, hidden during creation, before the base finishes the polygon.
			getPolygon ().Sides [getPolygon ().VertexCount - 1].Visible = true;

			base.completeNewObject ();
		}
		
		private void removeLine ()
		{
			if (mbLineAdded)
			{
				mbLineAdded = false;
				Paper.RemoveObject(mCompleteLine, null);
			}
		}
	}
}
