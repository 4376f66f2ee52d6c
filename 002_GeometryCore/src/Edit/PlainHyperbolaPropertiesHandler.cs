/*
 * Builds the property sheet and title for plain hyperbolas: colour and width rows, then one
 * read-only equation row. The handler type is PlaneCurve, shared with the parabola handler, so
 * selection rests on handlesObject's class test. Ids 5, 100 and 1111 are literals in this
 * handler's own field map.
 */
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Edit
{
    public class PlainHyperbolaPropertiesHandler : ObjectPropertiesHandler
    {
        public PlainHyperbolaPropertiesHandler(GraphPaper aPaper)
            : base(aPaper, GraphObjectType.PlaneCurve)
        {
        }

        /// <summary>
        /// The object's class decides the match, since the PlaneCurve type alone cannot tell a
        /// hyperbola from a parabola.
        /// </summary>
        public override bool handlesObject(GraphObject aObject)
        {
            return aObject is PlainHyperbolaGraphObject;
        }

        public override String getPropertiesTitle(GraphObject aObject)
        {
            return ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitlePlainHyperbola);
        }

        public override List<CategoryMetaData> buildParameters(GraphObject aObject)
        {
            PlainHyperbolaGraphObject hyperbola = aObject as PlainHyperbolaGraphObject;
            List<CategoryMetaData> categories = startPropertyList();
            startCategory(createPropertiesCategory());
            // style
            addParameter(ParameterType.COLOR, 5, "Color", getTextResource(PropertyResourceId.PropColor), hyperbola.Color);
            addParameter(ParameterType.LINE_WIDTH, 1111, "Width", getTextResource(PropertyResourceId.PropThickness), hyperbola.Width);
            // metrics
            startCategory(createMetricsCategory());
            // The equation is read-only text from formatCurveEquation with an empty field name.
            addParameter(ParameterType.TEXT, 100, "", getTextResource(CoreResourceId.PropEquation), FormatterUtil.formatCurveEquation(hyperbola), false);
            return categories;
        }
    }
}
