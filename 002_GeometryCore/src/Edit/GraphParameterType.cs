/*
 * Editable graph parameters, numbered explicitly from 100 upward.
 */
namespace Geometry.Core.Edit {
    public enum GraphParameterType {
        LINE_STYLE = 100,
        LINE_THICKNESS = 101,
        POINT_STYLE = 102
    }
}
