/*
 * Builds the document screen as a RelativeLayout: a full-size paper view underneath, then a
 * right-side menu panel, a left settings panel and an orientation-dependent properties panel, each
 * a FrameLayout with a fixed id that controllers created afterward are given. It wires controller
 * events together: menu show and hide toggle a dimming tint, paper clicks close the menu, and
 * theme changes redraw the background. It also positions popup menus through a movable anchor view
 * and saves and restores tool presets as JSON through Settings.
 */
using System;
using System.Json;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Geometry.Core;
using Geometry.Core.Controllers;
using Geometry.Core.UI;
using Geometry.UI.Activities;
using Geometry.UI.Controls;
using Geometry.UI.Core.Options;

namespace Geometry.UI.Core
{
    public class GraphPaperDocumentView : RelativeLayout, IGraphPaperDocumentView
    {
        /// <summary>
        /// Both constructors run the same Create, so inflated and code-built instances get an
        /// identical set of children.
        /// </summary>
        public GraphPaperDocumentView(Context context)
            : base(context)
        {
            Create(context);
        }

        public GraphPaperDocumentView(Context context, IAttributeSet set)
            : base(context, set)
        {
            Create(context);
        }

        public GraphPaperView PaperView { get { return _paperView; } }
        
        /// <summary>
        /// Let main app open image picker
        /// </summary>
        public event EventHandler PickImage;

        /// <summary>
        /// Let main app open map picker
        /// </summary>
        public event EventHandler PickMap;

        /// <summary>
        /// Raises PickImage only when a handler is attached; with none the request is dropped.
        /// </summary>
        public void OnImageRequested() { if (PickImage != null) PickImage(this, EventArgs.Empty); }

        public void OnMapRequested() 
        { 
            if (PickMap != null) 
                PickMap(this, EventArgs.Empty); 
        }

        #region Layout

        /// <summary>
        /// Fixed view ids for the three panel containers; the toolbar and edit controllers receive
        /// these ids rather than the views themselves.
        /// </summary>
        public const int MenuContainerId = 5;
        public const int SettingsContainerId = 6;
        public const int PropertiesContainerId = 7;
        
        GraphPaperToolbarController _toolbar;
        ConstructionTipController _tipController;
        GraphPaperOptionsController _optionsController;
        ConstructionDefaultsController _defaultsController;
        TransformationSettingsController _transformController;
        EditGraphObjectsController _editController;
        GraphPaperView _paperView;
        FrameLayout _menuContainer;
        NewMetricLabelController _newMetricController;
        PremiumFeaturesController _premiumController;
        CreateIntersectionController _intersectionController;
        View _menuAnchor;
        PopupMenu _popup;
        View _tintView;

        /// <summary>
        /// Child order sets drawing order: the paper view is added first, so every panel, the
        /// anchor and later the tint draw above it. The containers must exist with their ids before
        /// the controllers below are built with those ids.
        /// </summary>
        protected virtual void Create(Context context)
        {
            _paperView = new GraphPaperView(context);
            _paperView.Document = this;
            _paperView.Clickable = false;
            LayoutParams paperLp = new LayoutParams(0, 0) { Width = LayoutParams.MatchParent, Height = LayoutParams.MatchParent };
            base.AddView(_paperView, paperLp);

            _menuContainer = new FrameLayout(context);
            _menuContainer.Id = MenuContainerId;
            LayoutParams containerLp = new LayoutParams(0, 0);
            containerLp.Width = (int)context.Resources.GetDimension(Resource.Dimension.menuWidth);
            containerLp.Height = LayoutParams.MatchParent;
            containerLp.AddRule(LayoutRules.AlignParentRight);
            base.AddView(_menuContainer, containerLp);

            FrameLayout settingsContainer = new FrameLayout(context);
            settingsContainer.Id = SettingsContainerId;
            containerLp = new LayoutParams(0, 0);
            containerLp.Width = (int)context.Resources.GetDimension(Resource.Dimension.documentSettingsTabletWidth);
            containerLp.Height = LayoutParams.MatchParent;
            containerLp.AddRule(LayoutRules.AlignParentLeft);
            base.AddView(settingsContainer, containerLp);

            FrameLayout propertiesContainer = new FrameLayout(context);
            propertiesContainer.Id = PropertiesContainerId;
            containerLp = new LayoutParams(0, 0);
            // Portrait puts the properties panel in a full-width strip along the bottom; landscape
            // makes it a full-height column on the right, the same side as the menu container.
            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                containerLp.Height = (int)context.Resources.GetDimension(Resource.Dimension.propertiesHeight);
                containerLp.Width = LayoutParams.MatchParent;
                containerLp.AddRule(LayoutRules.AlignParentBottom);
            }
            else
            {
                containerLp.Width = (int)context.Resources.GetDimension(Resource.Dimension.propertiesWidth);
                containerLp.Height = LayoutParams.MatchParent;
                containerLp.AddRule(LayoutRules.AlignParentRight);
            }
            base.AddView(propertiesContainer, containerLp);

            // Anchor for popup menus: zero-size view that can have its position changed programmatically
            _menuAnchor = new View(context);
            _menuAnchor.SetBackgroundColor(Color.Transparent);
            containerLp = new LayoutParams(0, 0) {Width = 1, Height = 1};
            AddView(_menuAnchor, containerLp);

