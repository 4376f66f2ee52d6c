/*
 * Supplies the properties panel and title for hyperbola objects. The panel holds colour, width and
 * switches for focus, directrix and asymptote visibility, plus the curve's equation as read-only
 * text in the metrics group.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;

namespace Geometry.Core.Edit
{
	
	public class HyperbolaPropertiesHandler : ObjectPropertiesHandler
	{
	
		/// <summary>
		/// The PlaneCurve type passed to the base is not what picks this handler; the handlesObject
		/// override below does.
		/// </summary>
		public HyperbolaPropertiesHandler(GraphPaper aPaper) : base(aPaper, GraphObjectType.PlaneCurve)
		{
		}
		
		public override bool handlesObject(GraphObject aObject)
		{
			// Matching is by runtime type, so any subclass of HyperbolaGraphObject is accepted as
			// well. Since the controller takes the first match, this handler is registered ahead
			// of the plain hyperbola one.
			return aObject is HyperbolaGraphObject;
		}
		
		public override string getPropertiesTitle(GraphObject aObject)
		{
			string lsTitle = ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitleHyperbola);
			return lsTitle;
		}
		
		public override List<Common.Core.CategoryMetaData> buildParameters(GraphObject aObject)
		{
			HyperbolaGraphObject obj = aObject as HyperbolaGraphObject;
			
			List<Common.Core.CategoryMetaData> properties = startPropertyList();
			startCategory(createPropertiesCategory());

			
			// Ids 5 to 8 are literals and the equation uses 100; width uses GraphPropertyId.Width.
			addParameter(Common.Core.ParameterType.COLOR, 5, "Color", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropColor), obj.Color);
			addParameter(Common.Core.ParameterType.LINE_WIDTH, GraphPropertyId.Width, "Width", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropThickness), obj.Width);

			addParameter(Common.Core.ParameterType.SWITCH, 6, 
			             "ShowFocus", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowFocusSingle), obj.ShowFocus);

			addParameter(Common.Core.ParameterType.SWITCH, 7,  
			             "ShowDirectrix", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowDirectrix), obj.ShowDirectrix);
			
			addParameter(Common.Core.ParameterType.SWITCH, 8,  
			             "ShowAsymptote", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowAsymptote), obj.ShowAsymptote);
			
			startCategory(createMetricsCategory());
			addParameter(Common.Core.ParameterType.TEXT, 100, string.Empty,
			             getTextResource(CoreResourceId.PropEquation),
			             FormatterUtil.formatCurveEquation(obj),
			             false);
			

			return properties;
		}
		

	}
}
