/*
 * Base for drawn objects with a line color, width and style. Each setter stores its value and
 * passes it on to every stroked object in Parts. Those objects pass it on to their own parts, so
 * the setting reaches every stroked part below this one.
 */
using Geometry.Core.Painters;

namespace Geometry.Core.Model
{
    public abstract class StrokedGraphObject : GraphObject
    {
        private LineStyle mStyle;
        private uint mnColor;
        /// <summary>
        /// The default width is 2.
        /// </summary>
        private double mdWidth = 2;

        public StrokedGraphObject()
        {
            mStyle = LineStyle.Solid;
        }

        public double Width
        {
            get { return mdWidth; }
            set
            {
                // NaN and zero are ignored and the old width is kept. Negative values are
                // accepted.
                if ((double.IsNaN(value)) || (value == 0))
                {
                    return;
                }
                mdWidth = value;
                // Only parts that are stroked objects receive the width; other parts are skipped.
                foreach (GraphObject lObject in Parts)
                {
                    if (lObject is StrokedGraphObject)
                    {
                        (lObject as StrokedGraphObject).Width = value;
                    }
                }
            }
        }

        public virtual uint Color
        {
            get { return mnColor; }
            set
            {
                mnColor = value;
                foreach (GraphObject lObject in Parts)
                {
                    if (lObject is StrokedGraphObject)
                    {
                        (lObject as StrokedGraphObject).Color = value;
                    }
                }
            }
        }

        public LineStyle Style
        {
            get { return mStyle; }
            set
            {
                mStyle = value;
                foreach (GraphObject lObject in Parts)
                {
                    if (lObject is StrokedGraphObject)
                    {
                        (lObject as StrokedGraphObject).Style = value;
                    }
                }
            }
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            StrokedGraphObject lValue = (aSource is StrokedGraphObject) ? (StrokedGraphObject)aSource : null;
            // Each of these setters also overwrites the matching value on every stroked part.
            Color = lValue.Color;
            Width = lValue.Width;
            Style = lValue.Style;
        }
    }
}
