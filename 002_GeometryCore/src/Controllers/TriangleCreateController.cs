/*
 * Creates a triangle of a fixed kind, reusing the move controller with creation mode switched on.
 * createObject builds the triangle and marks all sides of an equilateral one. When vertex index 2
 * is prepared for dragging, a right or isosceles shape is imposed by moving vertex 2. An
 * equilateral triangle is complete after two points. For a right triangle, the index of the vertex
 * nearest a right angle is stored, returned through getRightAngleVertexIdx while dragging, and
 * swapped into index 0 when the drag stops.
 */
using System;

using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Controllers.Tools;
using Geometry.Core.Model;
using Geometry.Core.Transformations;

namespace Geometry.Core.Controllers
{
	/// <summary>
	/// Triangle create controller.
	/// </summary>
	public class TriangleCreateController : TriangleMoveController
	{
		private readonly TriangleType mKind;
		/// <summary>
		/// Vertex index chosen by buildRightTriangle; it is reset to 0 in stopDragging, which
		/// matches the base class default.
		/// </summary>
		private int miRightAngleVertexIdx;
		
		public TriangleCreateController(TriangleType aKind) {
			setIsCreationModeActive(true);
			mKind = aKind;
		}
		
		protected override GraphObject createObject() {
			TriangleGraphObject object1 = new TriangleGraphObject();
			object1.Kind = mKind;

			if (mKind == TriangleType.Equilateral) {
				foreach (PolygonSideGraphObject side in object1.Sides) {
					side.MarksCount = 1;
				}
			}
			return object1;
		}
		
		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint) {
			base.prepareDraggingObject(aObject, aPoint);
			
			// IndexOf gives −1 when aPoint is not a vertex, so only vertex 2 triggers the shaping.
			if (getTriangle().Vertices.IndexOf(aPoint as VertexGraphObject) == 2) {
	            //initial creation of a triangle has occured
	            if (getTriangle().Kind == TriangleType.Right) {
					buildRightTriangle();
	            } else if (getTriangle().Kind == TriangleType.Isosceles) {
					buildIsoscelesTriangle();
	            }
			}
		}

		protected override bool isCreationComplete(int aiPointsCount) {
			if (getTriangle() == null) {
				return false;
			}
			if (getTriangle().Kind == TriangleType.Equilateral) {
				// Two points are enough because the third vertex is computed from the first two by
				// the equilateral rule.
				return aiPointsCount == 2;
			} else {
				return base.isCreationComplete(aiPointsCount);
			}
		}
		
		protected override int getRightAngleVertexIdx() {
			return miRightAngleVertexIdx;
		}

		protected override void stopDragging(CommonTouchSequence aEvent) {
			// Swapping coordinates and names moves the right angle to index 0, which the base
			// class treats as the right-angle vertex.
			if (getTriangle() != null && getTriangle().Kind == TriangleType.Right && miRightAngleVertexIdx != 0) {
				swapVertices(getTriangle(), 0, miRightAngleVertexIdx);
			}
			miRightAngleVertexIdx = 0;
			base.stopDragging(aEvent);
		}

		protected override PolygonVertexMoveHelper getPointMoveHandler(CommonTouchSequence aEvent) {
			// During creation only vertex 2 gets a constraining helper; other vertices are dragged
			// freely by the base class.
			if (getTriangle() != null && getTriangle().Vertices.IndexOf(getPoint() as VertexGraphObject) == 2) {
				return base.getPointMoveHandler(aEvent);
			} else {
				return null;
			}
		}
		
