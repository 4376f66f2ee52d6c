/*
 * Layer object shown for a selected point or vertex. It draws the point through its painter and
 * then a selection ring whose look depends on GraphSelectionManager.Mode. When coordinates are
 * enabled and the point is moving, it also draws dotted guide lines to both axes and X and Y value
 * labels on rounded backgrounds. The labels exist only when coordinates are shown. Their text is
 * set at construction and again on each Invalidate, while their positions are worked out anew in
 * every Draw.
 */
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Style;
using Geometry.Core.UI;

using LabelPainter=Geometry.Core.Selection.LabelPainter;

namespace Geometry.Core.Selection
{
    public class PointSelectionObject: GraphLayerObjectBase
    {
        private readonly LabelPainter mLabelPainter;
        private readonly IGraphObjectPainter mPainter;
        private readonly PointGraphObject mPoint;
      /// <summary>
      /// Both labels stay null unless mbShowCoordinates is true, so any code that touches them must
      /// check that flag first.
      /// </summary>
      private readonly GraphTextLabel mXLabel;
        private readonly GraphTextLabel mYLabel;

        private readonly bool mbShowCoordinates;
        private readonly double mdAxisXPadding;
        private readonly double mdAxisYPadding;
        private readonly double mdLineWidth;
        private readonly double mdSelectionRadius;
        private readonly double mdTextPadding;

        private double _borderWidth;

        private double _radius;

        /// <summary>
        /// Distance in screen pixels from an edge; an axis this close to the edge, or beyond it,
        /// has its label pinned to that edge.
        /// </summary>
        private const double Padding = 20.0;

        private uint _borderColor;

        private uint _fillColor;

        public PointSelectionObject(PointGraphObject aPoint, IFactory<GraphTextLabel> aLabelFactory, IMobileStyleManager aStyles, bool abShowCoordinates)
        {
            mPoint = aPoint;
            mPainter = GraphObjectPainterFactory.create(mPoint, aStyles);
            // Coordinates are shown only when the caller allows them and the point has
            // coordinates.
            mbShowCoordinates = abShowCoordinates && aPoint.HasCoordinates;
            mdLineWidth = aStyles.GetNumberStyle("selection.point", "cursorWidth");
            mdTextPadding = aStyles.GetNumberStyle("selection.point", "cursorTextPadding");
            mdAxisXPadding = aStyles.GetNumberStyle("selection.point.label", "axisXPadding");
            mdAxisYPadding = aStyles.GetNumberStyle("selection.point.label", "axisYPadding");
            mdSelectionRadius = aStyles.GetNumberStyle("selection.point", "radius");
            mLabelPainter = new LabelPainter(aStyles);
            if (mbShowCoordinates)
            {
                mXLabel = aLabelFactory.newInstance();
                mXLabel.setTextPadding(mdTextPadding);
                mXLabel.Visible = true;
                mYLabel = aLabelFactory.newInstance();
                mYLabel.setTextPadding(mdTextPadding);
                mYLabel.Visible = true;
                // Must run after both labels exist, because setupLabels writes to both of them.
                setupLabels();
            }

            _borderColor = aStyles.GetColorStyle("theme.selection.point", "borderColor");
            _fillColor = aStyles.GetColorStyle("theme.selection.point", "fillColor");

            _borderWidth = aStyles.GetNumberStyle("painters.point", "selectionBorder");
            _radius = aStyles.GetNumberStyle("painters.point", "radiusSelected");
        }

		public override int ZOrder
		{
			get
			{
				// Fixed layer order value of 2 for every point selection.
				return 2;
			}
		}

        public override void AddedToLayer(IGraphLayer aLayer)
        {
            base.AddedToLayer(aLayer);
        }

        public override void RemovedFromLayer(IGraphLayer aLayer)
        {
			base.RemovedFromLayer(aLayer);
        }

        public override void Invalidate()
        {
            base.Invalidate();
            // Refreshes the label text from the point's current X and Y; the positions are updated
            // in Draw.
            if (mbShowCoordinates)
                setupLabels();
        }

