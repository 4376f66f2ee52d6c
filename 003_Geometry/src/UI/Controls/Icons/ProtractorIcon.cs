/*
 * Draws a semicircle of radius IconSize/2 − Width on a horizontal base line, as one stroke 2·Width
 * thick. Below it, a filled bar spans the full icon width and is 3·Width tall.
 */
using System;

namespace Geometry.UI.Controls.Icons
{
    public class ProtractorIcon : ProgrammaticIcon
    {
        #region implemented abstract members of ProgrammaticIcon
        protected override void Draw()
        {
            var radius = IconSize / 2 - Width;
            var topMargin = Width * 3;
            // The base sits half a radius below the centre, raised by 2·Width, so the arc and the
            // bar fit inside the icon.
            var horzY = IconSize / 2 + radius / 2 - Width * 2;
            // background arc
            Graphics.LineStyle(Width * 2, Color, 1, false, null, Geometry.Core.Painters.CapsStyle.Square, Geometry.Core.Painters.JointStyle.Miter);
            Graphics.MoveTo(Width / 2, horzY);
            Graphics.LineTo(IconSize - Width, horzY, true);
            Graphics.AddArc(IconSize / 2, horzY, radius, 0, Math.PI, true);
            Graphics.FillPath(Geometry.Core.Painters.FillMode.Stroke);

            Graphics.BeginFill(Color);
            // The bar starts 2·Width below the base, which leaves a gap between it and the stroked
            // arc.
            Graphics.DrawRect(0, horzY + Width * 2, IconSize, topMargin, true);
            Graphics.FillPath(Geometry.Core.Painters.FillMode.Fill);


        }
        #endregion
    }
}
