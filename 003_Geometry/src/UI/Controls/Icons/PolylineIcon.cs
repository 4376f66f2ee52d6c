/*
 * Draws an open zigzag of three connected segments through four points: from (Width, Width) to x =
 * IconSize/3, to x = 2·IconSize/3, and ending at mid-height inset by Width.
 */
namespace Geometry.UI.Controls.Icons
{
    public class PolylineIcon : ProgrammaticIcon
    {
        #region implemented abstract members of ProgrammaticIcon
        protected override void Draw()
        {
            Graphics.MoveTo(Width, Width);
            Graphics.LineTo(IconSize / 3, IconSize - Width, false);
            Graphics.LineTo(2 * IconSize / 3, Width, false);
            Graphics.LineTo(IconSize - Width, IconSize / 2, false);
        }
        #endregion

    }
}
