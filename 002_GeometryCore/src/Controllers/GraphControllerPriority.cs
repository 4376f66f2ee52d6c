/*
 * Ranks touch controllers. Declaration order gives High the value 0 and Default the value 2.
 */
namespace Geometry.Core.Controllers {
    public enum GraphControllerPriority {
        High,
        Medium,
        Default
    }
}
