/*
 * Keeps a point (Objects[0]) at the same relative position along a line (Objects[1]).
 * RecalcMetrics stores the ratio that linePointRatio gives for the point, and Recalc turns it back
 * into a position with linePointFromRatio. When the point's line owner has its angle fixed by a
 * connection, the point follows the crossing of the two lines instead.
 */
using System;
namespace Geometry.Core.Model.Connections
{
	public class Vertex2LineConnection : VertexConnectionBase
	{
		/// <summary>
		/// Position along the line as returned by linePointRatio; Recalc turns it back with
		/// linePointFromRatio.
		/// </summary>
		private double mdRatio;
		public Vertex2LineConnection() : base(GraphObjectConnectionType.Vertex2Line)
		{
		}
		public override bool IsEmpty
		{
			get
			{
				return base.Objects.Count < 2;
			}
		}
		public double getRatio()
		{
			return this.mdRatio;
		}
		public void setRatio(double adValue)
		{
			this.mdRatio = adValue;
		}
		public override void RecalcMetrics()
		{
			base.RecalcMetrics();
			LineGraphObject lineGraphObject = (base.Objects[1] is LineGraphObject) ? ((LineGraphObject)base.Objects[1]) : null;
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			if (lineGraphObject != null && pointGraphObject != null)
			{
				this.setRatio(Geometry.Core.Calc.GeometryTools.linePointRatio(new Point(pointGraphObject.X, pointGraphObject.Y), lineGraphObject));
			}
		}
		public override bool IsSnappingConnection(GraphObject aObj1, GraphObject aObj2)
		{
			int num = base.Objects.IndexOf(aObj1);
			int num2 = base.Objects.IndexOf(aObj2);
			return num >= 0 && num <= 1 && num2 >= 0 && num2 <= 1;
		}
		public override void Recalc(GraphObject aChangedObject)
		{
			// Unlike the other vertex connections, this Recalc does not call base.Recalc first.
			LineGraphObject lineGraphObject = (base.Objects[1] is LineGraphObject) ? ((LineGraphObject)base.Objects[1]) : null;
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			if (lineGraphObject == null || pointGraphObject == null)
			{
				return;
			}
			if (base.isIntersectionSnapping(pointGraphObject))
			{
				base.movePointToIntersection(pointGraphObject, lineGraphObject);
			}
			else if (!Geometry.Core.Calc.GeometryTools.compareNumbers(1.0, this.getRatio()))
			{
				Point point = Geometry.Core.Calc.GeometryTools.linePointFromRatio(lineGraphObject, this.getRatio());
				base.moveVertex(pointGraphObject, point.X, point.Y);
			}
			if (aChangedObject != pointGraphObject && aChangedObject != pointGraphObject.TopOwner)
			{
				pointGraphObject.TopOwner.CommitChanges();
			}
		}
	}
}
