/*
 * Scales a point's position away from or toward a fixed origin point by a factor passed as the
 * first extra parameter.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Transformations
{
	/// <summary>
	/// Summary description for EnlargeTransformation.
	/// </summary>
	public class EnlargeTransformation : GraphTransformationBase
	{
		private readonly PointGraphObject mOrigin;

		public EnlargeTransformation(PointGraphObject aOrigin)
		{
			mOrigin = aOrigin;
		}

		// ------------------------------------------------------------------------------
		// ###
		// ###  point transformation

		// ###
		protected override void TransformPoint(PointGraphObject pt, double x, double y, params object[] aParams)
		{
			// The parameter must be a boxed double; a boxed int fails the unboxing cast with
			// InvalidCastException.
			double scale = (double) aParams[0];
			// The distance uses the x and y arguments, while the angle below uses the point's
			// current coordinates.
			double dist = GeometryTools.distance(mOrigin.X, mOrigin.Y, x, y);
			double angle = GeometryTools.calcSegmentAngle(mOrigin.X, mOrigin.Y, pt.X, pt.Y);
			// For example, a distance of 5 with scale 2 puts the point 10 from the origin, and
			// scale 0.5 puts it 2.5 away.
			dist *= scale;
			pt.X = mOrigin.X + dist * System.Math.Cos(angle);
			pt.Y = mOrigin.Y + dist * System.Math.Sin(angle);
		}
	}
}
