/*
 * Builds lines, circles, triangles, parabolas and hyperbolas from numeric parameters and places
 * them on a GraphPaper. Builders reject degenerate input by returning null. Otherwise they style
 * the new object from the paper's presets, fill in its geometry and pass it to AddObject, which
 * puts it on the paper and records a one-atom undo command. Most builders then call
 * CenterCoordinatesAt to move the view onto the shape, while the triangle builders place vertices
 * relative to the current view. The triangle builders chain: sides-and-angle computes the third
 * side and calls sides, which computes two angles and calls angles.
 */
using System;
using Geometry.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Undo;
using Common.Core.UndoRedo;
using Geometry.Core.Controllers;
using Geometry.Core.Painters;

namespace Geometry.Core.Model
{
	public static class GraphObjectFactory
	{
		/// <summary>
		/// With full set, a, b and c are the general form a·x + b·y + c = 0. Otherwise a is the
		/// slope and b the intercept of y = a·x + b, and c is ignored. Both ends are extended, so
		/// two points at x = ±1 (or y = ±1) are enough to define the infinite line.
		/// </summary>
		public static LineGraphObject CreateLine(GraphPaper paper, double a, double b, double c, bool full)
		{
			LineGraphObject obj = new LineGraphObject();
			obj.IsStartExtended = true;
			obj.IsEndExtended = true;
			obj.Color = paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0);
			obj.Width = paper.Presets.getOptionFloat(GraphPaperPresetKey.Width, 0);
			obj.Style = EnumFormatters.FLineStyle.FromString(paper.Presets.getOption(GraphPaperPresetKey.Style, string.Empty));
			obj.ExtensionStyle = obj.Style;
			obj.Start.Name = string.Empty;
			obj.Start.ShowCoordinates = false;
			obj.End.Name = string.Empty;
			obj.End.ShowCoordinates = false;

			if (full)
			{
				// Both coefficients near zero describe no line, so nothing is created.
				if (GeometryTools.compareNumbers(a, 0) && GeometryTools.compareNumbers(b, 0))
					return null;

				// b near zero means the vertical line x = −c/a, and a is not near zero here
				// because of the check above.
				if (GeometryTools.compareNumbers(b, 0))
				{
					double x = -c / a;
					obj.Start.X = x;
					obj.Start.Y = 1;
					obj.End.X = x;
					obj.End.Y = -1;
				}
				else
				{
					// Solves y = (−c − a·x)/b at x = −1 and x = 1. For a = 1, b = 1, c = −2 this
					// gives (−1, 3) and (1, 1).
					obj.Start.X = -1;
					obj.Start.Y = (- c + a) / b;
					obj.End.X = 1;
					obj.End.Y = (- c - a) / b;
				}
			}
			else
			{
				// Example: slope 2 and intercept 1 give (−1, −1) and (1, 3).
				obj.Start.X = - 1;
				obj.Start.Y = obj.Start.X * a + b;
				obj.End.X = 1;
				obj.End.Y = obj.End.X * a + b;
			}

			// The object is on the paper and in undo history before the view moves. The view shift
			// is set directly and gets no undo atom.
			AddObject(paper, obj);
			double x0 = (obj.Start.X + obj.End.X) / 2;
			double y0 = (obj.Start.Y + obj.End.Y) / 2;
			CenterCoordinatesAt(paper, x0, y0);

			return obj;
		}

		public static CircleGraphObject CreateCircle(GraphPaper paper, double x0, double y0, double r)
		{
			// A radius near zero yields no circle.
			if (GeometryTools.compareNumbers(r, 0))
				return null;

			CircleGraphObject circle = new CircleGraphObject();
			circle.Color = paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0);
			circle.Width = paper.Presets.getOptionFloat(GraphPaperPresetKey.Width, 0);
			circle.Style = EnumFormatters.FLineStyle.FromString(paper.Presets.getOption(GraphPaperPresetKey.Style, string.Empty));
			circle.Center.X = x0;
			circle.Center.Y = y0;
			circle.Radius = r;

