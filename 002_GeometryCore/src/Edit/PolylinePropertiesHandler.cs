/*
 * Builds the property sheet for a polyline and commits an edited name. The general category holds
 * name, colour, line style and width, and the metrics category holds the total length as text.
 * Entries are opened with startCategory and filled with addParameter, so each entry lands in the
 * most recently started category. A committed name is not stored on the polyline itself. It is
 * split across the vertices of the top-level owning polygon, one equal slice per vertex.
 */
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Controllers;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using System.Collections.Generic;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Formatters;

namespace Geometry.Core.Edit
{
	public class PolylinePropertiesHandler : ObjectPropertiesHandler
	{
        public PolylinePropertiesHandler(GraphPaper aPaper) : base(aPaper, GraphObjectType.Polyline)
        {
        }

        public override List<CategoryMetaData> buildParameters(GraphObject aObject)
        {
            PolylineGraphObject obj = aObject as PolylineGraphObject;
            List<CategoryMetaData> parameters = startPropertyList();
            startCategory(createPropertiesCategory());

            buildGeneralCategory(obj);

            startCategory(createMetricsCategory());
            // The length is computed from the current vertices and added as preformatted distance
            // text.
            double value = GeometryTools.calcPolylineLength(obj);
            addParameter(ParameterType.TEXT, 1, string.Empty,
                                             getTextResource(PropertyResourceId.MetricLength),
                                             FormatterUtil.formatUnitsDistance(value, Converter),
                                             false, null, false);

            return parameters;
        }

        protected virtual void buildGeneralCategory(PolylineGraphObject line)
        {
            addParameter(ParameterType.TEXT, 7, "Name",
                         getTextResource(PropertyResourceId.PropName), line.Name,
                         true, null, false);
            addParameter(ParameterType.COLOR, 2, "Color",
                        getTextResource(PropertyResourceId.PropColor), line.Color,
                        true, null, false);
            addParameter(ParameterType.LINE_STYLE, 3, "Style",
                         getTextResource(PropertyResourceId.PropStyle), line.Style,
                         true, null, false);
            addParameter(ParameterType.LINE_WIDTH, 1111, "Width",
                         getTextResource(PropertyResourceId.PropThickness), line.Width,
                         true, null, false);
        }

        public override string getPropertiesTitle(GraphObject aObject)
        {
            return ResourceManager.Instance.getString(PropertiesBundle.Text, "TitlePolyline") + " " + aObject.Name;
        }

        public override List<IUndoRedoAtom> commitParameter(GraphObject aObject, ParameterMetaData aParam)
        {
            // Id 7 is the name entry added in buildGeneralCategory.
            if (aParam.getId() == 7)
            {
                List<IUndoRedoAtom> atoms = null;
                PolygonGraphObject poly = aObject.TopOwner as PolygonGraphObject;
                string newValue = (string)aParam.value;

                // A name is accepted only if its length divides evenly by the vertex count;
                // otherwise null is returned and nothing is committed. Example: "ABC" on a
                // 3-vertex owner gives chunk 1 and names the vertices A, B and C, while "ABCD"
                // returns null.
                if (newValue.Length % poly.VertexCount == 0)
                {
                    atoms = new List<IUndoRedoAtom>();
                    int chunk = newValue.Length / poly.VertexCount;

                    for (int i = 0; i < poly.VertexCount; i++)
                    {
                        // Produces one undo/redo atom per vertex, and the whole rename comes back
                        // as a single list.
                        atoms.Add(commitProperty(poly,
                                                 poly.Vertices[i],
                                                 "Name",
                                                 newValue.Substring(i * chunk, chunk)));
                    }
                }
                return atoms;
            }

            // All other parameters use the default commit.
            return base.commitParameter(aObject, aParam);
        }
    }
}
