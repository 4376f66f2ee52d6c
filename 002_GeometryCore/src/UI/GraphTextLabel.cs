/*
 * Places a text label beside a logical point on the graph paper and draws it there. The location,
 * text, padding and axis-angle setters only mark the position as stale. Draw calls
 * CommitProperties, which measures the text once and then recomputes the screen position through
 * recalcPosition and calcTextPosition. The axis angle picks one of eight compass sides around the
 * point, and subclasses override recalcPosition or calcTextPosition to place the label
 * differently. Changes that only affect appearance tell the owning layer to repaint through
 * invalidateDisplayList.
 */
using Common.Core;
using Common.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;

namespace Geometry.Core.UI
{
    public class GraphTextLabel : IGraphLayerObject
    {

        // Values given to setAxisAngle() that choose on which side of the location the text is placed
        // see calcTextPosition()

        // displayed text should go right
        public const double EAST = 0;
        // displayed text should go top-right
        public const double NORTH_EAST = 45;
        // displayed text should go up
        public const double NORTH = 90;
        // displayed text should go top-left
        public const double NORTH_WEST = 135;
        // displayed text should go left
        public const double WEST = 180;
        // displayed text should go bottom-left
        public const double WEST_SOUTH = 225;
        // displayed text should go down
        public const double SOUTH = 270;
        // displayed text should go bottom-right
        public const double SOUTH_EAST = 315;

        private IGraphLayer mLayer;
        /// <summary>
        /// Set by every setter that can move the text and cleared in CommitProperties when the
        /// position is recomputed.
        /// </summary>
        private bool mbPositionChanged;
        /// <summary>
        /// Expected to be one of the compass constants above; any other value matches no branch in
        /// calcTextPosition, which leaves both coordinates at 0.
        /// </summary>
        private double mdAngle;
        protected ITextLabel nativeLabel;
        /// <summary>
        /// Screen coordinates passed to DrawText.
        /// </summary>
        private Point position = new Point(0.0, 0.0);
        /// <summary>
        /// A single reused result object for calcTextPosition and the off-screen fallback. position
        /// may be this same instance, so its X and Y change on the next calculation.
        /// </summary>
        private Point _cachedPoint = new Point(0.0, 0.0);
        private double mdLocationX;
        private double mdLocationY;
        private double mdTextPadding;

        public GraphTextLabel(IFactory<ITextLabel> labelFactory) {
            // Default gap, in screen units, between the location and the text on all four sides.
            mdTextPadding = 2.0;
            nativeLabel = labelFactory.newInstance();
            this.Visible = true;
        }

        public bool Visible { get; set; }

        public double X {
            get { return position.X; }
        }

        public double Y {
            get { return position.Y; }
        }

        public Point Position {
            get { return position; }
            set
            {
                position = value;
                // This does not clear mbPositionChanged, so a pending recalculation in
                // CommitProperties overwrites a value set here.
                invalidateDisplayList();
            }
        }

        public Size Size {
            get { return nativeLabel.MeasuredSize; }
        }
            
        virtual public void Invalidate() {
            mbPositionChanged = true;
            invalidateDisplayList();
        }
            
        public string Text {
            get { return nativeLabel.Text; }
            set {
                // Only an actual change marks the position stale, because the measured size and
                // centring depend on the text.
                if (nativeLabel.Text != value) {
                    nativeLabel.Text = value;
                    mbPositionChanged = true;
                }
            }
        }

        public uint TextColor {
            get { return nativeLabel.Style.Color; }
            set {
                // The style is read, changed and assigned back so the native label receives the
                // new colour through its Style setter.
                TextLabelStyle style = nativeLabel.Style;
                if (style.Color != value)
                {
                    style.Color = value;
                    nativeLabel.Style = style;
                    invalidateDisplayList();
                }
            }
        }

        virtual public void CommitProperties(ICoordinateConverter aConverter) {            
            // void
        }

        virtual public void CommitProperties(IGraphics aGraphics, ICoordinateConverter aConverter) {
            // While the paper renders fast, measuring and positioning are skipped.
            // mbPositionChanged stays set, so the next normal pass catches up.
            if (this.getLayer() != null && this.getLayer().getPaper().UseFastRendering)
            {
                // don't calculate any labels during the movement
                return;
            }
            
            if (!nativeLabel.IsMeasured) {
                // Measured only once until the native label reports itself unmeasured, because
                // recalcPosition needs MeasuredSize.
                nativeLabel.MeasuredSize = aGraphics.MeasureText(nativeLabel);
            }

            if (mbPositionChanged) {
                mbPositionChanged = false;
                // Empty text is not positioned, but the stale flag has already been cleared.
                if (Text != string.Empty) {
                    // The negated vertical direction of the surface becomes the align factor,
                    // which calcTextPosition multiplies into every vertical offset to flip it
                    // between y-up and y-down surfaces.
                    recalcPosition(aConverter, (-aGraphics.VerticalDirection));
                }
            }
        }

        virtual public void Draw(IGraphics aGraphics, ICoordinateConverter aConverter) {
            if (this.Visible) {
                CommitProperties(aGraphics, aConverter);
                if (position != null) {
                    aGraphics.DrawText(position.X, position.Y, nativeLabel);
                }
            }
        }

        virtual public void AddedToLayer(IGraphLayer aLayer) {
            mLayer = aLayer;
        }

        virtual public void RemovedFromLayer(IGraphLayer aLayer) {
            // Detaches only from the layer it is attached to; removal from any other layer leaves
            // mLayer unchanged.
            if (mLayer == aLayer) {
                mLayer = null;
            }
        }

