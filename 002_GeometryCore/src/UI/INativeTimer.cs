/*
 * Platform timer raising Tick, where AutoReset sets whether it repeats.
 */
using System;

namespace Geometry.Core.UI {

    public interface INativeTimer {
        bool AutoReset { get; set; }
        event EventHandler Tick;
        void Start();
        void Stop();
    }
}
