/*
 * Draws a text annotation box: an optional drop shadow, a filled background, corner indicators
 * when selected, and the wrapped text. GetScreenLocation turns the annotation's stored coordinates
 * into screen coordinates. Pinned annotations are converted from logical coordinates; unpinned
 * ones are taken as pixels and clamped so the box stays on the canvas. Draw skips boxes that are
 * fully off screen, then copies text, colour, weight, style and size factor into one reused native
 * label and draws it as a column.
 */
using Common.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;

namespace Geometry.Core.UI.Objects
{
    public class AnnotationObjectEntry : GraphObjectLayerEntry
    {
        /// <summary>
        /// Shared across every Draw; its text and style are overwritten each time before drawing.
        /// </summary>
        private ITextLabel _label;
        private const double TextPaddingTop = 6;
        private const double TextPaddingLeft = 10;
        private const double TextPaddingRight = 10;
        public const float ShadowOffset = 10;
        private const double IndicatorThickness = 2;
        private const double IndicatorSize = 10;
        private const double IndicatorPadding = 4;

        public AnnotationObjectEntry (GraphObject aObject, GraphPaper aPaper) : base(aObject, null)
        {
            // The native label comes from the paper's view factory, and the base receives null as
            // its second argument.
            _label = aPaper.View.LabelFactory.newInstance ();

        }

        public override int ZOrder {
            get {
                return 10;
            }
        }

        public static Point GetScreenLocation (TextAnnotationGraphObject text, ICoordinateConverter conv)
        {
            double pixelX = text.X;
            double pixelY = 0;
            // On a y-up screen, unpinned y is mirrored against the screen height: ScreenHeight 600
            // and Y 100 give 500. Pinned y is left for the converter.
            if (conv.ScreenVerticalDirection > 0 && !text.IsPinned) {
                pixelY = conv.ScreenHeight - text.Y;
            } else {
                pixelY = text.Y;
            }
            double width = text.Width;
            double height = text.Height;
            if (text.IsPinned) {
                pixelX = conv.LogicalXToScreenRound (pixelX);
                pixelY = conv.LogicalYToScreenRound (pixelY);
            } else {
                // Make sure that the text is on the canvas and it's respective
                // of screen vertical direction
                if (pixelX < 0) {
                    // Keeps the box inside horizontally. A box wider than the screen takes the
                    // right-edge branch and gets a negative x.
                    pixelX = 0;
                } else if (pixelX + width > conv.ScreenWidth) {
                    pixelX = conv.ScreenWidth - width;
                }
                if (conv.ScreenVerticalDirection < 0)
                {
                    // On a y-down screen the location is the box's near edge, so y is clamped to 0
                    // .. ScreenHeight - height.
                    if (pixelY < 0)
                    {
                        pixelY = 0;
                    }
                    else if (pixelY + height > conv.ScreenHeight)
                    {
                        pixelY = conv.ScreenHeight - height;
                    }
                }
                else
                {
                    // On a y-up screen the location is the box's far edge, and the box spans y -
                    // height to y, so y is clamped to height .. ScreenHeight.
                    if (pixelY - height < 0)
                    {
                        pixelY = height;
                    }
                    else if (pixelY >= conv.ScreenHeight)
                    {
                        pixelY = conv.ScreenHeight;
                    }
                }
            }
            return new Point (pixelX, pixelY);
        }

