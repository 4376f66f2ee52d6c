/*
 * Keeps a vertex point, Objects[0], on an arc, Objects[1], by storing its position as a fraction
 * of the arc's angular span.
 */
using Geometry.Core.Calc;
using System;

namespace Geometry.Core.Model.Connections
{
	public class Vertex2ArcConnection : VertexConnectionBase
	{
		public Vertex2ArcConnection () :
			base (GraphObjectConnectionType.Vertex2Arc)
		{

		}

		public double getRatio ()
		{
			return mdRatio;
		}

		public void setRatio ( double adValue )
		{
			mdRatio = adValue;
		}

		public override bool IsEmpty
		{
			get { return Objects.Count < 2; }
		}

		public override bool IsSnappingConnection ( GraphObject aObj1, GraphObject aObj2 )
		{
			int idx1 = Objects.IndexOf (aObj1);
			int idx2 = Objects.IndexOf (aObj2);

			return ((idx1 >= 0 && idx1 <= 1) &&
					(idx2 >= 0 && idx2 <= 1));
		}

		public override void RecalcMetrics ()
		{
			base.RecalcMetrics ();

			ArcGraphObject arc = Objects[1] as ArcGraphObject;
			PointGraphObject vertex = Objects[0] as PointGraphObject;

			// Recalc ratio
			if (arc != null && vertex != null && !GeometryTools.compareNumbers (arc.StartAngle, arc.EndAngle))
			{
				double angle = GeometryTools.calcSegmentAngle2 (arc.Center, vertex);
				while (angle < arc.StartAngle)
					angle += 2 * MathNet.Numerics.Constants.Pi;
				// Example: a start of 3π/2 and an end of π/2 unwrap to a span of π. A vertex at
				// angle 0 is raised to 2π, giving a ratio of (2π - 3π/2) / π = 0.5.
				setRatio ((angle - arc.StartAngle) / (getArcEndAngle (arc) - arc.StartAngle));
			}

			// Recalc intersection snapping options
			recalcIntersectionSnappingOptions (vertex, arc);
		}

		public override void Recalc ( GraphObject aChangedObject )
		{
			base.Recalc (aChangedObject);

			ArcGraphObject arc = Objects[1] as ArcGraphObject;
			PointGraphObject vertex = Objects[0] as PointGraphObject;

			if (isIntersectionSnapping (vertex))
				movePointToIntersection (vertex, arc);
			else
			{
				double a = getRatio () * (getArcEndAngle (arc) - arc.StartAngle) + arc.StartAngle;
				// The vertex is placed on the arc's circle at the stored fraction, whatever its
				// earlier distance from the centre.
				moveVertex (vertex, arc.Center.X + arc.Radius * Math.Cos (a), arc.Center.Y + arc.Radius * Math.Sin (a));
			}

			// The owning object is committed unless the owner or the vertex itself triggered this
			// recalc.
			if (aChangedObject != vertex && aChangedObject != vertex.TopOwner)
				vertex.TopOwner.CommitChanges ();
		}

		private double getArcEndAngle ( ArcGraphObject arc )
		{
			double rsltStart = arc.StartAngle;
			double rsltEnd = arc.EndAngle;

			// Unwraps the end angle so it is never below the start, which keeps the span positive.
			while (rsltEnd < rsltStart)
				rsltEnd += 2 * MathNet.Numerics.Constants.Pi;

			return rsltEnd;
		}

		private double						mdRatio;
	}
}
