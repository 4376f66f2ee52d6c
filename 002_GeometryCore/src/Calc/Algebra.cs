using System;

namespace Geometry.Core.Calc
{
    /// <summary>
    /// базовый набор алгебраических функций
    /// </summary>
    public static class Algebra
    {
        /// <summary>
        /// compute a most common denominator or a Greatest Common Divisor, using Euclid's algorithm
        /// </summary>
        /// <param name="aiNumerator">first number</param>
        /// <param name="aiDenominator">second number</param>
        /// <returns>result</returns>
        public static Int32 findMostCommonDenominator(Int32 aiNumerator, Int32 aiDenominator)
        {
            // Euclid's algorithm: the larger value is divided by the smaller until the remainder
            // is 0. For example, (12, 18) gives 18 % 12 = 6, then 12 % 6 = 0, so the result is 6.
            Int32 liEA, liEB, liC, liD;

            liD = 1;
            liEA = Math.Max(aiNumerator, aiDenominator);
            liEB = Math.Min(aiDenominator, aiNumerator);
            // If the smaller value is 0, the loop never runs and the result is 1 rather than the
            // other value.
            while (liD != 0 && liEB != 0)
            {
                liD = liEA % liEB;
                if (liD == 0) return liEB;
                liC = liEB;
                // The divisor becomes the new dividend and the remainder becomes the new divisor.
                liEA = liC;
                liEB = liD;
            }
            return 1;
        }
    }
}
