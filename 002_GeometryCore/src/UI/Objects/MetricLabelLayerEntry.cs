/*
 * Label layer entry that draws a selection frame around the label after the normal label drawing.
 * The frame appears when its object is selected and the entry is visible. Colours and border width
 * are read from the style manager once, in the constructor, with 0 passed as the fallback.
 */
using Geometry.Core.Model;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.UI;
using Common.Core.UI;
using Geometry.Core.Painters;
using Geometry.Core.Style;

namespace Geometry.Core.UI.Objects
{
    public class MetricLabelLayerEntry : LabelObjectLayerEntry
    {
        private IMobileStyleManager _styles;
        private double _borderWidth;
        private uint _borderColor;
        private uint _fillColor;

        public MetricLabelLayerEntry(GraphObject owner, GraphObject label, IFactory<ITextLabel> labelFactory, IMobileStyleManager styles) : base(owner, label, labelFactory)
        {
            _styles = styles;
            _borderColor = styles.GetColorStyle("theme.selection.point", "borderColor", 0);
            _fillColor = styles.GetColorStyle("theme.selection.point", "fillColor", 0);
            _borderWidth = styles.GetNumberStyle("painters.point", "selectionBorder", 0);
        }

        public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            base.Draw(aGraphics, aConverter);

            if (getData().Selected && Visible)
            {
                aGraphics.LineStyle(_borderWidth, _fillColor, 1, false,
                                                          null,
                                                          CapsStyle.Round,
                                                          JointStyle.Round);

                // When ScreenVerticalDirection is positive, Y is moved back by the label height so
                // the rectangles cover the label in that axis orientation.
                double y = Position.Y;
                if (aConverter.ScreenVerticalDirection > 0)
                    y -= Size.Height;
                // The first stroked path holds two fill-coloured rectangles: one on the label
                // bounds and one enlarged by 2 × border width on every side. For example, a border
                // of 2 adds 4 on each side.
                aGraphics.DrawRect(Position.X, y, Size.Width, Size.Height, false);
                aGraphics.DrawRect(Position.X - 2 * _borderWidth, y - 2 * _borderWidth, Size.Width + 4 * _borderWidth, Size.Height + 4 * _borderWidth, false);
                aGraphics.FillPath(FillMode.Stroke);

                aGraphics.LineStyle(_borderWidth, _borderColor, 1, false,
                                                          null,
                                                          CapsStyle.Round,
                                                          JointStyle.Round);
                // A border-coloured rectangle enlarged by one border width falls between the two
                // fill-coloured ones, giving a three-line frame.
                aGraphics.DrawRect(Position.X - _borderWidth, y - _borderWidth, Size.Width + 2 * _borderWidth, Size.Height + 2 * _borderWidth, false);
                aGraphics.FillPath(FillMode.Stroke);
            }
        }
    }
}
