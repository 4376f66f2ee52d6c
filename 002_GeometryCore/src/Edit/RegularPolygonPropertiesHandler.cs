/*
 * Extends the polygon sheet with one extra row at the top. The static VertexControlEnabled flag
 * decides whether it is a ShowVertexControl switch or a bounded VertexCount number. Both register
 * under PolygonPropertyId.VertexControl, so the field map sends that id to whichever property was
 * added. Edits to VertexCount skip reflection and go to GraphPaperTools.ChangeVertexCount.
 */
using Common.Core;
using Common.Core.Resources;
using Common.Core.UI;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using System;

namespace Geometry.Core.Edit
{
    public class RegularPolygonPropertiesHandler : PolygonPropertiesHandler
    {
        public RegularPolygonPropertiesHandler(GraphPaper aPaper)
            : base(aPaper, GraphObjectType.RegularPolygon)
        {
        }

        protected override void buildGeneralCategory(PolygonGraphObject polygon)
        {
            if (RegularPolygonGraphObject.VertexControlEnabled)
            {
                addParameter(ParameterType.SWITCH, PolygonPropertyId.VertexControl, "ShowVertexControl",
                    getTextResource(PropertyResourceId.PropVertexControl), (polygon as RegularPolygonGraphObject).ShowVertexControl);
            }
            else
            {
                // The vertex count row is bounded 3 to 50 in steps of 1.
                var vertexCountParam = addParameter(ParameterType.NUMBER_BOUND, PolygonPropertyId.VertexControl,
                    "VertexCount", getTextResource("CategoryVertices"),
                    (polygon as RegularPolygonGraphObject).VertexCount);
                vertexCountParam.setMinimum(3);
                vertexCountParam.setMaximum(50);
                vertexCountParam.setStep(1);
            }
            // The base rows follow the vertex row, so it is the first row in the Properties
            // category.
            base.buildGeneralCategory(polygon);
        }

        protected override IUndoRedoAtom commitProperty(GraphObject aObject, Object aTarget, String asProperty, Object aValue)
        {
            if (asProperty == "VertexCount")
            {
                // aValue must be a boxed int, because unboxing any other numeric type throws.
                // Returning null means the base commitParameter adds no undo atom for this edit.
                GraphPaperTools.ChangeVertexCount(getPaper(), aObject as RegularPolygonGraphObject, (int)aValue);
                return null;
            }
            return base.commitProperty(aObject, aTarget, asProperty, aValue);
        }
    }
}
