/*
 * Object held in a layer. It is told when it is added or removed, and it is invalidated, has its
 * properties committed and is drawn with a converter, ordered by ZOrder.
 */
using Geometry.Core.Calc;
using Geometry.Core.Painters;


namespace Geometry.Core.UI {
    
    public interface IGraphLayerObject {

        void Invalidate();
        void CommitProperties(ICoordinateConverter aConverter);
        void Draw(IGraphics aGraphics, ICoordinateConverter aConverter);
        void AddedToLayer(IGraphLayer aLayer);
        void RemovedFromLayer(IGraphLayer aLayer);

        int ZOrder { get; }
    }
}
