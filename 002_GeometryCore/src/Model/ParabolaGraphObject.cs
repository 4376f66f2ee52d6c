/*
 * Draws a parabola with an owned focus vertex named "F" and an owned dotted directrix line, both
 * recomputed from the ParabolaEquation on each commit. ShowFocus and ShowDirectrix control the
 * visibility of these parts and their labels.
 */
using System.Collections.Generic;

namespace Geometry.Core.Model
{
	public class ParabolaGraphObject : PlaneCurveGraphObject
	{
		private readonly LineGraphObject mDirectrix;
		private readonly VertexGraphObject mFocus;

		private bool mbShowDirectrix = true;
		private bool mbShowFocus = true;

		public ParabolaGraphObject()
		{
			SubType = Geometry.Core.Model.PlaneCurveSubType.Parabola;
			mEquation = new ParabolaEquation();

			mFocus = new VertexGraphObject();
			mFocus.Owner = this;
			mFocus.Name = "F";
			mFocus.IsPrinted = true;
			Parts.Add(mFocus);

			// With both ends extended and no point markers, the segment is drawn as an unbounded
			// dotted line.
			mDirectrix = new LineGraphObject();
			mDirectrix.Owner = this;
			mDirectrix.Style = Geometry.Core.Painters.LineStyle.Dot;
			mDirectrix.ExtensionStyle = Geometry.Core.Painters.LineStyle.Dot;
			mDirectrix.IsStartExtended = true;
			mDirectrix.IsEndExtended = true;
			mDirectrix.Start.PointStyle = PointStyle.None;
			mDirectrix.End.PointStyle = PointStyle.None;
			Parts.Add(mDirectrix);
		}

		public VertexGraphObject Focus
		{
			get { return mFocus; }
		}

		public LineGraphObject Directrix
		{
			get { return mDirectrix; }
		}

		public bool ShowDirectrix
		{
			get { return mbShowDirectrix; }
			set { mbShowDirectrix = value; }
		}

		public bool ShowFocus
		{
			get { return mbShowFocus; }
			set { mbShowFocus = value; }
		}

		public override void CommitChanges()
		{
			base.CommitChanges();
			ParabolaEquation lEquation = Equation as ParabolaEquation;

			var lFocus = lEquation.Focus;
			Focus.X = lFocus.X;
			Focus.Y = lFocus.Y;
			Focus.Visible = ShowFocus;
			Focus.Label.Visible = ShowFocus;
			Focus.CommitChanges();

			var lDirectrix = lEquation.Directrix;
			// Only the height matters: the directrix is horizontal, so two points at x = -1 and x
			// = 1 on y = Directrix define it. For example, a=1, b=-2, c=3 gives ends (-1,1.75) and
			// (1,1.75).
			Directrix.Start.X = -1;
			Directrix.Start.Y = lDirectrix;
			Directrix.End.X = 1;
			Directrix.End.Y = lDirectrix;
			Directrix.Visible = ShowDirectrix;
			Directrix.Start.Label.Visible = ShowDirectrix;
			Directrix.End.Label.Visible = ShowDirectrix;
			Directrix.CommitChanges();
		}

		#region clone

		/// <summary>
		/// The base copy transfers the equation coefficients, and the focus and directrix are
		/// copied as parts. The next commit recomputes both from the equation.
		/// </summary>
		public override void Copy(GraphObject aSource)
		{
			base.Copy(aSource);
			ParabolaGraphObject lParabola = aSource as ParabolaGraphObject;
			ShowFocus = lParabola.ShowFocus;
			ShowDirectrix = lParabola.ShowDirectrix;
			Focus.Copy(lParabola.Focus);
			Directrix.Copy(lParabola.Directrix);
		}

		/// <summary>
		/// Only the focus label is exposed; the directrix endpoint labels are not listed.
		/// </summary>
		public override List<GraphObject> Labels
		{
			get
			{
				var lList = new List<GraphObject>();
				lList.Add(Focus.Label);
				return lList;
			}
		}

		protected override GraphObject NewInstance()
		{
			return new ParabolaGraphObject();
		}

		#endregion
	}
}
