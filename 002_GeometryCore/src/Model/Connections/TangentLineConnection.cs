/*
 * Keeps a line tangent to a circle while the circle changes: Objects[0] is the line and Objects[1]
 * is the circle. One endpoint stays fixed: the start by default, or the end after
 * setFromStartPoint(false). RecalcMetrics records which tangent point from that endpoint the line
 * currently touches, and Recalc turns the line toward that same tangent point.
 */
using Geometry.Core.Calc;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Model.Connections
{
	public class TangentLineConnection : GraphObjectConnection
	{
		public TangentLineConnection () : 
			base (GraphObjectConnectionType.TangentLine)
		{

		}

		public override bool IsEmpty
		{
			get { return Objects.Count < 2; }
		}

		public override bool IsDependentObject ( GraphObject aObject )
		{
			return (aObject == Objects[0]);
		}

		public override bool BreakAutomatically
		{
			get { return true; }
		}

		public int getPointIndex()
		{
			return miPointIndex;
		}

		public void setPointIndex(int aiValue)
		{
			miPointIndex = aiValue;
		}

		public bool getFromStartPoint()
		{
			return mbFromTheStart;
		}

		public void setFromStartPoint(bool abValue)
		{
			mbFromTheStart = abValue;
		}

		public override void RecalcMetrics ()
		{
			LineGraphObject line = Objects[0] as LineGraphObject;
			CircleGraphObject circle = Objects[1] as CircleGraphObject;

			if (line == null || circle == null)
				return;

			// The index stays -1 unless the line touches the circle at exactly one point that
			// matches a tangent point; with -1, Recalc never moves the line.
			miPointIndex = -1;
			List<Point> prjs = GeometryTools.getIntersections (line, circle, false);
			if (prjs != null && prjs.Count == 1)
			{
				Point prj = prjs[0];
				PointGraphObject ptLine = mbFromTheStart ? line.Start : line.End;

				var tangents = GeometryTools.getCircleTangentPoints (new Point (ptLine.X, ptLine.Y), circle);
				if (tangents != null)
				{
					for (int i = 0; i < tangents.Count; i++)
					{
						if (GeometryTools.comparePoints (prj.X, prj.Y, tangents[i].X, tangents[i].Y))
						{
							miPointIndex = i;
							break;
						}
					}
				}
			}
		}

		public override void Recalc ( GraphObject aChangedObject )
		{
			base.Recalc (aChangedObject);
			LineGraphObject line = Objects[0] as LineGraphObject;
			CircleGraphObject circle = Objects[1] as CircleGraphObject;

			// Only a change to the circle, or a full recalc with null, moves the line.
			if (aChangedObject == circle || aChangedObject == null)
			{
				if (miPointIndex >= 0)
				{
					PointGraphObject ptStable = mbFromTheStart ? line.Start : line.End;

					// Calc the position of dynamic line point
					var tangents = GeometryTools.getCircleTangentPoints (new Point (ptStable.X, ptStable.Y), circle);
					// If fewer tangent points are found than the stored index needs, nothing
					// moves.
					if (tangents != null && miPointIndex < tangents.Count)
					{
						Point tangent = tangents[miPointIndex];
						double a = GeometryTools.calcSegmentAngle (ptStable.X, ptStable.Y, tangent.X, tangent.Y);
						// The length is read before either end moves, so the line keeps its length
						// and only turns; the moving end need not land exactly on the tangent
						// point.
						double d = GeometryTools.pointDistance (line.Start, line.End);

						// Move line point
						PointGraphObject ptDyn = mbFromTheStart ? line.End : line.Start;
						ptDyn.X = ptStable.X + d * Math.Cos (a);
						ptDyn.Y = ptStable.Y + d * Math.Sin (a);

						line.CommitChanges ();
					}
				}
			}
		}

		private int							miPointIndex = -1;
		private bool						mbFromTheStart = true;
	}
}
