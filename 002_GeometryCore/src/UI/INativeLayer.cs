/*
 * Platform layer linked back to its IGraphLayer, with two invalidation calls.
 */
using Geometry.Core.Calc;
using Geometry.Core.Painters;

namespace Geometry.Core.UI {
    public interface INativeLayer {
        
        void Invalidate();
        void InvalidateProperties();

        IGraphLayer Layer { get; set; }
    }
}
