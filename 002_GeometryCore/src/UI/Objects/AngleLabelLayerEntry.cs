/*
 * Places the label of an AngleGraphObject with AngleLabelEntryBase's bisector logic and a single
 * mark. Both recalcPosition and calcTextPosition read the vertex and handle points from the
 * entry's data object instead of the location, padding or axis-angle fields. When the screen's
 * vertical direction is positive, the two handles are swapped before the base runs, which mirrors
 * the order in which the base takes the arms.
 */
using Common.Core;
using Common.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.UI.Objects
{
    public class AngleLabelLayerEntry : AngleLabelEntryBase
    {
        public AngleLabelLayerEntry(GraphObject aOwner, GraphObject aLabel, IFactory<ITextLabel> labelFactory) : base(aOwner, aLabel, labelFactory)
        {
        }

        protected override void recalcPosition(ICoordinateConverter aConverter, double align)
        {
            // getData() must hold an AngleGraphObject here, because its points are read straight
            // away.
            AngleGraphObject ao = getData() as AngleGraphObject;
            recalcLabelPosition(aConverter, ao.AnglePoint.X, ao.AnglePoint.Y, ao.HandlePoint1.X, ao.HandlePoint1.Y, ao.HandlePoint2.X, ao.HandlePoint2.Y, 1);
        }

        protected override Point calcTextPosition(ICoordinateConverter aConverter, Size aSize, double adLeftPadding, double adRightPadding, double adTopPadding, double adBottomPadding, double adVertAlign)
        {
            AngleGraphObject ao = getData() as AngleGraphObject;
            // This never returns null, so the off-screen fallback that GraphTextLabel relies on
            // does not apply to angle labels.
            return calcAngleLabelPosition(aConverter, ao.AnglePoint.X, ao.AnglePoint.Y, ao.HandlePoint1.X, ao.HandlePoint1.Y, ao.HandlePoint2.X, ao.HandlePoint2.Y, 1, aSize);
        }

        protected override Point calcAngleLabelPosition(ICoordinateConverter aConverter, double adAnglePointX, double adAnglePointY, double adHandlePoint1X, double adHandlePoint1Y, double adHandlePoint2X, double adHandlePoint2Y, int aiMarksCount, Size aSize)
        {
            if (aConverter.ScreenVerticalDirection > 0)
            {
                // The handles are swapped so the full-turn correction in the base is taken from
                // the other arm when the y axis is flipped.
                return base.calcAngleLabelPosition(aConverter, adAnglePointX, adAnglePointY, adHandlePoint2X, adHandlePoint2Y, adHandlePoint1X, adHandlePoint1Y, aiMarksCount, aSize);
            }
            
            return base.calcAngleLabelPosition(aConverter, adAnglePointX, adAnglePointY, adHandlePoint1X, adHandlePoint1Y, adHandlePoint2X, adHandlePoint2Y, aiMarksCount, aSize);
        }
    }
}
