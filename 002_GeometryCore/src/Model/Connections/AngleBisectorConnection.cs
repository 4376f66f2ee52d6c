/*
 * Keeps a line on the bisector of an angle. Objects[0] is the line that gets moved and Objects[1]
 * is the angle that drives it. When the angle changes, Recalc puts the line's start on the angle's
 * vertex and turns the line toward the mean direction of the two handles, keeping the line's
 * previous length.
 */
using Geometry.Core.Calc;

namespace Geometry.Core.Model.Connections
{
    public class AngleBisectorConnection : GraphObjectConnection
    {
        public AngleBisectorConnection()
            : base(GraphObjectConnectionType.AngleBisector)
        {
        }

        // GraphObjectConnection

        public override bool IsEmpty
        {
            // The line and the angle must both be present before the connection does anything.
            get { return (Objects.Count < 2); }
        }

        public override bool IsDependentObject(GraphObject aObject)
        {
            // Only the bisector line follows the angle; the angle never moves in response to the
            // line.
            return (aObject == Objects[0]);
        }

        public override bool BreakAutomatically
        {
            get { return true; }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        public override void RecalcMetrics()
        {
        }

        public override void Recalc(GraphObject aChangedObject)
        {
            base.Recalc(aChangedObject);
            LineGraphObject lBisectorLine = (Objects[0] is LineGraphObject) ? (LineGraphObject)Objects[0] : null;
            AngleGraphObject lAngel = (Objects[1] is AngleGraphObject) ? (AngleGraphObject)Objects[1] : null;
            if (aChangedObject == lAngel)
            {
                // The length is read before Start is moved, so the line keeps its old length once
                // it is re-anchored at the vertex.
                double lfLength = GeometryTools.lengthSegment(lBisectorLine);

                lBisectorLine.Start.X = lAngel.AnglePoint.X;
                lBisectorLine.Start.Y = lAngel.AnglePoint.Y;
                double lfOrigenAngle  = GeometryTools.calcSegmentAngle2(lAngel.AnglePoint, lAngel.HandlePoint1);
                double lfTargetAngle = GeometryTools.calcSegmentAngle2(lAngel.AnglePoint, lAngel.HandlePoint2);
                // Adds full turns until the target is at least the origin, so the mean lies on the
                // sweep from handle 1 to handle 2. For example, origin 3π/2 and target π/2 make
                // the target 5π/2, and the mean is 2π (pointing along 0).
                for (;lfTargetAngle < lfOrigenAngle; lfTargetAngle += 2.0 * System.Math.PI)
                {
                }
                double lfBisectorAngle = (lfOrigenAngle + lfTargetAngle) / 2.0;
                
                lBisectorLine.End.X = lBisectorLine.Start.X + lfLength*System.Math.Cos(lfBisectorAngle);
                lBisectorLine.End.Y = lBisectorLine.Start.Y + lfLength*System.Math.Sin(lfBisectorAngle);
                // The recomputed endpoints only reach dependents through this commit.
                lBisectorLine.CommitChanges();
            }
        }
    }
}
