using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Host;
using Android.Widget;
using Geometry.Core.Model;
using Geometry.UI.Activities;
using Geometry.UI.Core;
using Geometry.UI.Fragments;
using Xamarin.InAppBilling;
using Xunit;

namespace Geometry.Tests
{
	public class ShareStoreTests
	{
		const string PremiumAlert = "This feature is part of the premium pack.";

		/// <summary>What the tool menu does with a command; no menu entry carries Image or Map.</summary>
		static bool Execute(GraphCommand command)
		{
			var toolbar = (GraphPaperToolbarController)typeof(GraphPaperDocumentView).GetField("_toolbar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppHost.Document);
			return toolbar.Execute(command);
		}

		static ImageGraphObject[] Images { get { return AppHost.Paper.Objects.Select(e => e.get_object()).OfType<ImageGraphObject>().ToArray(); } }

		static string WithProduct()
		{
			var dataDir = AppHost.NewDataDir();
			Directory.CreateDirectory(Path.Combine(dataDir, "billing"));
			File.WriteAllText(Path.Combine(dataDir, "billing", "products.json"), "[{\"productId\": \"com.example.premium\", \"price\": \"$4.99\", \"title\": \"Premium pack\"}]");
			return dataDir;
		}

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
				AppHost.Start(dataDir);
				GeometryPadApp.Instance.HasPremiumFeatures = true;
				Intent started = null;
				Device.ExternalActivity = intent => { started = intent; return null; };

				AppHost.Do("click @id/50", "click Point", "tap 400 300", "menu menuShare", "menu " + item);

				var path = Path.Combine(dataDir, "files", file);
				Assert.True(new FileInfo(path).Length > 0, path);
				var shared = (Intent)started.Extras[Intent.ExtraIntent];
				Assert.Equal(Intent.ActionSend, shared.Action);
				Assert.Equal(mime, shared.Type);
				Assert.Equal(path, ((Android.Net.Uri)shared.Extras[Intent.ExtraStream]).EncodedPath);
			}
			finally { Device.End(); }
		}

		[Fact]
		public void TheStoreShowsTheProductAndAnUnpaidBuyFailsWithTheStoresCode()
		{
			try
			{
				AppHost.Start(WithProduct());

				AppHost.Do("click Premium pack", "click Buy for $4.99");
				Assert.True(AppHost.Shows("The purchase failed (code 3)."));
				Assert.False(GeometryPadApp.Instance.HasPremiumFeatures);

				AppHost.Do("click OK", "click Premium pack", "click Not now");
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
				AppHost.Start(WithProduct());
				StandInStore.AcceptPurchases = true;

				AppHost.Do("click Premium pack", "click Buy for $4.99");

				Assert.True(GeometryPadApp.Instance.HasPremiumFeatures);
				Assert.True(AppHost.Shows("Thank you. The premium pack is now unlocked."));
				Assert.False(AppHost.Shows("Premium pack"));
			}
			finally { Device.End(); StandInStore.Reset(); }
		}

		[Fact]
		public void WithoutAProductThePremiumButtonSaysTheStoreIsUnavailable()
		{
			try
			{
				AppHost.Start();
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
				Execute(GraphCommand.Image);
				Assert.Null(chooser);
				Assert.True(AppHost.Shows(PremiumAlert));
				AppHost.Do("click OK");

				GeometryPadApp.Instance.HasPremiumFeatures = true;
				var png = Path.Combine(dataDir, "picked.png");
				var picture = Android.Graphics.Bitmap.CreateBitmap(200, 100, Android.Graphics.Bitmap.Config.Argb8888);
				new Android.Graphics.Canvas(picture).DrawColor(Android.Graphics.Color.Argb(255, 200, 40, 40));
				using (var stream = File.Create(png)) picture.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
				Device.ExternalActivity = intent => Tuple.Create(Result.Ok, new Intent().SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(png)), "image/png"));
				Execute(GraphCommand.Image);
				Device.Pump(Script.Pause);

				var image = Assert.Single(Images);
				Assert.Equal(ImageKind.Image, image.Kind);
				var view = Device.ShownViews().OfType<ImageView>().Single(v => v.Parent == AppHost.Document.PaperView);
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
				GeometryPadApp.Instance.HasPremiumFeatures = true;
				Execute(GraphCommand.Map);
				Device.Pump(Script.Pause);
				var picker = Assert.IsType<SelectMapActivity>(Device.TopActivity);

				AppHost.Do("click Hybrid", "click Map");
				Assert.Equal(GoogleMap.MapTypeNormal, picker.FindViewById<MapView>(Resource.Id.map).Map.MapType);
				AppHost.Do("menu selection_done");

				Assert.IsType<MainActivity>(Device.TopActivity);
				Assert.Equal(ImageKind.Map, Assert.Single(Images).Kind);
				Assert.True(AppHost.Paper.Converter.MetersPerUnit > 0);

				Execute(GraphCommand.Map);
				AppHost.Do("menu selection_done");
				Assert.Single(Images);
			}
			finally { Device.End(); }
		}
	}
}
