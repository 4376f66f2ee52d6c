/*
 * UI-level tests of the object panel, its measurements page, pinned measurement tips, measurement
 * labels and the calculator. Each test starts the app with AppHost.Start and drives it with
 * scripted click, tap and type steps through AppHost.Do. It then checks the model objects on
 * AppHost.Paper and calls Device.End in finally, so the next test begins on a fresh device.
 * Segment and Triangle draw through the tool menu and leave Select active, so later taps open
 * panels instead of drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Extra;
using Android.Host;
using Android.Views;
using Android.Widget;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.UI;
using Geometry.UI.Core;
using Xunit;

namespace Geometry.Tests
{
	/// <summary>The properties panel, measurements, text notes and the calculator.</summary>
	public class PropertyTests
	{
		/// <summary>
		/// Unwraps each paper entry with get_object and keeps those of type T, in paper order. The
		/// query is lazy, so each enumeration reads the paper as it is at that moment.
		/// </summary>
		internal static IEnumerable<T> Objects<T>() { return AppHost.Paper.Objects.Select(e => e.get_object()).OfType<T>(); }

		/// <summary>Draws segment A(-3.5, 1) B(0.5, -1) with the tool menu and goes back to selection.</summary>
		internal static LineGraphObject Segment()
		{
			// Single below throws if the paper already held a line, so this suits a fresh paper
			// only.
			AppHost.Do("click @id/50", "tap 1260 366", "click Segment", "tap 300 300", "tap 700 500", "click @id/50", "click Select");
			return Objects<LineGraphObject>().Single();
		}

		/// <summary>Draws triangle A(-3.5, -2) B(0.5, -2) C(-1.5, 1) and goes back to selection.</summary>
		internal static TriangleGraphObject Triangle()
		{
			AppHost.Do("click @id/50", "click Triangle", "tap 300 600", "tap 700 600", "tap 500 300", "click @id/50", "click Select");
			return Objects<TriangleGraphObject>().Single();
		}

		/// <summary>Taps a shown view of a kind at a fraction of its width and height.</summary>
		internal static void TapIn<T>(float fx, float fy) where T : class
		{
			// T may be an interface such as INativeMeasurementsView, so the cast goes through
			// object. First throws when no view of that kind is shown.
			var view = (View)(object)Device.ShownViews().OfType<T>().First();
			var at = Device.LocationOnScreen(view);
			// Fractions are of the view's own size, so 0.9, 0.5 on a picker taps near the middle
			// of its right edge. Pump then lets the UI handle the tap.
			Device.Tap(at.X + view.Width * fx, at.Y + view.Height * fy);
			Device.Pump(Script.Pause);
		}

		static string Value(INativeMeasurementsView tip, string label)
		{
			// Gathers the parameters of every entry in the tip's data and takes the first with
			// that label. A missing label throws InvalidOperationException.
			return tip.Data.SelectMany(c => c.getParameters()).First(p => p.getLabel() == label).ValueLabel;
		}

		[Fact]
		public void TappingASegmentOpensItsPanelWhereColourAndWidthChangeAsOneUndoStep()
		{
			AppHost.Start();
			try
			{
				var line = Segment();
				uint color = line.Color;
				double width = line.Width;
				AppHost.Do("tap 490 424");
				Assert.True(AppHost.Shows("Segment AB"));

				AppHost.Do("click Color");
				TapIn<ColorPickerView>(0.9f, 0.05f);
				AppHost.Do("click OK", "click Thickness");
				TapIn<NumberPicker>(0.9f, 0.5f);
				AppHost.Do("click OK", "click @id/ObjectSettingsDone");
				Assert.NotEqual(color, line.Color);
				// The tap at 0.9 of the picker's width is expected to raise the thickness by
				// exactly one.
				Assert.Equal(width + 1, line.Width);

				// One Undo must restore both colour and width, and Assert.Same requires the same
				// line instance to remain on the paper.
				AppHost.Do("click Undo");
				Assert.Equal(color, line.Color);
				Assert.Equal(width, line.Width);
				Assert.Same(line, Objects<LineGraphObject>().Single());
			}
			finally { Device.End(); }
		}

		[Theory]
		[InlineData("switch")]
		[InlineData("line style")]
		[InlineData("text")]
		[InlineData("point style")]
		[InlineData("arrow point style")]
		[InlineData("number picker")]
		[InlineData("slider")]
		[InlineData("multi-line text")]
		public void EachKindOfRowReachesItsEditorAndTheObject(string row)
		{
			AppHost.Start();
			try
			{
				// Each case builds its own object on the fresh paper. line and triangle are
				// declared in the first case that uses them and, by C# switch scoping, are reused
				// in later cases after being assigned there.
				switch (row)
				{
					case "switch":
						var line = Segment();
						AppHost.Do("tap 490 424", "click Show midpoint");
						Assert.True(line.ShowMidPoint);
						break;
					case "line style":
						line = Segment();
						AppHost.Do("tap 490 424", "click Style", "click Dash", "click OK");
						Assert.Equal(LineStyle.Dash, line.Style);
						break;
					case "text":
						line = Segment();
						AppHost.Do("tap 490 424", "click Name", "type Road", "click OK");
						Assert.Equal("Road", line.CustomName);
						break;
					case "point style":
						var triangle = Triangle();
						AppHost.Do("tap 290 624", "click Style", "click Square", "click OK");
						Assert.Equal(PointStyle.Square, triangle.Vertices[0].PointStyle);
						break;
					case "arrow point style":
						// The arrow is in no row, so OK without a choice keeps it.
						ToolTests.Use("Point|Vector|tap 440 324|tap 740 324");
						AppHost.Do("click @id/50", "click Select", "tap 740 324", "click Style", "click OK");
						Assert.Equal(PointStyle.Arrow, Objects<LineGraphObject>().Single().End.PointStyle);
						break;
					case "number picker":
						triangle = Triangle();
						AppHost.Do("tap 490 624", "click Marks");
						TapIn<NumberPicker>(0.9f, 0.5f);
						AppHost.Do("click OK");
						Assert.Equal(1, triangle.Sides.OfType<PolygonSideGraphObject>().Count(s => s.MarksCount == 1));
						break;
					case "slider":
						AppHost.Do("click @id/50", "click Text", "tap 400 300", "click Font size");
						// A tap at the slider's left end sets its lowest value, which the
						// assertion expects as a size factor of 0.5.
						TapIn<SeekBar>(0f, 0.5f);
						AppHost.Do("click OK");
						Assert.Equal(0.5, Objects<TextAnnotationGraphObject>().Single().Format.SizeFactor, 6);
						break;
					case "multi-line text":
						AppHost.Do("click @id/50", "click Text", "tap 400 300", "click Text", "type Hello world", "click OK");
						Assert.Equal("Hello world", Objects<TextAnnotationGraphObject>().Single().Text);
						break;
				}
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheMeasurementsPageSetsALengthThroughTheNumberPad()
		{
			AppHost.Start();
			try
			{
				var line = Segment();
				AppHost.Do("tap 490 424", "click @id/formatSpinner", "click Measurements", "click Length", "click C", "click 5", "click OK");
				// The new length is read back from the end points. The drawn segment starts at
				// sqrt(4² + 2²) ≈ 4.47, and C clears the pad before 5 is typed.
				Assert.Equal(5, Math.Sqrt(Math.Pow(line.End.X - line.Start.X, 2) + Math.Pow(line.End.Y - line.Start.Y, 2)), 6);
				Assert.True(AppHost.Shows("5"));

				AppHost.Do("click @id/ObjectSettingsDone", "click Undo");
				// Undo after Done puts B back at x = 0.5, so the length change moved the end point
				// and is undone as one step.
				Assert.Equal(0.5, line.End.X, 6);
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheMeasurementsPageSetsARhombusSideAndKeepsItARhombus()
		{
			AppHost.Start();
			try
			{
				ToolTests.Use("Quadrilateral|Rhombus|tap 440 524|tap 740 524|tap 540 124");
				var rhombus = Objects<QuadrangleGraphObject>().Single();
				AppHost.Do("click @id/50", "click Select", "tap 590 524", "click @id/formatSpinner", "click Measurements", "click Length", "click C", "click 5", "click OK");

				Assert.All(rhombus.Sides, s => Assert.Equal(5, Math.Sqrt(Math.Pow(s.End.X - s.Start.X, 2) + Math.Pow(s.End.Y - s.Start.Y, 2)), 6));
			}
			finally { Device.End(); }
		}

		[Fact]
		public void DeleteInThePanelRemovesTheObjectAndOneUndoBringsItBack()
		{
			AppHost.Start();
			try
			{
				var line = Segment();
				AppHost.Do("tap 490 424", "click Show length", "click @id/btnDelete");
				Assert.Empty(Objects<LineGraphObject>());
				// Deleting also closes the panel, so its Done button can no longer be found.
				Assert.Null(Device.Find("@id/ObjectSettingsDone"));

				AppHost.Do("click Undo");
				// One Undo brings back the same line instance, even though Show length was toggled
				// before the delete.
				Assert.Same(line, Objects<LineGraphObject>().Single());
			}
			finally { Device.End(); }
		}

		[Fact]
		public void AMeasurementPanelPinnedByATapStaysFollowsItsObjectAndClosesOnATap()
		{
			AppHost.Start();
			try
			{
				Segment();
				AppHost.Do("click @id/50", "click Ruler", "tap 490 424");
				var tip = Device.ShownViews().OfType<INativeMeasurementsView>().Single();
				// 4.47 is the drawn segment's length, sqrt(20), rounded to two places.
				Assert.Equal("4.47", Value(tip, "Length"));

				// A tap inside the tip pins it, so switching back to Select keeps that same tip
				// shown.
				TapIn<INativeMeasurementsView>(0.5f, 0.3f);
				AppHost.Do("click @id/50", "click Select");
				Assert.Same(tip, Device.ShownViews().OfType<INativeMeasurementsView>().Single());

				AppHost.Do("tap 400 379", "click @id/formatSpinner", "click Measurements", "click Length", "click C", "click 5", "click OK");
				// The pinned tip follows its object: once the length is set to 5, the tip reads 5.
				Assert.Equal("5", Value(tip, "Length"));

				AppHost.Do("click @id/ObjectSettingsDone");
				TapIn<INativeMeasurementsView>(0.5f, 0.3f);
				Assert.Empty(Device.ShownViews().OfType<INativeMeasurementsView>());
			}
			finally { Device.End(); }
		}

		[Fact]
		public void DeletingAMeasuredObjectClosesItsPinnedPanel()
		{
			AppHost.Start();
			try
			{
				Segment();
				AppHost.Do("click @id/50", "click Ruler", "tap 490 424");
				TapIn<INativeMeasurementsView>(0.5f, 0.3f);
				AppHost.Do("click @id/50", "click Select", "tap 390 374", "click @id/btnDelete");
				Assert.Empty(Device.ShownViews().OfType<INativeMeasurementsView>());
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheMetricLabelToolIsPremiumAndOffersTheLabelsOfTheTappedObject()
		{
			AppHost.Start();
			try
			{
				Segment();
				ToolTests.Pick("Text", "Measurement");
				Assert.True(AppHost.Shows("This feature is part of the premium pack."));
				// Without the premium pack the tool is refused and the default tool stays active.
				Assert.True(AppHost.Paper.Instruments.IsDefaultActive);

				AppHost.Do("click OK");
				AppHost.BuyPremium();
				AppHost.Do("click Measurement", "tap 490 424", "click Length");
				var label = Objects<MetricLabelGraphObject>().Single();
				// Choosing Length gives a label whose template holds the {length} placeholder,
				// shown filled with 4.47.
				Assert.Equal("{length}", label.TemplateText);
				Assert.Equal("4.47", label.Text);

				AppHost.Do("click @id/50", "click Select", "tap 518 418", "click Text", "type AB = {length}", "click OK");
				// Editing the template fills the placeholder again and keeps the surrounding text.
				Assert.Equal("AB = 4.47", label.Text);
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheCalculatorComputesOnItsNumberPad()
		{
			AppHost.Start();
			try
			{
				AppHost.Do("click @id/50", "tap 1260 317", "click Calculator", "click 7", "click ×", "click 6", "click =");
				Assert.Equal(42, AppHost.Shown<NumpadView>().Value);

				AppHost.Do("click C", "click 1", "click atan");
				// atan applies at once to the shown 1, without =, and gives π/4.
				Assert.Equal(Math.PI / 4, AppHost.Shown<NumpadView>().Value, 9);

				// Divisions run from the left; a power binds tighter than a product.
				AppHost.Do("click C", "click 8", "click ÷", "click 2", "click ÷", "click 2", "click =");
				Assert.Equal(2, AppHost.Shown<NumpadView>().Value);
				AppHost.Do("click C", "click 2", "click ×", "click 3", "click x^y", "click 2", "click =");
				Assert.Equal(18, AppHost.Shown<NumpadView>().Value);
			}
			finally { Device.End(); }
		}
	}
}
