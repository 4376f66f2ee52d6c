/*
 * Draws an on-screen compass. Its two leg tips are stored as logical points, and on each Draw its
 * leg tops, connecting bar and buttons are laid out in screen pixels. Each leg's state chooses
 * between a needle and a pencil tip. The center state decides whether a radius number input
 * exists: setCenterState creates or removes it through UpdateRadiusControl, Draw writes the
 * current leg distance into it and places it, and values typed into it move the right leg through
 * OnRadiusChanged. Icons are loaded when the object joins a layer, and they are disposed along
 * with the radius input when it leaves.
 */
using System;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Selection;
using Geometry.Core.Style;


namespace Geometry.Core.UI.Objects
{
    public class CompassObject : GraphLayerObjectBase
    {
        /// <summary>
        /// Screen positions of the left and right leg tops, where their buttons sit; Draw
        /// recomputes them and they hold the origin-less default until the first Draw.
        /// </summary>
        private Model.Point mScreenLeft;
        private Model.Point mScreenRight;

        /// <summary>
        /// Leg tip positions in logical coordinates; Draw converts them to screen pixels every
        /// time.
        /// </summary>
        private double mdLeftLegX;
        private double mdLeftLegY;
        private double mdRightLegX;
        private double mdRightLegY;
        /// <summary>
        /// The center state is compared with RadiusLocked and RadiusUnlocked, the leg states with
        /// LegMove and LegDraw; drawButton picks an icon from whichever state it is given.
        /// </summary>
        private CompassState msCenterState;
        private CompassState msLeftLegState;
        private CompassState msRightLegState;

        /// <summary>
        /// Sizes and colors are read once from the style manager and fall back to 0 when a style is
        /// missing, so a missing size draws that part with zero extent.
        /// </summary>
        private readonly double mdLegWidth;
        private readonly double mdButtonRadius;
        private readonly double mdNeedleWidth;
        private readonly double mdNeedleHeight;
        private readonly double mdPeakWidth;
        private readonly double mdPeakHeight;
        private readonly double mdPencilHeight;
        private readonly double mdPencilWidth;

        private readonly uint mnSteelColor;
        private readonly uint mnButtonColor;
        private readonly uint mnPencilColor;

        /// <summary>
        /// Icons stay null until AddedToLayer and are reset to null in RemovedFromLayer; drawButton
        /// draws no icon while one is null.
        /// </summary>
        private INativeImage mMoveIcon;
        private INativeImage mDrawIcon;
        private INativeImage mLinkIcon;
        private INativeImage mUnlinkIcon;
        private INativeImage mResizeIcon;

        /// <summary>
        /// Exists only while the center state is RadiusUnlocked and a number control could be
        /// created.
        /// </summary>
        private INativeNumberControl _radiusInput;


        public CompassObject(IMobileStyleManager aStyles, GraphPaper paper)
        {
            mdLegWidth = aStyles.GetNumberStyle("compass", "legWidth", 0d);
            mdButtonRadius = aStyles.GetNumberStyle("compass", "buttonRadius", 0d);
            mdNeedleWidth = aStyles.GetNumberStyle("compass", "needleWidth", 0d);
            mdNeedleHeight = aStyles.GetNumberStyle("compass", "needleHeight", 0d);
            mdPeakWidth = aStyles.GetNumberStyle("compass", "peakWidth", 0d);
            mdPeakHeight = aStyles.GetNumberStyle("compass", "peakHeight", 0d);
            mdPencilHeight = aStyles.GetNumberStyle("compass", "pencilHeight", 0d);
            mdPencilWidth = aStyles.GetNumberStyle("compass", "pencilWidth", 0d);
            mnSteelColor = aStyles.GetColorStyle("theme.compass", "steelColor", 0u);
            mnButtonColor = aStyles.GetColorStyle("theme.compass", "buttonColor", 0u);
            mnPencilColor = aStyles.GetColorStyle("theme.compass", "pencilColor", 0u);

            // Legs start as needles and the radius starts locked, so no radius input is created
            // here; setCenterState is the only path that creates one.
            msLeftLegState = CompassState.LegMove;
            msRightLegState = CompassState.LegMove;
            msCenterState = CompassState.RadiusLocked;
        }

