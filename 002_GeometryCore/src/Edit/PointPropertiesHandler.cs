/*
 * Builds the property sheet for points: name, colour, width and a coordinates switch in one
 * Properties category. Each row is bound by property name, so the inherited commitParameter writes
 * edits back by reflection. The title is fixed and, unlike line and polygon titles, does not
 * include the point's name.
 */
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using System.Collections.Generic;

namespace Geometry.Core.Edit
{
    public class PointPropertiesHandler : ObjectPropertiesHandler
    {
        public PointPropertiesHandler(GraphPaper aPaper)
            : base(aPaper, GraphObjectType.Point)
        {
        }

        public override List<CategoryMetaData> buildParameters(GraphObject aObject)
        {
            PointGraphObject point = aObject as PointGraphObject;
            List<CategoryMetaData> categories = startPropertyList();
            startCategory(createPropertiesCategory());
            addParameter(ParameterType.TEXT, PointPropertyId.Name, "Name", getTextResource(PropertyResourceId.PropName), point.Name);
            addParameter(ParameterType.COLOR, PointPropertyId.Color, "Color", getTextResource(PropertyResourceId.PropColor), point.Color);
            // Width uses literal id 1111 and gets its 1 to 10 range from addParameter.
            addParameter(ParameterType.LINE_WIDTH, 1111, "Width", getTextResource(PropertyResourceId.PropThickness), point.Width);
            addParameter(ParameterType.SWITCH, PointPropertyId.ShowCoordinates, "ShowCoordinates", getTextResource(PropertyResourceId.PropShowCoordinates), point.ShowCoordinates);
            return categories;
        }

        public override string getPropertiesTitle(GraphObject aObject)
        {
            return ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.TitlePointProperties);
        }
    }
}