		private void buildRightTriangle() {
			// The loop keeps the vertex whose angle is closest to π/2, and a tie keeps the earlier
			// index; angles 1.4, 1.6 and 0.14 give differences 0.17, 0.03 and 1.43, so index 1 is
			// chosen.
			int rightAngleVertexIdx = -1;
			double angle = -1;
			
			VertexGraphObject vertex = null;
			for (int i = 0; i < getTriangle().VertexCount; i++) {
				vertex = getTriangle().Vertices[i];
				
				double vertexAngle;
				vertexAngle = GeometryTools.calcVertexAngle(vertex);
				double angleDifference = System.Math.Abs(System.Math.PI / 2 - vertexAngle);
                if ((rightAngleVertexIdx >= 0 && angleDifference < angle) || rightAngleVertexIdx < 0) {
					rightAngleVertexIdx = i;
					angle = angleDifference;
				}
			}
			miRightAngleVertexIdx = rightAngleVertexIdx;
			
			LineGraphObject lineObject = null;
			PointGraphObject point1 = null;
			PointGraphObject point2 = null;
			double diff = 0.0;
			double lineSegmentAngle = 0.0;
			double v3LineSegmentAngle = 0.0;
			double d3 = 0.0;
			double d4 = 0.0;

			// With the right angle at vertex 0 or 1, vertex 2 is rotated about that vertex until
			// its segment meets side 0 at a whole number of quarter turns.
			if (rightAngleVertexIdx == 0 || rightAngleVertexIdx == 1) {
				if (rightAngleVertexIdx == 0) {
					lineObject = getTriangle().Sides[0];
					point1 = getTriangle().Vertices[0];
				} else if (rightAngleVertexIdx == 1) {
					lineObject = getTriangle().Sides[0];
					point1 = getTriangle().Vertices[1];
				}
			
				point2 = getTriangle().Vertices[2];
				diff = Math.PI / 2;
				lineSegmentAngle = GeometryTools.calcSegmentAngle2(lineObject.Start, lineObject.End);
				v3LineSegmentAngle = GeometryTools.calcSegmentAngle2(point1, point2);
				// d3 counts quarter turns between the two angles. With a side angle of 0.1 and a
				// segment angle of 1.4, (0.1 − 1.4)/(π/2) ≈ −0.83 rounds to −1, and d4 = 1.3 −
				// 1.571 ≈ −0.27 is passed as the rotation about point1.
				d3 = Math.Round((lineSegmentAngle - v3LineSegmentAngle) / diff);
				d4 = (v3LineSegmentAngle - lineSegmentAngle + d3 * diff);
				RotationTransformation.rotatePoint(point2, point2.X, point2.Y, point1.X, point1.Y, d4);
			} else {
				//calculate new position of v3
                double adjLength = GeometryTools.pointDistance(getTriangle().Vertices[1], getTriangle().Vertices[2]);
                double dist = adjLength / GeometryTools.pointDistance(getTriangle().Vertices[0], getTriangle().Vertices[1]);
                // The ratio is the cosine of the angle at vertex 1 when vertex 0 to vertex 1 is
                // the hypotenuse; a ratio of 1 or more has no such triangle, so vertex 2 is left
                // as it is.
                if (dist >= 1) {
					return;
				}
				dist = Math.Acos(dist);
                lineSegmentAngle = GeometryTools.calcSegmentAngle2(getTriangle().Vertices[1], getTriangle().Vertices[0]);
                if (lineSegmentAngle < 0) {
					lineSegmentAngle = lineSegmentAngle + 2 * Math.PI;
				}
                v3LineSegmentAngle = GeometryTools.calcSegmentAngle2(getTriangle().Vertices[1], getTriangle().Vertices[2]);
                if (v3LineSegmentAngle < 0) {
					v3LineSegmentAngle = v3LineSegmentAngle + 2 * Math.PI;
				}
                // The sine sign keeps vertex 2 on the same side of the vertex 1 to vertex 0 line
                // as before. For example, a ratio of 0.5 gives an offset of π/3 from that line.
                if (Math.Sin(v3LineSegmentAngle - lineSegmentAngle) > 0) {
					v3LineSegmentAngle = lineSegmentAngle + dist;
				} else {
					v3LineSegmentAngle = lineSegmentAngle - dist;
				}
				point1 = getTriangle().Vertices[1];
				point2 = getTriangle().Vertices[2];
                // Vertex 2 keeps its distance from vertex 1 and takes the new angle, which makes
                // the angle at vertex 2 a right angle.
                point2.X = point1.X + adjLength * System.Math.Cos(v3LineSegmentAngle);
                point2.Y = point1.Y + adjLength * System.Math.Sin(v3LineSegmentAngle);
			}
		}
		
		/// <summary>
		/// Swaps coordinates and names instead of the vertex objects, so the vertex list and its
		/// references stay the same; CommitChanges runs afterwards.
		/// </summary>
		private void swapVertices(PolygonGraphObject aPolygon, int idx1, int idx2) {
			double x = aPolygon.Vertices[idx1].X;
			aPolygon.Vertices[idx1].X = aPolygon.Vertices[idx2].X;
			aPolygon.Vertices[idx2].X = x;
			x = aPolygon.Vertices[idx1].Y;
			aPolygon.Vertices[idx1].Y = aPolygon.Vertices[idx2].Y;
			aPolygon.Vertices[idx2].Y = x;
			
			string name = aPolygon.Vertices[idx1].Name;
			aPolygon.Vertices[idx1].Name = aPolygon.Vertices[idx2].Name;
			aPolygon.Vertices[idx2].Name = name;
			
			aPolygon.CommitChanges();
		}

