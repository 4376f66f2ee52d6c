/*
 * Drives the app the way a user would, through script actions (menus, clicks, taps, typing), and
 * checks the results in three places: on disk under the data folder's files and dropbox folders,
 * in the activity title, and in the points on the paper. Each test starts the app in a fresh data
 * folder and closes it with Device.End. Tests about a restart call AppHost.Start again on the same
 * folder. Drawings are compared through Points().
 */
using System.IO;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Widget;
using Geometry.Core.Model;
using Geometry.UI.Activities;
using Geometry.UI.Core;
using Geometry.UI.Core.Options;
using Xunit;

namespace Geometry.Tests
{
	public class DocumentTests
	{
		/// <summary>The points on the paper: name and place.</summary>
		static string Points()
		{
			// Only PointGraphObject entries are listed, in the paper's order, so an empty paper
			// gives the empty string that several asserts expect.
			return string.Join(" ", AppHost.Paper.Objects.Select(e => e.get_object()).OfType<PointGraphObject>().Select(p => p.Name + "(" + p.X + "," + p.Y + ")"));
		}

		static string Text(MainActivity activity, int id) { return activity.Resources.GetString(id); }

		/// <summary>
		/// Matches part of any shown text, for messages that contain more than the expected piece,
		/// such as a file path.
		/// </summary>
		static bool ShowsTextWith(string part) { return Device.ShownViews().OfType<TextView>().Any(t => t.Text != null && t.Text.Contains(part)); }

		/// <summary>
		/// The title while a document is open is the app name followed by the document name in
		/// parentheses.
		/// </summary>
		static string Titled(string name) { return GeometryPadApp.Instance.Name + " (" + name + ")"; }

		/// <summary>
		/// Adds two points at two screen places; most tests save and compare this drawing.
		/// </summary>
		static void DrawTwoPoints() { AppHost.Do("click @id/50", "click Point", "tap 400 300", "tap 700 500"); }

		[Fact]
		public void SaveAsThenOpenInAFreshStartGivesTheSameObjects()
		{
			var dir = AppHost.NewDataDir();
			var activity = AppHost.Start(dir);
			DrawTwoPoints();
			var drawn = Points();
			// Save As with the name first writes first.geom into the data folder's files folder
			// and puts the name in the title.
			AppHost.Do("menu menuFile", "menu menuSaveAs", "type first", "menu SaveButton");
			Assert.True(File.Exists(Path.Combine(dir, "files", "first.geom")));
			Assert.Equal(Titled("first"), activity.Title);
			// The new, empty document keeps the restart below from reopening first.geom, which the
			// last-document test shows the app would otherwise do.
			AppHost.Do("menu menuFile", "menu menuCreateNew");
			Device.End();

			activity = AppHost.Start(dir);
			Assert.Equal(string.Empty, Points());
			AppHost.Do("menu menuFile", "menu menuOpen", "click first");
			Assert.Equal(drawn, Points());
			Assert.Equal(Titled("first"), activity.Title);
			Device.End();
		}

		/// <summary>Yes saves first, then clears; backing out of that save keeps the drawing, as Cancel does.</summary>
		[Theory]
		[InlineData(false, true, "click Yes", "type kept", "menu SaveButton")]
		[InlineData(false, false, "click No")]
		[InlineData(true, false, "click Cancel")]
		[InlineData(true, true, "click Yes", "back", "menu menuFile", "menu menuSaveAs", "type kept", "menu SaveButton")]
		public void NewAfterAChangeAsksFirst(bool kept, bool saved, params string[] answer)
		{
			var dir = AppHost.NewDataDir();
			var activity = AppHost.Start(dir);
			DrawTwoPoints();
			var drawn = Points();
			AppHost.Do("menu menuFile", "menu menuCreateNew");
			Assert.True(AppHost.Shows(Text(activity, Resource.String.MsgSaveChanges)));

			// Yes followed by back leaves the save screen without saving. The drawing is still
			// there, and the later Save As shows it can still be saved.
			AppHost.Do(answer);

			Assert.Equal(kept ? drawn : string.Empty, Points());
			Assert.Equal(saved, File.Exists(Path.Combine(dir, "files", "kept.geom")));
			Device.End();
		}

		[Fact]
		public void DeleteRemovesTheFile()
		{
			var dir = AppHost.NewDataDir();
			var activity = AppHost.Start(dir);
			DrawTwoPoints();
			AppHost.Do("menu menuFile", "menu menuSaveAs", "type gone", "menu SaveButton", "menu menuFile", "menu menuDeleteFile");
			Assert.True(AppHost.Shows(string.Format(Text(activity, Resource.String.MsgConfirmDeleteFile), "gone")));

			AppHost.Do("click " + Text(activity, Resource.String.ButtonDelete));

			Assert.False(File.Exists(Path.Combine(dir, "files", "gone.geom")));
			Assert.Equal(string.Empty, Points());
			// Deleting the open document also clears the paper and drops the document name from
			// the title.
			Assert.Equal(GeometryPadApp.Instance.Name, activity.Title);
			Device.End();
		}

