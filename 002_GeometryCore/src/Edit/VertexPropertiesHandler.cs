/*
 * Chooses which property fields a vertex or point shows and builds its editor title. The fields
 * depend on the owner's type, or on the object's own type when there is no owner. Name and
 * coordinate display are always offered. Point style appears for polygon-like owners, polylines
 * and line owners. Angle value and mark count appear for polygon-like owners, and for polylines
 * only where the polyline has an angle at this vertex.
 */
using System;
using System.Collections.Generic;

using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Resources;
using Geometry.Core.Model;
using Geometry.Core.UI;

namespace Geometry.Core.Edit
{
	public class VertexPropertiesHandler : ObjectPropertiesHandler
	{

		public VertexPropertiesHandler(GraphPaper aPaper)
			: base(aPaper, GraphObjectType.Vertex)
		{

		}
		#region PropertiesHandler implementation

		public override List<CategoryMetaData> buildParameters(GraphObject aObject)
		{
			VertexGraphObject obj = (aObject is VertexGraphObject) ? (VertexGraphObject)aObject : null;

			List<CategoryMetaData> resultList = startPropertyList();
			bool showAngles = false;
			bool showAngleMarks = false;
			// A vertex takes its options from the shape that owns it. For example, a triangle's
			// vertex gets Triangle and an ownerless point keeps its own type, which matches no
			// case and leaves both flags false.
			GraphObjectType targetType = aObject.Owner != null ? aObject.Owner.Type : aObject.Type;
			switch (targetType)
			{
				case GraphObjectType.Polygon:
				case GraphObjectType.Triangle:
				case GraphObjectType.Quadrangle:
				case GraphObjectType.RegularPolygon:
					showAngles = true;
					showAngleMarks = true;
					break;
				case GraphObjectType.Polyline:
					showAngles = true;
					PolylineGraphObject parent = aObject.Owner as PolylineGraphObject;
					// A polyline always shows point styles, but angle marks only at vertices where
					// HasAngle holds.
					showAngleMarks = parent.HasAngle(obj);
					break;
			}
			startCategory(createPropertiesCategory());
			addParameter(ParameterType.TEXT, (int)PointPropertyId.Name,
				"Name", getTextResource(PropertyResourceId.PropName),
				obj.Name);
			addParameter(ParameterType.SWITCH, (int)PointPropertyId.ShowCoordinates,
				"ShowCoordinates", getTextResource(PropertyResourceId.PropShowCoordinates),
				obj.ShowCoordinates);

			// Line endpoints get a style even though they have no angles.
			if (showAngles || aObject.Owner as LineGraphObject != null)
			{
				addParameter(ParameterType.POINT_STYLE, (int)PointPropertyId.Style,
					"PointStyle", getTextResource(PropertyResourceId.PropStyle),
					obj.PointStyle);
			}
			if (showAngleMarks)
			{
				addParameter(ParameterType.SWITCH, (int)PointPropertyId.ShowAngleValue,
					"ShowAngleValue", getTextResource(PropertyResourceId.PropShowAngle),
					obj.ShowAngleValue);
				ParameterMetaData marksCount = addParameter(ParameterType.NUMBER_BOUND, (int)PointPropertyId.AngleMarksCount,
					"AngleMarksCount", getTextResource(PropertyResourceId.PropMarksCount),
					obj.AngleMarksCount);
				// Whole-number marks from 0 to 5.
				marksCount.setMinimum(0);
				marksCount.setMaximum(5);
				marksCount.setStep(1);
			}

			return resultList;
		}

		public override String getPropertiesTitle(GraphObject aObject)
		{
			// Vertices of shapes other than lines get a numbered "vertex" title from PropVertexN
			// formatted with the name. Free points and line endpoints get the point title followed
			// by a space and the name.
			bool isVertexOfObject = aObject is VertexGraphObject && aObject.Owner != null && aObject.Owner.Type != GraphObjectType.Line;
			PointGraphObject point = aObject as PointGraphObject;
			return isVertexOfObject ?
				   ResourceManager.Instance.getString(PropertiesBundle.Text,
								 PropertyResourceId.PropVertexN, point.Name)
				 : ResourceManager.Instance.getString(PropertiesBundle.Text,
								 PropertyResourceId.TitlePointProperties) + " " + point.Name;
		}

		#endregion
	}

}
