/*
 * Checks that each control in the settings panel, the snapping and visibility popups, the tool
 * defaults and the rotate tool's options changes the paper state it names. Tests reach controls by
 * clicking shown titles or view ids, and @id/50 is the button that opens the tool menu. Every test
 * ends the device in finally. The check-box test also restores Device.Log there, because the log
 * is static and one case swaps in a StringWriter.
 */
using System.IO;
using System.Linq;
using Android.Extra;
using Android.Host;
using Android.Widget;
using Geometry.Core.Controllers;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.UI;
using Geometry.UI.Core;
using Xunit;

namespace Geometry.Tests
{
	/// <summary>App settings, the toolbar's snapping and visibility popups, construction defaults and transformation settings.</summary>
	public class SettingsTests
	{
		[Theory]
		[InlineData("Show grid")]
		[InlineData("Show axes")]
		[InlineData("Isometric dot paper")]
		[InlineData("Name new points A, B, C")]
		[InlineData("Show intersections")]
		[InlineData("Lock view")]
		[InlineData("Magnifier")]
		[InlineData("Construction tips")]
		public void EachCheckBoxOfTheSettingsPanelReachesItsHandler(string title)
		{
			AppHost.Start();
			var paper = AppHost.Paper;
			var log = Device.Log;
			try
			{
				// One click flips each option from its default. The asserts below therefore expect
				// the opposite of the defaults, for example grid and axes shown at the start and
				// the view unlocked.
				AppHost.Do("click Settings", "click " + title);
				switch (title)
				{
					case "Show grid": Assert.False(paper.ShowGrid); break;
					case "Show axes": Assert.False(paper.ShowAxes); break;
					case "Isometric dot paper": Assert.True(paper.IsometricDotPaper); break;
					case "Name new points A, B, C": Assert.False(paper.AssignLabels); break;
					case "Show intersections": Assert.False(paper.Presets.getOptionBool(GraphPaperPresetKey.ShowIntersections, true)); break;
					case "Lock view": Assert.True(paper.IsViewLocked); break;
					case "Magnifier": Assert.False(paper.Instruments.Options.HasFlag(GraphControllerOption.UseLoupe)); break;
					case "Construction tips":
						var shown = new StringWriter();
						Device.Log = shown;
						AppHost.Do("click Settings", "click @id/50", "click Point");
						// With tips turned off, picking the Point tool writes no toast to the log.
						Assert.DoesNotContain("toast:", shown.ToString());
						break;
				}
			}
			finally { Device.Log = log; Device.End(); }
		}

		[Theory]
		[InlineData("Theme")]
		[InlineData("Point style")]
		[InlineData("Precision")]
		public void EachListOfTheSettingsPanelReachesItsHandler(string title)
		{
			AppHost.Start();
			try
			{
				var triangle = PropertyTests.Triangle();
				uint color = triangle.Color;
				AppHost.Do("click Settings", "click " + title);
				switch (title)
				{
					case "Theme":
						AppHost.Do("click Blackboard");
						Assert.NotEqual(color, triangle.Color);
						break;
					case "Point style":
						AppHost.Do("click Square");
						Assert.All(triangle.Vertices, v => Assert.Equal(PointStyle.Square, v.PointStyle));
						break;
					case "Precision":
						// Taps the picker at 90% of its width and half its height, which the
						// assertion expects to set 3 decimal places.
						PropertyTests.TapIn<NumberPicker>(0.9f, 0.5f);
						AppHost.Do("click OK");
						Assert.Equal(3, FormatterUtil.Precision);
						Assert.True(AppHost.Shows("3 decimal places"));
						break;
				}
			}
			finally { Device.End(); }
		}

