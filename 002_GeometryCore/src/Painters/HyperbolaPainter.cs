/*
 * Draws a hyperbola object. Focus points, directrices and asymptotes are drawn first when enabled,
 * through a vertex painter and a line painter, and the curve is stroked over them. The curve comes
 * from the object's HyperbolaEquation via PainterUtils.drawHyperbola over the whole screen
 * rectangle. It uses the scale, offsets and vertical direction of the concrete
 * CoordinateConverter.
 */
using System;

using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    /// <summary>
    /// Hyperbola graph object painter.
    /// </summary>
    public class HyperbolaPainter : StrokePainterBase, IGraphObjectPainter
    {
        private readonly IGraphObjectPainter mLinePainter;
        private readonly IGraphObjectPainter mPointPainter;

        public HyperbolaPainter(IMobileStyleManager aStyles)
            : base(aStyles)
        {
            // Focus points are drawn with the vertex painter; directrices and asymptotes use the
            // line painter.
            mPointPainter = 
                new VertexPainter(aStyles);
            mLinePainter =
                new LinePainter(aStyles);
        }
        /// <summary>
        /// Draws Hyperbola
        /// </summary>
        /// <param name="aObject">Object to draw</param>
        /// <param name="aGraphics">Graphics</param>
        /// <param name="aConverter">Screen logic converter</param>
        public void Draw(GraphObject aObject, IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            var lHyperbola = aObject as HyperbolaGraphObject;
            if (lHyperbola.ShowFocus)
            {
                mPointPainter.Draw(lHyperbola.FocusRight, aGraphics, aConverter);
                mPointPainter.Draw(lHyperbola.FocusLeft, aGraphics, aConverter);
            }
            if (lHyperbola.ShowDirectrix)
            {
                mLinePainter.Draw(lHyperbola.DirectrixRight, aGraphics, aConverter);
                mLinePainter.Draw(lHyperbola.DirectrixLeft, aGraphics, aConverter);
            }
            if (lHyperbola.ShowAsymptote)
            {
                mLinePainter.Draw(lHyperbola.Asymptote1, aGraphics, aConverter);
                mLinePainter.Draw(lHyperbola.Asymptote2, aGraphics, aConverter);
            }

            double s = calcWidth(lHyperbola);
            aGraphics.LineStyle(s, lHyperbola.Color, 1, false, "normal", CapsStyle.Round, JointStyle.Round);

            var equation = lHyperbola.Equation as HyperbolaEquation;

            // The converter must actually be a CoordinateConverter, because the offsets and the
            // vertical direction are read only from that type.
            var lConverter = aConverter as CoordinateConverter;

            // The Y offset passed on depends on the axis direction. With a negative
            // ScreenVerticalDirection, OffsetY is used as is. Otherwise it is mirrored as
            // ScreenHeight - OffsetY; for example, 600 - 200 gives 400.
            double logicalOffsetY = lConverter.ScreenVerticalDirection < 0 ? lConverter.OffsetY : lConverter.ScreenHeight - lConverter.OffsetY;
            // The drawing area is the full screen, from (0, 0) to ScreenWidth by ScreenHeight.
            PainterUtils.drawHyperbola(
                   aGraphics,
                   equation,
                   0, 0,
                   lConverter.ScreenWidth, lConverter.ScreenHeight,
                   lConverter.PixelScale,
                   lConverter.OffsetX, logicalOffsetY,
                   lConverter.ScreenVerticalDirection);

        }

    }
}
