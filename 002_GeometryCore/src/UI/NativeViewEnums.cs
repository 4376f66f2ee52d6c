/*
 * Kinds of native control that INativeView.CreateControl can make, and the built-in images
 * LoadImage can return, such as compass and ruler icons.
 */
namespace Geometry.Core.UI {
    public enum NativeControlKind {
        FinishPolygonButton,
        VertexControl,
        FlipButton,
        MeasurementsView,
        Image,
        Loupe,
        NumberInput
    }

    public enum NativeImageKind {
        CompassMoveIcon,
        CompassDrawIcon,
        CompassLinkIcon,
        CompassUnlinkIcon,
        CompassResizeIcon,
        RulerHorz,
        RulerVert,
        IconHandMale,
        IconHandFemale,
        AddNoteImage
    }
}