        public override void Draw (IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            if (!TextObject.Visible) {
                return;
            }

            Point pos = AnnotationObjectEntry.GetScreenLocation (TextObject, aConverter);
            double pixelX = pos.X;
            double pixelY = pos.Y;

            double width = TextObject.Width;
            double height = TextObject.Height;


            if (aConverter.ScreenVerticalDirection > 0)
            {
                // Converts back to the near edge for drawing. The test below then culls any box
                // that does not overlap the screen on both axes.
                pixelY = pos.Y - height;
            }

            // Avoid drawing text that is off screen
            if (pixelX < aConverter.ScreenWidth && pixelX + width > 0 &&
                pixelY < aConverter.ScreenHeight && pixelY + height > 0) {

                // Shadow, background and indicators are drawn only when BackgroundAlpha is
                // positive; the text is drawn either way.
                if (TextObject.BackgroundAlpha > 0) {
                    if (!TextObject.IsPinned) {
                        // The shadow is black at one tenth of the background alpha, offset 10 in x
                        // and ShadowOffset against the vertical direction. Pinned boxes get no
                        // shadow.
                        aGraphics.BeginFill (0x000000, TextObject.BackgroundAlpha / 10.0);
                        aGraphics.DrawRect (pixelX + 10, pixelY - ShadowOffset * aGraphics.VerticalDirection, width, height, true);
                        aGraphics.FillPath (FillMode.Fill);
                    }
                    aGraphics.BeginFill (TextObject.BackgroundColor, TextObject.BackgroundAlpha);
                    aGraphics.DrawRect (pixelX, pixelY, width, height, true);
                    aGraphics.FillPath (FillMode.Fill);
                    
                    if (TextObject.Selected) {
                        DrawIndicators (aGraphics, aConverter, pixelX, pixelY, width, height);
                    }
                }
                
                _label.Text = TextObject.Text;
                _label.Style.Color = TextObject.TextColor;
                _label.Style.FontWeight = TextObject.Format.Bold ? FontWeight.Bold : FontWeight.Normal;
                _label.Style.FontStyle = TextObject.Format.Italic ? Common.Core.UI.FontStyle.Italic : Common.Core.UI.FontStyle.Normal;
                _label.Style.SizeFactor = TextObject.Format.SizeFactor;
                
                aGraphics.LineStyle (1, _label.Style.Color, 1, false, null, CapsStyle.Round, JointStyle.Round);

                double textAlign = -aGraphics.VerticalDirection;
                // The text starts after the left and top padding, and the column width loses both
                // side paddings: width 200 gives 180.
                aGraphics.DrawTextColumn (pixelX + TextPaddingLeft, pixelY + TextPaddingTop * textAlign,
                                         width - TextPaddingLeft - TextPaddingRight, height, _label);
            }
        }

        public override void AddedToLayer (IGraphLayer aLayer)
        {
            base.AddedToLayer (aLayer);
        }

        public override void RemovedFromLayer (IGraphLayer aLayer)
        {
            base.RemovedFromLayer (aLayer);
        }

        private TextAnnotationGraphObject TextObject {
            get {
                return this.get_object() as TextAnnotationGraphObject;
            }
        }

        /// <summary>
        /// Strokes L-shaped marks of IndicatorSize at three corners. A circle sits inside the
        /// fourth corner, whose side follows the vertical direction, and it is filled only for
        /// pinned annotations.
        /// </summary>
        private void DrawIndicators (IGraphics g, ICoordinateConverter converter, double x, double y, double width, double height) {

            uint indicatorColor;

            // Half-brightness background colour keeps the marks visible against the box.
            indicatorColor = DimColor(TextObject.BackgroundColor, 0.5f);
            g.LineStyle(IndicatorThickness, indicatorColor, 1, false, null, CapsStyle.Round, JointStyle.Round);

            // Top left corner
            g.MoveTo (x, y + IndicatorSize);
            g.LineTo (x, y, true);
            g.LineTo (x + IndicatorSize, y, true);
            g.FillPath (FillMode.Stroke);

            // Bottom left
            g.MoveTo (x, y + height - IndicatorSize);
            g.LineTo (x, y + height, true);
            g.LineTo (x + IndicatorSize, y + height, true);
            g.FillPath (FillMode.Stroke);

            // Top or Bottom right corner
            if (g.VerticalDirection < 0) {
                g.MoveTo (x + width - IndicatorSize, y + height);
                g.LineTo (x + width, y + height, true);
                g.LineTo (x + width, y + (height - IndicatorSize), true);
            } else {
                g.MoveTo (x + width - IndicatorSize, y);
                g.LineTo (x + width, y, true);
                g.LineTo (x + width, y + IndicatorSize, true);
            }
            g.FillPath (FillMode.Stroke);

            if (TextObject.IsPinned) {
                g.BeginFill (indicatorColor, 1);
            }
            // The radius is two thirds of IndicatorSize: 10 / 3 * 2 ≈ 6.67, because the constants
            // are doubles.
            double indicatorRadius = IndicatorSize/3*2;
            double indicatorY = g.VerticalDirection < 0 ? (y +indicatorRadius+ IndicatorPadding) : (y + height - indicatorRadius - IndicatorPadding);
            g.DrawCircle (x + width - indicatorRadius - IndicatorPadding, indicatorY, indicatorRadius, true);
            g.FillPath (TextObject.IsPinned ? FillMode.FillStroke : FillMode.Stroke);
        }

        private uint DimColor(uint color, float factor) {
            // Scales each 8-bit RGB channel by factor and keeps only the low 24 bits, so any alpha
            // byte is dropped. Example: 0x804020 at 0.5 gives 0x402010.
            float r = (float)(color >> 16 & 0xff);
            float g = (float)(color >> 8 & 0xff);
            float b = (float)(color & 0xff);
            r *= factor;
            g *= factor;
            b *= factor;
            return (uint) r << 16 | (uint) g << 8 | (uint) b;
        }
    }
}
