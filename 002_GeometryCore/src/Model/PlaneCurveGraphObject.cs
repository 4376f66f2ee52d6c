/*
 * Holds the equation that a subclass creates; the base constructor leaves it null. Copy moves the
 * coefficients through a save/load dictionary round trip, so the source and target equations must
 * accept the same keys.
 */
namespace Geometry.Core.Model
{
	public class PlaneCurveGraphObject : StrokedGraphObject
	{
		protected PlaneCurveEquation mEquation;

		public PlaneCurveGraphObject()
		{
		}

		public PlaneCurveEquation Equation
		{
			get { return mEquation; }
		}

		public override GraphObjectType Type
		{
			get { return GraphObjectType.PlaneCurve; }
		}

		#region clone

		public override void Copy(GraphObject aSource)
		{
			base.Copy(aSource);
			PlaneCurveGraphObject lCurve = aSource as PlaneCurveGraphObject;
			Equation.LoadFromDictionary(lCurve.Equation.SaveToDictionary());
		}

		protected override GraphObject NewInstance()
		{
			return new PlaneCurveGraphObject();
		}

		#endregion
	}
}
