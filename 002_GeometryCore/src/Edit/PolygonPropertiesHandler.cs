/*
 * Builds property sheets and titles for triangles, quadrangles, polygons and regular polygons.
 * General rows come from the overridable buildGeneralCategory, followed by area and perimeter
 * formatted in paper units. Editing the Name row does not set the polygon's own name. Instead the
 * string is cut into equal pieces, one per vertex, each committed as its own undo atom. Other
 * edits fall through to the base field-map lookup.
 */
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Edit
{
    public class PolygonPropertiesHandler : ObjectPropertiesHandler
    {
        public PolygonPropertiesHandler(GraphPaper aPaper, GraphObjectType aType)
            : base(aPaper, aType)
        {
        }


        /// <summary>
        /// The general category comes first, then the metrics category, both added to the list
        /// returned by startPropertyList.
        /// </summary>
        public override List<CategoryMetaData> buildParameters(GraphObject aObject)
        {
            PolygonGraphObject polygon = aObject as PolygonGraphObject;
            List<CategoryMetaData> categories = startPropertyList();

            startCategory(createPropertiesCategory());
            buildGeneralCategory(polygon);

            startCategory(createMetricsCategory());
            double area = GeometryTools.calcArea(polygon);
            // Area and perimeter go through Converter so the text is in paper units, not raw
            // coordinates.
            addParameter(ParameterType.TEXT, PolygonPropertyId.Calc_Area, string.Empty, getTextResource(PropertyResourceId.PropArea), FormatterUtil.formatUnitsArea(area, Converter), false);
            double perimeter = GeometryTools.calcPerimeter(polygon);
            addParameter(ParameterType.TEXT, PolygonPropertyId.Calc_Perimeter, string.Empty, getTextResource(PropertyResourceId.PropPerimeter), FormatterUtil.formatUnitsDistance(perimeter, Converter), false);
            return categories;
        }

        protected virtual void buildGeneralCategory(PolygonGraphObject polygon)
        {
            String polyType = FormatterUtil.formatPolygonType(polygon);
            // formatPolygonType may return null, and then no type row is added.
            if (polyType != null)
                addParameter(ParameterType.TEXT, PolygonPropertyId.Calc_Type, string.Empty, getTextResource(PropertyResourceId.PropType), polyType, false);
            
            // style
            addParameter(ParameterType.TEXT, PolygonPropertyId.Name, "Name", getTextResource(PropertyResourceId.PropName), polygon.Name);
            addParameter(ParameterType.COLOR, PolygonPropertyId.Color, "Color", getTextResource(PropertyResourceId.PropColor), polygon.Color);
            // The fill opacity row comes from the base addAlphaParameter, bounded 0 to 1.
            addAlphaParameter(polygon, PolygonPropertyId.FillAlpha);
            addParameter(ParameterType.LINE_STYLE, PolygonPropertyId.Style, "Style", getTextResource(PropertyResourceId.PropStyle), polygon.Style);
            addParameter(ParameterType.LINE_WIDTH, 1111, "Width", getTextResource(PropertyResourceId.PropThickness), polygon.Width);
        }

        private string getVertexLabel(ParameterMetaData aParam)
        {
            var point = aParam.value as PointGraphObject;
            // Returns PropVertexN with the point's name only when the point's label text is
            // non-empty, otherwise null.
            return point.Label.Text.Length > 0 ? getTextResource(PropertyResourceId.PropVertexN, point.Name) : null;
        }

        private string getSideLabel(ParameterMetaData aParam)
        {
            var line = aParam.value as LineGraphObject;
            string result = null;
            if (line.Start.Name.Length > 0 && line.End.Name.Length > 0)
            {
                // e.g. start A and end B give AB, which fills PropSideN. The result is null when
                // either name is empty.
                result = line.Start.Name + line.End.Name;
                result = getTextResource(PropertyResourceId.PropSideN, result);
            }
            return result;
        }

        public override string getPropertiesTitle(GraphObject aObject)
        {
            string resId = null;
            // The title follows the handler's type, not the object's. Any other type returns an
            // empty string without the name.
            switch (getObjectType())
            {
                case GraphObjectType.Triangle:
                    resId = PropertyResourceId.TitleTriangleProperties;
                    break;
                case GraphObjectType.Quadrangle:
                    resId = PropertyResourceId.TitleQuadrangleProperties;
                    break;
                case GraphObjectType.Polygon:
                    resId = PropertyResourceId.TitlePolygonProperties;
                    break;
                case GraphObjectType.RegularPolygon:
                    resId = PropertyResourceId.TitleRegularPolygonProperties;
                    break;
                default:
                    return string.Empty;
            }

            return ResourceManager.Instance.getString(PropertiesBundle.Text, resId) + " " + aObject.Name;
        }

        public override List<IUndoRedoAtom> commitParameter(GraphObject aObject, ParameterMetaData aParam)
        {
            if (aParam.getId() == PolygonPropertyId.Name) // the polygon name
            {
                List<IUndoRedoAtom> changes = null;
                // The name is split over the vertices of the outermost owner, whatever object the
                // row was shown for.
                var poly = aObject.TopOwner as PolygonGraphObject;
                string name = (string)aParam.value;
                // A name is split only when its length divides evenly by VertexCount. E.g. ABC on
                // a triangle gives A, B, C, and AABBCC gives AA, BB, CC. ABCD returns null and
                // changes nothing. An empty name passes the test and sets every vertex name to
                // empty.
                if (name.Length % poly.VertexCount == 0)
                {
                    changes = new List<IUndoRedoAtom>();
                    var lettersInEachPoint = name.Length / poly.VertexCount;
                    for (int i = 0; i < poly.VertexCount; i++)
                    {
                        // Each vertex gets its own undo atom, and each commits the polygon.
                        changes.Add(commitProperty(poly, poly.Vertices[i], "Name", name.Substring(i * lettersInEachPoint, lettersInEachPoint)));
                    }
                }
                return changes;
            }
            // Other ids use the base lookup, whose commitProperty call dispatches to overrides
            // such as the regular polygon's.
            return base.commitParameter(aObject, aParam);
        }
    }
}
