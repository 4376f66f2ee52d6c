/*
 * Popup that lists the paper's objects as switches grouped into captioned sections, in one of two
 * modes: showing and hiding objects, or locking and unlocking them. The radio buttons rebuild the
 * list with a fresh adapter for the chosen mode. Each switch starts from the object's Visible or
 * IsLocked flag, and the adapter's ApplyValue writes a changed value back to that flag and
 * invalidates the object on the paper. Each row's text joins a title with a short description
 * built recursively from the object's geometry.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Geometry.Core.UI;
using Geometry.UI.Activities;
using Geometry.UI.Fragments;
using Geometry.Core.Measure;
using Geometry.Core.Model;
using Geometry.Core.UI.Objects;
using Geometry.Core.Formatters;
using Common.Core;

namespace Geometry.UI.Core
{
	public class ObjectVisibilityPopupWindow : PopupWindow
	{
		private GraphPaper _paper;

		public ObjectVisibilityPopupWindow (View content, int width, int height, GraphPaper paper) : base (content, width, height)
		{
			Focusable = true;

			_paper = paper;

			// The list is built in show/hide mode before the radio group is checked to match, so
			// the first display agrees with the selected button.
			Rebuild (Mode.ShowHide);

			content.FindViewById<RadioGroup> (Resource.Id.objects_mode).Check (Resource.Id.objects_mode_show_hide);

			content.FindViewById<RadioButton> (Resource.Id.objects_mode_show_hide).Click += delegate {
				Rebuild (Mode.ShowHide);
			};
			content.FindViewById<RadioButton> (Resource.Id.objects_mode_lock_unlock).Click += delegate {
				Rebuild (Mode.LockUnlock);
			};

			content.FindViewById<Button> (Resource.Id.label_properties_ok).Click += delegate {
				Dismiss ();
			};
			SetBackgroundDrawable (ContentView.Resources.GetDrawable (Android.Resource.Drawable.DialogFrame));
		}

		public static ObjectVisibilityPopupWindow Create (Activity context, GraphPaper paper)
		{
			var view = context.LayoutInflater.Inflate (Resource.Layout.objects_popup, null);
			// Width and height come from dimension resources in pixels and are truncated to int.
			return new ObjectVisibilityPopupWindow (view, 
				(int)context.Resources.GetDimension (Resource.Dimension.objects_popup_width),
				(int)context.Resources.GetDimension (Resource.Dimension.objects_popup_height),
				paper);
		}

		private ListView ObjectList {
			get {
				return ContentView.FindViewById<ListView> (Resource.Id.object_list);
			}
		}

		private void Rebuild (Mode mode)
		{
			// Each rebuild makes a new adapter that carries the mode, so toggles apply to the flag
			// being shown.
			var listAdapter = new ObjectVisibilityListAdapter (ContentView.Context as Activity, _paper, mode);

			listAdapter.ResetItems ();

			var sectionMap = new Dictionary<GraphObjectType, Section> ();

			foreach (GraphObjectLayerEntry layerEntry in _paper.Objects) {
				GraphObject obj = layerEntry.get_object();
				// Tool objects are skipped, as are types for which GetSectionFrom returns no
				// section.
				if (obj.IsToolObject)
					continue;
				Section section = GetSectionFrom (obj, sectionMap);
				if (section == null)
					continue;
				bool initialValue = mode == Mode.ShowHide ? obj.Visible : obj.IsLocked;
				
				// The switch's parameter value and Checked both start at the current flag;
				// ApplyValue later casts Parameter.value to bool.
				var item = new ObjectPropertyItem (PropertyViewType.Switch, obj, new ParameterMetaData (ParameterType.SWITCH, 0, string.Empty,
					initialValue, true, null, true), GetObjectTitle (obj) + " " + GetObjectInfo (obj), null);
				item.Checked = initialValue;
				section.Items.Add (item);
			}

			var sections = new List<Section> (sectionMap.Values);
			// Sections appear in caption order. Each gets a header row with no object, followed by
			// its items in paper order.
			sections.Sort ((section1, section2) => section1.Caption.CompareTo (section2.Caption));

			foreach (Section section in sections) {
				listAdapter.AddItem (new ObjectPropertyItem (PropertyViewType.Section, null, null, section.Caption, null));
				foreach (ObjectPropertyItem item in section.Items) {
					listAdapter.AddItem (item);
				}
			}

			ObjectList.Adapter = listAdapter;
		}

		private class Section
		{
			public Section (string caption)
			{
				Caption = caption;
				Items = new List<ObjectPropertyItem> ();
			}

			public string Caption { get; set; }

			public List<ObjectPropertyItem> Items { get; private set; }
		}

		private enum Mode
		{
			ShowHide,
			LockUnlock
		}

		private class ObjectVisibilityListAdapter : ObjectPropertyListAdapter
		{
			private GraphPaper _paper;
			private Mode _mode;

			public ObjectVisibilityListAdapter (Activity context, GraphPaper paper, Mode mode) : base (context)
			{
				_paper = paper;
				_mode = mode;
			}

			/// <summary>
			/// Items without a GraphObject, such as section headers, are ignored. Otherwise the new
			/// switch value goes to Visible or IsLocked according to the adapter's mode, and the
			/// object is redrawn.
			/// </summary>
			public override void ApplyValue (ObjectPropertyItem item)
			{
				var obj = item.Object as GraphObject;
				if (obj != null) {
					var newValue = (bool)item.Parameter.value;
					if (_mode == Mode.ShowHide)
						obj.Visible = newValue;
					else if (_mode == Mode.LockUnlock)
						obj.IsLocked = newValue;
					_paper.InvalidateObject (obj);
				}
			}
		}

		/// <summary>
		/// Returns null for types that are left out of the list; plane curves share the curve
		/// section, and other types get one section each, created on first use.
		/// </summary>
		private Section GetSectionFrom (GraphObject obj, Dictionary<GraphObjectType, Section> sectionMap)
		{
			var type = GraphObjectType.None;
			switch (obj.Type) {
			case GraphObjectType.TextAnnotation:
			case GraphObjectType.Image:
				return null; // Do not add
			case GraphObjectType.PlaneCurve:
				type = GraphObjectType.PlaneCurve;
				break;
			default:
				type = obj.Type;
				break;
			}

			Section section = null;
			if (!sectionMap.TryGetValue (type, out section)) {
				// The type's category text becomes the caption, so each type's section is created
				// once per rebuild and reused for later objects of that type.
				section = new Section (MeasurementsBuilder.GetObjectCategory (type));
				sectionMap [type] = section;
			}
			return section;
		}

		private string GetObjectTitle (GraphObject obj)
		{
			// Images get a map or picture label from resources; every other type uses the
			// measurements title.
			if (obj.Type == GraphObjectType.Image) {
				var image = obj as ImageGraphObject;
				var resourceId = image.Kind == ImageKind.Map ? Resource.String.object_category_map : Resource.String.object_category_picture;
				return ContentView.Resources.GetString (resourceId);
			}
			return MeasurementsBuilder.getObjectTitle (obj);
		}

		private string GetObjectInfo (GraphObject obj)
		{
			// Each geometric type is described from its defining points, formatted recursively: a
			// line reads "start - end", a circle or arc "center -> radius", and an angle "value @
			// vertex". Types that match no branch give an empty string.
			string info = string.Empty;
			if (obj is PointGraphObject) {
				var point = obj as PointGraphObject;
				info = FormatterUtil.formatPosition (point.X, point.Y, false);
			} else if (obj is LineGraphObject) {
				var line = obj as LineGraphObject;
				info = GetObjectInfo (line.Start) + " - " + GetObjectInfo (line.End);
			} else if (obj is CircleGraphObject) {
				var circle = obj as CircleGraphObject;
				info = GetObjectInfo (circle.Center) + " -> " + FormatterUtil.formatMetric (circle.Radius);
			} else if (obj is EllipseGraphObject) {
				var ellipse = obj as EllipseGraphObject;
				info = GetObjectInfo (ellipse.Center) + " - " + FormatterUtil.formatMetric (ellipse.MajorSemiAxis) + "x" + FormatterUtil.formatMetric (ellipse.MinorSemiAxis);
			} else if (obj is TextAnnotationGraphObject) {
				var annot = obj as TextAnnotationGraphObject;
				info = annot.Text;
			} else if (obj is MetricLabelGraphObject) {
				var label = obj as MetricLabelGraphObject;
				info = label.Text;
			} else if (obj is ArcGraphObject) {
				var arc = obj as ArcGraphObject;
				info = GetObjectInfo (arc.Center) + " -> " + FormatterUtil.formatMetric (arc.Radius);
			} else if (obj is PlaneCurveGraphObject) {
				var curve = obj as PlaneCurveGraphObject;
				info = FormatterUtil.formatCurveEquation (curve);
			} else if (obj is AngleGraphObject) {
				var angleObj = obj as AngleGraphObject;
				info = FormatterUtil.formatAngle (angleObj.AngleValue) + " @ " + GetObjectInfo (angleObj.AnglePoint);
			} else if (obj is PolygonGraphObject) {
				var polyObj = obj as PolygonGraphObject;
				// Vertices are joined with " - ", so a triangle gives "v0 - v1 - v2" and zero
				// vertices give an empty string.
				for (int i = 0; i < polyObj.VertexCount; i++) {
					if (i > 0) {
						info += " - ";
					}
					info += GetObjectInfo (polyObj.Vertices [i]);
				}
			}
			return info;
		}
	}
}
