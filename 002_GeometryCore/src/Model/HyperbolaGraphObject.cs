/*
 * A hyperbola shape that owns six child objects: two foci, two dashed directrices and two dotted
 * asymptotes. Each is registered in Parts with this object as owner. CommitChanges recomputes all
 * six from the HyperbolaEquation's a and b, and it is also where the Show flags are copied into
 * the parts' Visible values. The lines are defined by points at ±1 with both ends extended, so
 * only their direction and position matter.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Calc;
using Geometry.Core.Painters;

namespace Geometry.Core.Model
{
	public class HyperbolaGraphObject : PlaneCurveGraphObject
	{
		private readonly LineGraphObject mAsymptote1;
		private readonly LineGraphObject mAsymptote2;
		private readonly LineGraphObject mDirectrixLeft;
		private readonly LineGraphObject mDirectrixRight;
		private readonly VertexGraphObject mFocusLeft;
		private readonly VertexGraphObject mFocusRight;
		private bool mbShowAsymptote = true;
		private bool mbShowDirectrix = true;
		private bool mbShowFocus = true;

		public HyperbolaGraphObject()
		{
			SubType = "hyperbola";

			// The equation object is created once here, and CreateHyperbola and CommitChanges cast
			// it back to HyperbolaEquation.
			mEquation = new HyperbolaEquation();

			// F1 is the right focus and F2 the left one.
			mFocusRight = new VertexGraphObject();
			mFocusRight.Owner = this;
			mFocusRight.Name = "F1";
			mFocusRight.IsPrinted = true;
			Parts.Add(mFocusRight);

			mFocusLeft = new VertexGraphObject();
			mFocusLeft.Owner = this;
			mFocusLeft.Name = "F2";
			mFocusLeft.IsPrinted = true;
			Parts.Add(mFocusLeft);

			mDirectrixRight = new LineGraphObject();
			mDirectrixRight.Owner = this;
			mDirectrixRight.Style = LineStyle.Dash;
			mDirectrixRight.ExtensionStyle = LineStyle.Dash;
			mDirectrixRight.IsStartExtended = true;
			mDirectrixRight.IsEndExtended = true;
			mDirectrixRight.Start.PointStyle = PointStyle.None;
			mDirectrixRight.End.PointStyle = PointStyle.None;
			Parts.Add(mDirectrixRight);

			mDirectrixLeft = new LineGraphObject();
			mDirectrixLeft.Owner = this;
			mDirectrixLeft.Style = LineStyle.Dash;
			mDirectrixLeft.ExtensionStyle = LineStyle.Dash;
			mDirectrixLeft.IsStartExtended = true;
			mDirectrixLeft.IsEndExtended = true;
			mDirectrixLeft.Start.PointStyle = PointStyle.None;
			mDirectrixLeft.End.PointStyle = PointStyle.None;
			Parts.Add(mDirectrixLeft);

			mAsymptote1 = new LineGraphObject();
			mAsymptote1.Owner = this;
			mAsymptote1.Style = LineStyle.Dot;
			mAsymptote1.ExtensionStyle = LineStyle.Dot;
			mAsymptote1.IsStartExtended = true;
			mAsymptote1.IsEndExtended = true;
			mAsymptote1.Start.PointStyle = PointStyle.None;
			mAsymptote1.End.PointStyle = PointStyle.None;
			Parts.Add(mAsymptote1);

			mAsymptote2 = new LineGraphObject();
			mAsymptote2.Owner = this;
			mAsymptote2.Style = LineStyle.Dot;
			mAsymptote2.ExtensionStyle = LineStyle.Dot;
			mAsymptote2.IsStartExtended = true;
			mAsymptote2.IsEndExtended = true;
			mAsymptote2.Start.PointStyle = PointStyle.None;
			mAsymptote2.End.PointStyle = PointStyle.None;
			Parts.Add(mAsymptote2);
		}

		public VertexGraphObject FocusRight
		{
			get { return mFocusRight; }
		}

		public VertexGraphObject FocusLeft
		{
			get { return mFocusLeft; }
		}

		public LineGraphObject DirectrixRight
		{
			get { return mDirectrixRight; }
		}

		public LineGraphObject DirectrixLeft
		{
			get { return mDirectrixLeft; }
		}

		public LineGraphObject Asymptote1
		{
			get { return mAsymptote1; }
		}

		public LineGraphObject Asymptote2
		{
			get { return mAsymptote2; }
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

		public bool ShowAsymptote
		{
			get { return mbShowAsymptote; }
			set { mbShowAsymptote = value; }
		}

		/// <summary>
		/// Example: a = 3, b = 4 gives e = 5/3, foci at ±5 and directrices at x = ±1.8.
		/// </summary>
		public override void CommitChanges()
		{
			// The base commit runs first, and the parts are then placed from the equation.
			base.CommitChanges();

			HyperbolaEquation eqn = Equation as HyperbolaEquation;

			// The foci lie on the x axis at ±a·e, which equals ±√(a² + b²).
			FocusRight.X = eqn.a * eqn.getEccentricity();
			FocusRight.Y = 0;
			FocusRight.Visible = ShowFocus;
			FocusRight.Label.Visible = ShowFocus;
			FocusRight.CommitChanges();

			FocusLeft.X = -eqn.a * eqn.getEccentricity();
			FocusLeft.Y = 0;
			FocusLeft.Visible = ShowFocus;
			FocusLeft.Label.Visible = ShowFocus;
			FocusLeft.CommitChanges();

			recalcDirectrix(DirectrixRight, 1);
			recalcDirectrix(DirectrixLeft, -1);

			// The asymptotes pass through the origin with slopes ±tan of this angle, which is
			// ±b/a.
			double angle = eqn.getAsymptoteAngle();
			recalcAsymptote(Asymptote1, angle);
			recalcAsymptote(Asymptote2, -angle);
		}

		/// <summary>
		/// With both ends extended, the points at x = 1 and x = −1 define the whole line through
		/// the origin, so only the slope matters.
		/// </summary>
		private void recalcAsymptote(LineGraphObject line, double angle)
		{
			double k = Math.Tan(angle);

			line.Start.X = 1;
			line.Start.Y = k * line.Start.X;

			line.End.X = -1;
			line.End.Y = k * line.End.X;

			line.Visible = ShowAsymptote;
			line.CommitChanges();
		}

		/// <summary>
		/// sign picks the side: the directrix is the vertical line x = sign·a/e, drawn through y =
		/// −1 and y = 1.
		/// </summary>
		private void recalcDirectrix(LineGraphObject line, double sign)
		{
			HyperbolaEquation eqn = Equation as HyperbolaEquation;

			line.Start.X = sign * eqn.a / eqn.getEccentricity();
			line.Start.Y = -1;

			line.End.X = sign * eqn.a / eqn.getEccentricity();
			line.End.Y = 1;

			line.Visible = ShowDirectrix;
			line.CommitChanges();
		}

		/// <summary>
		/// Copies the visibility flags and the foci. The directrices and asymptotes are not copied
		/// here and get their positions from CommitChanges.
		/// </summary>
		public override void Copy(GraphObject aSource)
		{
			base.Copy(aSource);
			HyperbolaGraphObject hyperbola = aSource as HyperbolaGraphObject;
			ShowFocus = hyperbola.ShowFocus;
			ShowDirectrix = hyperbola.ShowDirectrix;
			ShowAsymptote = hyperbola.ShowAsymptote;
			FocusRight.Copy(hyperbola.FocusRight);
			FocusLeft.Copy(hyperbola.FocusLeft);
		}

		/// <summary>
		/// Only the two focus labels are returned.
		/// </summary>
		public override List<GraphObject> Labels
		{
			get
			{
				List<GraphObject> labels = new List<GraphObject>();
				labels.Add(FocusRight.Label);
				labels.Add(FocusLeft.Label);
				return labels;
			}
		}

		protected override GraphObject NewInstance()
		{
			return new HyperbolaGraphObject();
		}
	}
}
