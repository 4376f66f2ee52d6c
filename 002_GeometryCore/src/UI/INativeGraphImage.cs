using Geometry.Core.Model;
using Geometry.Core.Painters;
using System;

namespace Geometry.Core.UI {
    /** 
     * Native visual object that displays image for an ImageGraphObject
     * */
    public interface INativeGraphImage : INativeControl {

        /// <summary>
        /// Binds this control to the image object it displays.
        /// </summary>
        void Init(ImageGraphObject obj);

        void MoveTo(Double x, Double y);

        // will be performed when user updates scene
        void UpdateDisplay(Double scale, GraphLayerLocation location);
    }

}
