/*
 * Tests of sharing, the in-app store, and putting pictures and maps on the paper. Tests that
 * inspect written files start the app on a fresh data directory from AppHost.NewDataDir.
 * Device.ExternalActivity replaces any activity the app starts outside itself. A handler returning
 * null records the intent and gives no result back, while one returning a result feeds a picked
 * file to the app. Premium features are tried before and after AppHost.BuyPremium, and Device.End
 * runs in each finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Host;
using Android.Widget;
using Geometry.Core.Model;
using Geometry.UI.Activities;
using Geometry.UI.Core;
using Xamarin.InAppBilling;
using Xunit;

namespace Geometry.Tests
{
	public class ShareStoreTests
	{
		const string PremiumAlert = "This feature is part of the premium pack.";

		/// <summary>
		/// Builds a new array on every read, so each use sees the paper as it is then.
		/// </summary>
		static ImageGraphObject[] Images { get { return AppHost.Paper.Objects.Select(e => e.get_object()).OfType<ImageGraphObject>().ToArray(); } }

		[Fact]
		public void ShareAsksForPremiumAndWritesNothing()
		{
			var dataDir = AppHost.NewDataDir();
			try
			{
				AppHost.Start(dataDir);
				Intent started = null;
				Device.ExternalActivity = intent => { started = intent; return null; };

				AppHost.Do("menu menuShare", "menu menuShareImage");

				Assert.True(AppHost.Shows(PremiumAlert));
				Assert.Null(started);
				Assert.False(File.Exists(Path.Combine(dataDir, "files", "document.png")));
			}
			finally { Device.End(); }
		}

		[Theory]
		[InlineData("menuShareImage", "document.png", "image/png")]
		[InlineData("menuShareDocument", "document.geom", "application/x-geom")]
		[InlineData("menuSharePDF", "document.pdf", "application/pdf")]
		[InlineData("menuShareSVG", "document.svg", "image/svg+xml")]
		public void ShareWritesTheFileAndStartsTheShareSheet(string item, string file, string mime)
		{
			var dataDir = AppHost.NewDataDir();
			try
			{
				var activity = AppHost.Start(dataDir);
				AppHost.BuyPremium();
				Intent started = null;
				Device.ExternalActivity = intent => { started = intent; return null; };

				AppHost.Do("click @id/50", "click Point", "tap 400 300", "menu menuShare", "menu " + item);

				var path = Path.Combine(dataDir, "files", file);
				Assert.True(new FileInfo(path).Length > 0, path);
				// The started intent is a chooser whose ExtraIntent holds the actual send intent.
				// The cast fails if the app starts a plain send instead.
				var shared = (Intent)started.Extras[Intent.ExtraIntent];
				Assert.Equal(Intent.ActionSend, shared.Action);
				Assert.Equal(mime, shared.Type);
				// The file stays private: the chosen app is granted reading it through a content Uri.
				var uri = (Android.Net.Uri)shared.Extras[Intent.ExtraStream];
				Assert.Equal("content://geometry.app.fileprovider/files/" + file, uri.ToString());
				// Flags must equal GrantReadUriPermission exactly, so any extra flag fails.
				Assert.Equal(ActivityFlags.GrantReadUriPermission, shared.Flags);
				// Bytes read through the app's content resolver must match the file on disk.
				// ReadBytes sizes the read from stream.Length.
				using (var stream = activity.ContentResolver.OpenInputStream(uri))
					Assert.Equal(File.ReadAllBytes(path), new BinaryReader(stream).ReadBytes((int)stream.Length));
			}
			finally { Device.End(); }
		}

		/// <summary>A note's markup stays text, and numbers keep their decimal point where the locale writes a comma.</summary>
		[Fact]
		public void TheSharedSvgReadsAsXmlWithANotesMarkupUnderACommaLocale()
		{
			var dataDir = AppHost.NewDataDir();
			try
			{
				AppHost.Start(dataDir);
				AppHost.BuyPremium();
				// de-DE writes decimals with a comma. The finally sets the culture back to
				// invariant, not to whatever it was before.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				Device.ExternalActivity = intent => null;

				AppHost.Do("click @id/50", "click Text", "tap 400 300", "click Text", "type a<b & c", "click OK", "menu menuShare", "menu menuShareSVG");

				var svg = XDocument.Load(Path.Combine(dataDir, "files", "document.svg"));
				// XDocument.Load throws on malformed markup, and the note's text must come back
				// unescaped, exactly as typed.
				Assert.Contains(svg.Descendants(), e => e.Value == "a<b & c");
				var numbers = svg.Descendants().Attributes().Where(a => a.Name == "x" || a.Name == "y" || a.Name == "d").SelectMany(a => a.Value.Split(' ', StringSplitOptions.RemoveEmptyEntries));
				// Values of x, y and d are split on spaces. Tokens starting with a letter, such as
				// path commands, are skipped, and the rest must parse in the invariant culture. A
				// token like 1,5 fails, because NumberStyles.Float allows no group separator.
				Assert.All(numbers.Where(n => !char.IsLetter(n[0])), n => Assert.True(double.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out _), n));
			}
			finally
			{
				CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
				Device.End();
			}
		}

		[Fact]
		public void TheStoreShowsTheProductAndAnUnpaidBuyFailsWithTheStoresCode()
		{
			try
			{
				AppHost.Start();

				AppHost.Do("click Premium pack", "click Buy for $4.99");
				// No purchase is accepted in this test, so the store's failure code appears in the
				// message and premium stays off.
				Assert.True(AppHost.Shows("The purchase failed (code 3)."));
				Assert.False(GeometryPadApp.Instance.HasPremiumFeatures);

				AppHost.Do("click OK", "click Premium pack", "click Not now");
				// Not now closes the offer without buying, and the Premium pack entry stays.
				Assert.False(AppHost.Shows("Buy for $4.99"));
				Assert.True(AppHost.Shows("Premium pack"));
			}
			finally { Device.End(); }
		}

		[Fact]
		public void AnAcceptedPurchaseUnlocksPremium()
		{
			try
			{
				AppHost.Start();
				// StandInStore is set to accept purchases, so the same clicks now succeed and the
				// Premium pack entry disappears.
				StandInStore.AcceptPurchases = true;

				AppHost.Do("click Premium pack", "click Buy for $4.99");

				Assert.True(GeometryPadApp.Instance.HasPremiumFeatures);
				Assert.True(AppHost.Shows("Thank you. The premium pack is now unlocked."));
				Assert.False(AppHost.Shows("Premium pack"));
			}
			finally { Device.End(); }
		}

		[Fact]
		public void WithoutAProductThePremiumButtonSaysTheStoreIsUnavailable()
		{
			var dataDir = AppHost.NewDataDir();
			// The billing folder is removed so that the fresh data directory offers no product.
			Directory.Delete(Path.Combine(dataDir, "billing"), true);
			// The product a store offered earlier in the test run stays with the process.
			GeometryPadApp.Instance.PremiumFeaturesProduct = null;
			try
			{
				AppHost.Start(dataDir);
				AppHost.Do("click Premium pack");
				Assert.True(AppHost.Shows("The premium pack cannot be bought right now. Please try again later."));
			}
			finally { Device.End(); }
		}

		[Fact]
		public void APickedPictureIsPutOnThePaper()
		{
			var dataDir = AppHost.NewDataDir();
			try
			{
				AppHost.Start(dataDir);
				Intent chooser = null;
				Device.ExternalActivity = intent => { chooser = intent; return null; };
				ToolTests.Pick(null, "Picture");
				// Without premium, the Picture entry starts no chooser and shows the alert.
				Assert.Null(chooser);
				Assert.True(AppHost.Shows(PremiumAlert));
				AppHost.Do("click OK");

				AppHost.BuyPremium();
				// A file that is no picture puts nothing, and the paper is drawn on.
				var text = Path.Combine(dataDir, "picked.txt");
				File.WriteAllText(text, "no picture");
				// The handler answers Ok with a text file labelled image/png.
				Device.ExternalActivity = intent => Tuple.Create(Result.Ok, new Intent().SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(text)), "image/png"));
				ToolTests.Pick(null, "Picture");
				Assert.Empty(Images);

				var png = Path.Combine(dataDir, "picked.png");
				var picture = Android.Graphics.Bitmap.CreateBitmap(200, 100, Android.Graphics.Bitmap.Config.Argb8888);
				new Android.Graphics.Canvas(picture).DrawColor(Android.Graphics.Color.Argb(255, 200, 40, 40));
				// A 200 × 100 red PNG at full quality is the picked picture.
				using (var stream = File.Create(png)) picture.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
				Device.ExternalActivity = intent => Tuple.Create(Result.Ok, new Intent().SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(png)), "image/png"));
				ToolTests.Pick(null, "Picture");

				var image = Assert.Single(Images);
				Assert.Equal(ImageKind.Image, image.Kind);
				var view = Device.ShownViews().OfType<ImageView>().Single(v => v.Parent == AppHost.Document.PaperView);
				// The image view keeps the bitmap's 200 × 100 size: 740 − 540 = 200 and 426 − 326
				// = 100.
				Assert.Equal(new[] { 540, 326, 740, 426 }, new[] { view.Left, view.Top, view.Right, view.Bottom });
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheChosenMapReplacesTheLastOneAndSetsTheScale()
		{
			try
			{
				AppHost.Start();
				AppHost.BuyPremium();
				ToolTests.Pick("Picture", "Map");
				var picker = Assert.IsType<SelectMapActivity>(Device.TopActivity);

				AppHost.Do("click Hybrid", "click Map");
				// Clicking Hybrid and then Map leaves the normal map type, so the last choice
				// wins.
				Assert.Equal(GoogleMap.MapTypeNormal, picker.FindViewById<MapView>(Resource.Id.map).Map.MapType);
				AppHost.Do("menu selection_done");

				Assert.IsType<MainActivity>(Device.TopActivity);
				Assert.Equal(ImageKind.Map, Assert.Single(Images).Kind);
				// Confirming returns to the main activity with a map image and a positive
				// metres-per-unit scale.
				Assert.True(AppHost.Paper.Converter.MetersPerUnit > 0);

				ToolTests.Pick("Picture", "Map");
				AppHost.Do("menu selection_done");
				// A second confirmed map replaces the first, so only one image remains.
				Assert.Single(Images);
			}
			finally { Device.End(); }
		}
	}
}
