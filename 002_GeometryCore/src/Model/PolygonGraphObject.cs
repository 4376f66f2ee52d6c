/*
 * A closed polygon built from vertices and sides. Side i runs from vertex i to the next vertex,
 * and the last side returns to vertex 0. Changing VertexCount grows or trims both lists and
 * relinks every side. CommitChanges commits each side, then chooses a label direction for each
 * vertex that points away from its two adjacent sides. Name and Labels are derived from the
 * vertices and sides rather than stored.
 */
using Geometry.Core.Calc;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Model
{
    public class PolygonGraphObject : EnclosedGraphObject
    {
        /// <summary>
        /// The sides and vertices lists always hold the same count, VertexCount, with side i
        /// starting at vertex i.
        /// </summary>
        protected List<PolygonSideGraphObject> maSides = new List<PolygonSideGraphObject>();
        protected List<VertexGraphObject> maVertices = new List<VertexGraphObject>();
        private int miVertexCount;
        
        public PolygonGraphObject(int aiVertexCount)
        {
            maVertices = new List<VertexGraphObject>();
            maSides = new List<PolygonSideGraphObject>();
            // Setting VertexCount here creates the initial vertices and sides and fills Parts.
            VertexCount = aiVertexCount;
        }

        public virtual int VertexCount
        {
            get { return miVertexCount; }
            set
            {
                VertexGraphObject lVertex = null;
                PolygonSideGraphObject lSide = null;

                // After ResetParts, the loop at the end adds every vertex and side to Parts again,
                // alternating vertex then side.
                ResetParts();
                // New vertices and sides take the polygon's current Color, Width and Style.
                // Existing ones are kept as they are.
                if (miVertexCount < value)
                {    
                    for (int i = miVertexCount; i < value; i++)
                    {
                        lVertex = new VertexGraphObject();
                        lVertex.Name = string.Empty;
                        lVertex.ShowCoordinates = false;
                        lVertex.Owner = this;
                        lVertex.Color = Color;
                        lVertex.Width = Width;
                        lVertex.Style = Style;
                        maVertices.Add(lVertex);
                    }
                    
                    for (int i = miVertexCount; i < value; i++)
                    {
                        lSide = new PolygonSideGraphObject();
                        lSide.Owner = this;
                        lSide.Color = Color;
                        lSide.Width = Width;
                        lSide.Style = Style;
                        maSides.Add(lSide);
                    }
                }
                else if (miVertexCount > value)
                {
                    // Shrinking drops the vertices and sides from the tail.
                    maVertices.RemoveRange(value, miVertexCount - value);
                    maSides.RemoveRange(value, miVertexCount - value);
                }

                miVertexCount = value;
                // Links each side to its vertices. With 3 vertices the sides run 0→1, 1→2 and 2→0.
                for (int i = 0; i < value; i++)
                {
                    Parts.Add(maVertices[i]);
                    Parts.Add(maSides[i]);
                    maSides[i].Start = maVertices[i];
                    maSides[i].End = (i + 1 < miVertexCount) ? maVertices[i+1] : maVertices[0];
                }
            }
        }

        public List<VertexGraphObject> Vertices
        {
            get { return maVertices; }
        }

        public List<PolygonSideGraphObject> Sides
        {
            get { return maSides; }
        }

        public override GraphObjectType Type
        {
            get { return GraphObjectType.Polygon; }
        }

        /// <summary>
        /// The name is the vertex names joined in order; vertices "A", "B", "C" give "ABC".
        /// </summary>
        public override string Name
        {
            get 
            {
                string name = String.Empty;
                List<VertexGraphObject> vertices = Vertices;
                if (vertices != null)
                {
                    foreach (VertexGraphObject vertex in vertices)
                    {
                        name += vertex.Name;
                    }
                }
                return name;
            }
        }

        /// <summary>
        /// Copies vertex by vertex and side by side over this polygon's own count, so the source
        /// needs at least as many vertices and sides.
        /// </summary>
        public override void Copy(GraphObject aSource)
        {
            base.Copy(aSource);
            PolygonGraphObject lValue = (aSource is PolygonGraphObject) ? (PolygonGraphObject)aSource : null;
            for (int i = 0; i < maVertices.Count; i++)
            {
                maVertices[i].Copy(lValue.Vertices[i]);
                maSides[i].Copy(lValue.Sides[i]);
            }
        }

        /// <summary>
        /// For each vertex, the list holds its label and then its angle label; after all vertices
        /// come the length labels of the sides.
        /// </summary>
        public override List<GraphObject> Labels
        {
            get
            {
                List<GraphObject> result = new List<GraphObject>();
                List<VertexGraphObject> vertices = Vertices;
                if (vertices != null)
                {
                    foreach (VertexGraphObject vertex in vertices)
                    {
                        result.Add(vertex.Label);
                        result.Add(vertex.AngleLabel);
                    }
                }
                List<PolygonSideGraphObject> sides = Sides;
                if (sides != null)
                {
                    foreach (PolygonSideGraphObject size in sides)
                    {
                        result.Add(size.LengthLabel);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Sides are committed first, so each vertex's label direction is computed from up-to-date
        /// sides.
        /// </summary>
        public override void CommitChanges()
        {
            base.CommitChanges();
            if (Sides != null)
            {
                foreach (LineGraphObject line in Sides)
                {
                    line.CommitChanges();
                }
            }
            for (int i = 0; i < VertexCount; i++)
            {
                LineGraphObject line1 = Sides[i];
                // Sides[i] leaves vertex i and the previous side arrives at it. For vertex 0 the
                // previous side is the last one.
                LineGraphObject line2 = (i - 1 >= 0) ? Sides[i-1] : Sides[this.VertexCount-1];
                CalcPreferredLocation(Vertices[i], line1, line2);
            }
        }

        protected override GraphObject NewInstance()
        {
            return new PolygonGraphObject(miVertexCount);
        }

        /// <summary>
        /// Tries eight label directions 45° apart and keeps those at least 90° from both adjacent
        /// sides, also comparing against each side angle minus 360. Among the kept directions, the
        /// last vertical one wins, then the last horizontal one, then the last one kept. If none is
        /// kept, the label gets 0. For example, sides at 0° and 90° leave 180 and 270 among the
        /// kept directions, and 270 is chosen because it is vertical.
        /// </summary>
        private void CalcPreferredLocation(PointGraphObject aVertex, LineGraphObject aLine1, LineGraphObject aLine2)
        {
            double angle1 = GeometryTools.roundTo(CalcSideAngle(aVertex, aLine1), 10);
            double angle2 = GeometryTools.roundTo(CalcSideAngle(aVertex, aLine2), 10);
            double angle = 0.0;
            double? verticalAngle = null;
            double? horizontalAngle = null;
            for (double position = 0.0; position < 360.0; position += 45.0)
            {
                if ((Math.Abs(position - angle1) >= 90.0)
                &&  (Math.Abs(position - angle2) >= 90.0)
                &&  (Math.Abs(position - (angle1-360.0)) >= 90.0)
                &&  (Math.Abs(position - (angle2-360.0)) >= 90.0))
                {
                    // using only 8 positions ( 0, 45, 90, 135, 180, 225, 270, 315 )
                    // available positions for label
                    // outward away from vertex
                    angle = position;
                    if (position % 180.0 == 0.0)
                    {
                        horizontalAngle = position;
                    }
                    else if (position % 90.0 == 0.0)
                    {
                        verticalAngle = position;
                    }
                }
            }
            if (verticalAngle != null)
            {
                aVertex.Label.AxisAngle = verticalAngle.Value;
            }
            else if (horizontalAngle != null)
            {
                aVertex.Label.AxisAngle = horizontalAngle.Value;
            }
            else
            {
                aVertex.Label.AxisAngle = angle;
            }
        }

        /// <summary>
        /// Returns the direction, in degrees, of the side as seen from the vertex. The side's start
        /// counts as this vertex only if both coordinates match exactly; otherwise the direction is
        /// taken from its end toward its start.
        /// </summary>
        private double CalcSideAngle(PointGraphObject aVertex, LineGraphObject aLine)
        {
            PointGraphObject start = null;
            PointGraphObject end = null;

            if ((aVertex.X == aLine.Start.X) && (aVertex.Y == aLine.Start.Y))
            {
                start = aLine.Start;
                end = aLine.End;
            }
            else
            {
                start = aLine.End;
                end = aLine.Start;
            }
            double radians = GeometryTools.calcSegmentAngle(start.X, start.Y, end.X, end.Y);
            return GeometryTools.toDegree(radians);
        }
    }
}
