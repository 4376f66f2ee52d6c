/*
 * Builds the property sheet and title for parabola objects: colour, width, focus and directrix
 * switches, then read-only equation rows. The handler type is PlaneCurve, which the hyperbola
 * handler also uses, so handlesObject tests the object's class instead. Ids 5, 6, 7, 100 and 101
 * are literals that go only into this handler's own field map. The two metrics rows have empty
 * field names and are not editable.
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
    public class ParabolaPropertiesHandler : ObjectPropertiesHandler
    {
        public ParabolaPropertiesHandler(GraphPaper aPaper)
            : base(aPaper, GraphObjectType.PlaneCurve)
        {
        }

        /// <summary>
        /// A class test replaces the base type comparison, since PlaneCurve objects of other
        /// classes must not match.
        /// </summary>
        public override bool handlesObject(GraphObject aObject)
        {
            return aObject is ParabolaGraphObject;
        }

        public override String getPropertiesTitle(GraphObject aObject)
        {
            return ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitleParabola);
        }

        public override List<CategoryMetaData> buildParameters(GraphObject aObject)
        {
            ParabolaGraphObject parabola = aObject as ParabolaGraphObject;
            List<CategoryMetaData> categories = startPropertyList();
            startCategory(createPropertiesCategory());
            // style
            addParameter(ParameterType.COLOR, 5, "Color", getTextResource(PropertyResourceId.PropColor), parabola.Color);
            addParameter(ParameterType.LINE_WIDTH, 1111, "Width", getTextResource(PropertyResourceId.PropThickness), parabola.Width);
            // The focus and directrix switches are bound by property name, so edits set ShowFocus
            // and ShowDirectrix through reflection.
            addParameter(ParameterType.SWITCH, 6, "ShowFocus", getTextResource(PropertyResourceId.PropShowFocusSingle), parabola.ShowFocus);
            addParameter(ParameterType.SWITCH, 7, "ShowDirectrix", getTextResource(PropertyResourceId.PropShowDirectrix), parabola.ShowDirectrix);
            // metrics
            startCategory(createMetricsCategory());
            addParameter(ParameterType.TEXT, 100, "", getTextResource(CoreResourceId.PropEquation), FormatterUtil.formatCurveEquation(parabola), false);
            // The second equation row, from formatParabolaVertexEquation, has an empty label as
            // well as an empty field.
            addParameter(ParameterType.TEXT, 101, "", "", FormatterUtil.formatParabolaVertexEquation(parabola), false);
            return categories;
        }
    }
}