			AddObject(paper, circle);
			CenterCoordinatesAt(paper, x0, y0);
			return circle;
		}

		/// <summary>
		/// Angles are in degrees at A, B and C, and adSide is the length of side AC, laid
		/// horizontally; zero picks a default length. The apex B is found by intersecting a line
		/// from A at adAngle1 with a line from C at 180 − adAngle3.
		/// </summary>
		public static TriangleGraphObject CreateTriangleByAngles(GraphPaper paper, double adAngle1, double adAngle2, double adAngle3, double adSide)
		{
			// Angles that do not sum to 180 within compareNumbers tolerance give null.
			if(!GeometryTools.compareNumbers(adAngle1 + adAngle2 + adAngle3, 180))
				return null;

			TriangleGraphObject obj = CreateDefaultTriangle(paper);

			// Sides
			if(adSide == 0)
				adSide = Math.Round(paper.Converter.ScreenWidth / paper.Converter.PixelScale / 4);

			// The default side is a quarter of the screen width in logical units, rounded. leftX
			// is the screen x that centers the side horizontally: width 800, scale 40 and side 5
			// give leftX = (800 − 200)/2 = 300.
			double leftX = (paper.Converter.ScreenWidth - adSide * paper.Converter.PixelScale) / 2;

			// Устанавливаю точку A
			obj.Vertices[0].X = Math.Round(paper.Converter.ScreenXToLogical(leftX));
			// A sits at the rounded logical point of leftX and the screen's vertical middle, so
			// the coordinates depend on the current view.
			obj.Vertices[0].Y = Math.Round(paper.Converter.ScreenYToLogical(paper.Converter.ScreenHeight / 2));
			obj.Vertices[0].Name = "A";

			// устанавливаю название точек
			obj.Vertices[1].Name = "B";
			obj.Vertices[2].Name = "C";

			// Стороны
			obj.Vertices[2].X = obj.Vertices[0].X + adSide;
			// C is adSide to the right of A at the same height, which makes AC the horizontal
			// base.
			obj.Vertices[2].Y = obj.Vertices[0].Y;

			// Уравнение прямых
			LineEquation line1 = GeometryTools.buildLineThroughPoint(obj.Vertices[0].X, obj.Vertices[0].Y, adAngle1);
			// The interior angle at C is measured from the base going left, hence 180 − adAngle3
			// as a direction.
			LineEquation line2 = GeometryTools.buildLineThroughPoint(obj.Vertices[2].X, obj.Vertices[2].Y, 180 - adAngle3);
			// K and IsVertical are set explicitly so that a right angle at C gives a vertical line
			// instead of a slope from tan of 90 degrees.
			line2.K = adAngle3 != 90 ? Math.Tan(GeometryTools.toRadians(180 - adAngle3)) : double.NaN;
			line2.IsVertical = adAngle3 == 90;

			// Точка пересечения этих прямых
			Point p = GeometryTools.lineIntersection(line1, line2);

			// No intersection, for example with parallel lines, means no triangle.
			if(p != null)
			{
				obj.Vertices[1].X = p.X;
				obj.Vertices[1].Y = p.Y;
			}else
				return null;


			// Align in vertical center
			double correction = Math.Floor(Math.Abs(obj.Vertices[1].Y - obj.Vertices[0].Y) / 2);
			// Shifts every vertex down by half of |B.Y − A.Y|, rounded down: A.Y = 0 and B.Y = 7
			// give correction 3 and Y values −3, 4, −3.
			obj.Vertices[0].Y -= correction;
			obj.Vertices[1].Y -= correction;
			obj.Vertices[2].Y -= correction;

			// Geometry is committed before AddObject puts the triangle on the paper.
			obj.CommitChanges();

			AddObject(paper, obj);

			return obj;
		}

		/// <summary>
		/// Sides are AB, BC and CA. The law of cosines gives the angles at A and B, the angle at C
		/// is 180 minus their sum, and CA becomes the base length. Example: 3, 4, 5 gives A ≈
		/// 53.13°, B = 90° and C ≈ 36.87°.
		/// </summary>
		public static TriangleGraphObject CreateTriangleBySides(GraphPaper paper, double adSide1, double adSide2, double adSide3 /* GraphPaper.Language.Sides;  AB, BC, CA*/)
		{
			// Rejects the input when side1 + side3 ≤ side2 or side1 + side2 ≤ side3.
			if(adSide1 + adSide3 <= adSide2 || adSide1 + adSide2 <= adSide3)
				return null;

			// Angle at A, between AB and CA and opposite BC, computed in radians and then
			// converted to degrees.
			double dAngle1 = Math.Acos( (adSide1 * adSide1 + adSide3 * adSide3 - adSide2 * adSide2) / (2 * adSide1 * adSide3) );
			dAngle1 = GeometryTools.toDegree(dAngle1);

			// Angle at B, between AB and BC and opposite CA.
			double dAngle2 = Math.Acos( (adSide1 * adSide1 + adSide2 * adSide2 - adSide3 * adSide3) / (2 * adSide1 * adSide2) );
			dAngle2 = GeometryTools.toDegree(dAngle2);

			return CreateTriangleByAngles(paper, dAngle1, dAngle2, 180 - (dAngle1 + dAngle2), adSide3);
		}

		/// <summary>
		/// angle is the angle at A in degrees, between side1 (AB) and side2 (CA), and the law of
		/// cosines gives BC. Example: 3, 4 and 90 give BC = 5 and call CreateTriangleBySides(3, 5,
		/// 4).
		/// </summary>
		public static TriangleGraphObject CreateTriangleBySidesAndAngle(GraphPaper paper, double side1, double side2, double angle /* angle A*/)
		{
			// Only angles strictly between 0 and 180 degrees are accepted.
			if(angle == 0 || angle < 0 || angle >= 180)
				return null;

			angle = GeometryTools.toRadians(angle);

			double d = side1 * side1 + side2 * side2 - 2 * side1 * side2 * Math.Cos(angle);
			d = Math.Sqrt(d);

			return CreateTriangleBySides(paper, side1, d, side2);
		}

		public static ParabolaGraphObject CreateParabola(GraphPaper paper, double a, double b, double c)
		{
			ParabolaEquation equation = new ParabolaEquation();
			equation.a = a;
			equation.b = b;
			equation.c = c;
			return CreateParabolaWithEquation(paper, equation);
		}

		public static ParabolaGraphObject CreateParabolaWithVertex(GraphPaper paper, double a, double x0, double y0)
		{
			ParabolaEquation equation = new ParabolaEquation();
			equation.a = a;
			// Expands a·(x − x0)² + y0 into b and c: a = 1, x0 = 2, y0 = 3 give b = −4 and c = 7.
			equation.b = -2 * a * x0;
			equation.c = a * x0 * x0 + y0;
			return CreateParabolaWithEquation(paper, equation);
		}

		public static HyperbolaGraphObject CreateHyperbola(GraphPaper paper, double a, double b)
		{
			// Either coefficient near zero gives null.
			if (GeometryTools.compareNumbers(a, 0) || GeometryTools.compareNumbers(b, 0))
				return null;

			HyperbolaGraphObject hyperbola = new HyperbolaGraphObject();
			hyperbola.SubType = "hyperbola";
			hyperbola.Color = paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0);
			hyperbola.Width = paper.Presets.getOptionFloat(GraphPaperPresetKey.Width, 0);

			// The constructor creates a HyperbolaEquation, so this cast finds it. CommitChanges
			// then places the foci, directrices and asymptotes from a and b.
			HyperbolaEquation equation = hyperbola.Equation as HyperbolaEquation;
			equation.a = a;
			equation.b = b;

			hyperbola.CommitChanges();
			AddObject(paper, hyperbola);

			// This hyperbola is centered at the origin, so the view moves there.
			double x0 = 0;
			double y0 = 0;
			CenterCoordinatesAt(paper, x0, y0);

			return hyperbola;
		}

		public static PlainHyperbolaGraphObject CreatePlainHyperbola(GraphPaper paper, double a, double b, double c)
		{
			if (GeometryTools.compareNumbers(a, 0))
				return null;

			PlainHyperbolaGraphObject hyperbola = new PlainHyperbolaGraphObject();
			hyperbola.SubType = "plainHyperbola";
			hyperbola.Color = paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0);
			hyperbola.Width = paper.Presets.getOptionFloat(GraphPaperPresetKey.Width, 0);

			PlainHyperbolaEquation equation = hyperbola.Equation as PlainHyperbolaEquation;
			equation.a = a;
			equation.b = b;
			equation.c = c;

			hyperbola.CommitChanges();
			AddObject(paper, hyperbola);

			// Centers the view at (−b, c).
			CenterCoordinatesAt(paper, -b, c);
			return hyperbola;
		}

		/// <summary>
		/// Copies the coefficients into the parabola's own equation object and does not keep the
		/// passed one. The view then centers on the vertex: p = 1/(4a), x0 = −2bp = −b/(2a), y0 = c
		/// − x0²/(4p) = c − a·x0². For a = 1, b = −4, c = 7 this gives p = 0.25 and vertex (2, 3).
		/// </summary>
		private static ParabolaGraphObject CreateParabolaWithEquation(GraphPaper paper, ParabolaEquation equation)
		{
			// a near zero is not a parabola and yields null, which also keeps p finite.
			if (GeometryTools.compareNumbers(equation.a, 0))
				return null;

			ParabolaGraphObject parabola = new ParabolaGraphObject();
			parabola.SubType = "parabola";
			parabola.Color = paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0);
			parabola.Width = paper.Presets.getOptionFloat(GraphPaperPresetKey.Width, 0);

			ParabolaEquation peq = parabola.Equation as ParabolaEquation;
			peq.a = equation.a;
			peq.b = equation.b;
			peq.c = equation.c;

			parabola.CommitChanges();
			AddObject(paper, parabola);

			double p = 1 / (4 * equation.a);
			double x0 = -equation.b * 2 * p;
			double y0 = equation.c - x0*x0 / (4 * p);

			CenterCoordinatesAt(paper, x0, y0);
			return parabola;
		}

		/// <summary>
		/// Chooses offsets so that x0 maps to half the screen width and y0 to half the screen
		/// height when screen x = OffsetX + scale·x and screen y = OffsetY − scale·y. Example:
		/// width 800, scale 40 and x0 = 2 give OffsetX = 320.
		/// </summary>
		private static void CenterCoordinatesAt(GraphPaper paper, double x0, double y0)
		{
			CoordinateConverter converter = paper.Converter;
			converter.OffsetX = converter.ScreenWidth / 2 - converter.PixelScale * x0;
			converter.OffsetY = converter.PixelScale * y0 + converter.ScreenHeight / 2;
		}

		/// <summary>
		/// Only the preset style is applied here; the caller fills in the vertices.
		/// </summary>
		private static TriangleGraphObject CreateDefaultTriangle(GraphPaper paper)
		{
			TriangleGraphObject obj = new TriangleGraphObject();
			obj.Color = paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0);
			obj.Width = paper.Presets.getOptionFloat(GraphPaperPresetKey.Width, 0);
			obj.Style = EnumFormatters.FLineStyle.FromString(paper.Presets.getOption(GraphPaperPresetKey.Style, string.Empty));

			return obj;
		}

		/// <summary>
		/// Adds the object to the paper first, then records a command whose single atom is that
		/// addition.
		/// </summary>
		private static void AddObject(GraphPaper paper, GraphObject obj)
		{
			paper.AddObject(obj);
			UndoRedoCommand cmd = new UndoRedoCommand();
			cmd.addAtom(new AddGraphObjectAtom(paper, obj));
			paper.UndoRedoManager.addCommand(cmd);
		}
	}
}
