using System;
using System.Collections.Generic;

namespace Geometry.Core.Model
{
	/// <summary>
	/// Marks the two branch points at x = −b ± √a.
	/// </summary>
	public class PlainHyperbolaGraphObject : PlaneCurveGraphObject
	{
		private readonly VertexGraphObject mVertexLeft;
		private readonly VertexGraphObject mVertexRight;

		public PlainHyperbolaGraphObject()
		{
			mEquation = new PlainHyperbolaEquation();

			mVertexLeft = new VertexGraphObject();
			mVertexLeft.Owner = this;
			mVertexLeft.Name = string.Empty;
			mVertexLeft.IsPrinted = false;
			Parts.Add(mVertexLeft);

			mVertexRight = new VertexGraphObject();
			mVertexRight.Owner = this;
			mVertexRight.Name = string.Empty;
			mVertexRight.IsPrinted = false;
			Parts.Add(mVertexRight);
		}

		public VertexGraphObject VertexLeft
		{
			get { return mVertexLeft; }
		}

		public VertexGraphObject VertexRight
		{
			get { return mVertexRight; }
		}

		public override void CommitChanges()
		{
			base.CommitChanges();
			PlainHyperbolaEquation lEquation = Equation as PlainHyperbolaEquation;
			// With a < 0, Math.Sqrt gives NaN, so the vertices become NaN. Y equals x+b+c, putting
			// them on the line y = x+b+c.
			double ldX = Math.Sqrt(lEquation.a) - lEquation.b;
			mVertexRight.X = ldX;
			mVertexRight.Y = ldX + lEquation.b + lEquation.c;
			mVertexRight.CommitChanges();
			ldX = -Math.Sqrt(lEquation.a) - lEquation.b;
			mVertexLeft.X = ldX;
			mVertexLeft.Y = ldX + lEquation.b + lEquation.c;
			mVertexLeft.CommitChanges();
		}

		protected override GraphObject NewInstance()
		{
			return new PlainHyperbolaGraphObject();
		}

		public override List<GraphObject> Labels
		{
			get
			{
				var lList = new List<GraphObject>();
				lList.Add(VertexLeft.Label);
				lList.Add(VertexRight.Label);
				return lList;
			}
		}
	}
}