		[Fact]
		public void ANewThemeKeepsEachObjectOnce()
		{
			AppHost.Start();
			try
			{
				ToolTests.Use("Triangle|Triangle|tap 440 524|tap 740 524|tap 640 224");
				ToolTests.Use("Point|Medians|tap 440 524");
				AppHost.Do("click Settings", "click Theme", "click Blackboard");

				// Restyling for the new theme must keep exactly the triangle and the single
				// poly-line of the medians, with no object added twice.
				Assert.Equal(new[] { typeof(TriangleGraphObject), typeof(PolygonLineGraphObject) }, AppHost.Paper.Objects.Select(e => e.get_object().GetType()));
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheSnappingPopupSetsTheOptionsItNames()
		{
			AppHost.Start();
			try
			{
				// The two clicks clear grid snapping and the line-based snaps, while snapping to
				// objects stays on.
				AppHost.Do("click @id/51", "click Snap to lines", "click Snap to grid", "click Apply");
				var options = AppHost.Paper.Instruments.Options;
				Assert.True(options.HasFlag(GraphControllerOption.SnapToObjects));
				Assert.Equal(GraphControllerOption.None, options & (GraphControllerOption.SnapToGrid | GraphControllerOption.SnapToPerpendicular | GraphControllerOption.SnapToParallel | GraphControllerOption.SnapToTangent));

				AppHost.Do("click @id/50", "click Point", "tap 400 300");
				// With grid snapping off, the tap at x = 400 gives (400 - 640) / 100 = -2.4
				// exactly, with no rounding to the grid.
				Assert.Equal(-2.4, PropertyTests.Objects<PointGraphObject>().Single().X, 6);
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheVisibilityPopupListsThePointsButNotTheNotes()
		{
			AppHost.Start();
			try
			{
				AppHost.Do("click @id/50", "click Point", "tap 400 300");
				ToolTests.Use("Text|Text|tap 440 624");
				AppHost.Do("click @id/ObjectSettingsDone", "click @id/52");

				// Only the point gets a check box; the note from the Text tool is not listed.
				Assert.Equal(new[] { "Point A (-2.5, 1)" }, Device.ShownViews().OfType<CheckedTextView>().Select(v => v.Text));
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheVisibilityPopupHidesAndLocksObjects()
		{
			AppHost.Start();
			try
			{
				var line = PropertyTests.Segment();
				AppHost.Do("click @id/52", "click Line AB (-3.5, 1) - (0.5, -1)");
				Assert.False(line.Visible);

				// Re-checks the entry so the segment shows again, locks it and confirms the popup.
				AppHost.Do("click Line AB (-3.5, 1) - (0.5, -1)", "click Lock / unlock", "click Line AB (-3.5, 1) - (0.5, -1)", "click OK");
				Assert.True(line.Visible);
				Assert.True(line.IsLocked);
				// Screen (490, 424) is grid (-1.5, 0), which lies on the segment. Because the
				// segment is locked, the tap opens no settings panel.
				AppHost.Do("tap 490 424");
				Assert.Null(Device.Find("@id/ObjectSettingsDone"));
			}
			finally { Device.End(); }
		}

		[Fact]
		public void ConstructionDefaultsStyleTheNextObjects()
		{
			AppHost.Start();
			try
			{
				AppHost.Do("click @id/50", "tap 1260 366", "click Segment", "click @id/lineStyleImage", "click Dash");
				PropertyTests.TapIn<SeekBar>(0.5f, 0.5f);
				AppHost.Do("click OK", "click @id/lineColorImage");
				PropertyTests.TapIn<ColorPickerView>(0.75f, 0.05f);
				AppHost.Do("click OK", "tap 300 300", "tap 700 500");

				var line = PropertyTests.Objects<LineGraphObject>().Single();
				Assert.Equal(LineStyle.Dash, line.Style);
				// Tapping the seek bar at its middle is expected to give width 5.
				Assert.Equal(5, line.Width);
				// The chosen colour must have a high red channel and a low green one. The hex
				// value is the failure message.
				Assert.True(line.Color >> 16 > 0xC0 && (line.Color >> 8 & 0xFF) < 0x40, line.Color.ToString("X6"));
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TransformationSettingsChooseTheObjectsAndCopyThem()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				var line = PropertyTests.Segment();
				ToolTests.Pick("Ruler", "Rotate");
				// The drag goes from grid (1.88, 0) to (0, 1.88), a quarter turn anticlockwise
				// about the origin. The original stays put, and the copy's start is (-3.5, 1)
				// turned to (-1, -3.5).
				AppHost.Do("click Copy objects", "drag 828 424 640 236");
				Assert.Equal(-3.5, line.Start.X, 6);
				var copy = PropertyTests.Objects<LineGraphObject>().Single(l => l != line);
				Assert.Equal(-1, copy.Start.X, 6);
				Assert.Equal(-3.5, copy.Start.Y, 6);

				// After both entries are toggled and applied, the same rotation adds no line and
				// leaves the copy where it was.
				AppHost.Do("click Objects", "click Line AB", "click Line A'B'", "click Apply", "drag 828 424 640 236");
				Assert.Equal(2, PropertyTests.Objects<LineGraphObject>().Count());
				Assert.Equal(-1, copy.Start.X, 6);
			}
			finally { Device.End(); }
		}
	}
}
