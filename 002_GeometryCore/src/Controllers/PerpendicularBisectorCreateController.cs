/*
 * Creates a perpendicular bisector for a line the user touches. canStartDragging snaps the touch
 * to nearby objects and goes on only when the snapped object is a line. startDragging builds a new
 * segment from that target and adds it to the paper. In one undo command, it records the addition
 * together with a perpendicular connection between the two lines. The two fields hold the pending
 * bisector and its target for one gesture and are cleared once the command is committed.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Undo;
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Transformations;
using Geometry.Core.Model.Connections;
using Common.Core;
using Common.Core.UndoRedo;

namespace Geometry.Core.Controllers
{
    public class PerpendicularBisectorCreateController : PointMoveController
    {
        private LineGraphObject mLine;
        private LineGraphObject mTargetLine;
        public PerpendicularBisectorCreateController()
        {}
        public override GraphControllerPriority Priority
        {
            get
            {
                return GraphControllerPriority.High;
            }
        }
        public override bool SnapToObjects
        {
            get
            {
                return true;
            }
        }
        protected override void handleLongTap()
        {}

        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
            {
                Point lPoint = new Point(Converter.ScreenXToLogical(aEvent.Touches[0].X), Converter.ScreenYToLogical(aEvent.Touches[0].Y));

                snapPoint(lPoint, lPoint.X, lPoint.Y);
                mTargetLine = getSnappedObject() as LineGraphObject;
                // A snap result that is not a line, or no snap at all, yields null here, so the
                // gesture is not taken.
                return mTargetLine != null;
            }
        }
      protected override bool notifyIntersectionClick(double adLocalX, double adLocalY)
        {
            return false;
        }

      protected override void notifyObjectClicked()
      {
      }

        protected override void startDragging(CommonTouchSequence aEvent)
        {
            // Captured before mLine is assigned below, so the undo and connection steps run only
            // for a line created in this call.
            bool lbNew = mLine == null;
            if(mLine == null && mTargetLine != null)
            {
                mLine = new LineGraphObject();
                List<string> llLabels = getFreeLabelNames(2, true);
                mLine.Start.Name = llLabels[0];
                mLine.End.Name = llLabels[1];
                mLine.SubType = "pbisector";
                mLine.Color = DefaultShapeColor;
                mLine.Style = DefaultStrokeStyle;
                mLine.Width = DefaultStrokeWidth;
                mLine.IsStartExtended = false;
                mLine.IsEndExtended = false;

                // The target's endpoints are copied and each is turned a quarter turn about the
                // target's midpoint. That gives a segment of the same length crossing the target
                // at right angles through its midpoint. Example: for a target from (0, 0) to (4,
                // 0), the midpoint is (2, 0) and the endpoints land on (2, -2) and (2, 2).
                mLine.Start.X = mTargetLine.Start.X;
                mLine.Start.Y = mTargetLine.Start.Y;
                mLine.End.X = mTargetLine.End.X;
                mLine.End.Y = mTargetLine.End.Y;
                RotationTransformation.rotatePoint(mLine.Start, mLine.Start.X, mLine.Start.Y, mTargetLine.MidPoint.X, mTargetLine.MidPoint.Y, Math.PI / 2);
                RotationTransformation.rotatePoint(mLine.End, mLine.End.X, mLine.End.Y, mTargetLine.MidPoint.X, mTargetLine.MidPoint.Y, Math.PI / 2);

                mObject = mLine;
                mObject.CommitChanges();
                Paper.AddObject(mObject);

                OnComplete();
            }
            base.startDragging(aEvent);
            if(lbNew)
            {
                beginUndoRedoOperation();
                recordAddObject();
                PerpendicularLinesConnection lConnection = new PerpendicularLinesConnection();
                lConnection.AddObject(mLine);
                lConnection.AddObject(mTargetLine);
                // When the target line belongs to a larger object, that top owner is also tied
                // into the connection.
                if(mTargetLine.TopOwner != mTargetLine)
                {
                    lConnection.AddObject(mTargetLine.TopOwner);
                }
                // Adding the connection as an atom of the same command lets undo remove it
                // together with the new line.
                mCommand.addAtom(new CreateGraphConnectionAtom(lConnection));
                lConnection.RecalcMetrics();

                commitUndoRedoCommand();

                // Clearing both fields lets the next gesture start a new bisector.
                mLine = null;
                mTargetLine = null;
            }
        }
    }
}