        public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            double lPointX = aConverter.LogicalXToScreenRound(mPoint.X);
            double lPointY = aConverter.LogicalYToScreenRound(mPoint.Y);
            //lines
            double lAxisX = aConverter.LogicalXToScreenRound(0);
            double lAxisY = aConverter.LogicalYToScreenRound(0);
            // Guide lines and labels appear only while the point is being moved.
            if (mbShowCoordinates && mPoint.IsMoving)
            {
                mXLabel.setLocationX(mPoint.X);
                double lAxisXPos;
                // The x axis is within 20 pixels of the top or above the screen, so the X label is
                // pinned to the top edge. Its angle flips with the vertical direction.
                if (lAxisY < Padding)
                {
                    mXLabel.setLocationY(aConverter.ScreenYToLogical(0));
                    mXLabel.setAxisAngle(aGraphics.VerticalDirection < 0 ? 270 : 90);
                }
                else if (lAxisY > aConverter.ScreenHeight - Padding)
                {
                    mXLabel.setLocationY(aConverter.ScreenYToLogical(aConverter.ScreenHeight));
                    mXLabel.setAxisAngle(aGraphics.VerticalDirection < 0 ? 90 : 270);
                }
                else
                {
                    lAxisXPos = aConverter.LogicalYToScreen(0);
                    mXLabel.setLocationY(aConverter.ScreenYToLogical(lAxisXPos + mdAxisXPadding * -aGraphics.VerticalDirection));
                    mXLabel.setAxisAngle(270);
                }
                mXLabel.CommitProperties(aGraphics, aConverter);

                mYLabel.setLocationY(mPoint.Y);
                // The same edge rules apply to the y axis and the Y label, using the screen width.
                if (lAxisX < Padding)
                {
                    mYLabel.setLocationX(aConverter.ScreenXToLogical(0));
                    mYLabel.setAxisAngle(0);
                }
                else if (lAxisX > aConverter.ScreenWidth - Padding)
                {
                    mYLabel.setLocationX(aConverter.ScreenXToLogical(aConverter.ScreenWidth));
                    mYLabel.setAxisAngle(180);
                }
                else
                {
                    lAxisXPos = aConverter.LogicalXToScreen(0);
                    mYLabel.setLocationX(aConverter.ScreenXToLogical(lAxisXPos - mdAxisYPadding));
                    mYLabel.setAxisAngle(180);
                }
                mYLabel.CommitProperties(aGraphics, aConverter);

                // The axis positions are clamped to the screen so the guide lines end at the
                // visible edge. For example, an axis at x = -150 becomes 0.
                if (lAxisX < 0)
                    lAxisX = 0;
                if (lAxisX > aConverter.ScreenWidth)
                    lAxisX = aConverter.ScreenWidth;
                if (lAxisY < 0)
                    lAxisY = 0;
                if (lAxisY > aConverter.ScreenHeight)
                    lAxisY = aConverter.ScreenHeight;

                aGraphics.LineStyle(mdLineWidth, mPoint.Color, 1, false, null, CapsStyle.Round, JointStyle.Round);
                // Dotted lines run horizontally from the point to the y axis and vertically to the
                // x axis.
                PainterUtils.drawLineScreen(aGraphics, aConverter, lPointX, lPointY, lAxisX, lPointY, LineStyle.Dot);//horz
                PainterUtils.drawLineScreen(aGraphics, aConverter, lPointX, lPointY, lPointX, lAxisY, LineStyle.Dot);//vert

                // The backgrounds are painted before the labels so the text lies on top.
                drawLabelBackground(aGraphics, mXLabel);
                drawLabelBackground(aGraphics, mYLabel);

                mXLabel.Draw(aGraphics, aConverter);
                mYLabel.Draw(aGraphics, aConverter);
            }

            // The line style is set again because the guide lines and label drawing changed it.
            aGraphics.LineStyle(mdLineWidth, mPoint.Color, 1, false, null, CapsStyle.Round, JointStyle.Round);
            mPainter.Draw(mPoint, aGraphics, aConverter);

            // Momentary mode draws an outline circle of the selection radius. Persistent mode, for
            // a point not under construction, draws a filled circle in the fill color and then a
            // border circle of radius minus 1 in the border color.
            if (GraphSelectionManager.Mode == SelectionMode.Momentary)
            {
                aGraphics.LineStyle(mdLineWidth, mPoint.Color, 1, false, null, CapsStyle.Round, JointStyle.Round);
                aGraphics.DrawCircle(lPointX, lPointY, mdSelectionRadius, false);
            }
            else if (GraphSelectionManager.Mode == SelectionMode.Persistent && !mPoint.IsUnderConstruction)
            {
                aGraphics.LineStyle(_borderWidth, _fillColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
                aGraphics.BeginFill(_fillColor, 1.0);
                aGraphics.DrawCircle(lPointX, lPointY, _radius, true);
                aGraphics.FillPath(FillMode.FillStroke);

                aGraphics.LineStyle(_borderWidth, _borderColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
                aGraphics.DrawCircle(lPointX, lPointY, _radius - 1, true);
                aGraphics.FillPath(FillMode.FillStroke);
            }
        }

        private void setupLabels()
        {
            // Coordinates are formatted with FormatterUtil.formatCoordinate; this is called only
            // when the labels exist.
            mXLabel.Text = FormatterUtil.formatCoordinate(mPoint.X);
            mYLabel.Text = FormatterUtil.formatCoordinate(mPoint.Y);
        }

      private void drawLabelBackground(IGraphics aGraphics, GraphTextLabel aLabel)
        {
            // The box is built from the label's X, Y and Size, so it should be drawn after
            // CommitProperties has updated the label for this frame.
            mLabelPainter.draw(aGraphics, aLabel.X, aLabel.Y, aLabel.Size.Width, aLabel.Size.Height);
        }
    }
}
