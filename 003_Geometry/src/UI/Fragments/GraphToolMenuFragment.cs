/*
 * Shows the geometry tool palette as a ListView of sections. Each section's current default tool
 * fills one row, and a section with several tools gets a header row whose toggle button expands
 * the others beneath it. The fragment builds the menu data once, wraps it in MenuListAdapter and
 * reacts to the adapter's events. A toggle flips that section and rebuilds the rows. Choosing a
 * tool makes it the section's default, collapses every section, rebuilds the rows and re-raises
 * the tool's GraphControllerType value through Command. Started and Stopped report the fragment's
 * start and stop to listeners.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Graphics;
using Android.Content.Res;
using Android.Util;
using Geometry.Core.Controllers;
using Geometry.UI.Controls;
using Geometry.UI.Controls.Icons;

namespace Geometry.UI.Fragments
{
	public class GraphToolMenuFragment : Fragment
	{
		/// <summary>
		/// _list is created anew in each OnCreateView, but _menuData is built on first use and
		/// kept, so expansion state and chosen defaults survive when the view is recreated.
		/// </summary>
		private ListView _list;
        private MenuData _menuData;

        public GraphToolMenuFragment() : base()
        {}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

        /// <summary>
        /// Raised with the int GraphControllerType of the tool the user picked.
        /// </summary>
        public event EventHandler<CommandEventArgs> Command;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			_list = new ListView(inflater.Context);
            _list.Divider = new ColorDrawable(Resources.GetColor(Resource.Color.theme));
            // Divider height is in pixels, so rows are separated by a 1-pixel theme-coloured line.
            _list.DividerHeight = 1;
            _list.SetPadding((int)Resources.GetDimension(Resource.Dimension.regularSpaceSize), 0, 0, 0);

            _list.SetBackgroundResource(17301683);
            _list.CacheColorHint = Resources.GetColor(Resource.Color.theme_disabled);
            // Single choice lets exactly one row show as checked.
            _list.ChoiceMode = ChoiceMode.Single;

            MenuListAdapter adapter = BuildMenuAdapter(inflater.Context);
            _list.Adapter = adapter;
            // Toggle: flip only the clicked section, then rebuild the rows and refresh so its
            // children appear or vanish in place.
            adapter.ToggleItem += (sender, e) =>
            {
                e.Section.IsExpanded = !e.Section.IsExpanded;
                adapter.BuildList();
                adapter.NotifyDataSetChanged();
            };
            // Tool chosen: the adapter has already made it the section's default, so collapsing
            // everything and rebuilding leaves it as that section's only row; the command is
            // forwarded after the list is refreshed.
            adapter.Command += (sender, e) => 
            {
                _menuData.ExpandAll(false);
                adapter.BuildList();
                adapter.NotifyDataSetChanged();
                if (Command != null)
                    Command(this, new CommandEventArgs(e.Command));
            };

            // Row 0 always holds the first section, whose only tool is Selection, matching the
            // SelectedCommand set in BuildMenuAdapter.
            _list.SetItemChecked(0, true); // Selection tool

			return _list;
		}

		/// <summary>
		/// Started fires after the open animation begins; Stopped fires after base.OnStop.
		/// </summary>
		public event EventHandler Started;
        public event EventHandler Stopped;
		
		public override void OnStart ()
		{
			base.OnStart ();

			AnimateOpen ();

			if (Started != null)
				Started (this, EventArgs.Empty);
		}

		public override void OnStop ()
		{
			base.OnStop ();

			if (Stopped != null)
				Stopped (this, EventArgs.Empty);
		}

        /// <summary>
        /// Plays the sliding_menu animation over 200 ms, overriding the resource's own duration; it
        /// needs _list, which OnCreateView sets before OnStart in the fragment lifecycle.
        /// </summary>
        private void AnimateOpen()
        {
			Android.Views.Animations.Animation a = AnimationUtils.LoadAnimation(_list.Context, Resource.Animation.sliding_menu);
			a.Duration = 200;
			_list.StartAnimation(a);
        }

        /// <summary>
        /// Only the first call builds the data; later calls reuse it and just wrap it in a new
        /// adapter. The context is cast with as, so a context that is not an Activity gives the
        /// adapter a null Context.
        /// </summary>
        private MenuListAdapter BuildMenuAdapter(Context context)
        {
            Resources r = context.Resources;

            if (_menuData == null)
            {
                // Sixteen sections in display order. Each item pairs a label with either a
                // drawable id or, when that id is 0, a ProgrammaticIcon drawn at run time, and
                // with the int of its GraphControllerType as its command. One-item sections render
                // as plain rows and the rest are expandable, with their first item as the initial
                // default.
                _menuData = new MenuData()
                {
                    Sections = new MenuSectionData[] 
		            { 
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_selection), Resource.Drawable.select, (int) Geometry.Core.Controllers.GraphControllerType.Selection)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_erase), Resource.Drawable.eraser, (int) Geometry.Core.Controllers.GraphControllerType.Erase)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_marktool), Resource.Drawable.marktool, (int) Geometry.Core.Controllers.GraphControllerType.MarkingTool)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_clock), 0, (int) Geometry.Core.Controllers.GraphControllerType.Protractor, new ProtractorIcon())}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_ruler), Resource.Drawable.scaleRuler, (int) Geometry.Core.Controllers.GraphControllerType.Scale),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_compass), Resource.Drawable.compass, (int) Geometry.Core.Controllers.GraphControllerType.Compass),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_carpenter), Resource.Drawable.rightAngle, (int) Geometry.Core.Controllers.GraphControllerType.Ruler),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_slider), Resource.Drawable.rotate, (int) Geometry.Core.Controllers.GraphControllerType.Slider),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_translation), Resource.Drawable.arrow_right, (int) GraphControllerType.Translation),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_reflection), Resource.Drawable.reflection, (int) GraphControllerType.Reflection),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_enlargement), Resource.Drawable.enlargement, (int) GraphControllerType.Enlargement)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_angle), Resource.Drawable.angle_dropdown, (int) GraphControllerType.Angle),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_chalk), Resource.Drawable.draw, (int) GraphControllerType.Chalk),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_mouse_text), Resource.Drawable.mouse_text, (int) GraphControllerType.MouseText),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_cursor), Resource.Drawable.cursor, (int) GraphControllerType.Cursor),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_calculator), Resource.Drawable.calculator, (int) GraphControllerType.Calculator)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_point), 0, (int) Geometry.Core.Controllers.GraphControllerType.Point, new PointIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_angle), 0, (int) Geometry.Core.Controllers.GraphControllerType.FreeAngle, new AngleIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_line), 0, (int) Geometry.Core.Controllers.GraphControllerType.FreeLine, new LineIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_parallel_line), 0, (int) Geometry.Core.Controllers.GraphControllerType.ParallelThroughPointLine, new ParallelLineIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_perpline_to), 0, (int) Geometry.Core.Controllers.GraphControllerType.PerpendicularThroughPointLine, new PerpendicularFromIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_perpline_from), 0, (int) Geometry.Core.Controllers.GraphControllerType.PerpendicularToLineAtPointLine, new PerpendicularToLineIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_ray), 0, (int) Geometry.Core.Controllers.GraphControllerType.FreeRay, new RayIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_segment), 0, (int) Geometry.Core.Controllers.GraphControllerType.FreeSegment, new SegmentIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_polyline), 0, (int) Geometry.Core.Controllers.GraphControllerType.FreePolyline, new PolylineIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_vector), 0, (int) Geometry.Core.Controllers.GraphControllerType.Vector, new VectorIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_perpbisector), 0, (int) Geometry.Core.Controllers.GraphControllerType.PerpendicularBisector, new PerpendicularBisectorIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_tan), 0, (int) Geometry.Core.Controllers.GraphControllerType.Tangent, new TangentIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_mednsegment), 0, (int) Geometry.Core.Controllers.GraphControllerType.TriangleMedians, new MedianIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_alts), 0, (int) Geometry.Core.Controllers.GraphControllerType.TriangleAltitudes, new AltitudeIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_bisectors), 0, (int) Geometry.Core.Controllers.GraphControllerType.TriangleBisectors, new BisectorIcon())}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_triangle), 0, (int) Geometry.Core.Controllers.GraphControllerType.Triangle, new TriangleIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_right_triangle), 0, (int) Geometry.Core.Controllers.GraphControllerType.RightTriangle, new RightTriangleIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_isosceles_triangle), 0, (int) Geometry.Core.Controllers.GraphControllerType.IsoscelesTriangle, new IsoscelesTriangleIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_regular_triangle), 0, (int) Geometry.Core.Controllers.GraphControllerType.EquilateralTriangle, new EquilateralTriangleIcon())}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_trapezium), 0, (int) Geometry.Core.Controllers.GraphControllerType.Quadrilateral, new QuadrangleIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_square), 0, (int) Geometry.Core.Controllers.GraphControllerType.Square, new SquareIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_rectangle), 0, (int) Geometry.Core.Controllers.GraphControllerType.Rectangle, new RectangleIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_parallelogram), 0, (int) Geometry.Core.Controllers.GraphControllerType.Parallelogram, new ParallelogramIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_rhombus), 0, (int) GraphControllerType.Rhombus, new RhombusIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_polygon), 0, (int) Geometry.Core.Controllers.GraphControllerType.FreePolygon, new PolygonIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_regularpolygon), 0, (int) Geometry.Core.Controllers.GraphControllerType.RegularPolygon, new RegularPolygonIcon())}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_circle), 0, (int) Geometry.Core.Controllers.GraphControllerType.FreeCircle, new CircleIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_circle_three_point), 0, (int) Geometry.Core.Controllers.GraphControllerType.CircleThroughThreePoints, new ThreePointCircleIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_radius), 0, (int) Geometry.Core.Controllers.GraphControllerType.Radius, new RadiusIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_chord), 0, (int) Geometry.Core.Controllers.GraphControllerType.Chord, new ChordIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_sector), 0, (int) Geometry.Core.Controllers.GraphControllerType.Sector, new SectorIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_arc), 0, (int) Geometry.Core.Controllers.GraphControllerType.Arc, new ArcIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_ellipse), 0, (int) Geometry.Core.Controllers.GraphControllerType.EllipseTwoVerticesCenter, new EllipseIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_ellipse_foci), 0, (int) Geometry.Core.Controllers.GraphControllerType.Ellipse, new Ellipse2FociIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_add_ellipse_center), 0, (int) Geometry.Core.Controllers.GraphControllerType.EllipseCenterTwoVertices, new EllipseCenterPointIcon())}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_controller_line_object), 0, (int) GraphControllerType.LineObject, new LineIcon()),
                            new MenuItemData(r.GetText(Resource.String.graph_controller_triangle_object), 0, (int) GraphControllerType.TriangleObject, new TriangleIcon()),
                            new MenuItemData(r.GetText(Resource.String.MenuParabola), Resource.Drawable.parabola, (int) GraphControllerType.ParabolaObject),
                            new MenuItemData(r.GetText(Resource.String.MenuHyperbola), Resource.Drawable.hyperbola, (int) GraphControllerType.HyperbolaObject)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.object_category_picture), Resource.Drawable.picture, (int) GraphControllerType.Image),
                            new MenuItemData(r.GetText(Resource.String.LbMap), Resource.Drawable.map, (int) GraphControllerType.Map)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_object_connection_text), Resource.Drawable.text, (int) Geometry.Core.Controllers.GraphControllerType.Text),
                            new MenuItemData(r.GetText(Resource.String.graph_object_connection_label), Resource.Drawable.text, (int) Geometry.Core.Controllers.GraphControllerType.Label),
                            new MenuItemData(r.GetText(Resource.String.graph_object_connection_angle_value), Resource.Drawable.text, (int) Geometry.Core.Controllers.GraphControllerType.Literal),
                            new MenuItemData(r.GetText(Resource.String.graph_object_connection_measurement), Resource.Drawable.text, (int) Geometry.Core.Controllers.GraphControllerType.Measurement)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.connect_intersect_label), Resource.Drawable.arrow_right, (int) Geometry.Core.Controllers.GraphControllerType.Connect)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.connect_intersect_label2), Resource.Drawable.connect, (int) Geometry.Core.Controllers.GraphControllerType.Intersection)}},
                        new MenuSectionData() { Items = new MenuItemData[] {
                            new MenuItemData(r.GetText(Resource.String.graph_object_connection_vertice), Resource.Drawable.vertice, (int) Geometry.Core.Controllers.GraphControllerType.Vertice)}}
		            }
                };

                // Marks the Selection tool, the first section's only item, as selected at the
                // start.
                _menuData.SelectedCommand = (int)Geometry.Core.Controllers.GraphControllerType.Selection;
            }

            return new MenuListAdapter(_menuData, context as Activity);
        }
    }

    #region Menu data structures

    /// <summary>
    /// One tool entry; GetView prefers IconDrawableId over Icon, and an entry with neither shows no
    /// image.
    /// </summary>
    public class MenuItemData
    {
        public MenuItemData(string name, int iconDrawableId, int command, ProgrammaticIcon icon = null)
        {
            Name = name;
            IconDrawableId = iconDrawableId;
            Command = command;
            Icon = icon;
        }

        public string Name { get; set; }
        public int IconDrawableId { get; set; }
        public int Command { get; set; }
        public ProgrammaticIcon Icon { get; set; }
    }  
  
    /// <summary>
    /// A group of tools shown as one row plus, when IsExpanded, the others. DefaultItemIdx picks
    /// which item heads the group; it starts at 0 and must stay within Items, since BuildList
    /// indexes by it. Items is null until assigned.
    /// </summary>
    public class MenuSectionData  
    {
        public MenuSectionData()
        {
            DefaultItemIdx = 0;
            IsExpanded = false;
        }

        public int DefaultItemIdx { get; set; }
        public MenuItemData[] Items { get; set; }
        public bool IsExpanded { get; set; }
    }

    public class MenuData
    {
        /// <summary>
        /// -1 stands for no selected command until one is assigned.
        /// </summary>
        public MenuData()
        {
            SelectedCommand = -1;
        }

        public int SelectedCommand { get; set; }
        public MenuSectionData[] Sections { get; set; }

        /// <summary>
        /// Gives every section the same expansion state; Sections must be assigned first or the
        /// loop throws a NullReferenceException.
        /// </summary>
        public void ExpandAll(bool expand)
        {
            foreach (MenuSectionData s in Sections)
            {
                s.IsExpanded = expand;
            }
        }
    }

    #endregion

    #region Adapter event args

    /// <summary>
    /// Carries the section whose toggle button was clicked.
    /// </summary>
    public class ToggleEventArgs : EventArgs
    {
        public ToggleEventArgs(MenuSectionData section)
        {
            Section = section;
        }

        public MenuSectionData Section { get; private set; }
    }

    /// <summary>
    /// Carries the int GraphControllerType of the chosen tool.
    /// </summary>
    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(int command)
        {
            Command = command;
        }

        public int Command { get; private set; }
    }
    #endregion

    #region Concrete adapter

    /// <summary>
    /// Turns MenuData into list rows using three parallel lists filled by BuildList: the item shown
    /// at each position, its row kind and the section it belongs to. Each position indexes all
    /// three lists, so they are always rebuilt together, and NotifyDataSetChanged must follow
    /// BuildList for the ListView to show the new rows.
    /// </summary>
    public class MenuListAdapter : BaseAdapter<MenuItemData> 
    {
        private List<MenuItemData> _visibleItems;
        private List<MenuSectionData> _sections;
        private List<MenuItemViewType> _viewTypes;

        /// <summary>
        /// Rows are built at once, so Data must already have its Sections filled in.
        /// </summary>
        public MenuListAdapter(MenuData data, Activity context)  
        {  
            Data = data;
            Context = context;
            BuildList();
        }

        public MenuData Data {get; private set;}
        public Activity Context  { get; private set; }
        
        public event EventHandler<ToggleEventArgs> ToggleItem;
        public event EventHandler<CommandEventArgs> Command;

        /// <summary>
        /// Counts visible rows only; children of collapsed sections are not part of the list.
        /// </summary>
        public override int Count
        {
            get { return _visibleItems.Count; }
        }

        public override MenuItemData this[int position]
        {
            get { return _visibleItems[position]; }
        }

        /// <summary>
        /// BaseAdapter requires these values to lie between 0 and ViewTypeCount - 1; a count of 3
        /// covers the header, single and child kinds used here.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return (int)_viewTypes[position];
        }

        public override int ViewTypeCount
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// The tool's command serves as the row id, so the id names the tool rather than its
        /// position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return _visibleItems[position].Command;
        }

        /// <summary>
        /// Builds a row from one of three layouts by kind: a section header with a toggle button, a
        /// plain one-tool row, or a child row under an expanded header. Clicking the toggle asks
        /// the owner to expand or collapse the section; clicking the row makes its tool the
        /// section's default and raises Command.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)  
        { 
            View view = null;
            bool isSectionHeader = _viewTypes[position] == MenuItemViewType.Section;

            MenuItemData item = _visibleItems[position];
            // The owning section, captured by both click handlers below.
            MenuSectionData section = _sections[position];

            if (view == null)
            {
                int resource = 0;
                if (isSectionHeader)
                {
                    resource = Resource.Layout.graph_tool_section_item;
                }
                else if (_viewTypes[position] == MenuItemViewType.Item)
                {
                    resource = Resource.Layout.graph_tool_list_item;
                }
                else
                {
                    resource = Resource.Layout.graph_tool_list_item2;
                }

                view = Context.LayoutInflater.Inflate(resource, null);
                view.Clickable = true;
            }
        
            // Only header layouts have the toggle button; other kinds get null and skip the button
            // code below.
            ImageView button = isSectionHeader ? view.FindViewById<ImageButton>(Resource.Id.menuToggleButton) : null;

            // The handler only reports the section; the fragment's ToggleItem handler decides how
            // expansion changes.
            if (isSectionHeader)
            {
                button.Click += (sender, e) => 
                {
                    if (ToggleItem != null)
                        ToggleItem(this, new ToggleEventArgs(section));
                }; 
            }

            TextView text = (TextView)view.FindViewById(Resource.Id.menuItemName);
            text.Text = item.Name;

            ImageView icon = (ImageView)view.FindViewById<ImageView>(Resource.Id.menuItemIcon);
            icon.SetColorFilter(new Color(0, 0, 0));
            // A drawable resource wins over a ProgrammaticIcon; with neither, the image is set to
            // none.
            if (item.IconDrawableId != 0)
            {
                icon.SetImageResource(item.IconDrawableId);
            }
            else if (item.Icon != null)
            {
                icon.SetImageBitmap(item.Icon.Bitmap);
            }
            else
            {
                icon.SetImageDrawable(null);
            }

            if (isSectionHeader)
            {
                // The button shows the collapse image while the section is open and the expand
                // image while it is closed.
                int drawableId = section.IsExpanded ? Resource.Drawable.collapse_icon : Resource.Drawable.expand_icon;
                button.SetImageResource(drawableId);
            }

            view.Click += (sender, e) =>
            {
                // Recording the index makes BuildList put this tool at the head of its section;
                // for example, choosing Compass, index 1 of the Scale group, turns that collapsed
                // group's single row from Scale into Compass.
                section.DefaultItemIdx = Array.IndexOf(section.Items, item);

                if (Command != null)
                    Command(this, new CommandEventArgs(item.Command));
            };

            TextView str = view.FindViewById<TextView>(Resource.Id.menuItemName);
            icon.SetColorFilter(null);
            str.SetTextColor( ((Context)Context).Resources.GetColor(Resource.Color.theme_text) );

            return view; 
        }

        /// <summary>
        /// Rebuilds the rows from Data. Each section adds its default item first, as a header if
        /// the section has more than one item and as a plain row otherwise, then, if expanded,
        /// every other item as a child in array order. Example: the seven-tool Scale group with
        /// DefaultItemIdx 2, expanded, gives the header for item 2 followed by items 0, 1, 3, 4, 5
        /// and 6; collapsed it gives the header alone. With all sixteen sections collapsed the list
        /// has sixteen rows.
        /// </summary>
        public void BuildList()
        {
            _visibleItems = new System.Collections.Generic.List<MenuItemData>();
            _viewTypes = new System.Collections.Generic.List<MenuItemViewType>();
            _sections = new List<MenuSectionData>();

            for (var i = 0; i < Data.Sections.Length; i++)
            {
                var section = Data.Sections[i];

                // A section with an empty Items array throws an IndexOutOfRangeException here.
                _visibleItems.Add(section.Items[section.DefaultItemIdx]);
                // One-tool sections such as Selection or Erase become plain rows with no toggle
                // button.
                _viewTypes.Add(section.Items.Length > 1 ? MenuItemViewType.Section : MenuItemViewType.Item);
                _sections.Add(section);

                if (section.IsExpanded)
                {
                    for (int j = 0; j < section.Items.Length; j++)
                    {
                        // Skipping the default keeps it from appearing twice, since it already
                        // heads the section.
                        if (j != section.DefaultItemIdx)
                        {
                            _visibleItems.Add(section.Items[j]);
                            _viewTypes.Add(MenuItemViewType.ChildItem);
                            _sections.Add(section);
                        }
                    }
                }
            }
        }
    }

    #endregion
}
