/*
 * Draws two parallel strokes, a highlighted one running corner to corner inset by Width, and a
 * shorter one in Color that starts at half the icon size. Each stroke moves equal amounts in x and
 * −y, so the two are parallel.
 */
namespace Geometry.UI.Controls.Icons
{
    public class ParallelLineIcon : ProgrammaticIcon
    {
        #region implemented abstract members of ProgrammaticIcon
        protected override void Draw()
        {
            Graphics.LineStyle(Width, HighlightColor);
            Graphics.MoveTo(Width, IconSize - Width);
            Graphics.LineTo(IconSize - Width, Width, false);

            Graphics.LineStyle(Width, Color);
            Graphics.MoveTo(IconSize / 2, IconSize - Width);
            Graphics.LineTo(IconSize - Width, IconSize / 2, false);
        }

        #endregion
    }
}
