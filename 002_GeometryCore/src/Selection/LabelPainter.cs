/*
 * Paints the rounded background box behind a coordinate label. It grows the label rectangle by
 * horizontal and vertical padding, rounds each value to whole pixels, fills the box with the start
 * color and outlines it at 0.5 width in the end color. Padding, corner radius and colors come from
 * the styles; the alpha starts at 0.8 and can be read or set.
 */
using Geometry.Core.Painters;
using Geometry.Core.Style;

namespace Geometry.Core.Selection
{
    public class LabelPainter
    {
        private readonly double mdSelectionCornerCurvature;
        private readonly double mdTextBkHorzPadding;
        private readonly double mdTextBkVertPadding;

        private uint mnBackgroundStartColor;
        private uint mnBackgroundEndColor;
        private double mdAlpha;

        public LabelPainter(IMobileStyleManager aStyles)
        {
            mdTextBkHorzPadding = aStyles.GetNumberStyle("selection.point.label", "horzPadding");
            mdTextBkVertPadding = aStyles.GetNumberStyle("selection.point.label", "vertPadding");
            mdSelectionCornerCurvature = aStyles.GetNumberStyle("selection.point.label", "cornerRadius");
            mnBackgroundStartColor = aStyles.GetColorStyle("theme.selection.point.label", "backgroundStartColor");
            mnBackgroundEndColor = aStyles.GetColorStyle("theme.selection.point.label", "backgroundEndColor");
            mdAlpha = 0.8f;
        }

        public double getAlpha()
        {
            return mdAlpha;
        }

        public void setAlpha(double adValue)
        {
            mdAlpha = adValue;
        }

        public void draw(IGraphics aGraphics, double x, double y, double width, double height)
        {
            double lFillX = System.Math.Round(x - mdTextBkHorzPadding);
            // The vertical shift follows VerticalDirection. For y = 50, padding 3 and direction -1
            // the box starts at 47; with direction 1 it starts at 53.
            double lFillY = System.Math.Round(y - mdTextBkVertPadding * -aGraphics.VerticalDirection);
            // Padding is added on both sides: a label 40 wide with horizontal padding 4 gives a
            // box 48 wide.
            double lFillCX = System.Math.Round(width + 2 * mdTextBkHorzPadding);
            double lFillCY = System.Math.Round(height + 2 * mdTextBkVertPadding);
            aGraphics.LineStyle(0.5, mnBackgroundEndColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
            // The fill is drawn at opacity 1.0.
            aGraphics.BeginFill(mnBackgroundStartColor, 1.0);
            // Half of the cornerRadius style is passed as the corner value.
            aGraphics.DrawRoundRect(lFillX, lFillY, lFillCX, lFillCY, mdSelectionCornerCurvature / 2, true);
            aGraphics.FillPath(FillMode.FillStroke);
        }
    }
}
