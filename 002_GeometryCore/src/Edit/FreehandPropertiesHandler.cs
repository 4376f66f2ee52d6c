/*
 * Gives freehand strokes a minimal properties panel of colour and width only, with a fixed title
 * that does not include the object's name.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Resources;
using Geometry.Core.UI;

namespace Geometry.Core.Edit
{
	public class FreehandPropertiesHandler : ObjectPropertiesHandler
	{
		public FreehandPropertiesHandler(GraphPaper aPaper)
			: base(aPaper, GraphObjectType.Freehand)
		{
		}

		public override List<Common.Core.CategoryMetaData> buildParameters(GraphObject aObject)
		{
			// No line style, fill or metrics are offered: id 0 tags the colour and
			// GraphPropertyId.Width tags the width. For an object that is not a freehand stroke,
			// obj is null and reading Color throws.
			FreehandGraphObject obj = aObject as FreehandGraphObject;
			List<Common.Core.CategoryMetaData> properties = startPropertyList();
			startCategory(createPropertiesCategory());
			
			addParameter(Common.Core.ParameterType.COLOR, 0, "Color", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropColor), obj.Color);
			addParameter(Common.Core.ParameterType.LINE_WIDTH, GraphPropertyId.Width, "Width", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropThickness), obj.Width);

			return properties;
		}

		public override string getPropertiesTitle(GraphObject aObject)
		{
			return ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitleFreehand);
		}
	}
}
