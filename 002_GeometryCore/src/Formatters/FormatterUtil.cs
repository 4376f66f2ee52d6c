/*
 * Turns geometry values into display text: plain numbers, distances and areas with metric
 * suffixes, angles, positions, line, circle and curve equations, polygon type names, and subscript
 * or superscript escapes. Most numbers pass through formatValue, which uses the static Formatter
 * if one is set and fixed-point text otherwise, then trims trailing zeros. The static Precision
 * supplies the default digit count. formatMetrics computes one string for each known placeholder
 * in a TokenizedString, based on the object's type, and formatTokenized splices those strings into
 * the template. Precision and Formatter are static, so changing either one affects every later
 * call.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Common.Core.Resources;

namespace Geometry.Core.Formatters
{
	public class FormatterUtil
	{
		private const int NUMBER_DIGITS = 2;

		public const String SQUARED = "²";
		public const String TRIANGLE = "△";
		public const String ANGLE = "∠";
		public const String DEGREE = "°";

		public const String PARAM_LENGTH = "length";
		public const String PARAM_ANGLE = "angle";
		public const String PARAM_AREA = "area";
		public const String PARAM_PERIMETER = "perimeter";
		public const String PARAM_EQUATION = "equation";
		public const String PARAM_EQUATION_V = "equationV";
		public const String PARAM_RADIUS = "radius";

		/// <summary>
		/// Default digit count for formatValue; methods that take a precision argument fall back to
		/// it when the argument is negative.
		/// </summary>
		public static int Precision = 2;

		public static string formatUnitsDistance (double dist, ICoordinateConverter converter)
		{
			// A zero meters-per-unit means no scale is known, so the raw value is printed with no
			// unit suffix.
			if (converter.MetersPerUnit == 0) {
				return formatMetric (dist);
			}
			// The value is converted to meters first, and formatMetersDistance then picks the unit
			// and the suffix.
			double distMeters = GeometryTools.unitsToMeters (dist, converter.MetersPerUnit, MeasureUnitKind.Distance);
			return formatMetersDistance (distMeters);
		}

		public static string formatUnitsArea (double area, ICoordinateConverter converter)
		{
			// Same rule as formatUnitsDistance, but the conversion is done with the Area kind.
			if (converter.MetersPerUnit == 0) {
				return formatMetric (area);
			}
			double areaMeters = GeometryTools.unitsToMeters (area, converter.MetersPerUnit, MeasureUnitKind.Area);
			return formatMetersArea (areaMeters);
		}

		public static string formatMetersDistance (double dist, int precision = -1)
		{
			// Converts meters into the metric system's base units, then switches to its large
			// units when the system prefers them for this magnitude; the result reads "<value>
			// <suffix>".
			dist = MetricSystem.FromMeters (dist, MeasureUnitKind.Distance);

			string suffix;
			if (MetricSystem.PreferrablePresentation(dist, MeasureUnitKind.Distance) == MetricPresentation.Large) {
				suffix = MetricSystem.LargeUnitsSuffix;
				dist = MetricSystem.ToLargerUnits(dist, MeasureUnitKind.Distance);
			} else {
				suffix = MetricSystem.UnitsSuffix;
			}

			return formatValue (dist, precision >= 0 ? precision : Precision) + " " + suffix;
		}

		public static string formatMetersArea (double area, int precision = -1)
		{
			// Same steps as formatMetersDistance with the Area kind, and the squared sign is
			// appended after the suffix.
			area = MetricSystem.FromMeters (area, MeasureUnitKind.Area);

			string suffix;
			if (MetricSystem.PreferrablePresentation(area, MeasureUnitKind.Area) == MetricPresentation.Large) {
				suffix = MetricSystem.LargeUnitsSuffix;
				area = MetricSystem.ToLargerUnits(area, MeasureUnitKind.Area);
			} else {
				suffix = MetricSystem.UnitsSuffix;
			}

			return formatValue (area, precision >= 0 ? precision : Precision) + " " + suffix + SQUARED;
		}

		public static string formatCoordinate (double adValue)
		{
            return formatValue(adValue, Precision);
		}

		public static string formatAngle (double adValue)
		{
			// Uses Precision and trims zeros, then adds the degree sign, e.g. 45.50 gives "45.5°"
			// at Precision 2.
			return formatCoordinate (adValue) + DEGREE;
		}

		public static string formatAngleName (string asName)
		{
			return ANGLE + asName;
		}

		public static string formatDelta (String asName)
		{
			return "Δ" + asName;
		}

		public static string formatMetric (double adValue)
		{
            return formatValue(adValue, Precision);
		}

		/// <summary>
		/// Optional number formatter; when it is null, formatValue falls back to fixed-point
		/// ToString with the requested digits.
		/// </summary>
		public static INumberFormatter Formatter { get; set; } = null;

		/// <summary>
		/// Formats one number with aiPrecision digits, widens the output if rounding to zero digits
		/// would hide a nonzero value, then strips trailing zeros and a bare decimal point unless
		/// bKeepZeros is set.
		/// </summary>
		private static string formatValue(double adValue, int aiPrecision, bool bKeepZeros = false)
		{
		    string value = Formatter != null
		        ? Formatter.Format(adValue, aiPrecision)
		        : adValue.ToString("F" + aiPrecision);
        
		    // With zero digits a small nonzero value prints as "0", so it is reformatted with 1 to
		    // 4 digits until the text, without trailing zeros, is longer than two characters:
		    // 0.003 gives "0.0", then "0.00", then "0.003" and stops. This loop uses ToString, not
		    // Formatter.
		    if (aiPrecision == 0 && !GeometryTools.compareNumbers(adValue, 0.0) && 
		         "0" == value) {
		        for (int i = aiPrecision + 1; value.TrimEnd('0').Length <= 2 && i < 5; i++) {
		            value = adValue.ToString("F" + i);
		        }
		    }

		    if (bKeepZeros) {
		        return value;
		    }

		    int index = value.Length - 1;
		    // Text without a "." has nothing to trim, so integers such as "120" keep their zeros.
		    if (value.IndexOf(".") < 0) {
		        return value;
		    }
		    // Removes zeros from the end, then a trailing "." and stops: "2.50" becomes "2.5" and
		    // "3.00" becomes "3". index only bounds the loop by the text length.
		    while (index >= 0) {
		        if (value.EndsWith("0")) {
		            value = value.Substring(0, value.Length - 1);
		        } else if (value.EndsWith(".")) {
		            value = value.Substring(0, value.Length - 1);
		            break;
		        } else {
		            break;
		        }
		        index--;
		    }

		    return value;
		}

		/// <summary>
		/// With abFixedDigits both coordinates keep Precision digits, e.g. (1.5, 2) gives "(1.50,
		/// 2.00)" at Precision 2; otherwise zeros are trimmed to "(1.5, 2)".
		/// </summary>
		public static string formatPosition (double adX, double adY, bool abFixedDigits)
		{
			if (abFixedDigits) {
				return "(" + formatValue (adX, Precision, true) + ", " + formatValue (adY, Precision, true) + ")";
			}

			return "(" + formatCoordinate (adX) + ", " + formatCoordinate (adY) + ")";
		}

		public static string formatPosition (double adX, double adY)
		{
			return formatPosition (adX, adY, false);
		}

		public static string formatThickness (double adValue)
		{
			// Rounds to a whole number with no trimming and no Formatter, e.g. 1.6 gives "2pt".
			return adValue.ToString ("F0") + "pt";
		}

		public static string formatLineEquation (LineGraphObject aLine)
		{
			LineEquation lEq = GeometryTools.lineEquationPoints (aLine.Start, aLine.End);
			string result = string.Empty;

			// For a vertical line, B is printed as the x value; a horizontal line (K compares
			// equal to 0) prints only B.
			if (lEq.IsVertical) {
				result = "x = " + formatMetric (lEq.B);
				return result;
			} else if (GeometryTools.compareNumbers (lEq.K, 0.0)) {
				result = "y = " + formatMetric (lEq.B);
				return result;
			}

			// General form "y = kx ± |b|": a slope of 1 is left out, -1 is shown as "-", and a
			// zero intercept drops the tail. K = 2, B = -3 gives "y = 2x - 3", and K = -1, B = 0
			// gives "y = -x".
			double b = lEq.B;
			string sign = "+";
			if (b < 0) {
				sign = "-";
				b = -b;
			}
			result = "y = ";
			if (GeometryTools.compareNumbers (lEq.K, -1.0)) {
				result += "-";
			} else
			if (!GeometryTools.compareNumbers (lEq.K, 1.0)) {
				result += formatMetric (lEq.K);
			}
			result += "x";
			if (!GeometryTools.compareNumbers (b, 0)) {
				result = result + " " + sign + " " + formatMetric (b);
			}

			return result;
		}

		public static string formatCircleEquation (CircleGraphObject aCircle)
		{
			// Center (2, -1) with radius 3 gives "(x - 2)² + (y + 1)² = 9"; a zero center
			// coordinate prints as a plain "x²".
			return formatSquareDiff ("x", aCircle.Center.X) + " + " + formatSquareDiff ("y", aCircle.Center.Y)
				+ " = " + formatMetric (aCircle.Radius * aCircle.Radius);
		}

		public static string formatCurveEquation (PlaneCurveGraphObject aCurve)
		{
			string result = string.Empty;
			ParabolaEquation pEq;
			HyperbolaEquation hEq;
			PlainHyperbolaEquation pqEq;

			// Only the parabola branch returns early; the other branches fall through to the
			// shared return, and an unmatched curve type yields an empty string.
			if (aCurve is ParabolaGraphObject) {
				pEq = aCurve.Equation as ParabolaEquation;
				// a = 2, b = -1, c = 3 gives "y = 2x² - x + 3".
				result = "y = " + formatMultiplication(pEq.a, "x") + "²" + appendMultiplication (pEq.b, "x") + appendSignedValue (pEq.c);
				return result;
			} else if (aCurve is HyperbolaGraphObject) {
                hEq = aCurve.Equation as HyperbolaEquation;
				// Denominators equal to 1 are left out, so a = 2, b = 1 gives "x²/2² - y² = 1".
				result = "x²" + formatDivideByValue(hEq.a, "²") + " - y²" + formatDivideByValue(hEq.b, "²") + " = 1";
			} else if (aCurve is PlainHyperbolaGraphObject) {
                pqEq = aCurve.Equation as PlainHyperbolaEquation;
				// a = 3, b = -2, c = 1 gives "y = 3/(x - 2) + 1"; with b = 0 the denominator is a
				// plain x.
				result = "y = " + formatMetric(pqEq.a) + "/";
				if (!GeometryTools.compareNumbers (pqEq.b, 0.0)) {
                    result = result + "(x" + appendSignedValue(pqEq.b) + ")";
				} else {
					result += "x";
				}
                result += appendSignedValue(pqEq.c);
			}
				
			return result;
		}

		public static string formatParabolaVertexEquation (ParabolaGraphObject aParabola)
		{
			ParabolaEquation pEq = aParabola.Equation as ParabolaEquation;
			Point p = pEq.Vertex;
			string result = "y = ";
			// Vertex form: a = 2 with vertex (1, -3) gives "y = 2(x - 1)² - 3". Only a coefficient
			// of 1 is left out.
			if (!GeometryTools.compareNumbers (pEq.a, 1.0)) {
				result += formatMetric (pEq.a);
			}
			result += formatSquareDiff ("x", p.X);
			result += appendSignedValue (p.Y);
			return result;
		}

		private static string formatDivideByValue(double adValue, string asOperator) {
			if (GeometryTools.compareNumbers (adValue, 1.0)) {
				return string.Empty;
			}
			return "/" + formatMetric (adValue) + asOperator;
		}

		/// <summary>
		/// 1 and -1 become "x" and "-x"; any other value, zero included, is printed in front, e.g.
		/// 2.5 gives "2.5x".
		/// </summary>
		private static string formatMultiplication (double adValue, string asVariable)
		{
			if (GeometryTools.compareNumbers (adValue, 1.0)) {
				return asVariable;
			} else if (GeometryTools.compareNumbers (adValue, -1.0)) {
				return "-" + asVariable;
			}
			return formatMetric (adValue) + asVariable;
		}

		/// <summary>
		/// Middle term: zero yields nothing, ±1 yields " + x" or " - x", and other values get a
		/// spaced sign, e.g. -3 gives " - 3x".
		/// </summary>
		private static string appendMultiplication (double adValue, string asVariable)
		{
			if (GeometryTools.compareNumbers (adValue, 1.0)) {
				return " + " + asVariable;
			}
			if (GeometryTools.compareNumbers (adValue, -1.0)) {
				return " - " + asVariable;
			}
			if (!GeometryTools.compareNumbers (adValue, 0.0)) {
				return appendSignedValue (adValue) + asVariable;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns a spaced sign plus the magnitude so that terms chain, e.g. -4 gives " - 4"; a
		/// value that compares equal to zero gives empty text.
		/// </summary>
		private static string appendSignedValue (double adValue)
		{
			if (GeometryTools.compareNumbers (adValue, 0.0)) {
				return string.Empty;
			}
			string result = adValue < 0 ? " - " : " + ";
			return result + formatMetric (Math.Abs (adValue));
		}

		/// <summary>
		/// Builds "(x - v)²" by negating the value, so 2 gives "(x - 2)²" and -1 gives "(x + 1)²".
		/// </summary>
		private static string formatSquareDiff (string asVar, double adValue)
		{
			string result = asVar;
			if (!GeometryTools.compareNumbers (adValue, 0.0)) {
				result = "(" + asVar + appendSignedValue (-adValue) + ")";
			}
			result += "²";
			return result;
		}

		/// <summary>
		/// Maps triangles and quadrangles to a localized type name through CoreResourceId; every
		/// other polygon type returns null.
		/// </summary>
		public static string formatPolygonType (PolygonGraphObject aPolygon)
		{
			string resId = null;
			if (aPolygon.Type == GraphObjectType.Triangle) {
				switch (GeometryTools.calcTriangleType (aPolygon as TriangleGraphObject)) {
				case TriangleType.Equilateral:
					resId = CoreResourceId.TypeEquilateral;
					break;
				case TriangleType.Isosceles:
					resId = CoreResourceId.TypeIsosceles;
					break;
				case TriangleType.Right:
					resId = CoreResourceId.TypeRight;
					break;
				default:
					resId = CoreResourceId.TypeGeneric;
					break;
				}

			} else if (aPolygon.Type == GraphObjectType.Quadrangle) {
				switch (GeometryTools.calcQuadrangleType (aPolygon as QuadrangleGraphObject)) {
				case QuadrangleType.Square:
					resId = CoreResourceId.TypeSquare;
					break;
				case QuadrangleType.Rectangle:
					resId = CoreResourceId.TypeRectangle;
					break;
				case QuadrangleType.Parallelogram:
					resId = CoreResourceId.TypeParallelogram;
					break;
				case QuadrangleType.Rhombus:
					resId = CoreResourceId.TypeRhombus;
					break;
				default:
					resId = CoreResourceId.TypeGeneric;
					break;
				}
			}

			return resId != null ? ResourceManager.Instance.getString (CoreBundles.Text, resId, new string[0]) : null;
		}

		/// <summary>
		/// Rebuilds the template from its tokens: text is kept as is, and each parameter is
		/// replaced by its value. A parameter with no entry in aParams is written back as "{name}",
		/// so an unknown placeholder stays visible. A null token list gives an empty string.
		/// </summary>
		public static string formatTokenized (TokenizedString aText, Dictionary<string, string> aParams)
		{
			string result = string.Empty;

			List<StringToken> tokens = aText.tokens;
			if (tokens != null) {
				foreach (StringToken token in tokens) {
					if (token.type == StringToken.TEXT) {
						result += token._value;
					} else {
						string value;
						if (aParams.TryGetValue (token._value, out value)) {
							result += value;
						} else {
							result += "{" + token._value + "}";
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// A value is computed only for PARAM tokens whose name is known and whose object type
		/// fits; otherwise no entry is added and formatTokenized keeps the placeholder, so
		/// "{radius}" on a line stays "{radius}".
		/// </summary>
		public static string formatMetrics (TokenizedString aString, GraphObject aObject)
		{
			LineGraphObject line = null;
			EllipseGraphObject ellipse = null;
			Dictionary<string, string> paramValues = new Dictionary<string, string>();

			List<StringToken> tokens = aString.tokens;
			if (tokens != null) {
				foreach (StringToken token in tokens) {
					if (token.type != StringToken.PARAM) {
						continue;
					}

					string value = null;
					switch (token._value) {
					case PARAM_LENGTH:
						// The first matching is-test wins, so reordering these checks changes the
						// result for an object that matches several types.
						if (aObject is LineGraphObject) {
							value = formatUnitsDistance (GeometryTools.lengthSegment (aObject as LineGraphObject), CoordinateConverter.Instance);
						} else if (aObject is PolylineGraphObject) {
							value = formatUnitsDistance (GeometryTools.calcPolylineLength (aObject as PolylineGraphObject), CoordinateConverter.Instance);
						} else if (aObject is CircleGraphObject) {
							value = formatUnitsDistance (GeometryTools.calcCircleLength (aObject as CircleGraphObject), CoordinateConverter.Instance);
						} else if (aObject is EllipseGraphObject) {
							ellipse = aObject as EllipseGraphObject;
							value = formatUnitsDistance(GeometryTools.calcEllipseLength(ellipse.MajorSemiAxis, ellipse.MinorSemiAxis), CoordinateConverter.Instance);
						} else if (aObject is ArcGraphObject) {
							ArcGraphObject arc = aObject as ArcGraphObject;
							value = formatUnitsDistance(GeometryTools.calcArcLength (arc.Radius, arc.Angle), CoordinateConverter.Instance);
						}
						break;
					case PARAM_ANGLE:
						if (aObject is LineGraphObject) {
							line = aObject as LineGraphObject;
							// Line, vertex and arc angles go through toDegree, while AngleValue is
							// passed to formatAngle unchanged.
							value = formatAngle (GeometryTools.toDegree (GeometryTools.calcSegmentAngle2 (line.Start, line.End)));
						} else if (aObject is VertexGraphObject) {
							value = formatAngle (GeometryTools.toDegree (GeometryTools.calcVertexAngle (aObject as VertexGraphObject)));
						} else if (aObject is ArcGraphObject) {
							value = formatAngle(GeometryTools.toDegree((aObject as ArcGraphObject).Angle));
						} else if (aObject is AngleGraphObject) {
							value = formatAngle((aObject as AngleGraphObject).AngleValue);
						}
						break;
					case PARAM_EQUATION:
						if (aObject is LineGraphObject) {
							value = formatLineEquation (aObject as LineGraphObject);
						} else if (aObject is CircleGraphObject) {
							value = formatCircleEquation (aObject as CircleGraphObject);
						} else if (aObject is PlaneCurveGraphObject) {
							value = formatCurveEquation (aObject as PlaneCurveGraphObject);
						}
						break;
					case PARAM_EQUATION_V:
						if (aObject is ParabolaGraphObject) {
							value = formatParabolaVertexEquation (aObject as ParabolaGraphObject);
						}
						break;
					case PARAM_AREA:
						if (aObject is PolygonGraphObject) {
							value = formatUnitsArea (GeometryTools.calcArea (aObject as PolygonGraphObject), CoordinateConverter.Instance);
						} else if (aObject is CircleGraphObject) {
							value = formatUnitsArea (GeometryTools.calcCircleArea (aObject as CircleGraphObject), CoordinateConverter.Instance);
						} else if (aObject is EllipseGraphObject) {
							ellipse = aObject as EllipseGraphObject;
							value = formatUnitsArea (GeometryTools.calcEllipseArea (ellipse.MajorSemiAxis, ellipse.MinorSemiAxis), CoordinateConverter.Instance);
						} else if (aObject is ArcGraphObject) {
							ArcGraphObject arc = aObject as ArcGraphObject;
							value = formatUnitsArea(GeometryTools.calcSegmentArea(arc.Radius, arc.Angle), CoordinateConverter.Instance);
						}
						break;
					case PARAM_PERIMETER:
						if (aObject is PolygonGraphObject) {
							value = formatUnitsDistance (GeometryTools.calcPerimeter (aObject as PolygonGraphObject), CoordinateConverter.Instance);
						}
						break;
					case PARAM_RADIUS:
						if (aObject is CircleGraphObject) {
							value = formatUnitsDistance ((aObject as CircleGraphObject).Radius, CoordinateConverter.Instance);
						} else if (aObject is ArcGraphObject) {
							value = formatUnitsDistance ((aObject as ArcGraphObject).Radius, CoordinateConverter.Instance);
						}
						break;
					}

					// A repeated placeholder is computed again and overwrites the same key.
					if (value != null) {
						paramValues [token._value] = value;
					}
				}
			}

			return FormatterUtil.formatTokenized (aString, paramValues);
		}

        /// <summary>
        /// Turns escapes into Unicode subscripts and superscripts: "_" followed by a known
        /// character becomes the subscript form and "^" the superscript form, so "H_2O" gives "H₂O"
        /// and "x^2" gives "x²". The subscript pass runs first.
        /// </summary>
        public static string UnescapeSpecialSymbols(String value) {
            string result = value;
            result = UnescapeSpecialSymbols(result, '_', LowerCaseSymbols, LowerCaseCodes);
            result = UnescapeSpecialSymbols(result, '^', UpperCaseSymbols, UpperCaseCodes);

            return result;
        }

        /// <summary>
        /// Paired by index with UpperCaseCodes; LowerCaseSymbols and LowerCaseCodes are paired the
        /// same way.
        /// </summary>
        static string[] UpperCaseSymbols = new String[] {
            "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "+", "-", "=", "(", ")", "n"
        };

        static string[] UpperCaseCodes = new String[] {
            "⁰", "¹", "²", "³", "⁴", "⁵", "⁶", "⁷", "⁸", "⁹", "⁺", "⁻", "⁼", "⁽", "⁾", "ⁿ"
        };

        static string[] LowerCaseSymbols = new String[] {
            "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "+", "-", "=", "(", ")"
        };

        static string[] LowerCaseCodes = new String[] {
            "₀", "₁", "₂", "₃", "₄", "₅", "₆", "₇", "₈", "₉", "₊", "₋", "₌", "₍", "₎", "\u208F"
        };

        static string UnescapeSpecialSymbols(String value, char escapeSymbol, string[] symbols, string[] codes) {
            string result = value;

            // Replaces an escape and the character after it with one code character. An escape
            // followed by an unknown character is left in place, and an escape at the end of the
            // text stops the scan.
            int ind = result.IndexOf(escapeSymbol);
            while (ind >= 0) {
                if (ind < result.Length - 1) {
                    string symbol = result.Substring(ind + 1, 1);
                    int symbolInd = Array.IndexOf(symbols, symbol);
                    if (symbolInd >= 0) {
                        result = result.Substring(0, ind) + codes[symbolInd] + result.Substring(ind + 2);
                    }
                } else {
                    break;
                }
                // Searching from ind + 1 skips the character just inserted, so "^^2" keeps the
                // first "^" and yields "^²".
                ind = result.IndexOf(escapeSymbol, ind + 1);
            }
            return result;
        }
	}
}