            _toolbar = new GraphPaperToolbarController(this, MenuContainerId, PropertiesContainerId);
            _toolbar.MenuShow += (sender, e) => ShowTint(true);
            _toolbar.MenuHide += (sender, e) => ShowTint(false);
            _paperView.Click += (sender, e) => _toolbar.HideMenu();

            _tipController = new ConstructionTipController(_paperView);
            _optionsController = new GraphPaperOptionsController(_paperView.Paper);
            _optionsController.ThemeChanged += (sender, e) => _paperView.UpdateBackground();
            
            // The as operator gives these two controllers null when the context is not a
            // BaseActivity.
            _defaultsController = new ConstructionDefaultsController(context as BaseActivity, _paperView.Paper);
            _transformController = new TransformationSettingsController(context as BaseActivity, _paperView.Paper);
            _editController = new EditGraphObjectsController(this, PropertiesContainerId);

            _newMetricController = new NewMetricLabelController(this);
            _premiumController = new PremiumFeaturesController(this);
            _intersectionController = new CreateIntersectionController(this);
        }

        /// <summary>
        /// Returns a popup anchored at (x, y) in this layout but does not show it; the caller fills
        /// it when menuResourceId is 0 and calls Show. Any popup still held in _popup is dismissed
        /// first.
        /// </summary>
        public PopupMenu CreateMenuAt( int x, int y, int menuResourceId )
        {
            if( _popup != null )
            {
                _popup.Dismiss();
                _popup = null;
            }

            // move menu anchor views
            LayoutParams lp = new LayoutParams(0, 0) { Height = 1, Width = 1 };
            // With no alignment rules, these margins place the 1x1 anchor x, y from the layout's
            // top-left corner, and the popup opens at that anchor.
            lp.LeftMargin = x;
            lp.TopMargin = y;

            _menuAnchor.LayoutParameters = lp;
            PopupMenu popup = new PopupMenu(Context, _menuAnchor);

            if (menuResourceId != 0)
            {
                popup.MenuInflater.Inflate(menuResourceId, popup.Menu);
            }

            // Clearing the field on dismiss keeps a later call from dismissing a popup that is
            // already gone.
            popup.DismissEvent += (sender, e) => _popup = null;
            
            return popup;
        }

        public GraphPaper Paper
        {
            get { return _paperView.Paper; }
        }

        /// <summary>
        /// The options controller is disposed when the view leaves the window, before the base
        /// handling runs.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            _optionsController.Dispose();
            base.OnDetachedFromWindow();
        }
        #endregion

        public void CloseAll()
        {
            _editController.CloseObjectSettings();
            _toolbar.CloseAll();
        }

        public void UpdatePremium()
        {
            _premiumController.Update();
        }

        /// <summary>
        /// While tinted, the paper ignores touch. The tint is created once as a 50% black layer
        /// inserted at the menu container's index, so it covers the paper but stays beneath the
        /// menu and every panel added after it; hiding makes it Invisible rather than removing it.
        /// </summary>
        public void ShowTint(bool show)
        {
            _paperView.TouchEnabled = !show;

            if (show && _tintView == null)
            {
                _tintView = new View(Context);
                _tintView.Alpha = 0.5f;
                _tintView.SetBackgroundColor( Color.Black );
                LayoutParams lp = new LayoutParams(0, 0) { Width = LayoutParams.MatchParent, Height = LayoutParams.MatchParent };
                AddView(_tintView, IndexOfChild(_menuContainer), lp);
            }

            if (_tintView != null)
                _tintView.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
        }

        #region Presets

        /// <summary>
        /// Restores what SavePresets writes: instrument options from the int under
        /// instrumentSettings, falling back to the current value, then each key of the JSON object
        /// under objectPresets as a string preset. Any exception ends the load silently and keeps
        /// presets already applied; top-level JSON that is not an object loads nothing.
        /// </summary>
        public void LoadPresets()
        {
            // Load object presets for instruments
            PaperView.Paper.Instruments.Options = (GraphControllerOption) Settings.Instance.GetInt("instrumentSettings", (int) PaperView.Paper.Instruments.Options); 

            // Load other presets
            try
            {
                string presetsString = Settings.Instance.GetString("objectPresets", string.Empty);
                if (presetsString != null)
                {
                    JsonObject presets = JsonObject.Parse(presetsString) as JsonObject;
                    if (presets != null)
                    {
                        foreach (string name in presets.Keys)
                        {
                            JsonValue preset = presets[name];
                            PaperView.Paper.Presets.setOption(name, (string) preset);
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Writes the instrument options first, then every preset key with its string value as one
        /// JSON object. If building that object throws, objectPresets keeps its old value while
        /// instrumentSettings is already updated.
        /// </summary>
        public void SavePresets()
        {
            Settings.Instance.SetValue("instrumentSettings", (int) PaperView.Paper.Instruments.Options);

            try
            {
                JsonObject presets = new JsonObject();
                foreach (string name in PaperView.Paper.Presets.getKeys())
                {
                    var preset = PaperView.Paper.Presets.getOption(name, string.Empty);
                    presets[name] = preset;
                }

                Settings.Instance.SetValue("objectPresets", presets.ToString());
            }
            catch (Exception ex)
            {}
        }
        #endregion

        #region IGraphPaperDocumentView

        /// <summary>
        /// Explicit implementation so the interface's Context is served by the view's own Context.
        /// </summary>
        Android.Content.Context IGraphPaperDocumentView.Context
        {
            get { return Context; }
        }
        #endregion
    }
}
