/*
 * Provides the base panel for object properties: a framed, clickable container holding a ListView
 * and a Done button. It slides in each time it starts. The Done button calls OnDone, which raises
 * Done by default. Subclasses can override OnDone and still raise the event through RaiseDone.
 */
using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;

using Common.Core;
using Geometry.Core.Edit;
using Geometry.Core.Model;
using Geometry.Core.Controllers;
using Geometry.Core.Calc;

using Geometry.UI.Core;
using ColorPicker;

namespace Geometry.UI.Fragments
{
	public class ObjectPropertiesFragment: Fragment
	{
		protected ListView _list;
		
		public ObjectPropertiesFragment() {}
		
		public override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);
		}
		
		/// <summary>
		/// Runs on every start, not just the first, so the slide-up animation plays again whenever
		/// the fragment restarts.
		/// </summary>
		public override void OnStart() {
			base.OnStart();
			var anim = Android.Views.Animations.AnimationUtils.LoadAnimation(View.Context, Resource.Animation.slide_up_to_top);
			anim.Duration = 200;
			View.StartAnimation(anim);
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			var view = inflater.Inflate(Resource.Layout.ObjectSettingsContainer, null);
			// Making the panel clickable lets it take taps on its own area.
			view.Clickable = true;
			   
			_list = view.FindViewById<ListView>(Resource.Id.ObjectSettingsList);
			_list.CacheColorHint = this.Resources.GetColor(Resource.Color.text_bkg_dark);
			// Rows are edited in place, so the list keeps no selection.
			_list.ChoiceMode = ChoiceMode.None;
			
			view.SetBackgroundResource(Android.Resource.Drawable.DialogHoloLightFrame);
			
			var doneBtn = view.FindViewById<ImageButton>(Resource.Id.ObjectSettingsDone);
			doneBtn.Click += delegate {
				OnDone();
			};
			
			return view;
		}
				
		public event EventHandler Done;
		
		protected virtual void OnDone() {
			RaiseDone();
		}
		
		protected void RaiseDone() {
			if (Done != null) {
				Done(this, EventArgs.Empty);
			}			
		}
	}
}
