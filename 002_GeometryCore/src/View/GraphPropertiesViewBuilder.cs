/*
 * Turns the editable parameters of graph objects into a flat list of rows for a properties view,
 * and routes edits back to the right controller. For each object, Build emits a header row
 * followed by one row per parameter. Style rows come from the first parameter category. Metric
 * rows come from the second category, merged with extra metrics from the edit tool controller.
 * Rows from that extra source are flagged IsMetric, and ApplyValue uses the flag to pick the
 * controller that applies the change. FormatValue renders numeric values and converts metric ones
 * to distance units when the paper has a scale.
 */
using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Calc;
using Geometry.Core.Controllers;
using Geometry.Core.Edit;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using System.Collections.Generic;

namespace Geometry.Core.View
{
    /// <summary>
    /// A single row in the properties list; a row with no parameter is a category header.
    /// </summary>
    public class GraphPropertyItem
    {
        public GraphPropertyItem(string title)
        {
            Title = title;
            Parameter = null;
        }

        public GraphPropertyItem(string title, ParameterMetaData param)
        {
            Parameter = param;
            Title = title;
            // Rows start as non-metric, and Build sets IsMetric for rows that came from the edit
            // tool controller.
            IsMetric = false;
        }

        public bool IsCategory { get { return Parameter == null; } }
        public ParameterMetaData Parameter { get; set; }
        public string Title { get; set; }
        public bool IsMetric { get; set; }
    }

    public class GraphObjectPropertyItem : GraphPropertyItem
    {
        public GraphObjectPropertyItem(string title) : base(title)
        {
            Object = null;
        }

        public GraphObjectPropertyItem(string title, GraphObject obj, ParameterMetaData param) : base(title, param)
        {
            Object = obj;
        }

        public GraphObject Object { get; set; }
    }

	public class GraphPropertiesViewBuilder
	{
        private GraphObjectEditController _controller;
        private EditObjectToolController _editController;
        private UI.GraphPaper _paper;

        public GraphPropertiesViewBuilder(UI.GraphPaper paper)
        {
            _paper = paper;
            // Initialized once here and reused by every later Build, StartEdit and StopEdit call.
            _controller = new GraphObjectEditController(_paper, true);
            _controller.initialize();
            _editController = new EditObjectToolController(_paper);
        }

        public void StartEdit(GraphObject obj)
        {
            _controller.startEditObject(obj, 0, 0);
        }

        public void StopEdit()
        {
            _controller.stopEditObject(false);
        }

        public List<GraphObjectPropertyItem> Build(GraphObjectPropertyCategory page, GraphObject[] objects)
        {
            List<GraphObjectPropertyItem> ret = new List<GraphObjectPropertyItem>();
            // Tracks objects already handled on the Metrics page, so an object that appears again
            // in the array gets no extra metrics.
            List<GraphObject> metrics = new List<GraphObject>();

            foreach (GraphObject obj in objects)
            {
                List<CategoryMetaData> categories = _controller.buildParameters(obj);

                // On the Styles page, an object without categories is skipped before
                // categories[0] is indexed.
                if (categories.Count == 0 && page == GraphObjectPropertyCategory.Styles)
                    continue;
                
                CategoryMetaData category = null;
                bool selfMetrics = false;
                int metricsBound = -1;

                if (page == GraphObjectPropertyCategory.Metrics)
                {
                    GraphObject ownerObj = _editController.GetObjectToEdit(obj);
                    
                    CategoryMetaData desc = null;
                    // Extra metrics are fetched only when all of these hold: the object to edit is
                    // the object itself, it has not been processed yet, and it passes
                    // CanEditObjectMetrics.
                    if (ownerObj != null && metrics.IndexOf(ownerObj) < 0 && ownerObj == obj && CanEditObjectMetrics(ownerObj))
                        desc = _editController.getProperties(ownerObj);

                    if (categories.Count > 1 || (desc != null && desc.getParameters().Count > 0))
                    {
                        if (categories.Count > 1)
                        {
                            category = categories[1];
                            if (desc != null)
                            {
                                // Records where the appended metrics begin, and the extra
                                // parameters go into the list from categories[1] itself. For
                                // example, 3 own parameters plus 2 appended ones mark rows 3 and 4
                                // as IsMetric.
                                metricsBound = category.getParameters().Count;
                                foreach (var cat in desc.getParameters())
                                    category.getParameters().Add(cat);
                            }
                        }
                        else
                        {
                            // With no second category the extra metrics stand alone. Every row is
                            // then metric, and the header uses the category's own label.
                            category = desc;
                            selfMetrics = true;
                            metricsBound = 0;
                        }
                    }
                    metrics.Add(obj);
                }
                else
                    category = categories[0];
                
                if (category == null)
                    continue; // if no category name or no parameters then skip this object

                string title = selfMetrics ? category.getLabel() : _controller.getHandler(obj).getPropertiesTitle(obj);

				ret.Add(new GraphObjectPropertyItem(title));
                var pars = category.getParameters();
                for (int i = 0; i < pars.Count; ++i)
                {
                    ParameterMetaData par = pars[i];
                    GraphObjectPropertyItem prop = new GraphObjectPropertyItem(par.getLabel(), obj, par);
                    if (metricsBound >= 0 && i >= metricsBound)
                        prop.IsMetric = true;
                    ret.Add(prop);
                }
            }

			return ret;
        }

