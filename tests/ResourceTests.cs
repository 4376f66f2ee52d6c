using System.Linq;
using Android.Host;
using Android.Views;
using Android.Widget;
using Geometry.UI.Activities;
using Xunit;

namespace Geometry.Tests
{
	/// <summary>The screens built from the app's resource files hold the views the code looks up.</summary>
	public class ResourceTests
	{
		static void AssertShown<T>(int id) where T : View
		{
			Assert.IsAssignableFrom<T>(Device.ShownViews().FirstOrDefault(v => v.Id == id));
		}

		[Fact]
		public void EachKindOfScreenIsBuiltFromItsFiles()
		{
			AppHost.Start();

			// the tool menu (graph_tool_*_item layouts)
			AppHost.Do("click @id/50");
			AssertShown<TextView>(Resource.Id.menuItemName);
			AssertShown<ImageView>(Resource.Id.menuItemIcon);
			AssertShown<ImageButton>(Resource.Id.menuToggleButton);

			// the properties panel (ObjectSettingsContainer and the property row layouts)
			AppHost.Do("click Point", "tap 540 524");
			ToolTests.Pick(null, "Select");
			AppHost.Do("tap 540 524");
			AssertShown<ListView>(Resource.Id.ObjectSettingsList);
			AssertShown<ImageButton>(Resource.Id.ObjectSettingsDone);
			AssertShown<TextView>(Resource.Id.txtTitle);
			AssertShown<Spinner>(Resource.Id.formatSpinner);
			AssertShown<TextView>(Resource.Id.text_property_title);
			AppHost.Do("click @id/ObjectSettingsDone");

			// the settings (the preference screen xml/SettingsPager1 and its values)
			AppHost.Do("menu menuEdit");
			Assert.True(AppHost.Shows("Show grid"));
			AppHost.Do("menu menuEdit");

			// the folder view (layout FolderView_Save, menu FolderViewMenu_Save)
			AppHost.Do("menu menuFile", "menu menuSaveAs");
			Assert.IsType<FolderViewActivity>(Device.TopActivity);
			AssertShown<GridView>(Resource.Id.GridView);
			AssertShown<TextView>(Resource.Id.PathView);
			AssertShown<EditText>(Resource.Id.FileName);
			AssertShown<Button>(Resource.Id.SaveButton);
			Device.End();
		}
	}
}
