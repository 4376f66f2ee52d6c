/*
 * Owns a native loupe control created from the paper's view and asks it to capture the area at a
 * stored location. The location setters mark the loupe dirty only when the value changes, and
 * Capture forwards the location to the control only while dirty, so repeated captures at one spot
 * reach the control once. Dispose removes the control from the view and releases any held image.
 */
using System;
using Geometry.Core.Calc;
using Geometry.Core.Painters;
using Geometry.Core.Style;


namespace Geometry.Core.UI.Objects
{
    public class GraphLoupeObject : IDisposable
    {
        private INativeImage mData;
        private double mdLocationX;
        private double mdLocationY;
        private GraphPaper mPaper;

        private INativeLoupe _control;
        /// <summary>
        /// Starts true so the first Capture always reaches the control.
        /// </summary>
        private bool _invalidate = true;

        public GraphLoupeObject(GraphPaper aPaper, ICoordinateConverter aConverter, IMobileStyleManager aStyles)
        {
            mData = null;
            mPaper = aPaper;
            // Null when the view returns another kind of control; Capture and Dispose then skip
            // it.
            _control = aPaper.View.CreateControl(NativeControlKind.Loupe) as INativeLoupe;
        }

        #region  IDisposable        

        public void Dispose()
        {
            if (_control != null)
            {
                mPaper.View.RemoveControl(_control);
                _control = null;
            }

            if (mData != null)
            {
                mData.Dispose();
                mData = null;
            }
        }

        #endregion

        #region Mutators
        public void Capture()
        {
            if (_control != null && _invalidate)
            {
                // The flag is cleared before the call, so only a later location change re-arms it.
                _invalidate = false;
                _control.Capture(getLocationX(), getLocationY());
            }
        }

        public double getLocationX()
        {
            return mdLocationX;
        }

        public void setLocationX(double adValue)
        {
            // A value that compareNumbers reports as equal leaves the dirty flag untouched.
            if (!GeometryTools.compareNumbers(mdLocationX, adValue))
            {
                mdLocationX = adValue;
                _invalidate = true;
            }
        }

        public double getLocationY()
        {
            return mdLocationY;
        }

        public void setLocationY(double adValue)
        {
            if (!GeometryTools.compareNumbers(mdLocationY, adValue))
            {
                mdLocationY = adValue;
                _invalidate = true;
            }
        }
        #endregion

        public void Draw(IGraphics g)
        {
        }
    }
}