        public void ApplyValue(GraphObjectPropertyItem item)
        {
            // Metric rows go to the edit tool controller's applyParameter; all others commit
            // through the general edit controller.
            if (item.IsMetric)
                _editController.applyParameter(item.Object, item.Parameter);
            else
                _controller.commitParameter(item.Object, item.Parameter);
        }

        public string FormatValue(GraphObjectPropertyItem item)
        {
            string ret = string.Empty;
            ParameterMetaData param = item.Parameter;

            switch (param.getDataType())
            {
                case ParameterType.NUMBER:
                case ParameterType.METRIC:
                    double value = (double)param.value;
                    MetricPresentation preferredPres = MetricPresentation.Normal;
                    double metersPerUnits = _controller.getPaper().Converter.MetersPerUnit;
                    // Only METRIC values on a paper with a non-zero MetersPerUnit are converted.
                    // NUMBER values and papers without a scale print the raw number.
                    bool formatAsUnitsValue = param.getDataType() == ParameterType.METRIC
                                           && metersPerUnits != 0;

                    if (formatAsUnitsValue)
                    {
                        // Paper units become meters, then the measurement system's distance unit.
                        // The value switches to the larger unit when that presentation is
                        // preferred, and the matching suffix is appended.
                        value = GeometryTools.unitsToMeters(value, metersPerUnits, MeasureUnitKind.Distance);
                        value = MetricSystem.FromMeters(value, MeasureUnitKind.Distance);
                        preferredPres = MetricSystem.PreferrablePresentation(value, MeasureUnitKind.Distance);
                        if (preferredPres == MetricPresentation.Large)
                            value = MetricSystem.ToLargerUnits(value, MeasureUnitKind.Distance);
                    }

                    if (formatAsUnitsValue)
                        ret = FormatterUtil.formatMetric(value) + " " + MetricSystem.GetUnitsSuffix(preferredPres);
                    else
                        ret = FormatterUtil.formatMetric(value);
                    break;

                default:
                    // Non-numeric types show the parameter's own value label.
                    ret = item.Parameter.ValueLabel;
                    break;
            }

            return ret;
        }

        private bool CanEditObjectMetrics(GraphObject obj)
        {
            // Walks up the owner chain, so if any owner fails the object fails too. The self-owner
            // check stops endless recursion.
            if (obj.Owner != null && obj.Owner != obj && !CanEditObjectMetrics(obj.Owner))
                return false;

            // The listed subtypes and object kinds never offer editable metrics.
            if (obj.SubType == "tangent" || obj.SubType == "pbisector" || obj.SubType == "angleBisector")
                return false;

            if (obj is PolygonLineGraphObject || obj is RadiusGraphObject || obj is ChordGraphObject || obj is RegularPolygonGraphObject)
                return false;
            return true;
        }
    }
}
