/*
 * Undo step for a regular polygon's vertex count. It is a VertexCount property change; after each
 * undo or redo the vertex names are rebuilt, because the number of vertices has changed.
 * rebuildPolygonLabels is static so that it can be called from other places too.
 */
using System.Collections.Generic;
using Geometry.Core.Calc;
using Geometry.Core.Controllers;
using Geometry.Core.Model;
using Geometry.Core.Selection;
using Geometry.Core.UI;

namespace Geometry.Core.Undo
{
    public class ChangeVertexCountAtom : ChangeGraphPropertyAtom
    {
        private readonly RegularPolygonGraphObject mPolygon;

        public ChangeVertexCountAtom(GraphPaper aPaper, RegularPolygonGraphObject aObject, object aNewValue)
            : base(aPaper, aObject, aObject, "VertexCount", aObject.VertexCount, aNewValue)
        {
            mPolygon = aObject;
        }

        public override void undo()
        {
            // The base call has to come first, so the polygon has its restored vertex count when
            // the names are rebuilt.
            base.undo();
            rebuildLabels();
        }

        public override void redo()
        {
            base.redo();
            rebuildLabels();
        }

        public static void rebuildPolygonLabels(RegularPolygonGraphObject aPolygon, GraphPaper aPaper)
        {
            /* We can't move --> LogicalDown assumption if user is zoomed/panned because then the selected vertices are not on-screen.
             * To deal with that GraphObjectDraggingController has overridden functions
             *      generateLabels ()
             *      getLabels ()
             * which generate/draw/display the labels.
             */
            const bool forceLogicalDown = true;
            // generateLabels must return at least VertexCount names, because each vertex is given
            // the name at its own index.
            List<string> aLabels = GraphObjectDraggingController.generateLabels(aPolygon.VertexCount, aPaper, forceLogicalDown);
            for (int i = 0; i < aPolygon.VertexCount; i++)
            {
                aPolygon.Vertices[i].Name = aLabels[i];
            }
            // The polygon is redrawn so the new names show.
            aPaper.InvalidateObject(aPolygon);
        }

        private void rebuildLabels()
        {
            rebuildPolygonLabels(mPolygon, mPaper);
        }

    }

}
