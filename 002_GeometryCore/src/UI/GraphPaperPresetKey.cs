/*
 * String keys for the graph-paper option store; each static field holds the lookup name of one
 * option.
 */
namespace Geometry.Core.UI
{
    public class GraphPaperPresetKey
    {
        public static string PolygonVertexCount = "polygonVertexCount";
        public static string ShapeColor = "shapeColor";
        /// <summary>
        /// The field names and stored strings differ here: Width maps to "strokeWidth" and Style to
        /// "strokeStyle".
        /// </summary>
        public static string Width = "strokeWidth";
        public static string Style = "strokeStyle";
        public static string PointStyle = "pointStyle";
        public static string ShowIntersections = "showIntersections";
        public static string CompassColor = "compassColor";
        public static string CompassWidth = "compassWidth";
        public static string IntersectionAngles = "intersectionAngles";
    }
}
