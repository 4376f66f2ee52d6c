/*
 * Three string keys naming text color, background and alpha presets.
 */
using System;

namespace Geometry.Core.UI
{
    public class GraphObjectPresetId
    {
        public static String TextColor = "textColor";
        public static String TextBackground = "textBackground";
        public static String TextAlpha = "textAlpha";
        
        public GraphObjectPresetId()
        {
        }
    }
}
