/*
 * Native object that renders onto graphics and can be validated.
 */
using Geometry.Core.Painters;

namespace Geometry.Core.UI {
    public interface INativeDisplayObject {
        void Render(IGraphics g);
        void Validate();
    }
}
