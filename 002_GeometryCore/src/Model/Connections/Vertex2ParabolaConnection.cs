/*
 * Keeps a point (Objects[0]) on a parabola (Objects[1]) at the same height above or below the
 * parabola's vertex. RecalcMetrics stores the point's Y minus the vertex's Y, and which root of
 * the equation at that height matches the point's X. Recalc solves the equation again at the new
 * height and moves the point to the root with the same index. When the point's line owner has its
 * angle fixed by a connection, the point follows the crossing with the line instead.
 */
using System;
using System.Collections.Generic;
namespace Geometry.Core.Model.Connections
{
	public class Vertex2ParabolaConnection : VertexConnectionBase
	{
		/// <summary>
		/// Vertical offset of the point from the parabola's vertex.
		/// </summary>
		private double mdDistance;
		/// <summary>
		/// Position of the point's X in the root list from solveQuadraticEquation. It defaults to 0
		/// when no root matches.
		/// </summary>
		private int miIndex;
		public Vertex2ParabolaConnection() : base(GraphObjectConnectionType.Vertex2Parabola)
		{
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
		public override void RecalcMetrics()
		{
			base.RecalcMetrics();
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			ParabolaGraphObject parabolaGraphObject = (base.Objects[1] is ParabolaGraphObject) ? ((ParabolaGraphObject)base.Objects[1]) : null;
			ParabolaEquation parabolaEquation = (parabolaGraphObject.Equation is ParabolaEquation) ? ((ParabolaEquation)parabolaGraphObject.Equation) : null;
			// Moving the point's Y into the constant term gives the X values where the curve is at
			// the point's height.
			List<double> list = Geometry.Core.Calc.GeometryTools.solveQuadraticEquation(parabolaEquation.a, parabolaEquation.b, parabolaEquation.c - pointGraphObject.Y);
			this.mdDistance = pointGraphObject.Y - parabolaEquation.Vertex.Y;
			if (list != null)
			{
				this.miIndex = 0;
				for (int i = 0; i < list.Count; i++)
				{
					if (Geometry.Core.Calc.GeometryTools.compareNumbers(list[i], pointGraphObject.X))
					{
						this.miIndex = i;
						break;
					}
				}
			}
			base.recalcIntersectionSnappingOptions(pointGraphObject, parabolaGraphObject);
		}
		public override void Recalc(GraphObject aChangedObject)
		{
			base.Recalc(aChangedObject);
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			ParabolaGraphObject parabolaGraphObject = (base.Objects[1] is ParabolaGraphObject) ? ((ParabolaGraphObject)base.Objects[1]) : null;
			ParabolaEquation parabolaEquation = (parabolaGraphObject.Equation is ParabolaEquation) ? ((ParabolaEquation)parabolaGraphObject.Equation) : null;
			if (base.isIntersectionSnapping(pointGraphObject))
			{
				base.movePointToIntersection(pointGraphObject, parabolaGraphObject);
				return;
			}
			// Example: for y = (x − 1)², with a = 1, b = −2 and c = 1, the vertex is at (1, 0). A
			// stored offset of 4 gives a·x² + b·x + (c − 4) = 0, whose roots are 3 and −1.
			double y = parabolaEquation.Vertex.Y + this.mdDistance;
			List<double> list = Geometry.Core.Calc.GeometryTools.solveQuadraticEquation(parabolaEquation.a, parabolaEquation.b, parabolaEquation.c - y);
			// No move when no roots come back (for example, when the height is on the side the
			// parabola never reaches) or when the index is out of range.
			if (list != null && this.miIndex < list.Count)
			{
				base.moveVertex(pointGraphObject, list[this.miIndex], y);
			}
		}
	}
}
