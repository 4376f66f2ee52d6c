/*
 * A text box with its own position, size, background color, background transparency and a pinned
 * flag. Its text, text color and format come from the styled-text base. All values are plain
 * stored fields with no validation.
 */
namespace Geometry.Core.Model
{
    /// <summary>
    /// TextAnnotationGraphObject
    /// </summary>
    public class TextAnnotationGraphObject : StyledTextGraphObject
    {
        /// <summary>
        /// Transparency of the background, defaulting to 0.7.
        /// </summary>
        private double mdBackgroundAlpha = 0.7f;
        private uint mnBackgroundColor = 0x00F0F000;
        private bool mbPinned;
        private double mdHeight;
        private double mdWidth;
        private double mdX;
        private double mdY;

        /// <summary>
        /// A new annotation starts 300 wide and 100 high at (0,0).
        /// </summary>
        public TextAnnotationGraphObject()
        {
            mdWidth = 300;
            mdHeight = 100;
        }

        public double BackgroundAlpha
        {
            get { return mdBackgroundAlpha; }
            set { mdBackgroundAlpha = value; }
        }

        public uint BackgroundColor
        {
            get { return mnBackgroundColor; }
            set { mnBackgroundColor = value; }
        }

        public bool IsPinned
        {
            get { return mbPinned; }
            set { mbPinned = value; }
        }

        public double X
        {
            get { return mdX; }
            set { mdX = value; }
        }

        public double Y
        {
            get { return mdY; }
            set { mdY = value; }
        }

        public double Width
        {
            get { return mdWidth; }
            set { mdWidth = value; }
        }

        public double Height
        {
            get { return mdHeight; }
            set { mdHeight = value; }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.TextAnnotation; }
        }

        public override void Copy(GraphObject aSource)
        {
            // The base copies the text, text color and format; the box's own fields are copied
            // below.
            base.Copy(aSource);
            TextAnnotationGraphObject lValue = (aSource is TextAnnotationGraphObject) ? (TextAnnotationGraphObject)aSource : null;
            X = lValue.X;
            Y = lValue.Y;
            Width = lValue.Width;
            Height = lValue.Height;
            BackgroundColor = lValue.BackgroundColor;
            BackgroundAlpha = lValue.BackgroundAlpha;
            IsPinned = lValue.IsPinned;
        }

        protected override GraphObject NewInstance()
        {
            return new TextAnnotationGraphObject();
        }
    }
}
