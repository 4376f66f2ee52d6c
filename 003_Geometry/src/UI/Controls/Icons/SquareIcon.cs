/*
 * Strokes a square that fills the icon minus BorderPadding on every side, so its side is IconSize
 * − 2·BorderPadding.
 */
namespace Geometry.UI.Controls.Icons
{
    public class SquareIcon : ProgrammaticIcon
    {
        public SquareIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.DrawRect(BorderPadding,
                              BorderPadding,
                              IconSize - BorderPadding * 2,
                              IconSize - BorderPadding * 2);
        }
    }
}
