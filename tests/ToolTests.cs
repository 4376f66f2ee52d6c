/*
 * Tests of every tool menu entry and of the transform, builder and measuring tools. A tool is
 * written as section|entry|actions, which Use splits. Pick opens the tool menu and, when a section
 * is named, taps that section's toggle before clicking the entry; the remaining parts then run as
 * steps. The made object is checked by its logical points, which Points and Xy format to two
 * decimals so expected strings compare directly. Premium tools are bought first with
 * AppHost.BuyPremium, and every test ends the device in finally.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.Host;
using Android.Views;
using Geometry.Core.Controllers;
using Geometry.Core.Model;
using Geometry.Core.Player;
using Geometry.UI.Core;
using Xunit;

namespace Geometry.Tests
{
	/// <summary>Each entry of the tool menu, then touches on the paper, then the object it made.</summary>
	public class ToolTests
	{
		// Screen points of the paper's grid: x = 640 + 100 * X, y = 424 - 100 * Y.
		const string Segment = "Point|Segment|tap 440 324|tap 740 324";
		/// <summary>
		/// Centre at the origin and a point at (2, 0): tap 840 424 is x = 640 + 100 × 2.
		/// </summary>
		const string Circle = "Circle|Circle|tap 640 424|tap 840 424";
		/// <summary>
		/// Vertices at (-2, -1), (1, -1) and (0, 2), by the grid formula above.
		/// </summary>
		const string Triangle = "Triangle|Triangle|tap 440 524|tap 740 524|tap 640 224";

		/// <summary>Opens the tool menu, opens the section whose header shows that text, and picks the entry.</summary>
		internal static void Pick(string section, string entry)
		{
			// The tool menu opens first. A null section picks the entry straight from what the
			// menu already shows.
			AppHost.Do("click @id/50");
			if (section != null)
			{
				// The toggle is looked up among the siblings of the view showing the section text,
				// so Find must return a view whose parent holds menuToggleButton.
				var toggle = ((View)Device.Find(section).Parent).FindViewById(Resource.Id.menuToggleButton);
				var at = new int[2];
				toggle.GetLocationOnScreen(at);
				// Taps the toggle's centre using integer halves: a 60 × 40 toggle at (1200, 300)
				// is tapped at 1230 320.
				AppHost.Do("tap " + (at[0] + toggle.Width / 2) + " " + (at[1] + toggle.Height / 2));
			}
			AppHost.Do("click " + entry);
		}

		/// <summary>Section|entry|actions...: picks the tool and does the actions.</summary>
		internal static void Use(string tool)
		{
			var parts = tool.Split('|');
			// An empty first part means no section, so |Point|tap 440 324 picks Point directly and
			// then taps once. Fewer than two parts throws IndexOutOfRangeException.
			Pick(parts[0].Length == 0 ? null : parts[0], parts[1]);
			// Everything after the entry runs as steps; there may be none.
			AppHost.Do(parts.Skip(2).ToArray());
		}

		/// <summary>The object's defining points (a text's corner), logical, as "x,y x,y ...".</summary>
		internal static string Points(GraphObject obj)
		{
			// A text note reports only its own X and Y, which the tool test expects as 290,226 for
			// a tap at 440 324 rather than grid values.
			var text = obj as TextAnnotationGraphObject;
			if (text != null)
				return Xy(text.X, text.Y);
			// A point reports itself; other objects report their point parts in Parts order.
			var points = obj is PointGraphObject ? new[] { (PointGraphObject)obj } : obj.Parts.OfType<PointGraphObject>();
			return string.Join(" ", points.Select(p => Xy(p.X, p.Y)));
		}

		/// <summary>The object's first points are these.</summary>
		internal static void AssertPoints(string expected, GraphObject obj)
		{
			// A trailing space on both sides makes the prefix end on a whole point, so an expected
			// -2,1 does not match -2,1.5 1,1.
			Assert.StartsWith(expected + " ", Points(obj) + " ");
		}

		/// <summary>
		/// Uses the invariant culture, at most two decimals and no trailing zeros: (7.0711,
		/// -5.0711) gives 7.07,-5.07 and (2, 0) gives 2,0.
		/// </summary>
		internal static string Xy(double x, double y) { return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##}", x, y); }

		/// <summary>
		/// before draws an object the tool needs, such as the segment a parallel is drawn to. A
		/// null type means the tool makes nothing and the paper must stay empty.
		/// </summary>
		[Theory]
		[InlineData(null, "|Point|tap 440 324", ConstructionToolId.Point, typeof(PointGraphObject), "-2,1")]
		[InlineData(null, "Point|Line|tap 440 324|tap 740 324", ConstructionToolId.Line, typeof(LineGraphObject), "-2,1 1,1")]
		[InlineData(null, "Point|Ray|tap 440 324|tap 740 324", ConstructionToolId.Ray, typeof(LineGraphObject), "-2,1 1,1")]
		[InlineData(null, Segment, ConstructionToolId.Segment, typeof(LineGraphObject), "-2,1 1,1")]
		[InlineData(null, "Point|Vector|tap 440 324|tap 740 324", ConstructionToolId.Vector, typeof(LineGraphObject), "-2,1 1,1")]
		[InlineData(null, "Point|Angle by three points|tap 440 324|tap 740 324|tap 440 124", ConstructionToolId.Angle, typeof(AngleGraphObject), "-2,1 1,1 -2,3")]
		[InlineData(null, "Point|Polyline|tap 440 324|tap 740 324|tap 740 124|click Done", ConstructionToolId.Polyline, typeof(PolylineGraphObject), "-2,1 1,1 1,3")]
		[InlineData(Segment, "Point|Parallel line|drag 590 324 590 524", ConstructionToolId.ParallelLine, typeof(LineGraphObject), "-0.5,-1 2.5,-1")]
		[InlineData(Segment, "Point|Perpendicular through a point|tap 590 524|tap 690 324", ConstructionToolId.PerpendicularFrom, typeof(LineGraphObject), "-0.5,-1 -0.5,1")]
		[InlineData(Segment, "Point|Perpendicular at a point on a line|tap 590 324", ConstructionToolId.PerpendicularTo, typeof(LineGraphObject), "-0.5,1 -0.5,-0.5")]
		[InlineData(Segment, "Point|Perpendicular bisector|tap 590 324", ConstructionToolId.PBisector, typeof(LineGraphObject), "-0.5,2.5 -0.5,-0.5")]
		[InlineData(Circle, "Point|Tangent|tap 840 424", ConstructionToolId.Tangent, typeof(LineGraphObject), "2,0 2,10")]
		[InlineData("Circle|Ellipse by two foci|tap 340 524|tap 540 324|tap 640 224", "Point|Tangent|tap 640 224", ConstructionToolId.Tangent, typeof(LineGraphObject), "0,2 7.07,-5.07")]
		[InlineData(Triangle, "Point|Medians|tap 440 524", ConstructionToolId.Median, typeof(PolygonLineGraphObject), "-2,-1 0.5,0.5")]
		[InlineData(Triangle, "Point|Altitudes|tap 440 524", ConstructionToolId.Altitude, typeof(PolygonLineGraphObject), "-2,-1 0.7,-0.1")]
		[InlineData(Triangle, "Point|Angle bisectors|tap 440 524", ConstructionToolId.Bisector, typeof(PolygonLineGraphObject), "-2,-1 0.55,0.36")]
		[InlineData(null, Triangle, ConstructionToolId.Triangle, typeof(TriangleGraphObject), "-2,-1 1,-1 0,2")]
		[InlineData(null, "Triangle|Right triangle|tap 440 524|tap 740 524|tap 740 224", ConstructionToolId.TriangleRight, typeof(TriangleGraphObject), "1,-1 -2,-1 1,2")]
		[InlineData(null, "Triangle|Isosceles triangle|tap 440 524|tap 740 524|tap 590 224", ConstructionToolId.TriangleIsosceles, typeof(TriangleGraphObject), "-2,-1 1,-1 -0.5,2")]
		[InlineData(null, "Triangle|Equilateral triangle|tap 440 524|tap 740 524", ConstructionToolId.TriangleEquilateral, typeof(TriangleGraphObject), "-2,-1 1,-1 -0.5,1.6")]
		[InlineData(null, "Quadrilateral|Quadrilateral|tap 440 524|tap 740 524|tap 740 224|tap 440 324", ConstructionToolId.Quadrangle, typeof(QuadrangleGraphObject), "-2,-1 1,-1 1,2 -2,1")]
		[InlineData(null, "Quadrilateral|Square|tap 440 524|tap 740 524", ConstructionToolId.Square, typeof(QuadrangleGraphObject), "-2,-1 1,-1 1,-4 -2,-4")]
		[InlineData(null, "Quadrilateral|Rectangle|tap 440 524|tap 740 524|tap 740 324", ConstructionToolId.Rectangle, typeof(QuadrangleGraphObject), "-2,-1 1,-1 1,1 -2,1")]
		[InlineData(null, "Quadrilateral|Rectangle|tap 740 524|tap 440 524|tap 490 724", ConstructionToolId.Rectangle, typeof(QuadrangleGraphObject), "1,-1 -2,-1 -2,-3.06 1,-3.06")]
		[InlineData(null, "Quadrilateral|Parallelogram|tap 440 524|tap 740 524|tap 840 324", ConstructionToolId.Parallelogram, typeof(QuadrangleGraphObject), "-2,-1 1,-1 2,1 -1,1")]
		[InlineData(null, "Quadrilateral|Rhombus|tap 440 524|tap 740 524|tap 540 124", ConstructionToolId.Rhombus, typeof(QuadrangleGraphObject), "-2,-1 1,-1 -0.34,1.68 -3.34,1.68")]
		[InlineData(null, "Quadrilateral|Polygon|tap 440 524|tap 740 524|tap 740 224|tap 440 324|click Done", ConstructionToolId.Polygon, typeof(PolygonGraphObject), "-2,-1 1,-1 1,2 -2,1")]
		[InlineData(null, "Quadrilateral|Regular polygon|tap 540 524|tap 740 524", ConstructionToolId.RegularPolygon, typeof(RegularPolygonGraphObject), "-1,-1 1,-1 2,0.73 1,2.46 -1,2.46 -2,0.73")]
		[InlineData(null, Circle, ConstructionToolId.Circle, typeof(CircleGraphObject), "0,0 2,0")]
		[InlineData(null, "Circle|Circle through three points|tap 440 424|tap 840 424|tap 640 224", ConstructionToolId.Circle3Point, typeof(CircleGraphObject), "0,0 2,0")]
		[InlineData(Circle, "Circle|Radius|tap 640 224", ConstructionToolId.Radius, typeof(RadiusGraphObject), "0,0 0,2")]
		[InlineData(Circle, "Circle|Chord|tap 840 424|tap 640 224", ConstructionToolId.Chord, typeof(ChordGraphObject), "2,0 0,2")]
		[InlineData(null, "Circle|Sector|tap 440 424|tap 640 424|tap 440 224", ConstructionToolId.Sector, typeof(ArcGraphObject), "-2,0 0,0 -2,2")]
		[InlineData(null, "Circle|Arc|tap 440 424|tap 640 424|tap 440 224", ConstructionToolId.Arc, typeof(ArcGraphObject), "-2,0 0,0 -2,2")]
		[InlineData(null, "Circle|Ellipse|tap 440 424|tap 640 424", ConstructionToolId.Ellipse, typeof(EllipseGraphObject), "-2,0 -0.27,0 -3.73,0 0,0 -2,1")]
		[InlineData(null, "Circle|Ellipse by two foci|tap 340 424|tap 540 424|tap 440 524", ConstructionToolId.EllipseFociPoint, typeof(EllipseGraphObject), "-2,0 -1,0 -3,0 -0.59,0 -2,1")]
		[InlineData(null, "Circle|Ellipse by center|tap 440 424|tap 640 424|tap 540 324", ConstructionToolId.EllipseCenterAxisPoint, typeof(EllipseGraphObject), "-2,0 -0.37,0 -3.63,0 0,0 -2,1.15")]
		[InlineData(null, "Text|Text|tap 440 324", ConstructionToolId.Text, typeof(TextAnnotationGraphObject), "290,226")]
		[InlineData(null, "Angle|Cursor|tap 440 324", ConstructionToolId.Pointer, null, null)]
		[InlineData(null, "|Marker|drag 440 324 740 324", ConstructionToolId.Freehand, typeof(FreehandGraphObject), "-2,1 -1.7,1")]
		public void EachToolEntryMakesItsObject(string before, string tool, ConstructionToolId toolId, Type type, string points)
		{
			AppHost.Start();
			try
			{
				if (before != null)
					Use(before);
				Use(tool);

				Assert.Equal(toolId, AppHost.Paper.Instruments.ActiveToolId);
				if (type == null)
				{
					Assert.Empty(AppHost.Paper.Objects);
					return;
				}
				// The made object is the last one on the paper, after whatever before drew.
				var made = AppHost.Paper.Objects.Last().get_object();
				Assert.IsType(type, made);
				AssertPoints(points, made);
				// A shape is finished when its first point leaves the hollow style it was placed in.
				Assert.DoesNotContain(made.Parts.OfType<PointGraphObject>().Take(1), p => p.PointStyle == PointStyle.Empty);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TheRegularPolygonsStepperSitsOnItAndChangesItsSideCount()
		{
			AppHost.Start();
			try
			{
				Use("Quadrilateral|Regular polygon|tap 540 524|tap 740 524");
				var polygon = (RegularPolygonGraphObject)AppHost.Paper.Objects.Last().get_object();
				var count = Device.Find("@id/number_editor");
				var at = new int[2];
				count.GetLocationOnScreen(at);
				// The hexagon's centre is (0, 0.73): the screen point (640, 351).
				Assert.InRange(at[0] + count.Width / 2, 630, 650);
				Assert.InRange(at[1] + count.Height / 2, 341, 361);
				// The stepper starts at six sides, and each up or down click changes VertexCount
				// by one.
				Assert.Equal("6", ((Android.Widget.TextView)count).Text);

				AppHost.Do("click @id/number_editor_up");
				Assert.Equal(7, polygon.VertexCount);
				AppHost.Do("click @id/number_editor_down", "click @id/number_editor_down");
				Assert.Equal(5, polygon.VertexCount);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void APremiumToolShowsTheAlertWithoutThePremiumPack()
		{
			AppHost.Start();
			try
			{
				Pick("Ruler", "Compass");

				Assert.True(AppHost.Shows("This feature is part of the premium pack."));
				// The tool is refused without premium, leaving the default tool active.
				Assert.True(AppHost.Paper.Instruments.IsDefaultActive);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TheProtractorDrawsALineAlongItsNeedle()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				Pick(null, "Protractor");
				// A tap on the base turns the needle to drawing; dragging the needle's tip draws.
				AppHost.Do("tap 440 424", "drag 866 198 966 98");

				var line = (LineGraphObject)AppHost.Paper.Objects.Last().get_object();
				// The drag from 866 198 to 966 98 runs along y = x, from (2.26, 2.26) to (3.26,
				// 3.26). Both end points must therefore have equal coordinates, with End to the
				// right.
				Assert.Equal(0, line.Start.X - line.Start.Y, 6);
				Assert.Equal(0, line.End.X - line.End.Y, 6);
				Assert.True(line.End.X > line.Start.X);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TheCompassDrawsAnArcWithATypedRadius()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				Pick("Ruler", "Compass");
				// The hinge unlocks the radius and shows its field; the legs stand at (-2, 0) and (1, 0).
				AppHost.Do("tap 590 408", "click 3", "click C", "click 5", "click OK");
				// The hinge, now at (0.5, 0), locks it again; the right needle turns to drawing and sweeps.
				AppHost.Do("tap 690 408", "tap 940 408", "drag 940 408 794 54");

				var arc = (ArcGraphObject)AppHost.Paper.Objects.Last().get_object();
				// The arc centres on the fixed left leg at (-2, 0) and takes the typed radius of
				// 5.
				Assert.Equal("-2,0", Xy(arc.Center.X, arc.Center.Y));
				Assert.Equal(5, arc.Radius, 6);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void RotationTurnsTheObjectsAboutItsCentre()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				Use("Point|Segment|tap 740 324|tap 940 324");
				Pick("Ruler", "Rotate");
				// The control's radius handle starts on the x axis; a quarter turn about the origin.
				AppHost.Do("drag 828 424 640 236 20");

				// The drag takes the handle from (1.88, 0) to (0, 1.88). A quarter turn maps (x,
				// y) to (-y, x), so the segment from (1, 1) to (3, 1) becomes (-1, 1) to (-1, 3).
				AssertPoints("-1,1 -1,3", AppHost.Paper.Objects[0].get_object());
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TheReflectionsFlipButtonMirrorsTheObjects()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				Use(Segment);
				Pick("Ruler", "Reflection");
				AppHost.Do("click Flip");

				// The mirror line runs through (-2, 1.88) and (2, -1.88).
				AssertPoints("-1.12,1.93 -0.94,-1.06", AppHost.Paper.Objects[0].get_object());
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TranslationMovesTheObjectsByTheDrag()
		{
			AppHost.Start();
			try
			{
				Use(Segment);
				Pick("Ruler", "Translation");
				// The drag runs from (0, -2) to (1, -1), an offset of (1, 1), which moves (-2, 1)
				// and (1, 1) to (-1, 2) and (2, 2). No premium is bought in this test.
				AppHost.Do("drag 640 624 740 524");

				AssertPoints("-1,2 2,2", AppHost.Paper.Objects[0].get_object());
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void EnlargementScalesTheObjectsAboutItsCentre()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				Use(Segment);
				Pick("Ruler", "Enlargement");
				// The centre stands at the origin; a drag from (2, -1) to (4, -2) doubles.
				AppHost.Do("drag 840 524 1040 624");

				// Doubling about the origin maps (-2, 1) to (-4, 2) and (1, 1) to (2, 2).
				AssertPoints("-4,2 2,2", AppHost.Paper.Objects[0].get_object());
			}
			finally
			{
				Device.End();
			}
		}

		/// <summary>
		/// The line row's points both lie on y = 2x + 1. The ± row's hyperbola points mirror those
		/// of the unsigned row in the y axis.
		/// </summary>
		[Theory]
		[InlineData("Line by equation", "a 2 b 1", typeof(LineGraphObject), "-1,-1 1,3")]
		[InlineData("Triangle by sides and angles", "AB 3 BC 4 AC 5", typeof(TriangleGraphObject), "-2,-1 -0.2,1.4 3,-1")]
		[InlineData("Parabola", "a 1 b 0 c 1", typeof(ParabolaGraphObject), "0,1.25")]
		[InlineData("Hyperbola", "a 2 b 0 c 1", typeof(PlainHyperbolaGraphObject), "-1.41,-0.41 1.41,2.41")]
		[InlineData("Hyperbola", "a 2± b 0 c 1", typeof(PlainHyperbolaGraphObject), "-1.41,2.41 1.41,-0.41")]
		public void EachObjectBuilderPutsItsObjectFromTheTypedValuesAsOneUndoStep(string entry, string values, Type type, string points)
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				// The builders' section is headed by its first entry, Line by equation.
				Pick("Line by equation", entry);
				var typed = values.Split(' ');
				// Values come in label-value pairs. Each label opens its field, C clears it, every
				// character of the value is clicked as a key, and OK closes it; 2± clicks 2 and
				// then ±.
				for (var i = 0; i < typed.Length; i += 2)
				{
					AppHost.Do("click " + typed[i], "click C");
					AppHost.Do(typed[i + 1].Select(key => "click " + key).ToArray());
					AppHost.Do("click OK");
				}
				// btnDelete here finishes the builder: the object must appear, and one Undo must
				// remove it.
				AppHost.Do("click @id/btnDelete");

				var made = AppHost.Paper.Objects.Single().get_object();
				Assert.IsType(type, made);
				AssertPoints(points, made);
				AppHost.Do("click Undo");
				Assert.Empty(AppHost.Paper.Objects);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TheQuadraticHyperbolaBuilderPutsItsFociAndAsymptotes()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				Pick("Line by equation", "Hyperbola");
				AppHost.Do("click Type", "click x²/a² - y²/b² = 1", "click OK");
				AppHost.Do("click a", "click C", "click 3", "click OK", "click b", "click C", "click 4", "click OK", "click @id/btnDelete");

				var hyperbola = (HyperbolaGraphObject)AppHost.Paper.Objects.Single().get_object();
				// With a = 3 and b = 4 the foci lie at ±5 on the x axis, since 3² + 4² = 5². The
				// asymptote's slope is b / a = 4 / 3.
				AssertPoints("5,0 -5,0", hyperbola);
				Assert.Equal(4.0 / 3, hyperbola.Asymptote1.Start.Y / hyperbola.Asymptote1.Start.X, 6);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void ALineBuilderWithoutCoefficientsAddsNothingAndStaysOpen()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				Pick("Line by equation", "Line by equation");
				AppHost.Do("click Equation", "click a * x + b * y + c = 0", "click OK", "click c", "click C", "click 3", "click OK", "click @id/btnDelete");

				// With only c given, nothing is added and the builder stays open.
				Assert.Empty(AppHost.Paper.Objects);
				Assert.NotNull(Device.Find("@id/btnDelete"));
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void ATriangleBuilderWithImpossibleSidesSaysSoAndStaysOpen()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				Pick("Line by equation", "Triangle by sides and angles");
				AppHost.Do("click AB", "click C", "click 1", "click OK", "click @id/btnDelete");

				// Only AB = 1 is given, which makes no triangle, so the alert shows and the
				// builder stays open.
				Assert.True(AppHost.Shows("No triangle can be built from these values."));
				AppHost.Do("click OK");
				Assert.Empty(AppHost.Paper.Objects);
				Assert.NotNull(Device.Find("@id/btnDelete"));
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TheRulerShowsTheMeasurementsUnderTheFinger()
		{
			AppHost.Start();
			try
			{
				Pick("Ruler", "Ruler");
				AppHost.Do("tap 740 324");

				// tap 740 324 is the grid point (1, 1), shown with two decimals.
				Assert.True(AppHost.Shows("(1.00, 1.00)"));
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TheEraserRubsOutAStroke()
		{
			AppHost.Start();
			try
			{
				Use("|Marker|drag 440 324 740 324");
				Use("|Eraser|drag 590 224 590 424");

				// The stroke runs along y = 1 from x = -2 to x = 1. The eraser's vertical drag at
				// x = -0.5, from y = 2 to y = 0, crosses it.
				Assert.Empty(AppHost.Paper.Objects);
			}
			finally
			{
				Device.End();
			}
		}
	}
}
