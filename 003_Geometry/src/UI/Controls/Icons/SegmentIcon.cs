/*
 * Fills two endpoint dots of radius Width, with centres inset 2·Width from the bottom-left and
 * top-right corners, then strokes the segment between those centres. Each dot has its own
 * BeginFill/EndFill pair.
 */
namespace Geometry.UI.Controls.Icons
{
    public class SegmentIcon : ProgrammaticIcon
    {
        public SegmentIcon()
        {
        }

        protected override void Draw()
        {
            float r = Width;
            Graphics.BeginFill(Color);
            Graphics.DrawCircle(r + Width, IconSize - r - Width, r);
            Graphics.EndFill();

            Graphics.BeginFill(Color);
            Graphics.DrawCircle(IconSize - Width - r, r + Width, r);
            Graphics.EndFill();

            Graphics.MoveTo(r + Width, IconSize - r - Width);
            Graphics.LineTo(IconSize - Width - r, Width + r);
        }
    }
}
