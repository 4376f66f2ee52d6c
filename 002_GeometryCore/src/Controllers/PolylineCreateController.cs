/*
 * Drives creation of a polyline by touch: each drag places or moves the trailing vertex, and a
 * floating finish button, made in Activate and removed in Deactivate, ends the shape.
 * startDragging grows the vertex list before the base drag logic runs, and dragTo keeps the button
 * beside the newest vertex. stopDragging shows the button once two points exist and no touch
 * remains. Because isCreationComplete always returns false, the object is completed only through
 * completeNewObject.
 */
using Geometry.Core.Edit;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Resources;
using Common.Core.Resources;
using Common.Core.UI;

namespace Geometry.Core.Controllers
{
	public class PolylineCreateController : PolygonMoveController
	{
        private INativeButtonControl finishButton;

        public PolylineCreateController() : base(GraphObjectType.Polyline)
		{
            setIsCreationModeActive(true);
		}

        private PolylineGraphObject Line
        {
            get
            {
                return getPolygon() as PolylineGraphObject;
            }
        }

        public override void Activate()
        {
            base.Activate();

            finishButton = (INativeButtonControl)Paper.View.CreateControl(NativeControlKind.FinishPolygonButton);
            // With no object under construction there is nothing to finish, so the click only
            // hides the button.
            finishButton.Clicked += delegate
                {
                    if (mObject != null)
                        completeNewObject();
                    else
                        finishButton.Visible = false;
                };
            finishButton.Visible = false;
        }

        public override void Deactivate()
        {
            Paper.View.RemoveControl(finishButton);
            finishButton = null;

            base.Deactivate();
        }

        protected override GraphObject createObject()
        {
            // A new polyline starts with a single vertex, and startDragging appends the rest.
            return new PolylineGraphObject(1);
        }

        protected override bool isCreationComplete(int aiPointsCount)
        {
            return false;
        }

        protected override void startDragging(Common.Core.CommonTouchSequence aEvent)
        {
            if (Line != null && getPointCounter() > 0)
            {
                // Adds one trailing vertex for the point about to be dragged. For example, with 2
                // points placed VertexCount becomes 3 and vertex 2 gets the Empty point style.
                Line.VertexCount = getPointCounter() + 1;
                Line.Vertices[Line.VertexCount - 1].PointStyle = PointStyle.Empty;
            }

            base.startDragging(aEvent);
            // The polygon is removed and re-added around the colour change, so it stays on the
            // paper with DefaultShapeColor.
            Paper.RemoveObject(getPolygon(), null);
            getPolygon().Color = DefaultShapeColor;
            Paper.AddObject(getPolygon());
            updateCompleteLine();
        }

        protected override void stopDragging(Common.Core.CommonTouchSequence aEvent)
        {
            // Example: with a counter of 2 and no finger down the button appears. A counter of 1,
            // or a touch still active, keeps it hidden.
            finishButton.Visible = getPointCounter() >= 2 && aEvent.ActiveTouchCount == 0;

            base.stopDragging(aEvent);
        }

        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
            base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
            updateCompleteLine();
        }
        
        protected void updateCompleteLine()
        {
            finishButton.Visible = false;
            if (getPointCounter() >= 1)
            {
                VertexGraphObject lastPoint = getPolygon().Vertices[getPointCounter()];
                double x = lastPoint.X;
                double y = lastPoint.Y;
                x = Converter.LogicalXToScreenRound(x);
                y = Converter.LogicalYToScreenRound(y);
                // Centres the button horizontally on the newest vertex, converted to screen
                // coordinates. It then shifts the button one button height along the screen's
                // vertical direction, so it sits beside the point rather than over it.
                x -= finishButton.Size.Width / 2.0;
                y += finishButton.Size.Height * Converter.ScreenVerticalDirection;
                finishButton.Position = new Point((float)x, (float)y);
            }
        }

        protected override void completeNewObject()
        {
            finishButton.Visible = false;
            base.completeNewObject();
        }
    }
}
