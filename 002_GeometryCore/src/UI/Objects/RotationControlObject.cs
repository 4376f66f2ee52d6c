/*
 * Draws a rotation dial: a center point, a radius point whose direction sets the angle, a dotted
 * line between them, tick marks every 5 degrees and a label with the current angle. initialize
 * puts the center in the middle of the screen, then resetAngle sets the dial size and places the
 * radius point to the right of the center. getAngle and the drawn ticks share mdZeroAngle as their
 * origin, so changing it turns both the scale and the readout. The angle label is a separate layer
 * object, added and removed together with this one.
 */
using System;
using Common.Core;
using Common.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Style;

// ReSharper disable once CheckNamespace
namespace Geometry.Core.UI.Objects
{
    public class RotationControlObject : GraphLayerObjectBase
    {
        private readonly GraphTextLabel mAngleLabel;
        private readonly PointGraphObject mCenterPoint;
        private readonly Selection.LabelPainter mLabelPainter;
        private readonly PointPainter mPointPainter;
        private readonly PointGraphObject mRadiusPoint;
        private readonly double mdLargeMarkSize;
        private readonly double mdSmallMarkSize;
        private readonly double mdWidth;
        private readonly uint mnColor;
        /// <summary>
        /// Origin offset in radians. getAngle subtracts it and every tick angle adds it, so the
        /// readout and the tick scale stay aligned.
        /// </summary>
        private double mdZeroAngle;
        /// <summary>
        /// Dial radius in logical units, 0 until resetAngle runs. Draw multiplies it by PixelScale
        /// to get screen pixels, so the dial size does not depend on how far the radius point is
        /// dragged.
        /// </summary>
        private float radius;

        public RotationControlObject(IMobileStyleManager aStyles, IFactory<GraphTextLabel> aLabelFactory)
        {
            mPointPainter = new PointPainter(aStyles);
            mCenterPoint = new PointGraphObject();

            mRadiusPoint = new PointGraphObject();
            mRadiusPoint.Width = 2;
            mRadiusPoint.HasCoordinates = false;

            mdWidth = aStyles.GetNumberStyle("painters.line", "thickness", 0);

            // Tick lengths reuse the ruler marker styles: size10 for long ticks, size1 for short
            // ones.
            mdLargeMarkSize = aStyles.GetNumberStyle("graph.ruler.marker", "size10", 0);
            mdSmallMarkSize = aStyles.GetNumberStyle("graph.ruler.marker", "size1", 0);

            mnColor = aStyles.GetColorStyle("theme.rotation", "color", 0);

            mCenterPoint.Color = mnColor;
            mRadiusPoint.Color = mnColor;

            mAngleLabel = aLabelFactory.newInstance();
            mAngleLabel.Visible = true;
            mLabelPainter = new Selection.LabelPainter(aStyles);
            mLabelPainter.setAlpha(1);
        }

        public override int ZOrder
        { 
            get { return 100; }
        }

        public double getZeroAngle()
        {
            return mdZeroAngle;
        }

        public void setZeroAngle(double adValue)
        {
            mdZeroAngle = adValue;
        }

        public override void AddedToLayer(IGraphLayer aLayer)
        {
            base.AddedToLayer(aLayer);
            // The label joins the same layer so the layer draws and manages it as its own object.
            aLayer.addObject(mAngleLabel);
        }

        public override void RemovedFromLayer(IGraphLayer aLayer)
        {
            // The label is removed before the base removal, the reverse of the order in
            // AddedToLayer.
            aLayer.removeObject(mAngleLabel);
            base.RemovedFromLayer(aLayer);
        }

        public void initialize(ICoordinateConverter aConverter)
        {
            // The middle of the screen is converted to logical coordinates, so the center follows
            // the current pan and zoom.
            getCenter().X = aConverter.ScreenXToLogical(aConverter.ScreenWidth/2);
            getCenter().Y = aConverter.ScreenYToLogical(aConverter.ScreenHeight/2);

            resetAngle(aConverter);
        }

