/*
 * Shows a contextual action bar with line-style and colour buttons when the paper's controller
 * activates a construction or shape tool, and writes the user's choices into the paper's presets.
 * OnControllerChange uses the tool id to decide whether to start the action mode.
 * OnCreateActionMode then draws the two button images and wires their clicks to popups. The
 * Default* properties read and write the presets, picking compass keys after LoadPresets sees the
 * Compass tool, so LoadPresets must run before the action mode starts. At most one popup is open,
 * held in _stylePopup, and closing the bar dismisses it and restores the default instrument.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Geometry.UI.Activities;
using Geometry.Core.Model;
using Geometry.Core.UI;
using static Geometry.Core.EnumFormatters;
using Geometry.Core.Painters;
using Geometry.Core.Events;
using Geometry.Core.Player;

namespace Geometry.UI.Core
{
	public class ConstructionDefaultsController : Java.Lang.Object, IDisposable, ActionMode.ICallback
	{
		private GraphPaper _paper;
		private BaseActivity _activity;
		private PopupWindow _stylePopup;
		/// <summary>
		/// Tools that open the bar with the style and colour buttons hidden.
		/// </summary>
		private readonly ConstructionToolId[] ShapelessTools = new ConstructionToolId[] {
			ConstructionToolId.Circle,
			ConstructionToolId.RegularPolygon,
			ConstructionToolId.Rectangle,
			ConstructionToolId.Ellipse,
			ConstructionToolId.EllipseFociPoint,
			ConstructionToolId.EllipseCenterAxisPoint
		};
		
		/// <summary>
		/// Tools that open the bar with the style and colour buttons visible.
		/// </summary>
		private readonly ConstructionToolId[] ConstructionTools = new ConstructionToolId[] {
			ConstructionToolId.Line,
			ConstructionToolId.Segment,
			ConstructionToolId.Compass,
			ConstructionToolId.ParallelLine, 
			ConstructionToolId.PerpendicularFrom,
			ConstructionToolId.Bisector
		};
		
		/// <summary>
		/// Set in OnCreateActionMode and from StartActionMode, and cleared by FinishAction before
		/// Finish is called.
		/// </summary>
		private ActionMode _actionMode;
		/// <summary>
		/// True only for tools in ConstructionTools; both Update*Image methods hide their button
		/// when it is false.
		/// </summary>
		private bool _showStyleControls;
		/// <summary>
		/// Switches DefaultColor and DefaultThickness to the Compass* preset keys; DefaultStyle
		/// ignores it.
		/// </summary>
		private bool _compass;

		public ConstructionDefaultsController(BaseActivity activity, GraphPaper paper)
		{
			_activity = activity;
			_paper = paper;
			// Dispose removes this handler, so the controller keeps receiving controller changes
			// until Dispose runs.
			_paper.ControllerChange += OnControllerChange;
		}
		
		#region Callback
		public bool OnCreateActionMode (ActionMode mode, IMenu menu)
		{
			// Stored before the images are drawn because StyleControl, ColorButton and
			// UpdateColorImage find the menu items through _actionMode.
			_actionMode = mode;
			mode.MenuInflater.Inflate(Resource.Menu.construction_defaults, menu);
			UpdateStyleImage();
			UpdateColorImage();
			// Each click toggles its popup: the first click opens it, a second click while it is
			// open dismisses it.
			StyleControl.Click += (object sender, EventArgs e) => {
				ShowStyleDefaults();
			};
			
			ColorButton.Click += (object sender, EventArgs e) => {
				ShowColorDefaults();
			};
			return true;
		}
		
		private void UpdateStyleImage()
		{
			var button = this.StyleControl;
			if (button == null) {
				return;
			}
			
			if (!_showStyleControls) {
				button.Visibility = ViewStates.Invisible;
				return;
			}
			// A zero or negative preset thickness draws as 1 so the preview stays visible; the
			// bitmap height is twice the integer thickness, e.g. thickness 3 gives height 6 with
			// the line at y 3.
			float thicknes = DefaultThickness > 0? DefaultThickness : 1f;
			var bitmap = ImageTools.RenderLineStyle((int)_activity.Resources.GetDimension(Resource.Dimension.action_button_sizeX), 
			                                        (int)thicknes*2, 
			                                        thicknes, 
			                                        DefaultStyle, 0);
			button.SetImageDrawable(new Android.Graphics.Drawables.BitmapDrawable (bitmap));
		}
		
		/// <summary>
		/// Finds the image button inside the action view of the defaultLineStyles menu item;
		/// returns null when there is no action mode or no action view.
		/// </summary>
		private ImageButton StyleControl {
			get {
				if (_actionMode == null) {
					return null;
				}
				View actionView = _actionMode.Menu.FindItem(Resource.Id.defaultLineStyles).ActionView;
				if (actionView == null) {
					return null;
				}
				ImageButton button = actionView.FindViewById<ImageButton>(Resource.Id.lineStyleImage);
				return button;
			}
		}
		
		private ImageButton ColorButton {
			get {
				if (_actionMode == null) {
					return null;
				}
				View actionView = _actionMode.Menu.FindItem(Resource.Id.defaultLineColor).ActionView;
				if (actionView == null) {
					return null;
				}
				ImageButton button = actionView.FindViewById<ImageButton>(Resource.Id.lineColorImage);
				return button;
			}
		}
		
		/// <summary>
		/// Reads _actionMode directly, so it runs only while a mode exists: from OnCreateActionMode
		/// and from the colour popup's Changed handler.
		/// </summary>
		private void UpdateColorImage()
		{
			View actionView = _actionMode.Menu.FindItem(Resource.Id.defaultLineColor).ActionView;
			if (actionView == null) {
				return;
			}
			var button = actionView.FindViewById<ImageButton>(Resource.Id.lineColorImage);
			if (button == null) {
				return;
			}
			if (!_showStyleControls) {
				button.Visibility = ViewStates.Invisible;
				return;
			}			
			// The preview is a solid rectangle of the current default colour.
			var bitmap = ImageTools.RenderColorPicker((int)_activity.Resources.GetDimension(Resource.Dimension.action_button_sizeX), 
			                                          (int)_activity.Resources.GetDimension(Resource.Dimension.action_button_sizeY), DefaultColor);
			button.SetImageDrawable(new Android.Graphics.Drawables.BitmapDrawable (bitmap));
		}
		
		public bool OnPrepareActionMode (ActionMode mode, IMenu menu)
		{
			// Returning false reports that the menu was not changed.
			return false;
		}

		public bool OnActionItemClicked (ActionMode mode, IMenuItem item)
		{
			return true;
		}
		
		/// <summary>
		/// With no popup open, creates one seeded from the presets and anchors it under the style
		/// button; otherwise dismisses the open one.
		/// </summary>
		private void ShowStyleDefaults()
		{
			if (_stylePopup == null) {
				View contentView = _activity.LayoutInflater.Inflate(Resource.Layout.LineStylePopup, null);
			
				LineStylePopupWindow wnd = new LineStylePopupWindow(contentView, (int)_activity.Resources.GetDimension(Resource.Dimension.line_style_popup_width), ViewGroup.LayoutParams.WrapContent);
				wnd.Thickness = (int)DefaultThickness;
				wnd.Style = DefaultStyle;
			
				wnd.ShowAsDropDown(this.StyleControl);
				// Every change goes straight to the presets and redraws the button; there is no
				// separate confirm step.
				wnd.Changed += (object sender, EventArgs e) => {
					DefaultThickness = wnd.Thickness;
					DefaultStyle = wnd.Style;
					UpdateStyleImage();
				};
				_stylePopup = wnd;
				// Clears the field when the popup closes by itself, so the next click opens a new
				// popup rather than dismissing.
				_stylePopup.DismissEvent += (object sender, EventArgs e) => {
					_stylePopup = null;
				};
			} else {
				_stylePopup.Dismiss();
				_stylePopup = null;
			}
		}
		
		/// <summary>
		/// Shares _stylePopup with ShowStyleDefaults, so a click on either button while any popup
		/// is open only closes that popup.
		/// </summary>
		private void ShowColorDefaults()
		{
			if (_stylePopup == null) {
				View contentView = _activity.LayoutInflater.Inflate(Resource.Layout.ColorPickerPopup, null);
			
				LineColorPopupWindow wnd = new LineColorPopupWindow(contentView, (int)_activity.Resources.GetDimension(Resource.Dimension.line_style_popup_width), ViewGroup.LayoutParams.WrapContent);
				// The preset value is converted with GetColor for the picker and converted back
				// with GetRGB on each change.
				wnd.Color = CanvasGraphics.GetColor(DefaultColor, 1);
			
				wnd.ShowAsDropDown(this.ColorButton);
				wnd.Changed += (object sender, EventArgs e) => {
					DefaultColor = CanvasGraphics.GetRGB(wnd.Color);
					UpdateColorImage();
				};
				_stylePopup = wnd;
				_stylePopup.DismissEvent += (object sender, EventArgs e) => {
					_stylePopup = null;
				};
			} else {
				_stylePopup.Dismiss();
				_stylePopup = null;
			}
		}
		
		
		/// <summary>
		/// Runs whenever the bar closes, including through FinishAction; it resets the instrument
		/// and closes any open popup.
		/// </summary>
		public void OnDestroyActionMode (ActionMode mode)
		{
			_paper.Instruments.DefaultInstrument();
			
			if (_stylePopup != null) {
				_stylePopup.Dismiss();
				_stylePopup = null;
			}
		}
		
		#endregion
		
		#region IDisposable implementation
		public void Dispose ()
		{
			_paper.ControllerChange -= OnControllerChange;
		}
		#endregion
			
		
		/// <summary>
		/// Example: activating Line opens the bar with both buttons shown; activating Circle opens
		/// it with both hidden; activating any other tool finishes an open bar.
		/// </summary>
		private void OnControllerChange(object sender, GraphControllerEventArgs e)
		{
			bool showit = false;
			// Only ACTIVATE can open the bar. Any other stage, or a tool in neither list, closes
			// an open bar.
			if (e.ActiveStage == GraphControllerEventArgs.Stage.ACTIVATE) {
				// Unknown is ruled out before the list lookup.
				_showStyleControls = e.getToolId () != ConstructionToolId.Unknown 
					&&  Array.IndexOf (ConstructionTools, e.getToolId ()) >= 0;
				
				showit = _showStyleControls ||
					Array.IndexOf (ShapelessTools, e.getToolId ()) >= 0;
				
				if (showit) {
					// Must come before StartActionMode, because OnCreateActionMode reads the
					// Default* values to draw the button images.
					LoadPresets(e.getToolId());
					_actionMode = _activity.StartActionMode(this);
				}
			}
			
			if (!showit && _actionMode != null) {
				// when none of tools is selected
				FinishAction();
			}
			
			// special case - default tool
			if (e.ActiveStage == GraphControllerEventArgs.Stage.ACTIVATE &&
			    e.getToolId() == ConstructionToolId.Default) {
				// The Default tool also resets the instrument, after any open bar has been
				// finished above.
				_paper.Instruments.DefaultInstrument();
			}
		}
		
		/// <summary>
		/// Clears the field before Finish, so lookups made while the mode closes see no active mode
		/// and Finish is called once per mode.
		/// </summary>
		private void FinishAction()
		{
			if (_actionMode != null) {
				var act = _actionMode;
				_actionMode = null;
				act.Finish();
			}
		}
		
		private void LoadPresets(ConstructionToolId toolId)
		{
			_compass = toolId == ConstructionToolId.Compass;
		}
		
		private void OnPresetsChanged(object sender, EventArgs e)
		{
			
		}
		
		#region Save/load parameters
		/// <summary>
		/// Colour is stored as an int preset; the unchecked cast from uint keeps the bit pattern.
		/// </summary>
		private UInt32 DefaultColor {
			get {
				return _paper.Presets.getOptionUint(_compass? GraphPaperPresetKey.CompassColor: GraphPaperPresetKey.ShapeColor, 0U);
			}
			set {
				_paper.Presets.setOption(_compass? GraphPaperPresetKey.CompassColor: GraphPaperPresetKey.ShapeColor, (int)value);
			}
		}
		
		/// <summary>
		/// Thickness is stored as text and read back as a float, defaulting to 0, which
		/// UpdateStyleImage draws as 1.
		/// </summary>
		private float DefaultThickness {
			get {
				return (float) _paper.Presets.getOptionFloat (_compass? GraphPaperPresetKey.CompassWidth: GraphPaperPresetKey.Width, 0.0);
			}
			set {
				_paper.Presets.setOption(_compass? GraphPaperPresetKey.CompassWidth: GraphPaperPresetKey.Width, value.ToString());
			}
		}
		
		/// <summary>
		/// One style key serves all tools, unlike the colour and width keys.
		/// </summary>
		private LineStyle DefaultStyle {
			get {
				return FLineStyle.FromString(_paper.Presets.getOption(GraphPaperPresetKey.Style, String.Empty));
			}
			set {
				_paper.Presets.setOption(GraphPaperPresetKey.Style, FLineStyle.ToString(value));
			}
		}
		#endregion
	}
}
