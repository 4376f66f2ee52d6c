using System;
using Common.Core.UI;

namespace Geometry.Core.UI {
    
    /// <summary>
    /// Access to the native image that hold data of an image that CAN BE RENDERED.
    /// </summary>
    public interface INativeImage : IDisposable {
        Size Size { get; }
    }
}
