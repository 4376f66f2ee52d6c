/*
 * Event data holding an X,Y position for a construction event; the setters are private, so it is
 * read-only.
 */
using System;

namespace Geometry.Core.Events
{
    public class GraphConstructionEventArgs : EventArgs
    {
        public double X { get; private set; }
        public double Y { get; private set; }

        public GraphConstructionEventArgs(double x, double y)
        {
            X = x;
            Y = y;
        }

    }
}
