/*
 * Holds a numerator and denominator as doubles and formats them. The output is a reduced fraction
 * when both are whole and the denominator is not 1; otherwise it is a single number.
 */
using Geometry.Core.Calc;
using Geometry.Core.Formatters;

namespace Geometry.Core.Model
{
    public class FractionNumber
    {
        public double Numerator;
        public double Denominator = 1;

        public FractionNumber(double num, double den)
        {
            Numerator = num;
            Denominator = den;
        }


        /// <summary>
        /// True only for a whole numerator and a whole denominator other than 1. For example 3/4
        /// qualifies and 1.5/2 does not.
        /// </summary>
        public bool IsFraction
        {
            get
            {
                return !GeometryTools.compareNumbers(Denominator, 1) &&
                       GeometryTools.compareNumbers(System.Math.Floor(Numerator), Numerator) &&
                       GeometryTools.compareNumbers(System.Math.Floor(Denominator), Denominator);
            }
        }

        public override string ToString()
        {
            // A zero numerator prints "0" whatever the denominator is.
            if (GeometryTools.compareNumbers(Numerator, 0))
            {
                return "0";
            }
            if (GeometryTools.compareNumbers(Denominator, 1))
            {
                return FormatterUtil.formatMetric(Numerator);
            }
            if (IsFraction)
            {
                double dQuocient = Numerator/Denominator;
                // Whole quotients print as one number; e.g. 6/3 prints as the quotient 2 through
                // formatMetric.
                if (GeometryTools.compareNumbers(System.Math.Floor(dQuocient), dQuocient))
                {
                    return FormatterUtil.formatMetric(dQuocient);
                }

                double dNum = Numerator;
                double dDen = Denominator;

                // Moves a negative sign off the denominator: 3/-4 becomes -3/4, and -3/-4 becomes
                // 3/4.
                if (dNum < 0 && dDen < 0 || dNum > 0 && dDen < 0)
                {
                    dNum = -dNum;
                    dDen = -dDen;
                }

                // Both parts are truncated to int for the call, then divided by its result.
                double dMostCommon = Algebra.findMostCommonDenominator((int) dNum, (int) dDen);
                dNum /= dMostCommon;
                dDen /= dMostCommon;

                return FormatterUtil.formatMetric(dNum) + "/" + FormatterUtil.formatMetric(dDen);
            }
            return FormatterUtil.formatMetric(Numerator/Denominator);
        }
    }
}
