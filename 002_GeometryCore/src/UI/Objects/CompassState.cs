/*
 * Compass modes, numbered explicitly: moving or drawing legs, with the radius locked or unlocked.
 */
namespace Geometry.Core.UI.Objects {
    public enum CompassState {
        LegMove = 0,
        LegDraw = 1,
        RadiusLocked = 2,
        RadiusUnlocked = 3
    }
}
