/*
 * Base for closed shapes. It adds a fill transparency value that is stored as given and carried
 * over by Copy after the inherited properties.
 */
using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
    public abstract class EnclosedGraphObject : StrokedGraphObject
    {
        private double mdFillAlpha;

        protected EnclosedGraphObject()
        {
        }

        public double FillAlpha
        {
            get { return mdFillAlpha; }
            set { mdFillAlpha = value; }
        }

        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);

            EnclosedGraphObject lSource = aSource as EnclosedGraphObject;

            FillAlpha = lSource.FillAlpha;
        }
    }
}
