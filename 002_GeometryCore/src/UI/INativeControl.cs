/*
 * Base for native controls, giving visibility, position and size.
 */
using Common.Core.UI;
using Geometry.Core.Model;

namespace Geometry.Core.UI {
    public interface INativeControl {
         
        bool Visible { get; set; }
        Point Position { get; set; }
        Size Size { get; set; }
    }
}
