namespace Geometry.Core.Painters {
    public enum GraphicsFeature {
        /// <summary>
        /// Reports whether a graphics target implements the FillStroke fill mode.
        /// </summary>
        FillStrokeColors, // if it implements FillStroke fill mode
        FillText
    }
}