        virtual public int ZOrder {
            get {
                return 1;
            }
        }

        public double getTextPadding() {
            return mdTextPadding;
        }

        public void setTextPadding(double adValue) {
            if (mdTextPadding != adValue) {
                mdTextPadding = adValue;
                mbPositionChanged = true;
            }
        }

        public double getLocationX() {
            return mdLocationX;
        }

        public void setLocationX(double adValue) {
            if (mdLocationX != adValue) {
                mdLocationX = adValue;
                mbPositionChanged = true;
            }
        }

        public double getLocationY() {
            return mdLocationY;
        }

        public void setLocationY(double adValue) {
            if (mdLocationY != adValue) {
                mdLocationY = adValue;
                mbPositionChanged = true;
            }
        }

        public double getAxisAngle() {
            return mdAngle;
        }

        public void setAxisAngle(double adValue) {
            if (mdAngle != adValue) {
                mdAngle = adValue;
                mbPositionChanged = true;
            }
        }


        public void moveTo(double x, double y) {
            // Both coordinates are updated together, with one stale mark, and only when either
            // coordinate differs.
            if (mdLocationX != x || mdLocationY != y) {
                mdLocationX = x;
                mdLocationY = y;
                mbPositionChanged = true;
            }
        }

        protected IGraphLayer getLayer() {
            return mLayer;
        }

        virtual protected void invalidateDisplayList() {
            // Before AddedToLayer there is no layer, so invalidation does nothing.
            if (mLayer != null) {
                mLayer.invalidateProperties();
            }
        }
            
        virtual protected void recalcPosition(ICoordinateConverter aConverter, double align) {
            Point positionResult = calcTextPosition(aConverter, nativeLabel.MeasuredSize, mdTextPadding, mdTextPadding, mdTextPadding, mdTextPadding, align);
            // A null result means the location is off screen.
            if (positionResult != null) {
                position = positionResult;
            } else {
                // The text is parked at (ScreenWidth, ScreenHeight), and the stale flag is set
                // again so the next commit tries once more.
                _cachedPoint.X = aConverter.ScreenWidth;
                _cachedPoint.Y = aConverter.ScreenHeight;
                position = _cachedPoint;
                mbPositionChanged = true;
            }
                
        }

        /// Calculates the position of where the text should be drawn
        ///
        /// @param aConverter
        /// @param aSize
        /// @param adLeftPadding
        /// @param adRightPadding
        /// @param adTopPadding
        /// @param adBottomPadding
        /// @param adVertAlign - vertical direction factor of the text
        /// @return null if the location is not visible
        virtual protected Point calcTextPosition(ICoordinateConverter aConverter, Common.Core.UI.Size aSize, double adLeftPadding, double adRightPadding, double adTopPadding, double adBottomPadding, double adVertAlign) {
                
            // The logical location is converted to rounded screen coordinates, which all the
            // offsets below are added to.
            double xPos = aConverter.LogicalXToScreenRound(getLocationX());
            double yPos = aConverter.LogicalYToScreenRound(getLocationY());
                
            double tWidth = aSize.Width;
            double tHeight = aSize.Height;
                
            double posX = 0.0;
            double posY = 0.0;

            // Returning null here is what sends recalcPosition into its off-screen branch.
            if (!GeometryTools.isPointVisible(xPos, yPos, aConverter)) {
                return null;
            }

            // adjusts y-portion of text positioning based on the side of the location the text goes to
            if (mdAngle == EAST || mdAngle == WEST) {
                // East and west centre the text vertically on the point. Example with align 1,
                // height 12 and yPos 100: round(100 - 6) = 94.
                posY = System.Math.Round(yPos - (adVertAlign*tHeight / 2));
            } else if (mdAngle == NORTH_EAST || mdAngle == NORTH_WEST || mdAngle == NORTH) {
                // North sides move by the bottom padding plus the full text height. Example with
                // align 1, padding 2, height 12 and yPos 100: 100 - 14 = 86.
                posY = yPos - (adVertAlign*(adBottomPadding + tHeight));
            } else if (mdAngle == WEST_SOUTH || mdAngle == SOUTH_EAST || mdAngle == SOUTH) {
                // South sides move only by the top padding, in the opposite sign to the north
                // case.
                posY = yPos + (adVertAlign*adTopPadding);
            }

            // adjusts x-portion of text positioning based on the side of the location the text goes to
            if (mdAngle == NORTH || mdAngle == SOUTH) {
                // North and south centre the text horizontally. Example with width 30 and xPos 50:
                // round(35) = 35.
                posX = System.Math.Round(xPos - tWidth / 2);
            } else if (mdAngle == NORTH_EAST || mdAngle == SOUTH_EAST || mdAngle == EAST) {
                // East sides start after twice the left padding; with the default padding of 2 the
                // text begins 4 past the point.
                posX = xPos + (adLeftPadding * 2);
            } else if (mdAngle == NORTH_WEST || mdAngle == WEST_SOUTH || mdAngle == WEST) {
                // West sides end twice the right padding before the point. Example with xPos 50,
                // padding 2 and width 30: 50 - 4 - 30 = 16.
                posX = xPos - (adRightPadding * 2) - tWidth;
            }

            // The shared _cachedPoint is written and returned, so callers holding an earlier
            // result see it change.
            _cachedPoint.X = posX;
            _cachedPoint.Y = posY;
            return _cachedPoint;
        }
    }
}
