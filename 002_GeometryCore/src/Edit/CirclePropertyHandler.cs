/*
 * Builds the properties panel entries and title for a circle. The editable group holds colour,
 * line style, width, fill opacity and centre visibility, and a metrics group follows with
 * read-only area, circumference and equation text. The metric values come from GeometryTools and
 * FormatterUtil, are formatted through the handler's Converter, and are recalculated each time
 * buildParameters runs.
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
	public class CirclePropertiesHandler : ObjectPropertiesHandler
	{
		

		public CirclePropertiesHandler(GraphPaper aPaper)
			: base(aPaper, GraphObjectType.Circle)
		{

		}

		public override List<Common.Core.CategoryMetaData> buildParameters(GraphObject aObject)
		{
			// For an object that is not a circle, obj is null and the first property read throws.
			CircleGraphObject obj = aObject as CircleGraphObject;
			List<Common.Core.CategoryMetaData> properties = startPropertyList();
			startCategory(createPropertiesCategory());

			addParameter(Common.Core.ParameterType.COLOR, CirclePropertyId.Color, "Color", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropColor), obj.Color);
			addParameter(Common.Core.ParameterType.LINE_STYLE, CirclePropertyId.Style, "Style", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropStyle), obj.Style);
			addParameter(Common.Core.ParameterType.LINE_WIDTH, GraphPropertyId.Width, "Width", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropThickness), obj.Width);
			addAlphaParameter(obj, CirclePropertyId.FillAlpha);
			addParameter(Common.Core.ParameterType.SWITCH, CirclePropertyId.ShowCenter, "ShowCenter", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowCenter), obj.ShowCenter);
			

			startCategory(createMetricsCategory());
		
			// Area
			double ldblArea = GeometryTools.calcCircleArea(obj);
			addParameter(Common.Core.ParameterType.TEXT, CirclePropertyId.Calc_Area, string.Empty, getTextResource(Geometry.Core.Resources.PropertyResourceId.PropArea), FormatterUtil.formatUnitsArea(ldblArea, Converter), false);
			
			// Perimeter
			double ldblPerimeter = GeometryTools.calcCircleLength(obj);
            addParameter(Common.Core.ParameterType.TEXT, CirclePropertyId.Calc_Perimeter, string.Empty, getTextResource(Geometry.Core.Resources.PropertyResourceId.PropCircumference), FormatterUtil.formatUnitsDistance(ldblPerimeter, Converter), false);
			
			// Equation
			addParameter(Common.Core.ParameterType.TEXT, 100, string.Empty,
			             getTextResource(CoreResourceId.PropEquation),
			             FormatterUtil.formatCircleEquation(obj),
			             false);

			return properties;
		}
		
		public override string getPropertiesTitle(GraphObject aObject)
		{
			CircleGraphObject obj = aObject as CircleGraphObject;
			string lsTitle = ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitleCircle);
			// Unlike the other handlers here, the title names the centre point rather than the
			// circle itself, so Center must not be null.
			lsTitle += " " + obj.Center.Name;
			
			return lsTitle;
		}
	}
	/// <summary>
	/// Integer ids 0 to 7 tagging circle parameters. Style is 7 here, while width still uses
	/// GraphPropertyId.Width.
	/// </summary>
	public class CirclePropertyId
	{
		public const int Calc_Area = 0;
		public const int Calc_Perimeter = 1;
		public const int Calc_Radius = 2;
		public const int Color = 3;
		public const int PointOrigin = 4;
		public const int ShowCenter = 5;
		public const int FillAlpha = 6;
		public const int Style = 7;
		
	}
}
