/*
 * Native view listing measurement categories that can float or be pinned. The Can flags enable
 * pinning, closing and moving, and the Pinned and Closed events report these actions.
 */
using System;
using System.Collections.Generic;
using Common.Core;

namespace Geometry.Core.UI {

    public enum MeasurementViewState { Floating, Pinned }

    public interface INativeMeasurementsView : INativeControl {
        
        MeasurementViewState ViewState { get; set; }

        List<CategoryMetaData> Data { get; set; }

        void MoveTo(float x, float y);

        bool CanPin { get; set; }

        bool CanClose { get; set; }

        bool CanMove { get; set; }

        event EventHandler Pinned;

        event EventHandler Closed;
    }
}
