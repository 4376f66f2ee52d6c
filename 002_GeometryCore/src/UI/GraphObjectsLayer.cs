/*
 * Draws the paper's object intersections after the base layer's own rendering, using a painter
 * built from the paper's styles. The intersection list is reread from the owner's shared registry
 * on every render, and drawing happens only while the ShowIntersections preset is on, which
 * defaults to true.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model.Intersections;
using Geometry.Core.Painters;
using System.Collections.Generic;


namespace Geometry.Core.UI
{
    public class GraphObjectsLayer : GraphLayer
    {
        private readonly ObjectsIntersectionRegistry mIntersections;
        private readonly ObjectsIntersectionPainter mPainter;

        public GraphObjectsLayer(GraphPaper aOwner, ICoordinateConverter aConverter,INativeLayer nativeLayer) : base(aOwner, aConverter, nativeLayer)
        {
            // Only the registry reference is kept, so later changes to its list show up at the
            // next render.
            mIntersections = aOwner.Intersections;
            mPainter = new ObjectsIntersectionPainter(aOwner.Styles);
        }

        public override void renderTo(IGraphics aGraphics, ICoordinateConverter aConverter, bool abInvalidate)
        {
            // Base rendering runs first, so the intersection markers are painted after, and so
            // above, its output.
            base.renderTo(aGraphics, aConverter, abInvalidate);

            if (getPaper().Presets.getOptionBool(GraphPaperPresetKey.ShowIntersections, true))
            {
                List<ObjectsIntersection> intersections = mIntersections.Intersections;
                // A null list draws nothing rather than failing.
                if (intersections != null)
                {
                    foreach (ObjectsIntersection intersection in intersections)
                    {
                        mPainter.draw(intersection, aGraphics, aConverter);
                    }
                }
            }
        }
    }
}
