/*
 * Native button with editable text and a Clicked event.
 */
using System;

namespace Geometry.Core.UI {
    public interface INativeButtonControl : INativeControl {
        String Text { get; set; }
        event EventHandler Clicked;
    }
}
