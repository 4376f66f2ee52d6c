/*
 * Scales objects about a movable center point by the ratio of the finger's distances from that
 * center. Activate puts the center on the paper as a tool object and builds an
 * EnlargeTransformation around it, plus a text label and a control object. When mObject is null,
 * startDraggingObject collects and prepares the input objects, and dragTo applies a rounded factor
 * live. stopDragging turns the result into undo data, and cancelDragging reapplies factor 1.
 * Deactivate removes the center.
 */
using Common.Core;
using Common.Core.Resources;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.Transformations;
using Geometry.Core.UI.Objects;
using System.Collections.Generic;

namespace Geometry.Core.Controllers
{
    public class EnlargeToolController : PointMoveController
    {
        /// <summary>
        /// Created in Activate and removed in Deactivate.
        /// </summary>
        private PointGraphObject mCenter;
        private EnlargeControlObject mControl;
        private FilledTextLabel mLabel;
        /// <summary>
        /// Objects gathered at drag start for scaling; null when the drag began with mObject set.
        /// </summary>
        private List<GraphObject> mObjects;
        private EnlargeTransformation mTransformation;

        public EnlargeToolController()
        {
        }

        public override GraphControllerPriority Priority
        {
            get { return GraphControllerPriority.High; }
        }

        public override void Activate()
        {
            base.Activate();

            // Screen position of the logical origin, used only to test whether the origin is
            // visible.
            double x = Converter.LogicalXToScreenRound(0);
            double y = Converter.LogicalYToScreenRound(0);

            mCenter = new PointGraphObject();
            mCenter.Name = ResourceManager.Instance.getString(CoreBundles.Text, CoreResourceId.LbCenter);

            //center inside the visible area, so tool can be toggled/created
            if ((x < 0) || (x >= Converter.ScreenWidth) || (y < 0) || (y >= Converter.ScreenHeight))
            {
                // When the origin is off screen, the center goes to the screen middle, converted
                // to logical coordinates and rounded to whole units.
                x = Converter.ScreenXToLogical(Converter.ScreenWidth/2);
                y = Converter.ScreenYToLogical(Converter.ScreenHeight/2);
                x = System.Math.Round(x);
                y = System.Math.Round(y);
            }
            else
            {
                // When the origin is visible, the center sits exactly on it.
                x = 0;
                y = 0;
            }

            mCenter.X = x;
            mCenter.Y = y;
            mCenter.ShowCoordinates = false;
            mCenter.Label.AxisAngle = 270;
            mCenter.Width = 2;
            mCenter.IsToolObject = true;
            Paper.AddObject(mCenter);
            mCenter.Color = Paper.Styles.GetColorStyle("theme.reflection", "color");
            mCenter.CommitChanges();
            Paper.InvalidateObject(mCenter);

            mTransformation = new EnlargeTransformation(mCenter);
            // The cast yields null when CustomSettings is not a TransformationCustomSettings.
            mTransformation.Settings = CustomSettings as TransformationCustomSettings;

            mLabel = new FilledTextLabel(Paper.Styles, Paper.RuleLabelFactory);
            mLabel.getBaseLabel().setAxisAngle(90);
            mLabel.getBaseLabel().setTextPadding(Paper.Styles.GetNumberStyle("graph.loupe", "touchOffset", 0));
            mControl = new EnlargeControlObject(mCenter, Paper.RuleLabelFactory, Paper.Styles);
        }

        public override object CustomSettings
        {
            set
            {
                base.CustomSettings = value;
                // Before Activate there is no transformation; Activate reads CustomSettings
                // itself.
                if (mTransformation != null)
                {
                    mTransformation.Settings = CustomSettings as TransformationCustomSettings;
                }
            }
        }

        public override void Deactivate()
        {
            if (mCenter != null)
            {
                Paper.RemoveObject(mCenter, null);
                mCenter = null;
            }
            base.Deactivate();
        }

        protected override void notifyObjectClicked()
        {
            //don't notify observers, otherwise main graph tool will reactivate
        }

        // don't record undo/redo changes. Point is needed for graph objects created with this tool
        protected override void recordObjectUndoRedoChange()
        {
        }

