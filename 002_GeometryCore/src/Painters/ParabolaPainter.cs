/*
 * Draws a parabola object, first drawing its focus through a vertex painter and its directrix
 * through a line painter when their flags are set. The curve's equation is then converted to
 * screen coordinates and sampled by PainterUtils.drawParabola across the full screen width and
 * height. The curve uses the object's colour and width with rounded caps.
 */
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class ParabolaPainter : StrokePainterBase, IGraphObjectPainter
    {
        private readonly IGraphObjectPainter mLinePainter;

        private readonly IGraphObjectPainter mPointPainter;

        public ParabolaPainter(IMobileStyleManager aStyles)
            : base(aStyles)
        {
            mPointPainter = new VertexPainter(aStyles);
            mLinePainter = new LinePainter(aStyles);
        }

        public void Draw( GraphObject aObject, IGraphics aGraphics,
            ICoordinateConverter aConverter )
        {
            ParabolaGraphObject obj = aObject as ParabolaGraphObject;
            if ( obj.ShowFocus )
            {
                mPointPainter.Draw( obj.Focus, aGraphics, aConverter );
            }
            if ( obj.ShowDirectrix )
            {
                mLinePainter.Draw( obj.Directrix, aGraphics, aConverter );
            }

            // Set after the focus and directrix painters run, so the curve uses this object's
            // style rather than whatever those painters left.
            aGraphics.LineStyle( calcWidth( obj ), obj.Color, 1, false, 
                "normal", CapsStyle.Round, JointStyle.Round );

            ParabolaEquation eq = ConverterUtils.convertParabola( obj.Equation as ParabolaEquation,
                                                                  aConverter as CoordinateConverter );
            double startX = 0;
            double endX = aConverter.ScreenWidth;

            PainterUtils.drawParabola( aGraphics, eq, startX, 
                endX, 0, aConverter.ScreenHeight);
        }
    }
}
