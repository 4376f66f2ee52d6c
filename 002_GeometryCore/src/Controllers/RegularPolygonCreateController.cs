/*
 * Creates a regular polygon with a fixed vertex count by dragging one side. The polygon's origin
 * is the start of that side and a separate end vertex is its end. Dragging the end recomputes the
 * polygon from the side, while dragging the origin only moves the center onto it. Vertex names are
 * assigned when an end drag begins. After each start and move step the polygon is committed and
 * redrawn.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Common.Core;


namespace Geometry.Core.Controllers
{
	public class RegularPolygonCreateController: ShapeMoveController
	{
		private readonly int miVertexCount;
		/// <summary>
		/// End vertex of the defining side; it is created together with the polygon and returned by
		/// getPoints beside the origin.
		/// </summary>
		private VertexGraphObject mPointEnd = null;
		private RegularPolygonGraphObject mPolygon = null;

		public RegularPolygonCreateController(int aiVertexCount)
		{
			this.miVertexCount = aiVertexCount;
			this.setIsCreationModeActive(true);
		}


		public override GraphControllerPriority Priority
		{
			get
			{
				return GraphControllerPriority.High;
			}
		}


		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			RegularPolygonGraphObject polygon = aObject as RegularPolygonGraphObject;
			List<PointGraphObject> points = new List<PointGraphObject>();

			points.Add(polygon.Origin);
			points.Add(this.mPointEnd);

			return points;
		}


		
		protected override GraphObject createObject()
		{
			mPolygon = new RegularPolygonGraphObject(this.miVertexCount);
			// Vertex controls stay hidden until the end point is first dragged.
			this.mPolygon.ShowVertexControl = false;
			this.mPointEnd = new VertexGraphObject();
			this.mPointEnd.Name = string.Empty;
			this.mPointEnd.ShowCoordinates = false;
			this.mPointEnd.Color = DefaultShapeColor;

			return mPolygon;
		}


		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint)
		{
			base.prepareDraggingObject(aObject, aPoint);
		}


		#region Touch handling
		protected override void startDragging(CommonTouchSequence aEvent)
		{
			base.startDragging(aEvent);

			if (this.getHitPoint() == this.mPointEnd)
			{
				this.recalcCenter();
				this.mPolygon.ShowVertexControl = true;

				// Requests exactly miVertexCount names, one for each vertex index from 0 to
				// miVertexCount - 1.
				List<string> names = this.getFreeLabelNames(this.miVertexCount, true);

				for (int i = 0; i < this.miVertexCount; i++)
				{
					this.mPolygon.Vertices[i].Name = names[i];
				}
			}
			else if (this.getHitPoint() == this.mPolygon.Origin)
			{
				// Before a side has been dragged out, the center just follows the origin.
				this.mPolygon.Center.X = this.getHitPoint().X;
				this.mPolygon.Center.Y = this.getHitPoint().Y;
			}

			this.mPolygon.CommitChanges();
			this.Paper.InvalidateObject(this.mPolygon);
		}


		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);

			if (this.getHitPoint() == this.mPolygon.Origin)
			{
				this.mPolygon.Center.X = this.getHitPoint().X;
				this.mPolygon.Center.Y = this.getHitPoint().Y;
			}
			else if (this.getHitPoint() == this.mPointEnd)
			{
				this.recalcCenter();
			}

			this.mPolygon.CommitChanges();
			this.Paper.InvalidateObject(this.mPolygon);
		}
		#endregion
		#region main point/line snapping routines


		private void recalcCenter()
		{
			// Passes the vertex count, the center and the side from Origin to mPointEnd to the
			// shared side-based construction.
			GeometryTools.recalcRegularPolygonBySide(this.miVertexCount, this.mPolygon.Center, this.mPolygon.Origin, this.mPointEnd);
		}


		protected override bool snapToObject(GraphObject obj, Point aPoint, double adNewX, double adNewY)
		{
			// Without this check, the dragged points would snap onto the very shape they define.
			if (obj == this.mPolygon)
			{
				return false; // completely ignore the self-created polygon.
			}
			else
			{
				return base.snapToObject(obj, aPoint, adNewX, adNewY);
			}
		}
		#endregion
	}
}
