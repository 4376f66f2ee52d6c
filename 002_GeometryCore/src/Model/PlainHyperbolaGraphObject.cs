/*
 * Adds two unnamed, unprinted vertices to a curve driven by a PlainHyperbolaEquation and
 * repositions them from the coefficients on each commit. Their labels make up the Labels list.
 */
using System;
using System.Collections.Generic;

namespace Geometry.Core.Model
{
	/// <summary>
	/// Marks the two branch points at x = −b ± √|a|.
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
			// The vertices lie at x+b = ±√|a|, on the line y-c = sign(a)·(x+b).
			double ldX = Math.Sqrt(Math.Abs(lEquation.a)) - lEquation.b;
			// Example a=4, b=1, c=2: the right vertex is (1,4) and the left is (−3,0). A negative
			// a flips the y offsets through sign(a), and a = 0 puts both vertices at (−b, c).
			mVertexRight.X = ldX;
			mVertexRight.Y = Math.Sign(lEquation.a) * (ldX + lEquation.b) + lEquation.c;
			mVertexRight.CommitChanges();
			ldX = -Math.Sqrt(Math.Abs(lEquation.a)) - lEquation.b;
			mVertexLeft.X = ldX;
			mVertexLeft.Y = Math.Sign(lEquation.a) * (ldX + lEquation.b) + lEquation.c;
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