       public void resetAngle(ICoordinateConverter aConverter)
       {
           // This is a quarter of the smaller screen side, in screen units divided by PixelScale.
           // For example, an 800x600 screen at PixelScale 2 gives 600/4/2 = 75, and Draw turns
           // that back into 150 pixels.
           radius = (float)(Math.Min(aConverter.ScreenWidth, aConverter.ScreenHeight) / (double)4 / aConverter.PixelScale);

           getRadiusPoint().X = getCenter().X + radius;
           getRadiusPoint().Y = getCenter().Y;
       }

        public PointGraphObject getCenter()
        {
            return mCenterPoint;
        }

        public PointGraphObject getRadiusPoint()
        {
            return mRadiusPoint;
        }

        public double getAngle()
        {
            // The raw direction from the center to the radius point, shifted by the zero offset.
            // The result is in radians; Draw converts it with toDegree for the label.
            return GeometryTools.calcSegmentAngle2(getCenter(), getRadiusPoint()) - mdZeroAngle;
        }

        public override void Draw(Painters.IGraphics aGraphics, Calc.ICoordinateConverter aConverter)
        {
            var centerX = aConverter.LogicalXToScreenRound(getCenter().X);
            var centerY = aConverter.LogicalYToScreenRound(getCenter().Y);

            var angle = GeometryTools.calcSegmentAngle2(getCenter(), getRadiusPoint());

            // Only the direction of the radius point is used here. The line end is placed at the
            // fixed dial radius, and VerticalDirection flips the sine term to match the screen's y
            // axis.
            var rad = radius*aConverter.PixelScale;
            var pointX = centerX + rad*Math.Cos(angle);
            var pointY = centerY + rad*Math.Sin(angle)*aGraphics.VerticalDirection;

            mPointPainter.Draw(getCenter(), aGraphics, aConverter);
            mPointPainter.Draw(getRadiusPoint(), aGraphics, aConverter);

            aGraphics.LineStyle(mdWidth, mnColor,1,false, null, CapsStyle.Round, JointStyle.Round);
            PainterUtils.drawLineScreen(aGraphics, aConverter, centerX, centerY, pointX, pointY, LineStyle.Dot);

            double marker = 0;
            double angle0;
            // Makes 72 ticks. Multiples of 90 get double the large size, other multiples of 10 get
            // the large size, and the rest get the small size: for example i=180 is double, i=50
            // is large and i=45 is small.
            for (int i = 0; i < 360; i += 5)
            {
                angle0 = mdZeroAngle + i*Math.PI/180;
                if (i%90 == 0)
                {
                    marker = mdLargeMarkSize*2;
                }
                else
                {
                    marker = i%10 == 0 ? mdLargeMarkSize : mdSmallMarkSize;
                }
                // Ticks run inward from the rim by the marker length. As with the radius line,
                // VerticalDirection is applied to the sine term.
                aGraphics.MoveTo(centerX + (rad - marker)*Math.Cos(angle0), centerY + (rad - marker)*Math.Sin(angle0)*aGraphics.VerticalDirection);
                aGraphics.LineTo(centerX + rad*Math.Cos(angle0), centerY + rad*Math.Sin(angle0)*aGraphics.VerticalDirection, false);
            }

            // This is a hack that works in most cases to avoid painting the text on top of the black label
            // background.
            mAngleLabel.Text = FormatterUtil.formatAngle(GeometryTools.toDegree(getAngle()));
            // The label is centered in logical coordinates halfway between the center and the
            // radius point, so it sits on the dotted line.
            double labelX = (getCenter().X + getRadiusPoint().X)/2;
            double labelY = (getCenter().Y + getRadiusPoint().Y)/2;
            mAngleLabel.setLocationX(labelX);
            mAngleLabel.setLocationY(labelY);
            mAngleLabel.setTextPadding(-mAngleLabel.Size.Width/2);
            mAngleLabel.setAxisAngle(0);
            mAngleLabel.CommitProperties(aGraphics, aConverter);
            // The background box is painted first and the label text drawn afterwards, so the text
            // lands on top of the box.
            mLabelPainter.draw(aGraphics, mAngleLabel.X,mAngleLabel.Y, mAngleLabel.Size.Width, mAngleLabel.Size.Height);
            mAngleLabel.Draw(aGraphics, aConverter);
        }
    }
}