        #region IGraphLayerObject

        public override void AddedToLayer(IGraphLayer aLayer)
        {
            // The base call runs first; the icon loads below reach the view through getLayer().
            base.AddedToLayer(aLayer);
            mMoveIcon = getImage(NativeImageKind.CompassMoveIcon);
            mDrawIcon = getImage(NativeImageKind.CompassDrawIcon);
            mLinkIcon = getImage(NativeImageKind.CompassLinkIcon);
            mUnlinkIcon = getImage(NativeImageKind.CompassUnlinkIcon);
            mResizeIcon = getImage(NativeImageKind.CompassResizeIcon);
        }

        public override void RemovedFromLayer(IGraphLayer aLayer)
        {
            // The radius input is removed first, so it does not outlive the object on the view.
            RemoveRadiusInput();
            if (mMoveIcon != null)
            {
                mMoveIcon.Dispose();
            }
            if (mDrawIcon != null)
            {
                mDrawIcon.Dispose();
            }
            if (mLinkIcon != null)
            {
                mLinkIcon.Dispose();
            }
            if (mUnlinkIcon != null)
            {
                mUnlinkIcon.Dispose();
            }
            if (mResizeIcon != null)
            {
                mResizeIcon.Dispose();
            }

            // Nulling the fields keeps a later Draw from using disposed images and lets a new
            // AddedToLayer load fresh ones.
            mMoveIcon = null;
            mDrawIcon = null;
            mLinkIcon = null;
            mUnlinkIcon = null;
            mResizeIcon = null;

            base.RemovedFromLayer(aLayer);
        }

        #endregion

        #region Properties

        public double getLeftLegX()
        {
            return mdLeftLegX;
        }

        /// <summary>
        /// Each setter redraws only on a real change; moving a leg through X and then Y invalidates
        /// twice.
        /// </summary>
        public void setLeftLegX(double adValue)
        {
            if (mdLeftLegX != adValue)
            {
                mdLeftLegX = adValue;
                Invalidate();
            }
        }

        public double getLeftLegY()
        {
            return mdLeftLegY;
        }

        public void setLeftLegY(double adValue)
        {
            if (mdLeftLegY != adValue)
            {
                mdLeftLegY = adValue;
                Invalidate();
            }
        }

        public double getRightLegX()
        {
            return mdRightLegX;
        }

        public void setRightLegX(double adValue)
        {
            if (mdRightLegX != adValue)
            {
                mdRightLegX = adValue;
                Invalidate();
            }
        }

        public double getRightLegY()
        {
            return mdRightLegY;
        }

        public void setRightLegY(double adValue)
        {
            if (mdRightLegY != adValue)
            {
                mdRightLegY = adValue;
                Invalidate();
            }
        }

        public CompassState getLeftLegState()
        {
            return msLeftLegState;
        }

        public void setLeftLegState(CompassState asValue)
        {
            if (msLeftLegState != asValue)
            {
                msLeftLegState = asValue;
                Invalidate();
            }
        }

        public CompassState getRightLegState()
        {
            return msRightLegState;
        }

        public void setRightLegState(CompassState asValue)
        {
            if (msRightLegState != asValue)
            {
                msRightLegState = asValue;
                Invalidate();
            }
        }

        public CompassState getCenterState()
        {
            return msCenterState;
        }

        /// <summary>
        /// A center state change also creates or removes the radius input before the redraw.
        /// </summary>
        public void setCenterState(CompassState asValue)
        {
            if (msCenterState != asValue)
            {
                msCenterState = asValue;
                UpdateRadiusControl();
                Invalidate();
            }
        }

        /// <summary>
        /// Both return values from the most recent Draw.
        /// </summary>
        public Model.Point getScreenLeft() { return mScreenLeft; }

        public Model.Point getScreenRight() { return mScreenRight; }

        #endregion

