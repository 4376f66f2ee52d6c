/*
 * Gives layer objects empty commit and draw methods, a ZOrder of 0, and tracking of the layer that
 * holds them, so subclasses override only what they need. Invalidation is forwarded to that layer
 * while the object is attached and does nothing otherwise.
 */
using Geometry.Core.Painters;
using Geometry.Core.Calc;

namespace Geometry.Core.UI
{
    public class GraphLayerObjectBase : IGraphLayerObject
    {
        private IGraphLayer mLayer;

        public GraphLayerObjectBase()
        {
        }

        public virtual void CommitProperties(ICoordinateConverter aConverter)
        {
        }

        public virtual void Draw(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
        }

        public virtual void AddedToLayer(IGraphLayer aLayer)
        {
            mLayer = aLayer;
        }

        /// <summary>
        /// Clears the link only when the layer matches, so a removal notice from a former layer
        /// leaves a newer layer link intact.
        /// </summary>
        public virtual void RemovedFromLayer(IGraphLayer aLayer)
        {
            if (mLayer == aLayer)
            {
                mLayer = null;
            }
        }

        public virtual void Invalidate()
        {
            invalidateDisplayList();
        }

        public virtual int ZOrder
        {
            get { return 0; }
        }
        protected IGraphLayer getLayer()
        {
            return mLayer;
        }
        protected IGraphLayer Layer
        {
            get { return mLayer; }
        }
        /// <summary>
        /// Reads through mLayer without a null check, so use it only while the object is attached
        /// to a layer.
        /// </summary>
        protected GraphPaper Paper
        {
            get { return (mLayer.getPaper()); }
        }

        public void invalidateDisplayList()
        {
            if (mLayer != null)
            {
                mLayer.invalidateDisplayList();
            }
        }
    }
}
