/*
 * Builds the properties panel entries and title for an ellipse. The editable entries cover colour,
 * style, width, fill opacity and the visibility of the centre and focus. The metrics group adds
 * read-only circumference and area, both computed from the major and minor semi-axes and formatted
 * with the paper's converter.
 */
using System.Collections.Generic;
using Common.Core.Resources;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;

namespace Geometry.Core.Edit
{
	public class EllipsePropertiesHandler : ObjectPropertiesHandler
	{

		public EllipsePropertiesHandler(GraphPaper aPaper)
			: base(aPaper, GraphObjectType.Ellipse)
		{

		}

		public override string getPropertiesTitle(GraphObject aObject)
		{
			EllipseGraphObject obj = aObject as EllipseGraphObject;
			string lsTitle = ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitleEllipse);
			// A null Name leaves the title followed by a trailing space.
			lsTitle += " " + obj.Name;

			return lsTitle;
		}

		public override List<Common.Core.CategoryMetaData> buildParameters(GraphObject aObject)
		{
			EllipseGraphObject obj = aObject as EllipseGraphObject;
			List<Common.Core.CategoryMetaData> properties = startPropertyList();
			startCategory(createPropertiesCategory());

			
			// The ids here are literals: 5, 9, 8, 6 and 7 for the editable entries and 1 and 2 for
			// the metrics. Adding a parameter means picking a value not already used in this
			// method.
			addParameter(Common.Core.ParameterType.COLOR, 5, "Color", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropColor), obj.Color);
			addParameter(Common.Core.ParameterType.LINE_STYLE, 9, "Style", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropStyle), obj.Style);
			addParameter(Common.Core.ParameterType.LINE_WIDTH, GraphPropertyId.Width, "Width", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropThickness), obj.Width);

			addAlphaParameter(obj, 8);
			
			addParameter(Common.Core.ParameterType.SWITCH, 6, "ShowCenter", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowCenter), obj.ShowCenter);
			addParameter(Common.Core.ParameterType.SWITCH, 7, "ShowFocus", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowFocus), obj.ShowFocus);

			startCategory(createMetricsCategory());
			
			// Perimeter
			double ldblPerimeterValue = GeometryTools.calcEllipseLength(obj.MajorSemiAxis, obj.MinorSemiAxis);
			
            // Both metrics are recalculated on every call, so they follow the current semi-axes
            // whenever the panel is rebuilt.
            addParameter(Common.Core.ParameterType.TEXT, 1, string.Empty, getTextResource(Geometry.Core.Resources.PropertyResourceId.PropCircumference), FormatterUtil.formatUnitsDistance(ldblPerimeterValue, Converter), false);
				
			// Area
			double ldblArea = GeometryTools.calcEllipseArea(obj.MajorSemiAxis, obj.MinorSemiAxis);
			addParameter(Common.Core.ParameterType.TEXT, 2, string.Empty, getTextResource(Geometry.Core.Resources.PropertyResourceId.PropArea), FormatterUtil.formatUnitsArea(ldblArea, Converter), false);
			

			return properties;
		}

		
	}
}