		/// <summary>
		/// Treats the two sides with the closest lengths as the equal legs and the third side as
		/// the base; lengths 5, 4.8 and 3 give differences 0.2, 1.8 and 2.0, so sides 0 and 1
		/// become the legs. Ties go to the earlier branch.
		/// </summary>
		private void buildIsoscelesTriangle() {
		    double dist1 = GeometryTools.lengthSide(getTriangle().Sides[0]);
		    double dist2 = GeometryTools.lengthSide(getTriangle().Sides[1]);
		    double dist3 = GeometryTools.lengthSide(getTriangle().Sides[2]);

		    double diff1 = System.Math.Abs(dist1 - dist2);
		    double diff2 = System.Math.Abs(dist2 - dist3);
		    double diff3 = System.Math.Abs(dist3 - dist1);

		    PolygonSideGraphObject side1 = null;
		    PolygonSideGraphObject side2 = null;
		    PolygonSideGraphObject opositeSide = null;
		    double side1Length = 0;
		    double side2Length = 0;
		    
		    if (diff1 <= diff2 && diff1 <= diff3) {
		        side1 = getTriangle().Sides[0];
		        side2 = getTriangle().Sides[1];
		        side1Length = dist1;
		        side2Length = dist2;
		        opositeSide = getTriangle().Sides[2];
		    } else if (diff2 <= diff1 && diff2 <= diff3) {
		        side1 = getTriangle().Sides[1];
		        side2 = getTriangle().Sides[2];
		        side1Length = dist2;
		        side2Length = dist3;
		        opositeSide = getTriangle().Sides[0];
		    } else {
		        side1 = getTriangle().Sides[0];
		        side2 = getTriangle().Sides[2];
		        side1Length = dist1;
		        side2Length = dist3;
		        opositeSide = getTriangle().Sides[1];
		    }

		    side1.MarksCount = 1;
		    side2.MarksCount = 1;

		    PointGraphObject v3 = getTriangle().Vertices[2];
		    if (!GeometryTools.compareNumbers(side1Length, side2Length)) {
		        double adjLength = 0.0;
		        double distance = 0.0;
		        PointGraphObject v2 = null;

		        // Any two sides of a triangle together touch all three vertices, so v3 lies on at
		        // least one leg. If it is not the shared apex, it slides along its own leg until
		        // that leg matches the other one.
		        if (!belongsTo(v3, side1) || !belongsTo(v3, side2)) {
		            adjLength = belongsTo(v3, side1) ? side2Length : side1Length;
		            PolygonSideGraphObject side = belongsTo(v3, side1) ? side1 : side2;
		            v2 = (side.Start == v3) ? side.End : side.Start;
		            distance = GeometryTools.calcSegmentAngle2(v2, v3);
		            v3.X = v2.X + adjLength * System.Math.Cos(distance);
		            v3.Y = v2.Y + adjLength * System.Math.Sin(distance);
		        } else {
		            adjLength = side2Length;
		            double sideLength = GeometryTools.lengthSide(opositeSide);
		            // If v3 is the apex, the cosine of the base angle is half the base over the
		            // leg; for a base of 6 and legs of 5, this gives 0.6 and an angle of about
		            // 0.927. A value of 1 or more cannot form the triangle.
		            double dist = sideLength / 2 / adjLength;

		            if (dist >= 1) {
					    return;
					}

		            distance = System.Math.Acos(dist);
		            v2 = (side2.Start == v3) ? side2.End : side2.Start;
		            double segmentAngle = GeometryTools.calcSegmentAngle2(opositeSide.Start, opositeSide.End);
		            // The base angle is turned by π when the base does not start at v2, so it
		            // always points from v2 along the base.
		            if (opositeSide.Start != v2) {
		                segmentAngle += Math.PI;
					}
		            double v3SegmentAngle = GeometryTools.calcSegmentAngle2(v2, v3);
		            // The sine sign keeps v3 on its current side of the base.
		            if (Math.Sin(v3SegmentAngle - segmentAngle) > 0) {
		                v3SegmentAngle = segmentAngle + distance;
		            } else {
		                v3SegmentAngle = segmentAngle - distance;
		            }
		            v3.X = v2.X + adjLength * System.Math.Cos(v3SegmentAngle);
		            v3.Y = v2.Y + adjLength * System.Math.Sin(v3SegmentAngle);
		        }
		    }
		}
	}
}