        public override void Draw(IGraphics g, ICoordinateConverter aConverter)
        {
            double dXLeftInScreen = 0;
            double dYLeftInScreen = 0;
            dXLeftInScreen = mdLeftLegX;
            dYLeftInScreen = mdLeftLegY;
            double dXRightInScreen = mdRightLegX;
            double dYRightInScreen = mdRightLegY;

            CompassState nLeftState = getLeftLegState();
            CompassState nRightState = getRightLegState();

            // Leg tips are rounded to whole screen pixels, and every later point in Draw is built
            // from these screen values.
            dXLeftInScreen = aConverter.LogicalXToScreenRound(dXLeftInScreen);
            dYLeftInScreen = aConverter.LogicalYToScreenRound(dYLeftInScreen);
            dXRightInScreen = aConverter.LogicalXToScreenRound(dXRightInScreen);
            dYRightInScreen = aConverter.LogicalYToScreenRound(dYRightInScreen);

            // Adding a quarter turn times g.VerticalDirection makes the angle perpendicular to the
            // tip-to-tip line, giving the direction in which both legs rise from their tips; the
            // sign of VerticalDirection picks the side.
            double angle = GeometryTools.calcSegmentAngle(dXLeftInScreen, dYLeftInScreen, dXRightInScreen, dYRightInScreen);
            angle += Math.PI / 2.0 * g.VerticalDirection;

            double endX = 0, endY = 0;

            endX = dXLeftInScreen + Math.Cos(angle) * mdNeedleHeight;
            endY = dYLeftInScreen + Math.Sin(angle) * mdNeedleHeight;
            mScreenLeft = new Model.Point(endX, endY);

            // левая ножка
            if (nLeftState == CompassState.LegMove || getCenterState() == CompassState.RadiusUnlocked)
            {
                // A leg is drawn as a plain steel needle while it is in LegMove or while the
                // radius is unlocked; only a leg in another state with the radius locked gets the
                // pencil shape.
                g.LineStyle(mdNeedleWidth, mnSteelColor, 1, true, "normal", CapsStyle.None, JointStyle.Round);
                g.MoveTo(dXLeftInScreen, dYLeftInScreen);
                g.LineTo(endX, endY, false);
            }
            else
                drawPencilPoint(g, dXLeftInScreen, dYLeftInScreen, endX, endY);

            // правая ножка
            double rightEndX = 0, rightEndY = 0;
            // The right leg top uses the same angle, so both legs stay parallel.
            rightEndX = dXRightInScreen + Math.Cos(angle) * mdNeedleHeight;
            rightEndY = dYRightInScreen + Math.Sin(angle) * mdNeedleHeight;
            mScreenRight = new Model.Point(rightEndX, rightEndY);
            if (nRightState == CompassState.LegMove || getCenterState() == CompassState.RadiusUnlocked)
            {
                g.LineStyle(mdNeedleWidth, mnSteelColor, 1, true, "normal", CapsStyle.None, JointStyle.Round);
                g.MoveTo(dXRightInScreen, dYRightInScreen);
                g.LineTo(rightEndX, rightEndY, false);
            }
            else
                drawPencilPoint(g, dXRightInScreen, dYRightInScreen, rightEndX, rightEndY);

            if (_radiusInput != null)
            {
                // The distance is taken between the logical tips, so the input reads in logical
                // units, not pixels.
                _radiusInput.Value = GeometryTools.distance(getLeftLegX(), getLeftLegY(), getRightLegX(), getRightLegY());
            }

            if (_radiusInput != null)
            {
                // The dimension line runs parallel to the bar, offset past the leg tops by the
                // button radius plus five peak heights; for example, radius 20 and peak 4 put it
                // 40 pixels out. The input is then centered on its midpoint by subtracting half
                // its size.
                double buttonRadius = mdButtonRadius + mdPeakHeight * 5;
                double deltaX = Math.Cos(angle) * buttonRadius;
                double deltaY = Math.Sin(angle) * buttonRadius;
                // Arrow directions use the logical leg angle; the left one is turned by π, so the
                // two arrowheads face opposite ways.
                double segmentAngle = GeometryTools.calcSegmentAngle(mdLeftLegX, mdLeftLegY, mdRightLegX, mdRightLegY);
                double note_width = Math.Round(mdNeedleWidth / 2.0);

                g.LineStyle(note_width, mnSteelColor, 1, false, null, CapsStyle.Round, JointStyle.Round);

                g.MoveTo(endX, endY);
                g.LineTo(endX + deltaX, endY + deltaY, false);
                g.LineTo(rightEndX + deltaX, rightEndY + deltaY, false);
                g.LineTo(rightEndX, rightEndY, false);

                // draw arrow ends
                PainterUtils.drawStyledPoint(g, endX + deltaX, endY + deltaY, PointStyle.Arrow, mnSteelColor, segmentAngle - Math.PI, note_width, 1, false, 1, 0, 0);
                PainterUtils.drawStyledPoint(g, rightEndX + deltaX, rightEndY + deltaY, PointStyle.Arrow, mnSteelColor, segmentAngle, note_width, 1, false, 1, 0, 0);

                // draw the radius_input at the middle of the segment
                _radiusInput.Position = new Model.Point((endX + rightEndX) / 2 + deltaX - _radiusInput.Size.Width / 2, (endY + rightEndY) / 2 + deltaY - _radiusInput.Size.Height / 2);
            }


            // соединительная дуга
            g.LineStyle(mdLegWidth, mnSteelColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
            // The bar joins the two leg tops and is drawn before the buttons, so the buttons cover
            // its ends.
            g.MoveTo(rightEndX, rightEndY);
            g.LineTo(endX, endY, false);

            // кнопки
            drawButton(g, endX, endY, msLeftLegState);
            drawButton(g, rightEndX, rightEndY, msRightLegState);

            // The center button sits at the bar's midpoint. The peak line runs from there
            // buttonRadius plus peakHeight along the perpendicular, so peakHeight of it shows
            // beyond the button edge. The button is drawn last, over the line's start.
            double centerX = (endX + rightEndX) / 2;
            double centerY = (endY + rightEndY) / 2;
            double buttonX = centerX + Math.Cos(angle) * (mdButtonRadius + mdPeakHeight);
            double buttonY = centerY + Math.Sin(angle) * (mdButtonRadius + mdPeakHeight);
            g.LineStyle(mdPeakWidth, mnSteelColor, 1, true, "normal", CapsStyle.Round, JointStyle.Round);
            g.MoveTo(centerX, centerY);
            g.LineTo(buttonX, buttonY, false);
            drawButton(g, centerX, centerY, msCenterState);
        }

        /// <summary>
        /// Fills a pencil outline between the tip at (startX, startY) and the leg top. The outline
        /// narrows to a point at the tip and widens over mdPencilHeight to mdPencilWidth on each
        /// side, then runs straight to the top.
        /// </summary>
        private void drawPencilPoint(IGraphics aGraphics, double startX, double startY, double endX, double endY)
        {
            double angle = GeometryTools.calcSegmentAngle(startX, startY, endX, endY);
            // height and width hold the x and y of the point mdPencilHeight from the tip along the
            // leg, where the sharpened part ends and the straight sides begin.
            double height = startX + mdPencilHeight * Math.Cos(angle);
            double width = startY + mdPencilHeight * Math.Sin(angle);

            aGraphics.LineStyle(1, mnPencilColor, 1, true, "normal", CapsStyle.None, JointStyle.Round);

            aGraphics.BeginFill(mnPencilColor, 1);
            aGraphics.MoveTo(startX, startY);

            // Vertices run tip, left shoulder, left top, right top, right shoulder and back to the
            // tip; adding or subtracting a quarter turn gives the two sides.
            aGraphics.LineTo(height + mdPencilWidth * Math.Cos(angle + Math.PI / 2), width + mdPencilWidth * Math.Sin(angle + Math.PI / 2), true);
            aGraphics.LineTo(endX + mdPencilWidth * Math.Cos(angle + Math.PI / 2), endY + mdPencilWidth * Math.Sin(angle + Math.PI / 2), true);
            aGraphics.LineTo(endX + mdPencilWidth * Math.Cos(angle - Math.PI / 2), endY + mdPencilWidth * Math.Sin(angle - Math.PI / 2), true);
            aGraphics.LineTo(height + mdPencilWidth * Math.Cos(angle - Math.PI / 2), width + mdPencilWidth * Math.Sin(angle - Math.PI / 2), true);

            aGraphics.LineTo(startX, startY, true);

            aGraphics.FillPath(FillMode.Fill);

            aGraphics.LineStyle(1, mnPencilColor, 1, false, "normal", CapsStyle.Round, JointStyle.Round);
        }

        // кнопки
        private void drawButton(IGraphics aGraphics, double X, double Y, CompassState asState)
        {
            // Button centers are floored to whole pixels, and icon corners are floored again, so
            // icons land on pixel boundaries.
            X = Math.Floor(X);
            Y = Math.Floor(Y);
            // The circle gets a half-transparent fill under an opaque outline.
            aGraphics.BeginFill(mnButtonColor, 0.5);
            aGraphics.LineStyle(1, mnButtonColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
            aGraphics.DrawCircle(X, Y, mdButtonRadius, false);
            aGraphics.EndFill();

            INativeImage icon = null;

            // Any state not listed leaves icon null, and then only the circle is drawn.
            switch (asState)
            {
                case CompassState.LegMove:
                    icon = mMoveIcon;
                    break;

                case CompassState.LegDraw:
                    icon = mDrawIcon;
                    break;

                case CompassState.RadiusLocked:
                    icon = mLinkIcon;
                    break;

                case CompassState.RadiusUnlocked:
                    icon = mUnlinkIcon;
                    break;
            }

            // While the radius is unlocked, both leg buttons show the resize icon whatever their
            // own state; the center button keeps the unlink icon.
            if (asState == CompassState.LegDraw || asState == CompassState.LegMove)
            {
                if (msCenterState == CompassState.RadiusUnlocked)
                {
                    icon = mResizeIcon;
                }
            }

            if (icon != null)
            {
                double xPos = Math.Floor(X - icon.Size.Width / 2);
                double yPos = Math.Floor(Y - icon.Size.Height / 2);
                // The icon is painted by filling a rectangle path of the icon's size with the
                // image.
                aGraphics.DrawRect(xPos, yPos, icon.Size.Width, icon.Size.Height, true);
                aGraphics.FillImagePath(icon);
            }
        }

        private INativeImage getImage(NativeImageKind kind)
        {
            // Works only after the object has been added to a layer.
            return (getLayer().getPaper().View.LoadImage(kind));
        }

        private void UpdateRadiusControl()
        {
            if (getCenterState() == CompassState.RadiusUnlocked)
            {
                if (_radiusInput == null)
                {
                    // If CreateControl returns something that is not a number control, the field
                    // stays null and Draw skips the dimension line and the value updates.
                    _radiusInput = Paper.View.CreateControl(NativeControlKind.NumberInput) as INativeNumberControl;

                    if (_radiusInput != null)
                    {
                        _radiusInput.Changed += OnRadiusChanged;
                    }
                }
            } else
            {
                // Any other center state removes the input; doing so when none exists does
                // nothing.
                RemoveRadiusInput();
            }
        }

        private void RemoveRadiusInput()
        {
            if (_radiusInput != null)
            {
                // The handler is unhooked before the control is removed, and nulling the field
                // stops Draw from updating or drawing the dimension line.
                _radiusInput.Changed -= OnRadiusChanged;
                Paper.View.RemoveControl(_radiusInput);
                _radiusInput = null;
            }
        }

        /// <summary>
        /// Keeps the left leg fixed and the leg direction unchanged, moving only the right leg to
        /// the typed distance. For example, with left at (0,0), right at (3,4) and 10 typed, right
        /// moves to (6,8).
        /// </summary>
        private void OnRadiusChanged(object sender, EventArgs e)
        {
            double angle = GeometryTools.calcSegmentAngle(mdLeftLegX, mdLeftLegY, mdRightLegX, mdRightLegY);
            double radius = _radiusInput.Value;
            setRightLegX(mdLeftLegX + Math.Cos(angle) * radius);
            setRightLegY(mdLeftLegY + Math.Sin(angle) * radius);
        }
    }
}
