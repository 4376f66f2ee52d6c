/*
 * Decoration for a label: none or vector.
 */
namespace Geometry.Core.Model {
    public enum LabelDecoration {
        None,
        Vector
    }
}
