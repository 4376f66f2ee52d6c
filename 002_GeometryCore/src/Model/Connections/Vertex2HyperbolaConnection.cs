/*
 * Keeps a point (Objects[0]) on a hyperbola (Objects[1]) whose equation provides a and b. The
 * point's position is read as absolute X and Y, so the curve is taken as y = ±|b|·sqrt(x²/a² − 1).
 * RecalcMetrics stores the point's X and whether it lies on the upper or lower half. Recalc puts
 * the point at that X on the same half of the current curve. When the point's line owner has its
 * angle fixed by a connection, the point follows the crossing with the line instead.
 */
using System;
namespace Geometry.Core.Model.Connections
{
	public class Vertex2HyperbolaConnection : VertexConnectionBase
	{
		/// <summary>
		/// X coordinate of the point. It is 0 when the point lay between −|a| and |a|, where the
		/// formula has no real value.
		/// </summary>
		private double mdDistance;
		/// <summary>
		/// 0 means the point is on the positive-Y half; 1 means it is on the negative-Y half, or
		/// that its Y did not match the positive value.
		/// </summary>
		private int miIndex;
		public Vertex2HyperbolaConnection() : base(GraphObjectConnectionType.Vertex2Hyperbola)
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
		public int getIndex()
		{
			return this.miIndex;
		}
		public void setIndex(int aiValue)
		{
			this.miIndex = aiValue;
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
			HyperbolaGraphObject hyperbolaGraphObject = (base.Objects[1] is HyperbolaGraphObject) ? ((HyperbolaGraphObject)base.Objects[1]) : null;
			HyperbolaEquation hyperbolaEquation = (hyperbolaGraphObject.Equation is HyperbolaEquation) ? ((HyperbolaEquation)hyperbolaGraphObject.Equation) : null;
			if (System.Math.Abs(pointGraphObject.X) > System.Math.Abs(hyperbolaEquation.a))
			{
				this.mdDistance = pointGraphObject.X;
				// Positive-Y value at this X. For example, a = 1, b = 2 and X = 2 give 2·sqrt(3) ≈
				// 3.46.
				double b = System.Math.Abs(hyperbolaEquation.b) * System.Math.Sqrt(this.mdDistance * this.mdDistance / (hyperbolaEquation.a * hyperbolaEquation.a) - 1.0);
				if (Geometry.Core.Calc.GeometryTools.compareNumbers(b, pointGraphObject.Y))
				{
					this.miIndex = 0;
				}
				else
				{
					this.miIndex = 1;
				}
			}
			else
			{
				this.mdDistance = 0.0;
				this.miIndex = 0;
			}
		}
		public override void Recalc(GraphObject aChangedObject)
		{
			base.Recalc(aChangedObject);
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			HyperbolaGraphObject hyperbolaGraphObject = (base.Objects[1] is HyperbolaGraphObject) ? ((HyperbolaGraphObject)base.Objects[1]) : null;
			HyperbolaEquation hyperbolaEquation = (hyperbolaGraphObject.Equation is HyperbolaEquation) ? ((HyperbolaEquation)hyperbolaGraphObject.Equation) : null;
			if (base.isIntersectionSnapping(pointGraphObject))
			{
				base.movePointToIntersection(pointGraphObject, hyperbolaGraphObject);
			}
			else if (this.miIndex >= 0 && System.Math.Abs(this.mdDistance) > System.Math.Abs(hyperbolaEquation.a))
			{
				double num = System.Math.Abs(hyperbolaEquation.b) * System.Math.Sqrt(this.mdDistance * this.mdDistance / (hyperbolaEquation.a * hyperbolaEquation.a) - 1.0);
				if (this.miIndex == 1)
				{
					num = -num;
				}
				base.moveVertex(pointGraphObject, this.mdDistance, num);
			}
		}
	}
}
