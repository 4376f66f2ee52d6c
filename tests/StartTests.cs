/*
 * Starts the app and checks that the launcher shows the paper with nothing in the menu container.
 * It then checks that button @id/50 puts the tool menu fragment there, with its Point entry shown.
 */
using System.Linq;
using Android.Host;
using Geometry.UI.Core;
using Geometry.UI.Fragments;
using Xunit;

namespace Geometry.Tests
{
	public class StartTests
	{
		[Fact]
		public void TheLauncherShowsThePaperAndTheToolButtonOpensTheToolMenu()
		{
			var activity = AppHost.Start();
			Assert.NotNull(AppHost.Shown<GraphPaperView>());
			Assert.Null(activity.FragmentManager.FindFragmentById(GraphPaperDocumentView.MenuContainerId));

			AppHost.Do("click @id/50");

			Assert.IsType<GraphToolMenuFragment>(activity.FragmentManager.FindFragmentById(GraphPaperDocumentView.MenuContainerId));
			Assert.True(AppHost.Shows("Point"));
			Device.End();
		}
	}
}
