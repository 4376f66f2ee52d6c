/*
 * Drives the app through AppHost with scripted taps, drags and menu clicks, then checks the
 * paper's model objects and its coordinate converter. Each test starts the host and ends the
 * device in finally, so a failing assertion does not leave a running app for the next test. Tools
 * are used through ToolTests.Use. Select then leaves the tool, so later drags and taps act on what
 * is already on the paper.
 */
using System.Linq;
using Android.Graphics;
using Android.Host;
using Android.Views;
using Geometry.Core.Model;
using Geometry.UI.Core;
using Xunit;

namespace Geometry.Tests
{
	/// <summary>Gestures on the paper in the selection mode, and undo and redo from the action bar.</summary>
	public class ManipulationTests
	{
		// Screen points of the paper's grid: x = 640 + 100 * X, y = 424 - 100 * Y.
		const string Segment = "Point|Segment|tap 440 324|tap 740 324";

		/// <summary>
		/// Indices count through the paper's object list in the order objects were added; the
		/// newest intersection is read below with Last.
		/// </summary>
		static GraphObject Object(int index) { return AppHost.Paper.Objects[index].get_object(); }

		/// <summary>Leaves the tool for the selection mode.</summary>
		static void Select() { ToolTests.Pick(null, "Select"); }

		[Fact]
		public void DraggingAPointMovesTheConstructionOnIt()
		{
			AppHost.Start();
			try
			{
				ToolTests.Use(Segment);
				// The tap at 590 324 is the segment's midpoint, grid (-0.5, 1).
				ToolTests.Use("Point|Perpendicular bisector|tap 590 324");
				var segment = Object(0);
				var bisector = (LineGraphObject)Object(1);
				Select();
				// Moves the segment's right end from grid (1, 1) to (1, 3), and the bisector built
				// on the segment has to follow it.
				AppHost.Do("drag 740 324 740 124");

				ToolTests.AssertPoints("-2,1 1,3", segment);
				// The bisector of (-2, 1)-(1, 3) crosses it at (-0.5, 2), at a right angle.
				Assert.Equal("-0.5,2", ToolTests.Xy((bisector.Start.X + bisector.End.X) / 2, (bisector.Start.Y + bisector.End.Y) / 2));
				// The segment's direction is (3, 2). A zero dot product of that direction with the
				// bisector's direction proves the right angle, to six places.
				Assert.Equal(0, (bisector.End.X - bisector.Start.X) * 3 + (bisector.End.Y - bisector.Start.Y) * 2, 6);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void DraggingASideMovesTheWholeShape()
		{
			AppHost.Start();
			try
			{
				ToolTests.Use("Triangle|Triangle|tap 440 524|tap 740 524|tap 640 224");
				Select();
				// Grabs the bottom side at its midpoint (-0.5, -1) and drags it one unit down.
				// Every vertex moves down by one, not just the two ends of that side.
				AppHost.Do("drag 590 524 590 624");

				ToolTests.AssertPoints("-2,-2 1,-2 0,1", Object(0));
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void DraggingANoteMovesIt()
		{
			AppHost.Start();
			try
			{
				ToolTests.Use("Text|Text|tap 440 324");
				AppHost.Do("click @id/ObjectSettingsDone");
				Select();
				AppHost.Do("drag 440 324 440 624");

				ToolTests.AssertPoints("290,526", Object(0));
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void DraggingAMeasurementLabelMovesIt()
		{
			AppHost.Start();
			try
			{
				AppHost.BuyPremium();
				ToolTests.Use("Point|Segment|tap 240 224|tap 540 224");
				ToolTests.Use("Text|Measurement|tap 390 224|click Length");
				Select();
				// The drag starts 15 px to the right of where the label was placed, at the
				// midpoint (-2.5, 2), and goes 100 px up. The label's origin therefore moves one
				// unit up, to (-2.5, 3).
				AppHost.Do("drag 405 224 405 124");

				var label = (MetricLabelGraphObject)Object(1);
				Assert.Equal("-2.5,3", ToolTests.Xy(label.Origin.X, label.Origin.Y));
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void DraggingTheEmptyPaperPansIt()
		{
			AppHost.Start();
			try
			{
				var before = AppHost.Paper.Converter.OffsetX;
				AppHost.Do("drag 200 600 400 600");

				// A quick drag flings the sheet on past the finger.
				Assert.True(AppHost.Paper.Converter.OffsetX >= before + 200);
				// The drag is horizontal, so the vertical offset keeps its starting value: the
				// origin's 376 in view coordinates.
				Assert.Equal(376, AppHost.Paper.Converter.OffsetY);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void SpreadingTwoFingersZoomsIn()
		{
			AppHost.Start();
			try
			{
				var view = AppHost.Shown<GraphPaperView>();
				var ids = new[] { 0, 1 };
				// The paper view's own coordinates: the origin is at (640, 376).
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 0, new[] { 0 }, new float[] { 540 }, new float[] { 376 }));
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.PointerDown, 1, ids, new float[] { 540, 740 }, new float[] { 376, 376 }));
				// Ten moves spread the fingers from 200 px apart to 400 px apart, always centred
				// on x = 640.
				for (int i = 1; i <= 10; i++)
					view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, 0, ids, new float[] { 540 - 10 * i, 740 + 10 * i }, new float[] { 376, 376 }));
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.PointerUp, 1, ids, new float[] { 440, 840 }, new float[] { 376, 376 }));
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 0, new[] { 0 }, new float[] { 440 }, new float[] { 376 }));

				// Doubling the finger distance doubles the scale from 100 px per unit to 200. The
				// spread is centred on the origin's x of 640, so OffsetX stays there.
				Assert.Equal(200, AppHost.Paper.Converter.Scale);
				Assert.Equal(640, AppHost.Paper.Converter.OffsetX);
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void TappingWhereTwoLinesCrossOffersTheirIntersection()
		{
			AppHost.Start();
			try
			{
				ToolTests.Use("Point|Segment|tap 440 324|tap 840 524|tap 440 524|tap 840 324");
				Select();
				// The segments from (-2, 1) to (2, -1) and from (-2, -1) to (2, 1) cross at the
				// origin, which is screen (640, 424).
				AppHost.Do("tap 640 424", "menu new_intersection_create");

				var point = (IntersectionGraphObject)AppHost.Paper.Objects.Last().get_object();
				Assert.Equal("0,0", ToolTests.Xy(point.X, point.Y));
			}
			finally
			{
				Device.End();
			}
		}

		[Theory]
		[InlineData("paste_select", "Bottom selected")]
		[InlineData("paste_up", "AboveGrid")]
		[InlineData("paste_down", "Bottom")]
		[InlineData("paste_delete", "deleted")]
		public void AnImagesMenuSelectsMovesAndDeletesIt(string item, string state)
		{
			AppHost.Start();
			try
			{
				// Images are put on the paper as the image picker puts them.
				var bitmap = Bitmap.CreateBitmap(200, 100, Bitmap.Config.Argb8888);
				var image = new ImageGraphObject { ImageObject = bitmap, Kind = ImageKind.Image, Scale = AppHost.Paper.Converter.Scale };
				AppHost.Paper.AddObject(image);
				Device.Pump(Script.Pause);
				// The image is centred on the paper.
				AppHost.Do("tap 640 424", "menu " + item);

				// Folds the outcome into one string: the image's layer, plus " selected" when it
				// is selected, or "deleted" once the paper no longer holds it.
				Assert.Equal(state, !AppHost.Paper.HasObject(image) ? "deleted" : image.LayerLocation + (image.Selected ? " selected" : ""));
			}
			finally
			{
				Device.End();
			}
		}

		[Fact]
		public void UndoAndRedoFromTheActionBar()
		{
			AppHost.Start();
			try
			{
				ToolTests.Use("Triangle|Triangle|tap 440 524|tap 740 524|tap 640 224");
				var triangle = Object(0);
				// The first undo only puts the triangle tool away.
				AppHost.Do("menu menuUndo");
				Assert.True(AppHost.Paper.Instruments.IsDefaultActive);
				Assert.Single(AppHost.Paper.Objects);

				// Drags the bottom side one unit down and undoes only that drag, so the vertices
				// return to where the tool put them.
				AppHost.Do("drag 590 524 590 624", "menu menuUndo");
				ToolTests.AssertPoints("-2,-1 1,-1 0,2", triangle);
				AppHost.Do("menu menuUndo");
				Assert.Empty(AppHost.Paper.Objects);

				AppHost.Do("menu menuRedo", "menu menuRedo");
				// The first redo brings back the same instance, and the second repeats the drag.
				Assert.Same(triangle, Object(0));
				ToolTests.AssertPoints("-2,-2 1,-2 0,1", triangle);
			}
			finally
			{
				Device.End();
			}
		}
	}
}
