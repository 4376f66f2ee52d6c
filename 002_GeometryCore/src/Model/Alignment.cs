namespace Geometry.Core.Model {
    /// <summary>
    /// This enumerator defines the alignment for an appropriate graph object 
    /// </summary>
    public enum Alignment {
        Left,
        Top,
        Right,
        Bottom,
        /// <summary>
        /// Center and Middle are separate values alongside the horizontal and vertical edges.
        /// </summary>
        Center,
        Middle
    };
}
