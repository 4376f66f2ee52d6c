/*
 * Ties an arc (Objects[0]) to another object (Objects[1]) so that the arc turns with the point
 * where they meet. RecalcMetrics measures the direction from the arc's center to the first
 * intersection and stores the arc's start and end angles as offsets from it. Recalc later finds
 * that direction again and adds the stored offsets back. RecalcMetrics must therefore run before
 * Recalc, or both offsets stay at zero.
 */
using Geometry.Core.Calc;
using System.Collections.Generic;

namespace Geometry.Core.Model.Connections
{
    public class Arc2ObjectConnection : GraphObjectConnection
    {
        /// <summary>
        /// Offsets of the arc's end and start angles from the intersection direction, filled by
        /// RecalcMetrics and applied by Recalc.
        /// </summary>
        private double mdEndAngleDiff;
        private double mdStartAngleDiff;

        public Arc2ObjectConnection()
            : base(GraphObjectConnectionType.Arc2Object)
        {
        }

        public double getStartAngleDiff()
        {
            return mdStartAngleDiff;
        }

        public void setStartAngleDiff(double adValue)
        {
            mdStartAngleDiff = adValue;
        }

        public double getEndAngleDiff()
        {
            return mdEndAngleDiff;
        }

        public void setEndAngleDiff(double adValue)
        {
            mdEndAngleDiff = adValue;
        }

        public override void RecalcMetrics()
        {
            ArcGraphObject lArc = (Objects[0] is ArcGraphObject) ? (ArcGraphObject)Objects[0] : null;
            GraphObject lObject = Objects[1];
            if ((lArc != null) && (lObject != null))
            {
                // Only the first intersection found is used as the reference point.
                List<Point> liPoints = getAllIntersections(lArc, lObject);
                if ((liPoints != null) && (liPoints.Count > 0))
                {
                    double ldAngle = GeometryTools.calcSegmentAngle(lArc.Center.X, lArc.Center.Y, liPoints[0].X, liPoints[0].Y);

                    // For example, start 0.5 and end 2.0 with the intersection at 0.3 store
                    // offsets 0.2 and 1.7.
                    setStartAngleDiff(lArc.StartAngle - ldAngle);
                    setEndAngleDiff(lArc.EndAngle - ldAngle);
                }
            }
        }

        public override void Recalc(GraphObject aChangedObject)
        {
            ArcGraphObject lArc = (Objects[0] is ArcGraphObject) ? (ArcGraphObject)Objects[0] : null;
            GraphObject lObject = Objects[1];
            if ((lArc != null) && (lObject != null))
            {
                // A null changed object forces a full recompute. Otherwise the arc moves only when
                // the other object changed.
                if ((aChangedObject == lObject) || (aChangedObject == null))
                {
                    List<Point> liPoints = getAllIntersections(lArc, lObject);
                    if ((liPoints != null) && (liPoints.Count > 0))
                    {
                        double ldAngle = GeometryTools.calcSegmentAngle(lArc.Center.X, lArc.Center.Y, liPoints[0].X, liPoints[0].Y);

                        // Continuing the example, if the intersection moves to 1.0 the arc becomes
                        // 1.2 to 2.7, so its sweep keeps its size.
                        lArc.StartAngle = getStartAngleDiff() + ldAngle;
                        lArc.EndAngle = getEndAngleDiff() + ldAngle;
                        // Committing the arc is skipped when the arc itself is the object being
                        // changed.
                        if (lArc != aChangedObject)
                        {
                            lArc.CommitChanges();
                        }
                    }
                }
            }
        }

        public override bool IsEmpty
        {
            get { return (Objects.Count < 2); }
        }

        public override bool IsDependentObject(GraphObject aObject)
        {
            return (aObject == Objects[0]);
        }

        public override bool IsSnappingConnection(GraphObject aObj1, GraphObject aObj2)
        {
            // Both objects must sit at index 0 or 1. IndexOf yields -1 for an object not in the
            // list, and -1 also passes this test.
            return ((Objects.IndexOf(aObj1) <= 1) && (Objects.IndexOf(aObj2) <= 1));
        }

        public override bool BreakAutomatically
        {
            // The connection is not dropped automatically.
            get { return false; }
        }

        /// <summary>
        /// Widens the arc to a full circle for the search, so that intersections outside its
        /// current sweep still count. It then puts the original angles back before returning.
        /// </summary>
        private List<Point> getAllIntersections(ArcGraphObject arc, GraphObject obj)
        {
            double startAngle = arc.StartAngle;
            double endAngle = arc.EndAngle;

            arc.StartAngle = 0.0;
            arc.EndAngle = 2.0 * System.Math.PI;

            List<Point> intersections = GeometryTools.getIntersections(arc, obj);

            arc.StartAngle = startAngle;
            arc.EndAngle = endAngle;

            return intersections;
        }
    }
}
