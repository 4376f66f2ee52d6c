/*
 * Turns Objects[0], a line, along the tangent to Objects[1] at the line's start point. The end is
 * placed 10 units from the start, and the line is left unchanged when GeometryTools.tangentAt
 * returns null.
 */
using Geometry.Core.Calc;
using System;

namespace Geometry.Core.Model.Connections
{
	public class TangentLineFixedConnection : GraphObjectConnection
	{
		public TangentLineFixedConnection () : 
			base (GraphObjectConnectionType.TangentLineFixed)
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

		public override bool Enabled
		{
			// Always reports enabled; a value given to the setter is stored in the base field but
			// is not read here.
			get { return true; }
		}

		public override void RecalcMetrics ()
		{
		}

		public override void Recalc ( GraphObject aChangedObject )
		{
			base.Recalc (aChangedObject);
			LineGraphObject line = Objects[0] as LineGraphObject;
			GraphObject circle = Objects[1];

			LineEquation eq = GeometryTools.tangentAt (circle, line.Start.X, line.Start.Y);
			if (eq != null)
			{
				double d = 10;		// The length of the line
				double a = eq.Angle;

				line.End.X = line.Start.X + d * Math.Cos (a);
				line.End.Y = line.Start.Y + d * Math.Sin (a);
				line.CommitChanges ();
			}
		}
	}
}
