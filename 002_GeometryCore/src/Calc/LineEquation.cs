/*
 * Holds a line as slope K and intercept B, with a vertical flag that sets K to NaN and fixes Angle
 * at pi/2.
 */
using System;

namespace Geometry.Core.Calc
{
	public class LineEquation
	{
		private bool _isVertical;

		public double B;
		public double K;

		public LineEquation()
		{
		}

		public bool IsVertical
		{
			get { return _isVertical; }
			set {
				_isVertical = value;
				if (_isVertical) {
					K = double.NaN;
				}
			}
		}

		public double Angle
		{
			get { return IsVertical ? Math.PI / 2 : Math.Atan(K); }
		}
	}
}
