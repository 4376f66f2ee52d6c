/*
 * Groups object properties into styles and metrics.
 */
namespace Geometry.Core.View {
    public enum GraphObjectPropertyCategory {
        Styles, Metrics
    }
}
