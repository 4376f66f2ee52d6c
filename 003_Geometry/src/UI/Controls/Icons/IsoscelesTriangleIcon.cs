/*
 * Strokes a closed triangle with its apex at the top centre and its base corners at one fifth and
 * four fifths of the width, inset by BorderPadding at top and bottom.
 */
namespace Geometry.UI.Controls.Icons
{
    public class IsoscelesTriangleIcon : ProgrammaticIcon
    {
        public IsoscelesTriangleIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(IconSize / 2f, BorderPadding);
            Graphics.LineTo(IconSize / 5f, IconSize - BorderPadding);
            Graphics.LineTo(4 * IconSize / 5f, IconSize - BorderPadding);
            Graphics.LineTo(IconSize / 2f, BorderPadding);
        }
    }
}