		[Fact]
		public void TheFolderViewMakesAFolderSavesInItGoesUpAndDeletesTheSelection()
		{
			var dir = AppHost.NewDataDir();
			AppHost.Start(dir);
			DrawTwoPoints();
			// The new folder is made and entered, so the save lands inside it as
			// files/sub/inner.geom.
			AppHost.Do("menu menuFile", "menu menuSaveAs", "menu NewFolderButton", "type sub", "click OK", "click sub", "type inner", "menu SaveButton");
			Assert.True(File.Exists(Path.Combine(dir, "files", "sub", "inner.geom")));

			// The ".." entry in a selection is not deleted, nor the folders above it.
			AppHost.Do("menu menuFile", "menu menuOpen", "click sub", "menu EditButton", "click ..", "menu DeleteButton", "click Yes");
			Assert.True(File.Exists(Path.Combine(dir, "files", "sub", "inner.geom")));

			AppHost.Do("back", "click ..", "menu EditButton", "click sub", "menu DeleteButton", "click Yes");

			// Deleting a selected folder removes it along with the file inside, and the folder
			// view stays open with the entry gone from its list.
			Assert.False(Directory.Exists(Path.Combine(dir, "files", "sub")));
			Assert.IsType<FolderViewActivity>(Device.TopActivity);
			Assert.False(AppHost.Shows("sub"));
			Device.End();
		}

		[Fact]
		public void AGeomHandedOverByAnotherAppOpensAndItsThemeIsOffered()
		{
			var dir = AppHost.NewDataDir();
			AppHost.Start(dir);
			DrawTwoPoints();
			var drawn = Points();
			AppHost.Do("menu menuFile", "menu menuSaveAs", "type board", "menu SaveButton");
			Device.End();
			var file = Path.Combine(AppHost.NewDataDir(), "board.geom");
			// This copy sits outside the app's files folder and has the saved white theme swapped
			// for blackboard, so it stands for a file handed over by another app.
			File.WriteAllText(file, File.ReadAllText(Path.Combine(dir, "files", "board.geom")).Replace("theme=\"white\"", "theme=\"blackboard\""));

			var activity = AppHost.Start(null, new Intent(Intent.ActionView, Android.Net.Uri.FromFile(new Java.IO.File(file))));

			Assert.Equal(drawn, Points());
			// The file's theme differs from the app's, so the app offers to switch; Yes stores
			// blackboard in the settings.
			Assert.True(AppHost.Shows(Text(activity, Resource.String.MsgOpenThemeMismatch)));
			AppHost.Do("click Yes");
			Assert.Equal("blackboard", Settings.Instance.GetString("theme", string.Empty));
			Device.End();
		}

		[Fact]
		public void TheLastDocumentReopensAtTheNextStartWithWhatWasDrawnAfterSaving()
		{
			var dir = AppHost.NewDataDir();
			AppHost.Start(dir);
			// The second point is placed after saving, so the app closes with a change not yet
			// written to last.geom.
			AppHost.Do("click @id/50", "click Point", "tap 400 300", "menu menuFile", "menu menuSaveAs", "type last", "menu SaveButton", "tap 700 500");
			var drawn = Points();
			Device.End();

			var activity = AppHost.Start(dir);

			Assert.Equal(Titled("last"), activity.Title);
			Assert.Equal(drawn, Points());
			Device.End();
		}

		/// <summary>
		/// Loading: a listed document whose contents are gone (a link to nothing). Saving: the
		/// name is taken by a folder. Either way the file system's own message is shown.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ALoadOrSaveErrorShowsTheMessage(bool onSave)
		{
			var dir = AppHost.NewDataDir();
			Directory.CreateDirectory(Path.Combine(dir, "files"));
			// A folder named damaged.geom makes the save fail. A symbolic link to a missing file
			// makes damaged appear in the list as a document whose contents cannot be read.
			if (onSave)
				Directory.CreateDirectory(Path.Combine(dir, "files", "damaged.geom"));
			else
				File.CreateSymbolicLink(Path.Combine(dir, "files", "damaged.geom"), Path.Combine(dir, "nothing.geom"));
			AppHost.Start(dir);

			if (onSave)
				AppHost.Do("click @id/50", "click Point", "tap 400 300", "menu menuFile", "menu menuSaveAs", "type damaged", "menu SaveButton");
			else
				AppHost.Do("menu menuFile", "menu menuOpen", "click damaged");

			// The error leaves the main screen in place and shows a message that contains the
			// file's path.
			Assert.IsType<MainActivity>(Device.TopActivity);
			Assert.True(ShowsTextWith(Path.Combine("files", "damaged.geom")));
			Device.End();
		}

		[Fact]
		public void DropboxSavesAndOpensOnceThePremiumCheckPasses()
		{
			var dir = AppHost.NewDataDir();
			var activity = AppHost.Start(dir);
			DrawTwoPoints();
			var drawn = Points();
			// Without premium, choosing Dropbox shows the premium requirement, and OK returns to
			// the location picker with Local shown.
			AppHost.Do("menu menuFile", "menu menuSaveAs", "click Local", "click Dropbox");
			Assert.True(AppHost.Shows(Text(activity, Resource.String.ActionReqPremiumMessage)));
			AppHost.Do("click OK");
			Assert.True(AppHost.Shows("Local"));

			AppHost.Do("back");
			AppHost.BuyPremium();
			AppHost.Do("menu menuFile", "menu menuSaveAs", "click Local", "click Dropbox", "type cloud", "menu SaveButton");
			Assert.True(File.Exists(Path.Combine(dir, "dropbox", "cloud.geom")));
			Assert.Equal(Titled("cloud"), activity.Title);

			// Starting a new document and then opening cloud from Dropbox brings back the same
			// points and title.
			AppHost.Do("menu menuFile", "menu menuCreateNew", "menu menuFile", "menu menuOpen", "click Local", "click Dropbox", "click cloud");
			Assert.Equal(drawn, Points());
			Assert.Equal(Titled("cloud"), activity.Title);
			Device.End();
		}
	}
}
