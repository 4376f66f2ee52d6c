using System;
using System.IO;
using System.Linq;
using Android.Host;
using Android.Views;
using Geometry.Core.UI;
using Geometry.UI.Activities;
using Geometry.UI.Core;
using Xamarin.InAppBilling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Geometry.Tests
{
	/// <summary>Starts the app on the stand-in device, in a data folder of its own.</summary>
	public static class AppHost
	{
		public static MainActivity Start(string dataDir = null, Android.Content.Intent intent = null)
		{
			Device.ExternalActivity = null;
			StandInStore.Reset();
			dataDir = dataDir ?? NewDataDir();
			var activity = (MainActivity)Device.Launch(typeof(MainActivity), 1280, 800, dataDir, intent);
			Device.Pump(Script.Pause);
			return activity;
		}

		/// <summary>A data folder whose store offers the premium pack.</summary>
		public static string NewDataDir()
		{
			var dir = Path.Combine(Path.GetTempPath(), "geometry-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "billing"));
			File.WriteAllText(Path.Combine(dir, "billing", "products.json"), "[{\"productId\": \"com.example.premium\", \"price\": \"$4.99\", \"title\": \"Premium pack\"}]");
			return dir;
		}

		/// <summary>Buys the premium pack as a user does, the store accepting this once.</summary>
		public static void BuyPremium()
		{
			StandInStore.AcceptPurchases = true;
			Do("click Premium pack", "click Buy for $4.99", "click OK");
		}

		public static GraphPaperDocumentView Document { get { return Device.ShownViews().OfType<GraphPaperDocumentView>().First(); } }
		public static GraphPaper Paper { get { return Document.Paper; } }

		/// <summary>Does the script's actions, one a line, failing on one that can't be done.</summary>
		public static void Do(params string[] lines)
		{
			foreach (var line in lines)
			{
				Assert.True(Script.Do(line, TextWriter.Null), "cannot do: " + line);
				Device.Pump(Script.Pause);
			}
		}

		public static T Shown<T>() where T : View { return Device.ShownViews().OfType<T>().FirstOrDefault(); }

		public static bool Shows(string text) { return Device.Find(text) != null; }
	}
}
