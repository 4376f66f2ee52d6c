/*
 * An axis-aligned rectangle made of public position and size fields, with a point test.
 */
namespace Geometry.Core
{
    public class Rectangle
    {
        public double Height;
        public double Width;
        public double X;
        public double Y;

        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The left and top edges count as inside and the right and bottom edges do not. For
        /// (0,0,10,5), the point (0,0) is inside but (10,2) is not. A zero or negative width or
        /// height contains no point.
        /// </summary>
        public bool Contains(double x, double y)
        {
            return (x >= X) && (x < (X + Width)) && (y >= Y) && (y < (Y + Height));
        }
    }
}
