/*
 * Stores a radius and a coordinate converter through get and set pairs; the radius starts at 0 and
 * the converter starts as null until they are set.
 */
using Geometry.Core.UI.Objects;
using Geometry.Core.Calc;
using Geometry.Core.Painters;

namespace Geometry.Core.UI
{
    public class CompassControl
    {
        public CompassControl()
        {
        }

        private ICoordinateConverter mConverter;
        private double mdRadius;

        public double getRadius()
        {
            return (mdRadius);
        }

        public void setRadius(double adValue)
        {
            if (mdRadius != adValue)
            {
                mdRadius = adValue;
            }
        }

        public ICoordinateConverter getConverter()
        {
            return (mConverter);
        }
        public void setConverter(ICoordinateConverter aValue)
        {
            mConverter = aValue;
        }
    }
}
