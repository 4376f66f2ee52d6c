/*
 * Builds the properties panel entries and title for an arc, which may also be a sector. Which
 * entries appear depends on two flags, IsSector and IsServingObject. The read-only metrics are
 * computed from the radius and angle and formatted with the paper's unit converter.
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
	public class ArcPropertiesHandler : ObjectPropertiesHandler
	{
		public ArcPropertiesHandler(GraphPaper aPaper)
			: base(aPaper, GraphObjectType.Arc)
		{
			
		}
		
		
		public override string getPropertiesTitle(GraphObject aObject)
		{
			ArcGraphObject obj = aObject as ArcGraphObject;
			// The same class serves both shapes, so the title key follows IsSector.
			string lsKey = obj.IsSector ? PropertyResourceId.TitleSector : PropertyResourceId.TitleArc;
			string lsTitle = ResourceManager.Instance.getString(PropertiesBundle.Text, lsKey);
			lsTitle += " " + obj.Name;

			return lsTitle;
		}

		public override List<Common.Core.CategoryMetaData> buildParameters(GraphObject aObject)
		{
			ArcGraphObject obj = aObject as ArcGraphObject;
			List<Common.Core.CategoryMetaData> properties = startPropertyList();
			startCategory(createPropertiesCategory());

			// Literal ids 0, 2, 3, 6, 7 and 8 tag this handler's parameters, alongside the
			// GraphPropertyId values for style and width.
			addParameter(Common.Core.ParameterType.COLOR, 0, "Color", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropColor), obj.Color);
			addParameter(Common.Core.ParameterType.LINE_STYLE, GraphPropertyId.Style, "Style", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropStyle), obj.Style);
			addParameter(Common.Core.ParameterType.LINE_WIDTH, GraphPropertyId.Width, "Width", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropThickness), obj.Width);
			
			// Serving objects get only colour, style, width and, for sectors, opacity. For
			// example, a non-serving sector yields colour, style, width, ShowAngle, opacity,
			// length and area, while a non-serving arc yields colour, style, width, ShowCenter,
			// ShowAngle and length.
			if (!obj.IsServingObject)
			{
				if (!obj.IsSector)
				{
					addParameter(Common.Core.ParameterType.SWITCH, 2, "ShowCenter", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowCenter), obj.ShowCenter);
				}
				
				addParameter(Common.Core.ParameterType.SWITCH, 3, "ShowAngle", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowAngle), obj.ShowAngle);
			}
			
            if (obj.IsSector)
                addAlphaParameter(obj, 8);

			if (!obj.IsServingObject)
			{
				startCategory(createMetricsCategory());
                // Length
                double ldblLength = GeometryTools.calcArcLength(obj.Radius, obj.Angle);
                addParameter(Common.Core.ParameterType.TEXT, 6, string.Empty, getTextResource(PropertyResourceId.MetricLength), FormatterUtil.formatUnitsDistance(ldblLength, getPaper().Converter), false);

                // Area
                double ldblArea = GeometryTools.calcSegmentArea(obj.Radius, obj.Angle);
                // Area is always computed for a non-serving object but is only listed for a
                // sector.
                if (obj.IsSector)
                    addParameter(Common.Core.ParameterType.TEXT, 7, string.Empty, getTextResource(PropertyResourceId.PropArea), FormatterUtil.formatUnitsArea(ldblArea, getPaper().Converter), false);
			}
			
			

			return properties;
		}
		
	}
}
