/*
 * Strokes a closed diamond whose four vertices sit at the midpoints of the padded icon edges,
 * starting and ending at the top.
 */
namespace Geometry.UI.Controls.Icons
{
    public class RhombusIcon : ProgrammaticIcon
    {
        public RhombusIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(IconSize / 2f, BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, IconSize / 2f);
            Graphics.LineTo(IconSize / 2f, IconSize - BorderPadding);
            Graphics.LineTo(BorderPadding, IconSize / 2f);
            Graphics.LineTo(IconSize / 2f, BorderPadding);
        }
    }
}
