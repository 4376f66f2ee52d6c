/*
 * Lets the user drag an image object on the paper with one finger, as one of the default
 * controllers. A point inside the image frame counts as a hit. Starting a drag records the image
 * origin, selects the image and opens an undo command. Each drag step sets the origin to the
 * recorded origin plus the logical drag offset. Stopping records the X and Y changes and commits
 * them, while cancelling restores the recorded origin instead.
 */
using System;
using Geometry.Core.Model;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.Controllers
{
    /// <summary>
    /// Move image object with single finger
    /// </summary>
    public class GraphImageClickController : GraphObjectDraggingController
    {
        /// <summary>
        /// Image origin at drag start; both dragTo and cancelDragging compute from it, so it must
        /// stay unchanged for the whole drag.
        /// </summary>
        private Double _originalX;
        private Double _originalY;
        /// <summary>
        /// Non-null only between a single-finger start and the matching stop or cancel; the
        /// handlers leave the image alone while it is null.
        /// </summary>
        private ImageGraphObject _image;
        /// <summary>
        /// Visual entry of the dragged image, used by UpdateObject to commit and redraw; it is not
        /// cleared when the drag ends.
        /// </summary>
        private GraphObjectLayerEntry _entry;

        public GraphImageClickController() : base(GraphObjectType.Image)
        {
        }

        public override GraphControllerPriority Priority
        {
            get { return GraphControllerPriority.Medium; }
        }

        protected override bool canStartDraggingObject(GraphObject aObject)
        {
            if (!base.canStartDraggingObject(aObject))
                return false;
            // An already selected image can be dragged at once, with a delay of 0; an unselected
            // one gets a delay of 500.
            miDragStartDelay = aObject.Selected ? 0 : 500;
            return true;
        }

        protected override bool hitTestLayerObject(GraphObjectLayerEntry aObject, Double x, Double y, Point aObjectPoint)
        {
            return base.hitTestLayerObject(aObject, x, y, aObjectPoint);
        }

        protected override bool hitTestObject(GraphObject aObject, Double x, Double y, Point aObjectPoint)
        {
            var image_ = aObject as ImageGraphObject;

            // The hit test uses the image frame only; when a point is requested, it receives the
            // raw touch coordinates rather than a snapped point.
            if (image_ != null && image_.Frame.Contains(x, y))
            {
                if (aObjectPoint != null) {
                  aObjectPoint.X = x;
                  aObjectPoint.Y = y;
                }

                return true;
            }

            return false;
        }

        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            base.startDraggingObject(aObject, aEvent);
            _image = aEvent.ActiveTouchCount == 1 ? aObject as ImageGraphObject : null;
            // Only a single-finger start captures the image state and opens an undo command; with
            // more fingers _image is left null and no undo command is opened here.
            if (_image != null)
            {
                _entry = Paper.findVisualEntry(aObject);

                _originalX = _image.Origin.X;
                _originalY = _image.Origin.Y;
                _image.Selected = true;
                // Redraw now so the selection shows before the first move arrives.
                UpdateObject();
                startUndoRedoCommand();
            }
        }

        private void UpdateObject()
        {
            if (_entry != null) {
                _entry.CommitProperties(Paper.Converter);
                _entry.Draw(null, Paper.Converter);
            }
        }

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            if (_image != null)
            {
                _image.Selected = false;
                // Each coordinate is recorded on its own, from the start value to the final one,
                // before the command is committed.
                recordUndoRedoChange(_image.Origin, "X", _originalX, _image.Origin.X, _image);
                recordUndoRedoChange(_image.Origin, "Y", _originalY, _image.Origin.Y, _image);
                commitUndoRedoCommand();
                UpdateObject();
                _image = null;
            }

            base.stopDragging(aEvent);
        }

        protected override void cancelDragging(CommonTouchSequence aEvent)
        {
            if (_image != null)
            {
                _image.Selected = false;
                // Cancel writes the start origin back directly and records nothing for undo.
                _image.Origin.X = _originalX;
                _image.Origin.Y = _originalY;
                _image.CommitChanges();

                UpdateObject();
                _image = null;
            }
            
            base.cancelDragging(aEvent);
        }

        protected override void dragTo(Double adScreenX, Double adScreenY, Double adLogicalX, Double adLogicalY)
        {
            base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);

            if (_image != null)
            {
                // The offset is taken from the drag start, not the last step: start origin (10,
                // 5), drag start (2, 2) and current point (5, 1) give origin (13, 4).
                _image.Origin.X = _originalX + adLogicalX - getDragStartXLogical();
                _image.Origin.Y = _originalY + adLogicalY - getDragStartYLogical();
                _image.CommitChanges();
            }

            UpdateObject();
        }

        protected override Double hitTouchDistance(GraphObject aObject, GraphObject aNewObject, CommonTouchSequence aEvent, Point aPoint)
        {
            // The touch hit distance is twice the base hit distance, whatever the object or touch.
            return getHitDistance() * 2;
        }

        protected override bool getIsLongTapEnabled()
        {
            return false;
        }
    }
}
