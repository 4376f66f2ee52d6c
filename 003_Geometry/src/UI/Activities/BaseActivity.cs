/*
 * Declares the base Android activity for the app's screens: an AppCompatActivity registered with
 * the default theme that adds no behavior of its own.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Content.Res;

using Geometry.UI.Core;
using Geometry.UI.Core.Options;
using Geometry.Core.Model;
using Geometry.UI.Controls;
using Geometry.Core.UI;

using Common.Core;

namespace Geometry.UI.Activities
{
	[Activity (Label = "BaseActivity", Theme = "@style/AppThemeDefault")]
	public class BaseActivity : AppCompatActivity
	{
		public BaseActivity ()
		{
		}
	}
}
