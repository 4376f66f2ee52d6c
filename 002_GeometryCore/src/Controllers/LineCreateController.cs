/*
 * Sets up and tunes the creation of a new line as a two-point drag on top of the line-moving
 * behaviour it inherits. The constructor fixes whether the start and end are extended, and
 * createObject builds the line with those flags and default styling. The start point gets a free
 * label name right away, and the end point gets one only when dragging of it begins. When the
 * dragged point lands on an existing point or vertex, its name is cleared. Parallel and
 * perpendicular snapping are refused while the point counter is zero.
 */
using System;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers
{
	public class LineCreateController : LineMoveController
	{

		/// <summary>
		/// Set by createObject and read by the later overrides, so those overrides expect
		/// createObject to have run first.
		/// </summary>
		protected LineGraphObject line;

		private readonly bool mbExtendEnd;
		private readonly bool mbExtendStart;

		public LineCreateController(bool abExtendStart, bool abExtendEnd)
			: base()
		{
			setIsCreationModeActive(true);
			mbExtendStart = abExtendStart;
			mbExtendEnd = abExtendEnd;
		}

		protected override GraphObject createObject()
		{
			line = new LineGraphObject();

			// Reserves one unused label name for the start point; the end stays nameless until
			// prepareDraggingObject names it.
			var labelNames = getFreeLabelNames(1, true);

			line.Start.Name = labelNames[0];
			line.Start.Label.AxisAngle = 270;
			line.Start.ShowCoordinates = false;

			line.End.Name = string.Empty;
			line.End.ShowCoordinates = false;
			line.End.Label.AxisAngle = 270;

			line.Style = DefaultStrokeStyle;
			line.IsStartExtended = mbExtendStart;
			line.IsEndExtended = mbExtendEnd;
			line.ExtensionStyle = DefaultStrokeStyle;
			line.ShowLength = false;
			line.CustomName = string.Empty;

			return line;
		}

		protected override void applyDefaults()
		{
			base.applyDefaults();

			if (line != null)
			{
				// Do not change line.IsStartExtended and line.IsEndExtended, as they are defined on creation
				line.ExtensionStyle = DefaultStrokeStyle;
			}
		}

		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint)
		{
			base.prepareDraggingObject(aObject, aPoint);

			// Only the end point is named here, because the start was named in createObject.
			if (aPoint == line.End)
			{
				var labelNames = getFreeLabelNames(1, true);
				aPoint.Name = labelNames[0];
				aPoint.ShowCoordinates = false;

				line.ShowLength = false;
			}
		}

		protected override void finalizeDragging()
		{
			var obj = getSnappedObject();
			var pt = getPoint();

			// A point snapped onto an existing point or vertex does not keep the name it was given
			// during the drag.
			if (obj != null && pt != null)
				if (obj.Type == GraphObjectType.Point || obj.Type == GraphObjectType.Vertex)
					pt.Name = string.Empty;

			base.finalizeDragging();
		}

		protected override bool snapParallel(LineGraphObject aLine, Point aPoint, double adNewX, double adNewY)
		{
			// With a point counter of zero, these snaps are refused and return false; above zero
			// the base class decides.
			if (getPointCounter() == 0)
				return false;

			return base.snapParallel(aLine, aPoint, adNewX, adNewY);
		}

		protected override bool snapPerpendicular(LineGraphObject aLine, Point aPoint, double adNewX, double adNewY)
		{
			if (getPointCounter() == 0)
				return false;

			return base.snapPerpendicular(aLine, aPoint, adNewX, adNewY);
		}

	}
}