        // don't persistent snapping for center point - center is attached to origin
        protected override bool isPersistentSnappingEnabled(PointGraphObject aPoint)
        {
            return false;
        }

        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
            if (base.canStartDragging(aEvent))
            {
                return true;
            }

            return true;
        }

        protected override void startDragging(CommonTouchSequence aEvent)
        {
            base.startDragging(aEvent);
        }

        protected override bool canStartDraggingObject(GraphObject aObject)
        {
            return true;
        }

        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            base.startDraggingObject(aObject, aEvent);

            // Reset on each drag so objects from a previous drag are not transformed.
            mObjects = null;
            if (mObject == null)
            {
                // Objects are collected and prepared once per drag, and the label starts showing
                // factor 1.
                mObjects = mTransformation.GetAllInputObjects(Paper);
                mTransformation.Prepare(mObjects);

                Paper.AddItem(mLabel);
                mLabel.getBaseLabel().setLocationX(getDragStartXLogical());
                mLabel.getBaseLabel().setLocationY(getDragStartYLogical());
                mLabel.getBaseLabel().Text = formatScaleFactor(1);
                mLabel.Invalidate();
            }

            Paper.AddItem(mControl);
            mControl.getStart().X = getDragStartXLogical();
            mControl.getStart().Y = getDragStartYLogical();
            mControl.getEnd().X = mControl.getStart().X;
            mControl.getEnd().Y = mControl.getStart().Y;
            // The control is hidden while the center itself is dragged.
            mControl.setVisible(getPoint() != mCenter);
        }

        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
            base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);

            double dFactorRounded = 1;
            if (mObject == null)
            {
                // The factor is the current distance from the center divided by the start
                // distance; a start on the center (distance 0) keeps factor 1.
                var dx2 = GeometryTools.distance(mCenter.X, mCenter.Y, getDragStartXLogical(), getDragStartYLogical());
                if (!GeometryTools.compareNumbers(dx2, 0))
                {
                    var dx1 = GeometryTools.distance(mCenter.X, mCenter.Y, adLogicalX, adLogicalY);

                    dFactorRounded = dx1/dx2;

                    // Truncates to a multiple of 0.05: start distance 4 and current 6.3 give
                    // 1.575, then 157.5 / 5 → 31, then 155, so 1.55.
                    var _dFactorRounded = (int) ((dFactorRounded*100)/5);
                    _dFactorRounded = _dFactorRounded*5;
                    dFactorRounded = _dFactorRounded/100.0;

                    // A factor that truncates to 0 (below 0.05) is skipped, leaving the last
                    // applied scale and label.
                    if (!GeometryTools.compareNumbers(dFactorRounded, 0))
                    {
                        mLabel.getBaseLabel().setLocationX(adLogicalX);
                        mLabel.getBaseLabel().setLocationY(adLogicalY);
                        mLabel.getBaseLabel().Text = formatScaleFactor(dFactorRounded);
                        mLabel.Invalidate();

                        if (mObjects != null)
                        {
                            // Each call passes the total factor since drag start, and
                            // cancelDragging passes 1 for the same objects.
                            mTransformation.Transform(Paper, mObjects, dFactorRounded);
                        }
                    }
                }
            }
            // The control line follows the finger even when no scaling happens.
            mControl.getEnd().X = adLogicalX;
            mControl.getEnd().Y = adLogicalY;
            mControl.Invalidate();
        }

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            base.stopDragging(aEvent);

            Paper.RemoveItem(mLabel);
            Paper.RemoveItem(mControl);
            mTransformation.CreateUndoRedo(Paper);
        }

        protected override void cancelDragging(CommonTouchSequence aEvent)
        {
            base.cancelDragging(aEvent);

            Paper.RemoveItem(mLabel);
            Paper.RemoveItem(mControl);
            if (mObjects != null)
            {
                // Factor 1 returns the objects to their prepared state.
                mTransformation.Transform(Paper, mObjects, 1);
            }
        }

        private string formatScaleFactor(double adFactor)
        {
            return ResourceManager.Instance.getString(CoreBundles.Text, CoreResourceId.LbScaleFactor, FormatterUtil.formatMetric(adFactor));
        }
    }

}
