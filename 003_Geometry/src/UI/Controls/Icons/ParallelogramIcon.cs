/*
 * Strokes a closed parallelogram. The top edge runs from a quarter of the width to the right
 * padding and the bottom edge from the left padding to three quarters, so both edges are
 * 3·IconSize/4 − 1 long.
 */
using Geometry.Core.Painters;

namespace Geometry.UI.Controls.Icons
{
    public class ParallelogramIcon : ProgrammaticIcon
    {
        public ParallelogramIcon()
        {
        }

        protected override void Draw()
        {
            Graphics.MoveTo(IconSize / 4f, BorderPadding);
            Graphics.LineTo(IconSize - BorderPadding, BorderPadding);
            Graphics.LineTo(IconSize - IconSize / 4f, IconSize - BorderPadding);
            Graphics.LineTo(BorderPadding, IconSize - BorderPadding);
            Graphics.LineTo(IconSize / 4f, BorderPadding);
        }
    }
}
