/*
 * Adds a column of tool, snapping and visibility buttons to the right edge of a document view. The
 * buttons open the tool menu fragment, premium object builders, a calculator dialog and two
 * popups. Menu choices arrive as GraphCommand values, and Execute maps each one to an instrument
 * on the paper, gating some of them behind the premium flag held by GeometryPadApp. Open pieces of
 * UI are tracked in fields, so each button toggles its own piece. Opening the menu first closes
 * any object builder, and a touch on the paper closes both popups.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Extra;

using Geometry.Core.Model;
using Geometry.Core.Controllers;
using Geometry.UI.Fragments;
using Android.Content;
using Geometry.UI.Core.Builders;
using Android.Support.V7.App;
using Geometry.UI.Controls;

namespace Geometry.UI.Core
{
	public class GraphPaperToolbarController
	{	
		private ImageButton _button;
		private ImageButton _buttonSnapping;
		private ImageButton _buttonVisibility;

		/// <summary>
		/// Fixed view ids let the RelativeLayout rules place each button below the one before it.
		/// </summary>
		private const int ToolButtonId = 50;
		private const int SnappingButtonId = 51;
		private const int VisibilityButtonId = 52;

		/// <summary>
		/// Ids of the host-view containers that the menu fragment and the builder fragment are
		/// added to.
		/// </summary>
		private int _menuContainerId;
		private int _builderContainerId;
		/// <summary>
		/// Non-null while the menu is open; ShowMenu uses it to choose between opening and closing.
		/// </summary>
		private GraphToolMenuFragment _menu;
		private CustomObjectPropertiesFragment _builderFragment;
		/// <summary>
		/// Each popup field is non-null while its popup is shown; the popup's dismiss handler and
		/// ClosePopups reset it.
		/// </summary>
		private SnappingSettingsPopupWindow _snappingPopup;
		private ObjectVisibilityPopupWindow _visibilityPopup;

		public GraphPaperToolbarController(GraphPaperDocumentView hostView, int menuContainerId, int builderContainerId)
		{
			View = hostView;
			_menuContainerId = menuContainerId;
			_builderContainerId = builderContainerId;
			_button = new ImageButton(hostView.Context);
			_button.Id = ToolButtonId;
			_button.SetImageResource(Resource.Drawable.right_icon);
			_button.SetBackgroundResource(Resource.Drawable.document_button_selector);
			var relParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			relParams.AddRule(LayoutRules.CenterVertical);
			relParams.AddRule(LayoutRules.AlignParentRight);
			// Buttons are inserted at the menu container's position in the child list, so they
			// come before the container in drawing order and the menu draws over them.
			int index = hostView.IndexOfChild(hostView.FindViewById(menuContainerId));
			hostView.AddView(_button, index, relParams);

			// 2 dp converted to pixels; the snapping button gets twice this gap above it, and the
			// visibility button gets it once.
			int buttonMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, hostView.Resources.DisplayMetrics);

			_buttonSnapping = new ImageButton(hostView.Context);
			_buttonSnapping.Id = SnappingButtonId;
			_buttonSnapping.SetAlpha(153);
			_buttonSnapping.SetColorFilter(new global::Android.Graphics.Color(SnappingButtonId, SnappingButtonId, SnappingButtonId));
			_buttonSnapping.SetImageResource(Resource.Drawable.snapping_icon);
			_buttonSnapping.SetBackgroundResource(Resource.Drawable.document_button_selector);
			_buttonSnapping.Click += (sender, e) =>	{
				ShowSnappingSettings();
			};
			relParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			relParams.AddRule(LayoutRules.Below, _button.Id);
			relParams.AddRule(LayoutRules.AlignParentRight);
			relParams.SetMargins(0, buttonMargin * 2, 0, 0);
			hostView.AddView(_buttonSnapping, index, relParams);
			_buttonVisibility = new ImageButton(hostView.Context);
			_buttonVisibility.Id = VisibilityButtonId;
			_buttonVisibility.SetAlpha(153);
			_buttonVisibility.SetColorFilter(new global::Android.Graphics.Color(SnappingButtonId, SnappingButtonId, SnappingButtonId));
			_buttonVisibility.SetImageResource(Resource.Drawable.visible_icon);
			_buttonVisibility.SetBackgroundResource(Resource.Drawable.document_button_selector);
			_buttonVisibility.Click += (sender, e) => {
				ShowVisibilityOptions();
			};
			relParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			relParams.AddRule(LayoutRules.Below, _buttonSnapping.Id);
			relParams.AddRule(LayoutRules.AlignParentRight);
			relParams.SetMargins(0, buttonMargin, 0, 0);
			hostView.AddView(_buttonVisibility, index, relParams);

			_button.Click += (sender, e) => {
				ShowMenu();
			};
			// Any touch on the paper dismisses the open popups.
			View.PaperView.TouchStart += (sender, e) => {
				ClosePopups();
			};
		}

		public GraphPaperDocumentView View { get; set; }

		/// <summary>
		/// Looks up whatever fragment occupies the menu container in the fragment manager rather
		/// than reading the _menu field. It assumes the host view's Context is an Activity.
		/// </summary>
		public bool IsMenuVisible {
			get { 
				Activity activity = View.Context as Activity;
				return activity.FragmentManager.FindFragmentById(_menuContainerId) != null; 
			}
		}

		public event EventHandler MenuShow;
		public event EventHandler MenuHide;

		/// <summary>
		/// Toggles the menu. Any open object builder is closed first in either case. If a menu is
		/// open it is hidden; otherwise the tool button is disabled, the default instrument is
		/// selected, the menu fragment is added on the back stack and MenuShow is raised.
		/// </summary>
		public void ShowMenu() {
			Activity activity = View.Context as Activity;
			CloseObjectSettings();
			if(_menu != null) {
				HideMenu();
			}
			else {					
				_button.Enabled = false;
				Instruments.DefaultInstrument();
				FragmentTransaction transaction = activity.FragmentManager.BeginTransaction();
				if(_menu == null) {
					_menu = new GraphToolMenuFragment();
					// A menu command hides the menu only when Execute reports success, so a failed
					// premium check that returns false leaves the menu open.
					_menu.Command += (sender, e) => {
						if(Execute((GraphCommand)e.Command)) {
							HideMenu();
						}
					};
					// When the fragment stops, the tool button is enabled again and MenuHide is
					// raised.
					_menu.Stopped += (sender, e) => {
						_button.Enabled = true;
						if(MenuHide != null) {
							MenuHide(this, EventArgs.Empty);
						}
					};
				}
				transaction.Add(_menuContainerId, _menu);
				// The back-stack entry lets the back key close the menu; HideMenu pops this entry
				// when it removes the menu itself.
				transaction.AddToBackStack(null);
				transaction.Commit();
				if(MenuShow != null) {
					MenuShow(this, EventArgs.Empty);
				}
			}
		}

		public void CloseAll() {
			HideMenu();
			CloseObjectSettings();
		}

		/// <summary>
		/// Removes the menu fragment with a fade and pops its back-stack entry. _menu is cleared
		/// and the button enabled again even when no menu fragment was found.
		/// </summary>
		public void HideMenu() {                        
			if(IsMenuVisible) {
				Activity activity = View.Context as Activity;
				Fragment menu = activity.FragmentManager.FindFragmentById(_menuContainerId);
				if(menu != null) {
					FragmentTransaction transaction = activity.FragmentManager.BeginTransaction();
					transaction.Remove(menu);
					transaction.SetTransition(FragmentTransit.FragmentFade);
					transaction.Commit();
					activity.FragmentManager.PopBackStack();
				}
			}
			_menu = null;
			_button.Enabled = true; 
		}

		/// <summary>
		/// Returns false only when the premium check fails for rotation, reflection, enlargement,
		/// compass or metric labels. Commands missing from the switch, and the other premium-gated
		/// ones (object builders, image, map, protractor) after a failed check, return true. For
		/// example, Rotation without premium shows the alert and returns false, so the menu stays
		/// open.
		/// </summary>
		public bool Execute(GraphCommand cmd) {

			switch (cmd) {
			case GraphCommand.Default:
				Instruments.DefaultInstrument(); break;					
			case GraphCommand.Point:							
				Instruments.CreatePoint(); break;
			case GraphCommand.Angle:
				Instruments.CreateAngle(); break;
			case GraphCommand.Line:							
				Instruments.CreateLine(); break;
			case GraphCommand.Ray:							
				Instruments.CreateRay(); break;
			case GraphCommand.Segment:							
				Instruments.CreateSegment(); break;
			case GraphCommand.Vector:							
				Instruments.CreateVector(); break;
			case GraphCommand.PerpendicularBisector:							
				Instruments.CreatePerpendicularBisector(); break;
			case GraphCommand.Median:							
				Instruments.CreatePolygonLine(PolygonLineType.Median); break;
			case GraphCommand.Bisector:							
				Instruments.CreatePolygonLine(PolygonLineType.Bisector); break;
			case GraphCommand.Altitude:							
				Instruments.CreatePolygonLine(PolygonLineType.Altitude); break;
			case GraphCommand.Triangle:	
				Instruments.CreateTriangle(TriangleType.Default); break;	
			case GraphCommand.TriangleRight:	
				Instruments.CreateTriangle(TriangleType.Right); break;	
			case GraphCommand.TriangleIsosceles:	
				Instruments.CreateTriangle(TriangleType.Isosceles); break;	
			case GraphCommand.TriangleEquilateral:	
				Instruments.CreateTriangle(TriangleType.Equilateral); break;	
			case GraphCommand.Quadrilateral:	
				Instruments.CreateQuadrangle(QuadrangleType.Default); break;	
			case GraphCommand.Square:	
				Instruments.CreateQuadrangle(QuadrangleType.Square); break;	
			case GraphCommand.Parallelogram:	
				Instruments.CreateQuadrangle(QuadrangleType.Parallelogram); break;	
			case GraphCommand.Rectangle:	
				Instruments.CreateQuadrangle(QuadrangleType.Rectangle); break;	
			case GraphCommand.Rhombus:	
				Instruments.CreateQuadrangle(QuadrangleType.Rhombus); break;	
			case GraphCommand.Polygon:	
				Instruments.CreatePolygon(); break;	
			case GraphCommand.RegularPolygon:	
				// The regular polygon tool starts with six sides.
				Instruments.CreateRegularPolygon(6); break;	
			case GraphCommand.Circle:	
				Instruments.CreateCircle(); break;
			case GraphCommand.Radius:	
				Instruments.CreateRadius(); break;
			case GraphCommand.Chord:	
				Instruments.CreateChord(); break;
			case GraphCommand.Arc:	
				Instruments.CreateArc(); break;
			case GraphCommand.Sector:	
				Instruments.CreateSector(); break;
			case GraphCommand.EllipseFoci:	
				Instruments.CreateEllipse(EllipseCreationMode.TwoFoci); break;
			case GraphCommand.EllipseFociPoint:	
				Instruments.CreateEllipse(EllipseCreationMode.TwoFociPoint); break;
			case GraphCommand.EllipseCenterAxisPoint:	
				Instruments.CreateEllipse(EllipseCreationMode.CenterMajorAxisPoint); break;
			case GraphCommand.Rotation:
				if(CheckPremium()) { Instruments.Rotate(); }					
				else {
					return false;
				}
				break;
			case GraphCommand.Reflection:
				if(CheckPremium()) { Instruments.Reflect(); }					
				else {
					return false;
				}
				break;
			case GraphCommand.Translation:
				Instruments.Translate(); break;
			case GraphCommand.Enlargement:
				if(CheckPremium()) { Instruments.Enlarge(); }					
				else {
					return false;
				}
				break;
			case GraphCommand.Freehand:							
				Instruments.CreateFreehand(); break;
			case GraphCommand.Eraser:							
				Instruments.Eraser(); break;
			case GraphCommand.Compass:
				if(CheckPremium()) { Instruments.CompassTool(); }
				else {
					return false;
				}
				break;
			case GraphCommand.Text:							
				Instruments.CreateText(); break;
			case GraphCommand.Metric:
				if(CheckPremium()) { Instruments.AddMetricLabel(); }
				else {
					return false;
				}
				break;
			case GraphCommand.Measurements:							
				Instruments.MeasureTool(); break;
			case GraphCommand.Pointer:
				Instruments.Pointer(); break;
			case GraphCommand.Calculator:
				ShowCalculator(); break;	
			case GraphCommand.LineObject:
				// Each object builder opens in the builder container only when premium is active.
				if(CheckPremium()) {
					ShowObjectBuilder(new LineObjectBuilder(View.PaperView.Paper));
				}
				break;
			case GraphCommand.TriangleObject:
				if(CheckPremium()) {
					ShowObjectBuilder(new TriangleObjectBuilder(View.PaperView.Paper));
				}
				break;
			case GraphCommand.ParabolaObject:
				if(CheckPremium()) {
					ShowObjectBuilder(new ParabolaObjectBuilder(View.PaperView.Paper));
				}
				break;
			case GraphCommand.HyperbolaObject:
				if(CheckPremium()) {
					ShowObjectBuilder(new HyperbolaObjectBuilder(View.PaperView.Paper));
				}
				break;
			case GraphCommand.Tangent:
				Instruments.CreateTangentLine();
				break;
			case GraphCommand.Image:	
				if(CheckPremium()) {
					View.OnImageRequested();
				}
				break;
			case GraphCommand.Map:	
				if(CheckPremium()) {
					View.OnMapRequested();
				}
				break; 
			case GraphCommand.Polyline:	
				Instruments.CreatePolyline();
				break; 
			case GraphCommand.Circle3Points:	
				Instruments.Create3PointCircle();
				break;
			case GraphCommand.Protractor:	
				if(CheckPremium()) { Instruments.Protractor(); }
				break;
			case GraphCommand.ParallelLine:	
				Instruments.CreateParallelLine();
				break;
			case GraphCommand.PerpendicularFromPoint:
				Instruments.CreatePerpendicularFrom();
				break;
			case GraphCommand.PerpendicularToPoint:
				Instruments.CreatePerpendicularTo();
				break;
			}
			return true;
		}

		/// <summary>
		/// Shows the premium-required alert as a side effect whenever the flag is off.
		/// </summary>
		private bool CheckPremium() {
			if(GeometryPadApp.Instance.HasPremiumFeatures) {
				return true;
			}
			GeometryPadApp.Instance.ShowPremiumRequiredAlert(View.Context);
			return false;		
		}

		/// <summary>
		/// Resolved on each access through the current paper.
		/// </summary>
		private GraphInstrumentManager Instruments {
			get {
				return View.PaperView.Paper.Instruments;
			}
		}

		/// <summary>
		/// Shows a numpad centered in a dialog. The OK and Cancel handlers are empty, so either
		/// button only dismisses the dialog.
		/// </summary>
		private void ShowCalculator() {			
			global::Android.Support.V7.App.AlertDialog.Builder builder = new global::Android.Support.V7.App.AlertDialog.Builder(View.Context);
			builder.SetTitle(View.Resources.GetText(Resource.String.ActionCalculator));
			var linearLayout = new LinearLayout(View.Context);
			NumpadView numpad = new NumpadView(View.Context);
			linearLayout.SetHorizontalGravity(GravityFlags.CenterHorizontal);
			linearLayout.SetVerticalGravity(GravityFlags.CenterVertical);
			linearLayout.AddView(numpad, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
			builder.SetView(linearLayout);
			builder.SetPositiveButton(Resource.String.ActionOk, (object sender, DialogClickEventArgs e) => {

			});
			builder.SetNegativeButton(Resource.String.ActionCancel, (object sender, DialogClickEventArgs e) => {

			});
			builder.Create().Show();
		}

		/// <summary>
		/// Closes any open builder first, so at most one builder is shown. The fragment is not put
		/// on the back stack. It is closed by its Done event or by a click on the paper, both wired
		/// to OnCloseObjectSettings, and the document shows a tint while it is open.
		/// </summary>
		private void ShowObjectBuilder(GraphObjectBuilder builder) {
			if(_builderFragment != null) {
				CloseObjectSettings();
			}
			Activity activity = View.Context as Activity;
			FragmentTransaction transaction = activity.FragmentManager.BeginTransaction();
			_builderFragment = new CustomObjectPropertiesFragment(builder);
			transaction.Add(_builderContainerId, _builderFragment);
			transaction.Commit();
			View.ShowTint(true);
			View.PaperView.Click += OnCloseObjectSettings;
			_builderFragment.Done += OnCloseObjectSettings;
		}

		void OnCloseObjectSettings (object sender, EventArgs e)
		{
			CloseObjectSettings();
		}

		private void CloseObjectSettings() {
			// Runs outside the null check; removing a handler that is not attached has no effect
			// in C#.
			View.PaperView.Click -= OnCloseObjectSettings;
			if(_builderFragment != null) {		
				_builderFragment.Done -= OnCloseObjectSettings;
				Activity activity = View.Context as Activity;
				// Removes whatever fragment occupies the builder container, then hides the tint
				// and clears the field.
				Fragment settings = activity.FragmentManager.FindFragmentById(_builderContainerId);
				if(settings != null) {
					FragmentTransaction transaction = activity.FragmentManager.BeginTransaction();
					transaction.Remove(settings);
					transaction.SetTransition(FragmentTransit.FragmentFade);
					transaction.Commit();
				}
				View.ShowTint(false);
				_builderFragment = null;
			}
		}

		/// <summary>
		/// Toggles the popup: a tap while it is open closes every popup; otherwise a new popup is
		/// created and shown below the snapping button.
		/// </summary>
		private void ShowSnappingSettings() {				
			if(_snappingPopup != null) {
				ClosePopups();
			}
			else {
				SnappingSettingsPopupWindow popup = SnappingSettingsPopupWindow.Create(View.Context as Activity, View.PaperView.Paper);
				popup.ShowAsDropDown(_buttonSnapping);
				// Clears the field when the popup is dismissed by other means, so the next tap
				// opens it again.
				popup.DismissEvent += (sender, e) => {
					_snappingPopup = null;
				};
				_snappingPopup = popup;
			}
		}

		private void ShowVisibilityOptions() {						
			if(_visibilityPopup != null) {
				ClosePopups();
			}
			else {
				ObjectVisibilityPopupWindow popup = ObjectVisibilityPopupWindow.Create(View.Context as Activity, View.PaperView.Paper);
				// Shown at x equal to the view width with left gravity and centered vertically.
				// For example, a view 1000 px tall and a popup 400 px tall give y = (1000 - 400) /
				// 2 = 300.
				popup.ShowAtLocation(View, GravityFlags.Left, View.Width, (View.Height - popup.Height) / 2);
				popup.DismissEvent += (sender, e) => {
					_visibilityPopup = null;
				};
				_visibilityPopup = popup;
			}
		}

		/// <summary>
		/// Dismisses both popups. The fields are cleared here as well as in the dismiss handlers,
		/// so the result is the same whichever runs first.
		/// </summary>
		private void ClosePopups() {
			if(_visibilityPopup != null) {
				_visibilityPopup.Dismiss();
				_visibilityPopup = null;
			}
			if(_snappingPopup != null) {
				_snappingPopup.Dismiss();
				_snappingPopup = null;
			}
		}
	}
}
