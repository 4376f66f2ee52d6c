/*
 * Where a layer sits in the stack, with Undefined as the zero default.
 */
namespace Geometry.Core.Model {
    public enum GraphLayerLocation {
        Undefined,
        Bottom,
        AboveGrid,
        Top
    }
}
