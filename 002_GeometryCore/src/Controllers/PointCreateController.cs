/*
 * Places a new point where the user touches and lets the same touch drag it before it is kept.
 * startDragging creates and snaps the point, adds it to the paper and records the addition for
 * undo. cancelDragging takes the point off the paper again. finalizeDragging announces it as a new
 * object before the base class ends the drag, and then the tool reports completion.
 */
using Common.Core;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers
{
    public class PointCreateController : PointMoveController
    {
        public PointCreateController()
        {
            // Zero start delay, so the drag and the point creation begin right at the touch.
            miDragStartDelay = 0;
        }
        public override GraphControllerPriority Priority
        {
            get
            {
                return GraphControllerPriority.High;
            }
        }

        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
            // Any touch starts a drag, so every tap places a point.
            return true;
        }
        protected override void startDragging(CommonTouchSequence aEvent)
        {
            setPoint(new PointGraphObject());
            Point lPoint = new Point(Converter.ScreenXToLogical(aEvent.Touches[0].X), Converter.ScreenYToLogical(aEvent.Touches[0].Y));
            // The touch is snapped first, so the point is created at the snapped position rather
            // than the raw touch.
            snapPoint(lPoint, lPoint.X, lPoint.Y);
            getPoint().X = lPoint.X;
            getPoint().Y = lPoint.Y;
            getPoint().Name = getFreeLabelNames(1, true)[0];
            getPoint().Label.AxisAngle = 270;
            getPoint().Color = DefaultShapeColor;
            getPoint().ShowCoordinates = false;
            mObject = getPoint();
            // The point is on the paper before the base drag starts, and the addition is recorded
            // afterwards.
            Paper.AddObject(getPoint());
            base.startDragging(aEvent);
            recordAddObject();
        }
        protected override void cancelDragging(CommonTouchSequence aEvent)
        {
            base.cancelDragging(aEvent);
            if (getPoint() != null)
            {
                // A cancelled drag removes the point and clears it, so finalizeDragging does not
                // announce it.
                Paper.RemoveObject(getPoint(), null);
                setPoint(null);
            }
        }

        protected override void notifyObjectClicked()
        {
        }

        protected override void finalizeDragging()
        {
            if (getPoint() != null)
            {
                Paper.OnNewObject(mObject);
            }
            base.finalizeDragging();
            OnComplete();
        }

    }
}
