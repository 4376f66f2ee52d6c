namespace Geometry.Core.Painters {
    /// <summary>
    /// This enumerator defines Rendering Modes for graphics MODE
    /// </summary>
    public enum FillMode { Stroke, Fill, FillStroke };
}
