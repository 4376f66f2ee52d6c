/*
 * Base for objects with text: the text itself, a text color and a format object. Copy copies all
 * three from another text object.
 */
using System;

namespace Geometry.Core.Model
{
    public abstract class StyledTextGraphObject : GraphObject
    {
        private GraphTextFormat mFormat;
        private uint mnTextColor;
        private String msText = string.Empty;

        public StyledTextGraphObject()
        {
            // Every instance starts with its own format object.
            mFormat = new GraphTextFormat();
        }

        public String Text
        {
            get { return msText; }
            set
            {
                msText = value;
            }
        }

        public virtual uint TextColor
        {
            get { return mnTextColor; }
            set { mnTextColor = value; }
        }

        public GraphTextFormat Format
        {
            get { return mFormat; }
            // The setter replaces the format object, while Copy copies into the existing one
            // instead of sharing the source's.
            set { mFormat = value; }
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            StyledTextGraphObject lValue = (aSource is StyledTextGraphObject) ? (StyledTextGraphObject)aSource : null;
            Text = lValue.Text;
            TextColor = lValue.TextColor;
            Format.Copy(lValue.Format);
        }
    }
}
