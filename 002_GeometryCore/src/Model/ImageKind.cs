/*
 * Kind of an image object, numbered explicitly with Undefined as zero.
 */
namespace Geometry.Core.Model {
    public enum ImageKind {
        Undefined = 0,
        Image = 1,
        Map = 2
    }
}
