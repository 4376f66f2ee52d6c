/*
 * Bit flags for touch controller options. Each member takes its own bit, so options can be OR-ed
 * together and tested with masks.
 */
using System;

namespace Geometry.Core.Controllers {
    [Flags]
    public enum GraphControllerOption {
        None = 0,
        SnapToGrid = 1 << 0,
        SnapToObjects = 1 << 1,
        SnapToPerpendicular = 1 << 2,
        SnapToParallel = 1 << 3,
        SnapToTangent = 1 << 4,
        UseLoupe = 1 << 5,
        NoPersistentSnapping = 1 << 6
    }
}
