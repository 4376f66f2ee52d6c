/*
 * Places an angle's text label on the bisector of the angle, outside its arc marks. AddedToLayer
 * reads mark thickness, mark gap and text padding from the layer's "painters.angle" styles; these
 * stay 0 until that call. calcAngleLabelPosition converts the vertex and the two handle points to
 * screen space, averages the directions of the two arms and pushes the label out along that
 * direction. recalcLabelPosition assigns the result to Position. Subclasses supply the points and
 * can reorder the handles.
 */
using System;
using Common.Core;
using Common.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;

namespace Geometry.Core.UI.Objects
{
    public class AngleLabelEntryBase : LabelObjectLayerEntry
    {
        protected double mdMarkGap;
        protected double mdMarkThickness;
        protected double mdOffset;

        public AngleLabelEntryBase(GraphObject aOwner, GraphObject aLabel, IFactory<ITextLabel> labelFactory)
        : base(aOwner, aLabel, labelFactory)
        {
        }

        public override void AddedToLayer(IGraphLayer aLayer)
        {
            base.AddedToLayer(aLayer);
            // Each style falls back to 0 when missing, which removes that spacing from markOffset
            // and the offset.
            mdMarkThickness = aLayer.getStyles().GetNumberStyle("painters.angle", "markThickness", 0);
            mdMarkGap = aLayer.getStyles().GetNumberStyle("painters.angle", "markGap", 0);
            mdOffset = aLayer.getStyles().GetNumberStyle("painters.angle", "textPadding", 0);
        }

        public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter)
        {
            base.Draw(aGraphics, aConverter);
        }

        protected void recalcLabelPosition(ICoordinateConverter aConverter, double adAnglePointX, double adAnglePointY, double adHandlePoint1X, double adHandlePoint1Y, double adHandlePoint2X, double adHandlePoint2Y, int aiMarksCount)
        {
            Point position = calcAngleLabelPosition(aConverter, adAnglePointX, adAnglePointY, adHandlePoint1X, adHandlePoint1Y, adHandlePoint2X, adHandlePoint2Y, aiMarksCount, Size);
            Position = position;
        }

        protected virtual Point calcAngleLabelPosition(ICoordinateConverter aConverter, double adAnglePointX, double adAnglePointY, double adHandlePoint1X, double adHandlePoint1Y, double adHandlePoint2X, double adHandlePoint2Y, int aiMarksCount, Size aSize)
        {

            double screenX = aConverter.LogicalXToScreenRound(adAnglePointX);
            double screenY = aConverter.LogicalYToScreenRound(adAnglePointY);
            double hp1ScreenX = aConverter.LogicalXToScreenRound(adHandlePoint1X);
            double hp1ScreenY = aConverter.LogicalYToScreenRound(adHandlePoint1Y);
            double hp2ScreenX = aConverter.LogicalXToScreenRound(adHandlePoint2X);
            double hp2ScreenY = aConverter.LogicalYToScreenRound(adHandlePoint2Y);
            LineEquation le = GeometryTools.lineEquation(screenX, screenY, hp1ScreenX, hp1ScreenY);
            LineEquation le2 = GeometryTools.lineEquation(screenX, screenY, hp2ScreenX, hp2ScreenY);

            // Screen-space direction of each arm as seen from the vertex.
            double angleBase = GeometryTools.calcLineSegmentAngle(le, screenX, screenY, hp1ScreenX, hp1ScreenY);
            double angleSecond = GeometryTools.calcLineSegmentAngle(le2, screenX, screenY, hp2ScreenX, hp2ScreenY);

            // A full turn is added to the first arm when it is the smaller angle, so the mean lies
            // between the arms measured from the second to the first. Example: 0.1 and 6.0 become
            // 6.383 and 6.0, the mean is 6.19, and normalising gives about -0.09.
            if (angleBase < angleSecond)
            {
                angleBase += 2 * Math.PI;
            }
            double angle = (angleBase + angleSecond) / 2;

            // Normalises the bisector into (-π, π] so the branch below can test its half-plane.
            while (angle > Math.PI)
            {
                angle -= 2 * Math.PI;
            }
            while (angle < -Math.PI)
            {
                angle += 2 * Math.PI;
            }

            double additionalPadding = 0;
            double labelWidth = aSize.Width;
            double labelHeight = aSize.Height;
            double labelWidth2 = labelWidth / 2;
            double labelHeight2 = labelHeight / 2;

            if (angle >= -Math.PI / 2 && angle <= Math.PI / 2)
            {
                // Right half: the distance blends from half the width at angle 0 to half the
                // height at ±π/2. With width 40 and height 10, angle 0 gives 20 and π/2 gives 2·(5
                // - 20)·0.5 + 20 = 5.
                additionalPadding = 2 * (labelHeight2 - labelWidth2) * Math.Abs(angle) / Math.PI + labelWidth2;
            }
            else
            {
                // Left half: the same blend continued, from 5 at ±π/2 to half the width at π. With
                // width 40 and height 10, angle π gives 30 + 10 - 20 = 20.
                additionalPadding = (labelWidth - labelHeight) * (Math.Abs(angle)) / Math.PI + labelHeight - labelWidth / 2;
            }

            double offset = mdOffset;
            // Every mark beyond the first pushes the label out by one gap plus one thickness;
            // aiMarksCount 1 adds nothing.
            double markOffset = additionalPadding + (aiMarksCount - 1) * (mdMarkGap + mdMarkThickness);
            double addX, addY;
            addX = screenX + (offset + markOffset) * Math.Cos(angle);
            addY = screenY + (offset + markOffset) * Math.Sin(angle);
            // Moves from the label's centre to its corner so the box is centred on the bisector
            // point.
            addX -= labelWidth2;
            addY -= labelHeight2;

            // With a positive screen vertical direction, the full label height is added to y.
            if (aConverter.ScreenVerticalDirection > 0)
            {
                addY += aSize.Height;
            }
    
            return new Point (addX, addY);
        }
    }
}
