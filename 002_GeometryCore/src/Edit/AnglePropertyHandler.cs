/*
 * Describes the editable properties of an angle object for the properties panel and builds the
 * panel's title. AnglePropertyId holds the numeric ids that tag each angle parameter.
 */
using System.Collections.Generic;
using Common.Core.Resources;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;

namespace Geometry.Core.Edit
{
	public class AnglePropertiesHandler : ObjectPropertiesHandler
	{
		

		public AnglePropertiesHandler(GraphPaper aPaper)
			: base(aPaper, GraphObjectType.Angle)
		{

		}

		public override List<Common.Core.CategoryMetaData> buildParameters(GraphObject aObject)
		{
			// The object must be an AngleGraphObject: the as-cast yields null for anything else,
			// and the first read of obj.Color would then throw.
			AngleGraphObject obj = aObject as AngleGraphObject;
			List<Common.Core.CategoryMetaData> properties = startPropertyList();
			startCategory(createPropertiesCategory());

			addParameter(Common.Core.ParameterType.COLOR, AnglePropertyId.Color, "Color", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropColor), obj.Color);
			addParameter(Common.Core.ParameterType.LINE_STYLE, AnglePropertyId.Style, "Style", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropStyle), obj.Style);
			// Width borrows GraphPropertyId.Width (1111), which stays clear of the 0 to 8 range of
			// AnglePropertyId.
			addParameter(Common.Core.ParameterType.LINE_WIDTH, GraphPropertyId.Width, "Width", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropThickness), obj.Width);
			addParameter(Common.Core.ParameterType.SWITCH, AnglePropertyId.ShowAngle, "ShowAngleValue", getTextResource(Geometry.Core.Resources.PropertyResourceId.PropShowValue), obj.ShowAngleValue);

			return properties;

		}

		public override string getPropertiesTitle(GraphObject aObject)
		{
			AngleGraphObject obj = aObject as AngleGraphObject;
			string lsTitle = ResourceManager.Instance.getString(PropertiesBundle.Text,
				PropertyResourceId.TitleAngleProperties);
			// A null Name concatenates as empty, so the result is the title followed by a single
			// space.
			lsTitle += " " + obj.Name;

			return lsTitle;
		}
		
	}

    /// <summary>
    /// Distinct integer ids 0 to 8 for angle parameters. A new id must not reuse one of these.
    /// </summary>
    public class AnglePropertyId
    {
        public const int Color = 0;
        public const int Style = 1;
        public const int ShowAngle = 2;
        public const int Calc_Angle = 3;
        public const int PointAngle = 4;
        public const int Point1 = 5;
        public const int Point2 = 6;
        public const int Side1 = 7;
        public const int Side2 = 8;

        public AnglePropertyId()
        {
        }
    }
}
