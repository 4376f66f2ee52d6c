/*
 * Converts coordinates between logical units and screen pixels on each axis, using an effective
 * pixel scale (base pixel scale times Scale), horizontal and vertical offsets and a vertical
 * direction flag. Geometry setters raise Changed only when the value actually differs, so
 * listeners can redraw, while ScreenVerticalDirection raises it on every set. The most recently
 * constructed converter becomes the static Instance. The screen-to-logical methods are the exact
 * inverses of the logical-to-screen ones for the same state.
 */
using System;

namespace Geometry.Core.Calc
{
    public class CoordinateConverter : ICoordinateConverter
    {
        protected double mdPixelScale = 1.0;
        private double mdScale = 1.0;
        private double mdOffsetX;
        private double mdOffsetY;
        private double mdScreenHeight;
        private double mdScreenWidth;
        /// <summary>
        /// The default of -1 flips the sign of logical y around OffsetY. Any other value adds the
        /// scaled y to ScreenHeight minus OffsetY instead.
        /// </summary>
        private int _direction = -1;
        private static ICoordinateConverter _instance;

        public CoordinateConverter()
        {
            MetersPerUnit = 0;
            // Every construction overwrites the shared Instance, so it refers only to the latest
            // converter.
            _instance = this;
        }

        public static ICoordinateConverter Instance
        {
            get { return _instance; }
        }

        public event EventHandler Changed;

        public bool IsInitialized { get; private set; }

        public double MetersPerUnit { get; set; }

        public double PixelScale
        {
            get
            {
                // Example: a base of 1.0 and a Scale of 2.5 give 2.5 pixels per unit.
                return mdPixelScale * Scale;
            }
        }

        public double Scale
        {
            set
            {
                // Zero is ignored, which keeps Scale nonzero for the divisions in the
                // screen-to-logical methods, and an equal value raises no event.
                if (value != 0 && mdScale != value)
                {
                    mdScale = value;
                    RaiseChange();
                }

                // Any assignment marks the converter initialized, even a zero or unchanged value.
                IsInitialized = true;
            }

            get { return mdScale; }
        }

        public double OffsetX
        {
            get { return mdOffsetX; }
            set
            {
                if (mdOffsetX != value)
                {
                    mdOffsetX = value;
                    RaiseChange();
                }
            }
        }

        public double OffsetY
        {
            set
            {
                if (mdOffsetY != value)
                {
                    mdOffsetY = value;
                    RaiseChange();
                }
            }

            get { return mdOffsetY; }
        }

        public double ScreenWidth
        {
            set
            {
                if (mdScreenWidth != value)
                {
                    mdScreenWidth = value;
                    RaiseChange();
                }
            }

            get { return mdScreenWidth; }
        }

        public double ScreenHeight
        {
            get { return mdScreenHeight; }

            set
            {
                if (mdScreenHeight != value)
                {
                    mdScreenHeight = value;
                    RaiseChange();
                }
            }
        }

        public double LogicalXToScreen(double x)
        {
            return PixelScale * x + mdOffsetX;
        }

        public double LogicalXToScreenRound(double x)
        {
            return Math.Round(LogicalXToScreen(x));
        }

        public double LogicalYToScreen(double y)
        {
            // Example with PixelScale 2 and OffsetY 300: at direction -1, y=10 maps to 280. At
            // direction +1 with ScreenHeight 600, it maps to 2*10+600-300=320.
            return _direction < 0 ? -PixelScale * y + mdOffsetY : PixelScale * y + ScreenHeight - mdOffsetY;
        }

        public double LogicalYToScreenRound(double y)
        {
            return Math.Round(LogicalYToScreen(y));
        }

        public double ScreenXToLogical(double x)
        {
            return (x - OffsetX) / PixelScale;
        }

        public double ScreenYToLogical(double y)
        {
            return _direction < 0 ? (OffsetY - y) / PixelScale : (y - (ScreenHeight - OffsetY)) / PixelScale;
        }

        public double ScreenDistanceToLogical(double dx)
        {
            // Only the scale applies here, with no offset or direction, so the sign of dx is kept.
            return dx/PixelScale;
        }

        public double ScaleDefaults
        {
            get { return 1.0; }
        }

        public int ScreenVerticalDirection
        {
            get
            {
                return _direction;
            }
            set
            {
                // Unlike the other setters, this raises Changed even when the value is unchanged.
                _direction = value;
                RaiseChange();
            }
        }

        private void RaiseChange()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
