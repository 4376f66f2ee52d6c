/*
 * Holds a text annotation object and a highlight flag through get and set pairs, with no logic
 * beyond storing them.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Style;
using Geometry.Core.UI.Objects;
namespace Geometry.Core.UI
{
    public class AnnotationTextControl
    {
        private TextAnnotationGraphObject mObject;
        private bool mbHighlighted = false;

        private const int MODE_MOVE = 0;
        private const int MODE_RESIZE_SE = 1;
        private const int MODE_RESIZE_SW = 2;
        private const int MODE_RESIZE_NW = 3;
        private const int MODE_EDIT = 4;
        private const int MODE_PIN = 5;

        public AnnotationTextControl()
        {
        }
        public TextAnnotationGraphObject getData()
        {
            return mObject;
        }

        public void setData(TextAnnotationGraphObject aValue)
        {
            mObject = aValue;
        }

        /// <summary>
        /// Always returns null; this control keeps no paper reference, so callers must handle a
        /// null paper.
        /// </summary>
        public GraphPaper getPaper()
        {
            return null;
        }

        public bool getHighlighted()
        {
            return mbHighlighted;
        }

        public void setHighlighted(bool abValue)
        {
            mbHighlighted = abValue;
        }

    }
}
