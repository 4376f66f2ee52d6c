using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Host;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.UI;
using Geometry.UI.Core;
using Xunit;

namespace Geometry.Tests
{
	/// <summary>The rules the jobs rest on, through 002's own classes on the app's paper.</summary>
	public class CoreTests
	{
		static IEnumerable<GraphObject> WithParts(GraphObject obj) { return new[] { obj }.Concat(obj.Parts.SelectMany(WithParts)); }

		/// <summary>Every object (with its properties) and every connection (with the types it joins), in order.</summary>
		static string Describe(GraphPaper paper)
		{
			var all = paper.Objects.Select(e => e.get_object()).SelectMany(WithParts).ToList();
			var objects = all.Select(o => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} v{2} l{3} c{4}",
				o.Type, ToolTests.Points(o), o.Visible, o.IsLocked, o is StrokedGraphObject ? ((StrokedGraphObject)o).Color : 0));
			var connections = all.SelectMany(o => o.Connections).Distinct()
				.Select(c => c.Type + ":" + string.Join("/", c.Objects.Select(o => o.Type)));
			return string.Join("\n", objects.Concat(connections.OrderBy(c => c)));
		}

		static string SaveAndOpen(string name, CultureInfo openIn = null)
		{
			var file = Path.Combine(AppHost.NewDataDir(), name);
			File.WriteAllBytes(file, DocumentTools.SaveDocumentToBytes(AppHost.Paper));
			Device.End();
			if (openIn != null)
				CultureInfo.CurrentCulture = openIn;
			AppHost.Start(null, new Intent(Intent.ActionView, Android.Net.Uri.FromFile(new Java.IO.File(file))));
			return Describe(AppHost.Paper);
		}

		[Fact]
		public void ADrawingLoadsBackWithItsObjectsPropertiesAndConnections()
		{
			AppHost.Start();
			// a regular polygon begun on a point (its origin glued to the point), two crossing
			// segments with their intersection point, a hidden and locked note
			ToolTests.Use("|Point|tap 540 524");
			ToolTests.Use("Quadrilateral|Regular polygon|tap 540 524|tap 740 524");
			ToolTests.Use("Point|Segment|tap 240 224|tap 440 224");
			ToolTests.Use("Point|Segment|tap 340 124|tap 340 324");
			ToolTests.Pick(null, "Select");
			AppHost.Do("tap 340 224", "menu new_intersection_create");
			var intersection = AppHost.Paper.Objects.Select(e => e.get_object()).OfType<IntersectionGraphObject>().Single();
			intersection.Color = 0xD32F2F;
			ToolTests.Use("Text|Text|tap 900 600");
			var note = AppHost.Paper.Objects.Select(e => e.get_object()).OfType<TextAnnotationGraphObject>().Single();
			note.Visible = false;
			note.IsLocked = true;
			var drawn = Describe(AppHost.Paper);
			Assert.Contains("Vertex2Vertex:Vertex/Point/RegularPolygon", drawn);
			Assert.Contains("Intersection:Intersection/", drawn);

			Assert.Equal(drawn, SaveAndOpen("drawing.geom"));
			Device.End();
		}

		/// <summary>A document saved where the decimal separator is a point, then one saved where it is a comma.</summary>
		[Fact]
		public void ADocumentOpensTheSameUnderACommaLocale()
		{
			AppHost.Start();
			ToolTests.Use("|Point|tap 390 374");
			var drawn = Describe(AppHost.Paper);
			try
			{
				Assert.Equal(drawn, SaveAndOpen("point.geom", new CultureInfo("de-DE")));
				Assert.Equal(drawn, SaveAndOpen("komma.geom"));
			}
			finally
			{
				CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
				Device.End();
			}
		}

		[Fact]
		public void ADamagedDocumentOpensAsAnEmptyPaper()
		{
			var dir = AppHost.NewDataDir();
			Directory.CreateDirectory(Path.Combine(dir, "files"));
			File.WriteAllText(Path.Combine(dir, "files", "broken.geom"), "<graph-workbook><graph-object-list><graph-obj");
			AppHost.Start(dir);
			ToolTests.Use("|Point|tap 540 524");

			AppHost.Do("menu menuFile", "menu menuOpen", "click broken", "click No");

			Assert.Empty(AppHost.Paper.Objects);
			Assert.EndsWith("(broken)", Device.TopActivity.Title);
			Device.End();
		}
	}
}
