/*
 * Keeps a point (Objects[0]) on a curve (Objects[1]) whose equation has a b term and an Evaluate
 * method. RecalcMetrics stores the point's X plus b. Recalc subtracts the current b, so the point
 * keeps its X offset from −b when b changes. The point's new Y then comes from Evaluate. When the
 * point's line owner has its angle fixed by a connection, the point follows the crossing with the
 * line instead.
 */
using System;
namespace Geometry.Core.Model.Connections
{
	public class Vertex2PlainHyperbolaConnection : VertexConnectionBase
	{
		/// <summary>
		/// Point X plus the equation's b, so it is the X offset from −b.
		/// </summary>
		private double mdDistance;
		public Vertex2PlainHyperbolaConnection() : base(GraphObjectConnectionType.Vertex2PlainHyperbola)
		{
		}
		public double getDistance()
		{
			return this.mdDistance;
		}
		public void setDistance(double adValue)
		{
			this.mdDistance = adValue;
		}
		public override bool IsEmpty
		{
			get
			{
				return base.Objects.Count < 2;
			}
		}
		public override bool IsSnappingConnection(GraphObject aObj1, GraphObject aObj2)
		{
			int num = base.Objects.IndexOf(aObj1);
			int num2 = base.Objects.IndexOf(aObj2);
			return num >= 0 && num <= 1 && num2 >= 0 && num2 <= 1;
		}
		public override void RecalcMetrics()
		{
			base.RecalcMetrics();
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			PlainHyperbolaGraphObject plainHyperbolaGraphObject = (base.Objects[1] is PlainHyperbolaGraphObject) ? ((PlainHyperbolaGraphObject)base.Objects[1]) : null;
			PlainHyperbolaEquation plainHyperbolaEquation = (plainHyperbolaGraphObject.Equation is PlainHyperbolaEquation) ? ((PlainHyperbolaEquation)plainHyperbolaGraphObject.Equation) : null;
			this.mdDistance = pointGraphObject.X + plainHyperbolaEquation.b;
		}
		public override void Recalc(GraphObject aChangedObject)
		{
			base.Recalc(aChangedObject);
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			PlainHyperbolaGraphObject plainHyperbolaGraphObject = (base.Objects[1] is PlainHyperbolaGraphObject) ? ((PlainHyperbolaGraphObject)base.Objects[1]) : null;
			PlainHyperbolaEquation plainHyperbolaEquation = (plainHyperbolaGraphObject.Equation is PlainHyperbolaEquation) ? ((PlainHyperbolaEquation)plainHyperbolaGraphObject.Equation) : null;
			if (base.isIntersectionSnapping(pointGraphObject))
			{
				base.movePointToIntersection(pointGraphObject, plainHyperbolaGraphObject);
				return;
			}
			// Example: b = 3 and X = 5 store 8. If b changes to 1, the new X is 8 − 1 = 7.
			double num = this.mdDistance - plainHyperbolaEquation.b;
			// Skips the move when the new X compares equal to −b, which means the stored offset is
			// about zero.
			if (!Geometry.Core.Calc.GeometryTools.compareNumbers(num, -plainHyperbolaEquation.b))
			{
				double y = plainHyperbolaEquation.Evaluate(num);
				base.moveVertex(pointGraphObject, num, y);
			}
		}
	}
}
