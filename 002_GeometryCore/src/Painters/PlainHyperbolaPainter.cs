/*
 * Draws a plain hyperbola object. Its stroke style is set from its width and colour, and its
 * equation is converted to screen coordinates and drawn by PainterUtils.drawPlainHyperbola across
 * the whole screen. The right and left vertices are painted afterwards with a vertex painter.
 */
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class PlainHyperbolaPainter : StrokePainterBase, IGraphObjectPainter
    {
        private readonly VertexPainter mVertexPainter;

        public PlainHyperbolaPainter( IMobileStyleManager aStyles )
            : base( aStyles )
        {
            mVertexPainter = new VertexPainter( aStyles );
        }

        public void Draw( GraphObject aObject, IGraphics aGraphics,
            ICoordinateConverter aConverter )
        {
            PlainHyperbolaGraphObject obj = aObject as PlainHyperbolaGraphObject;

            aGraphics.LineStyle( calcWidth( obj ), obj.Color, 1, false, 
                "normal", CapsStyle.Round, JointStyle.Round );

            PlainHyperbolaEquation eq = obj.Equation as PlainHyperbolaEquation;
            eq = ConverterUtils.convertPlainHyperbola(eq, aConverter as CoordinateConverter);

            // The screen's width and height bound both branches.
            PainterUtils.drawPlainHyperbola(aGraphics, eq, 0, 
                aConverter.ScreenWidth, 0, aConverter.ScreenHeight);

            mVertexPainter.Draw( obj.VertexRight, aGraphics, aConverter );
            mVertexPainter.Draw( obj.VertexLeft, aGraphics, aConverter );
        }
    }
}
