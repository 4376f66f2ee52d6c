namespace Geometry.Core.Edit
{
    /// <summary>
    ///   Types of options in graph objects.
    /// </summary>
    public class GraphPropertyId
    {
        /// <summary>
        /// Large values so the shared ids never clash with each handler's small local ids.
        /// </summary>
        public const int Width  = 1111;
        public const int Style  = 1112;
    }
}
