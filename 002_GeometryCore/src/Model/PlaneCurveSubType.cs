/*
 * String constants for curve SubType values; the parabola object assigns Parabola.
 */
namespace Geometry.Core.Model
{
	public class PlaneCurveSubType
	{
		public const string Parabola = "parabola";
		public const string Hyperbola = "hyperbola";
		public const string PlainHyperbola = "plainHyperbola";
	}
}
