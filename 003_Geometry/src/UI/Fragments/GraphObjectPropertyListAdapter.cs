/*
 * Turns the graph objects being edited into flat rows for the property list. Each object gets a
 * section header followed by one row per parameter. The Styles page uses an object's first
 * parameter category. The Metrics page uses its second category, extended with metric parameters
 * from the edit tool controller, or those metric parameters alone. Rows that came from the tool
 * controller are marked IsMetric. ApplyValue sends those rows back through the tool controller and
 * rebuilds the list, and sends every other row to the edit controller. FormatValue writes numeric
 * values, converting METRIC values to metric units with a suffix.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using Common.Core;
using Geometry.Core.Edit;
using Geometry.Core.Model;
using Geometry.Core.Controllers;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;

namespace Geometry.UI.Fragments
{
	public class GraphObjectPropertyListAdapter: ObjectPropertyListAdapter {
		private GraphObjectEditController _controller;
		private List<GraphObject> _objList;
		private EditObjectToolController _toolController;
		private ObjectPropertyPage _page;
		
		public GraphObjectPropertyListAdapter(Activity context, GraphObjectEditController controller, EditObjectToolController editController,
			List<GraphObject> objList, ObjectPropertyPage page): base(context) {
			_controller = controller;
			_objList = objList;
			_toolController = editController;
			_page = page;
			
			Build(page);
		}
		
		private void Build(ObjectPropertyPage page) {
			// Build can run again from ApplyValue, so it starts from an empty item list.
			ResetItems();

			// Objects already handled on the Metrics page. An object that appears twice in
			// _objList gets its metric parameters only the first time.
			List<GraphObject> processed = new List<GraphObject>();
			foreach (var gobj in _objList) {
				List<CategoryMetaData> categories = _controller.buildParameters(gobj);
				// Objects without categories are skipped only on the styles page; the metrics
				// page may still list their measurements.
				if (categories.Count == 0 && page == ObjectPropertyPage.Styles) {
					// skip objects that don't have a styles page
					continue;
				}

				CategoryMetaData category = null;
				bool singleCategory = false;
				int metricCategoryIndex = -1;
				
				if (page == ObjectPropertyPage.Metrics) {
					GraphObject graphObjectPart = _toolController.GetObjectToEdit(gobj);
					
					CategoryMetaData metricCategory = null;
					// Metric parameters are added only when the tool controller returns the object
					// itself as its part to edit, and when CanEditObjectMetrics allows it.
					if (graphObjectPart != null && processed.IndexOf(graphObjectPart) < 0 &&
						graphObjectPart == gobj && CanEditObjectMetrics(graphObjectPart)) {
						metricCategory = _toolController.getProperties(graphObjectPart);
					}
					
					if (categories.Count > 1 || (metricCategory != null && metricCategory.getParameters().Count > 0)) {
						if (categories.Count > 1) {
							category = categories[1];
							if (metricCategory != null) {
								// Metric parameters are appended to categories[1]'s own list, and
								// this index marks where they begin. For example, 3 style
								// parameters plus 2 metric ones give an index of 3, so rows 3 and
								// 4 become metric.
								metricCategoryIndex = category.getParameters().Count;
								foreach (var par in metricCategory.getParameters()) {
									category.getParameters().Add(par);
								}
							}
						} else {
							// With no second category, the metric category is used on its own and
							// supplies its own title.
							category = metricCategory;
							singleCategory = true;
							metricCategoryIndex = 0;
						}
					}
					
					processed.Add(gobj);
				} else { // ObjectPropertyPage.Styles
					category = categories[0];
				}
				
				// Reached on the Metrics page when there is neither a second category nor any
				// metric parameter.
				if (category == null)
					continue;
				
				string title = singleCategory ? category.getLabel() : _controller.getHandler(gobj).getPropertiesTitle(gobj);

				AddItem(new ObjectPropertyItem(PropertyViewType.Section, gobj, null, title));
				var pars = category.getParameters();
				for (int i = 0; i < pars.Count; i++) {
					var par = pars[i];
					var type = PropertyViewType.TextValue;
					bool parChecked = false;
					// SWITCH rows are checked from the parameter's boolean value. The four visual
					// types are shown as images, and every other type falls back to a text row.
					switch (par.getDataType()) {
					case ParameterType.SWITCH: {
                            type = PropertyViewType.Switch;
							if ((bool)par.value) {
								parChecked = true;
							}
                            break;
                        }
					case ParameterType.COLOR: 
					case ParameterType.LINE_STYLE:
					case ParameterType.LINE_WIDTH:
					case ParameterType.POINT_STYLE:
						type = PropertyViewType.Image;
                        break;
					}
					
					var propItem = new ObjectPropertyItem(type, gobj, par, par.getLabel(), par.ValueLabel);
					propItem.Checked = parChecked;
					if (metricCategoryIndex >= 0 && i >= metricCategoryIndex) {
						propItem.IsMetric = true;
					}
					AddItem(propItem);
				}
			}
		}
		
		public override void ApplyValue(ObjectPropertyItem item) {
			if (item.IsMetric) {
				_toolController.applyParameter((GraphObject)item.Object, item.Parameter);
				// rebuild list as metric symbols may change
				Build(_page);
				NotifyDataSetChanged();
			} else {
				_controller.commitParameter((GraphObject)item.Object, item.Parameter);
			}
		}
		
		public override string FormatValue(ObjectPropertyItem item) {
			string str = String.Empty;
			var par = item.Parameter;
			switch (par.getDataType()) {
			case ParameterType.NUMBER:
			case ParameterType.METRIC:
				double value = (double)par.value;
				MetricPresentation presentation = MetricPresentation.Normal;
				
				double meters_per_unit = _controller.getPaper().Converter.MetersPerUnit;
				// Unit conversion applies only to METRIC parameters, and only when the paper
				// defines a nonzero MetersPerUnit. Otherwise the raw value is formatted with no
				// suffix.
				bool isMetricSpecified = par.getDataType() == ParameterType.METRIC && meters_per_unit != 0;
				if (isMetricSpecified) {
					// Concert value to standard metric units
					value = GeometryTools.unitsToMeters(value, meters_per_unit, MeasureUnitKind.Distance);
					value = MetricSystem.FromMeters(value, MeasureUnitKind.Distance);
					
					presentation = MetricSystem.PreferrablePresentation(value, MeasureUnitKind.Distance);
					if (presentation == MetricPresentation.Large) {
						value = MetricSystem.ToLargerUnits(value, MeasureUnitKind.Distance);
					}
				}

				if (isMetricSpecified) {
					str = FormatterUtil.formatMetric(value) + " " + MetricSystem.GetUnitsSuffix(presentation);
				} else {
					str = FormatterUtil.formatMetric(value);
				}
				break;
				
			default:
				str = item.Parameter.ValueLabel;
				break;
			}
			
			return str;
		}
		
		/// <summary>
		/// The check is recursive: an object is also refused when its owner (when that owner is not
		/// the object itself) is refused. After that come the refused subtypes and then the refused
		/// classes.
		/// </summary>
		private bool CanEditObjectMetrics(GraphObject obj) {
			if (obj.Owner != null && obj.Owner != obj && !CanEditObjectMetrics(obj.Owner))
				return false;
			if (obj.SubType == "tangent" || obj.SubType == "pbisector" || obj.SubType == "angleBisector")
				return false;
			if (obj is PolygonLineGraphObject || obj is RadiusGraphObject || obj is ChordGraphObject ||
				obj is RegularPolygonGraphObject) // expect others as well
				return false;
			return true;
		}
	}
}
