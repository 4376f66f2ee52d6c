/*
 * Native numeric input with a double value and a Changed event.
 */
using System;

namespace Geometry.Core.UI {

    public interface INativeNumberControl : INativeControl {
        double Value { get;  set; }
        event EventHandler Changed;
    }
}
