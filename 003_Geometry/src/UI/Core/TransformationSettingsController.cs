/*
 * Shows an action mode with a copy-objects switch and a settings popup while a reflection,
 * rotation or translation tool is active on the paper. It subscribes to the paper's
 * ControllerChange event. Activating one of those tools starts the action mode and attaches a new
 * TransformationCustomSettings object to the active controller. Every other controller change
 * finishes the action mode, and finishing it returns the paper to its default instrument. Dispose
 * must be called to unsubscribe from the paper.
 */
using System;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;

using Geometry.Core.Edit;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Geometry.Core.Formatters;
using Geometry.Core.Calc;
using Geometry.Core.Controllers;
using Geometry.Core.Events;
using Geometry.UI.Core;
using Geometry.Core.Player;

namespace Geometry.UI.Core
{
	public class TransformationSettingsController : Java.Lang.Object, IDisposable, ActionMode.ICallback
	{
		private GraphPaper _paper;
		private Activity _activity;
		private ActionMode _actionMode;
		/// <summary>
		/// The only tools that start the action mode.
		/// </summary>
		private readonly ConstructionToolId[] TransformationTools = { 
			ConstructionToolId.Reflection, 
			ConstructionToolId.Rotation, 
			ConstructionToolId.Translation 
		};
		private TransformationCustomSettings _settings;
		private PopupWindow _settingsPopup;

		public TransformationSettingsController(Geometry.UI.Activities.BaseActivity activity, GraphPaper paper)
		{
			_activity = activity;
			_paper = paper;
			_paper.ControllerChange += OnControllerChange;
		}
		
		public void Dispose()
		{
			_paper.ControllerChange -= OnControllerChange;
		}

		public bool OnCreateActionMode(ActionMode mode, IMenu menu) {
			_actionMode = mode;
			mode.MenuInflater.Inflate(Resource.Menu.ToolTransformationsSettingsMenu, menu);
			return true;
		}

		/// <summary>
		/// Returning false tells Android the menu was not changed.
		/// </summary>
		public bool OnPrepareActionMode(ActionMode mode, IMenu menu) {
			return false;
		}

		/// <summary>
		/// Every item is reported as handled; only the settings item does anything.
		/// </summary>
		public bool OnActionItemClicked(ActionMode mode, IMenuItem item) {
			switch (item.ItemId) {
			case Resource.Id.action_settings:
				ShowSettingsMenu();
				break;
			}
			return true;
		}

		/// <summary>
		/// Closing the action bar in any way also drops the transformation tool.
		/// </summary>
		public void OnDestroyActionMode(ActionMode mode) {
			_actionMode = null;
			_paper.Instruments.DefaultInstrument();
		}			

		private void OnControllerChange(object sender, GraphControllerEventArgs e)
		{
			bool startActionMode = false;
			// Any stage other than ACTIVATE, or activating some other tool, leaves startActionMode
			// false and so finishes the action mode below.
			if (e.ActiveStage == GraphControllerEventArgs.Stage.ACTIVATE) {
				startActionMode = 
					(int) e.getToolId() > 0 && 
					Array.IndexOf(TransformationTools, e.getToolId()) >= 0;
				if (startActionMode) {
					// CopyObjectsSwitch reads this action mode's menu, so the settings and the
					// switch can only be set up after this call.
					_actionMode = _activity.StartActionMode(this);
					// Each activation gets a fresh settings object, which is shared by the switch,
					// the active controller and the popup.
					_settings = new TransformationCustomSettings();
					CopyObjectsSwitch.Checked = _settings.getCopyObjects();
					_paper.Instruments.ActiveController.CustomSettings = _settings;
					CopyObjectsSwitch.CheckedChange += delegate {
						_settings.setCopyObjects(CopyObjectsSwitch.Checked);
					};
				}
			}

			if (!startActionMode && _actionMode != null) {
				_actionMode.Finish();
			}
		}

		/// <summary>
		/// Works as a toggle: the first call opens the popup below the switch, and the next call
		/// closes it. When the popup is dismissed by other means, it clears _settingsPopup itself,
		/// so the next call opens it again.
		/// </summary>
		private void ShowSettingsMenu() {
			if (_settingsPopup == null) {
				View contentView = _activity.LayoutInflater.Inflate(Resource.Layout.ObjectListPopupWindow, null);
				var popup = new ObjectListPopupWindow(contentView, (int)_activity.Resources.GetDimension(Resource.Dimension.ToolTransformationsSettingsPopupWidth), 
					ViewGroup.LayoutParams.WrapContent, _paper, _settings);
				popup.ShowAsDropDown(CopyObjectsSwitch);
				_settingsPopup = popup;
				_settingsPopup.DismissEvent += delegate {
					_settingsPopup = null;
				};
			} else {
				_settingsPopup.Dismiss();
				_settingsPopup = null;
			}
		} 
		
		/// <summary>
		/// Gives null while no action mode exists or when the copy-objects item has no action view.
		/// </summary>
		private Switch CopyObjectsSwitch {
			get {
				if (_actionMode == null) {
					return null;
				}
				var actionView = _actionMode.Menu.FindItem(Resource.Id.action_copy_objects).ActionView;
				if (actionView == null) {
					return null;
				}
				return actionView.FindViewById<Switch>(Resource.Id.copy_objects_switch);
			}
		}
	}
}
