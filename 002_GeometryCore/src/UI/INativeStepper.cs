/*
 * Native stepper holding an integer value and raising Change.
 */
using System;

namespace Geometry.Core.UI {

    public interface INativeStepper : INativeControl {

        int Value { get; set; }

        event EventHandler Change;
    }
}
