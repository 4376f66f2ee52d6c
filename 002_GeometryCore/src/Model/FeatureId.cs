namespace Geometry.Core.Model {
    /// <summary>
    /// Identifiers for optional geometry features supported by this or that
    /// platform.
    /// </summary>
    public enum FeatureId {
        /// <summary>
        /// Listed features are optional, so support must be checked per platform.
        /// </summary>
        PersistentSnapping,
        ParallelLines,
        PerpendicularLines,
        TangentLines,
        Midpoint,
        PersistentMeasurements
    }
}
