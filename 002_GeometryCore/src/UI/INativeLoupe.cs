using Geometry.Core.UI;

namespace Geometry.Core.UI {
    /**
     * This class define API for native loupe
     * */

    public interface INativeLoupe : INativeControl {
        void Capture(double logicalX, double logicalY);
    }

}
