/*
 * Models a point where two lines cross and labels up to four angles at that point. CommitChanges
 * looks up the Intersection connection and reads its second and third objects as the two lines.
 * getPointsAtIntersection turns each line into a pair of points on opposite sides of the crossing.
 * recalcAngle then measures, at this point, the angle between one point of each line for each of
 * the four start/end pairings, and all labels are moved onto this point. The Show flags only
 * control label visibility; the texts are computed either way.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Model
{
	public class IntersectionGraphObject : VertexGraphObject
	{
		/// <summary>
		/// Two points of a line that lie on either side of the crossing. Each recalculation
		/// replaces the whole instance rather than changing it.
		/// </summary>
		private class LinePoints
		{
			public Point start = new Point(0, 0);
			public Point end = new Point(0, 0);
		}

		/// <summary>
		/// Both pairs start at (0,0) and keep their last values while no usable connection exists.
		/// Until a connection supplies lines, both points of every pair sit at the origin, so every
		/// angle text stays empty.
		/// </summary>
		private LinePoints mLine1Points = new LinePoints();
		private LinePoints mLine2Points = new LinePoints();

		private readonly LabelGraphObject mEnd1End2AngleLabel;
		private readonly LabelGraphObject mEnd1Start2AngleLabel;
		private readonly LabelGraphObject mStart1End2AngleLabel;
		private readonly LabelGraphObject mStart1Start2AngleLabel;

		private bool mbShowEnd1End2Angle;
		private bool mbShowEnd1Start2Angle;
		private bool mbShowStart1End2Angle;
		private bool mbShowStart1Start2Angle;

		public IntersectionGraphObject()
		{
			mStart1Start2AngleLabel = new LabelGraphObject();
			mStart1End2AngleLabel = new LabelGraphObject();
			mEnd1Start2AngleLabel = new LabelGraphObject();
			mEnd1End2AngleLabel = new LabelGraphObject()
			{
			};
			IsPrinted = true;
		}

		public override GraphObjectType Type
		{
			get { return GraphObjectType.Intersection; }
		}

		public bool ShowStart1Start2Angle
		{
			get { return mbShowStart1Start2Angle; }
			set { mbShowStart1Start2Angle = value; }
		}

		public LabelGraphObject Start1Start2AngleLabel
		{
			get { return mStart1Start2AngleLabel; }
		}

		public bool ShowStart1End2Angle
		{
			get { return mbShowStart1End2Angle; }
			set { mbShowStart1End2Angle = value; }
		}

		public LabelGraphObject Start1End2AngleLabel
		{
			get { return mStart1End2AngleLabel; }
		}

		public bool ShowEnd1Start2Angle
		{
			get { return mbShowEnd1Start2Angle; }
			set { mbShowEnd1Start2Angle = value; }
		}

		public LabelGraphObject End1Start2AngleLabel
		{
			get { return mEnd1Start2AngleLabel; }
		}

		public bool ShowEnd1End2Angle
		{
			get { return mbShowEnd1End2Angle; }
			set { mbShowEnd1End2Angle = value; }
		}

		public LabelGraphObject End1End2AngleLabel
		{
			get { return mEnd1End2AngleLabel; }
		}

		/// <summary>
		/// Returns the first connection of type Intersection, or null when there is none or
		/// Connections is null.
		/// </summary>
		public GraphObjectConnection FindConnection()
		{
			if (Connections != null)
				foreach (var lConnection in Connections)
				{
					if (lConnection.Type == GraphObjectConnectionType.Intersection)
					{
						return lConnection;
					}
				}
			return null;
		}

		/// <summary>
		/// Returns the current point object. CommitChanges swaps in new LinePoints, so a reference
		/// kept from before a commit is not updated.
		/// </summary>
		public Point Line1Start
		{
			get { return mLine1Points.start; }
		}

		public Point Line1End
		{
			get { return mLine1Points.end; }
		}

		public Point Line2Start
		{
			get { return mLine2Points.start; }
		}

		public Point Line2End
		{
			get { return mLine2Points.end; }
		}

		#region object handling

		/// <summary>
		/// Copies only the four Show flags; the next CommitChanges rebuilds the line points and
		/// label texts. aSource must be an IntersectionGraphObject, otherwise the cast yields null
		/// and the reads throw.
		/// </summary>
		public override void Copy(GraphObject aSource)
		{
			base.Copy(aSource);
			IntersectionGraphObject lIntersection = aSource as IntersectionGraphObject;
			ShowEnd1End2Angle = lIntersection.ShowEnd1End2Angle;
			ShowEnd1Start2Angle = lIntersection.ShowEnd1Start2Angle;
			ShowStart1End2Angle = lIntersection.ShowStart1End2Angle;
			ShowStart1Start2Angle = lIntersection.ShowStart1Start2Angle;
		}

		#endregion

		public override void CommitChanges()
		{
			base.CommitChanges();

			GraphObjectConnection conn = FindConnection();

			// Index 0 is skipped and indexes 1 and 2 are read as the two lines, so the connection
			// needs at least three objects.
			if (conn != null && !conn.IsEmpty)
			{
				mLine1Points = getPointsAtIntersection(conn.Objects[1] as LineGraphObject);
				mLine2Points = getPointsAtIntersection(conn.Objects[2] as LineGraphObject);
			}
			recalcAngle(Start1End2AngleLabel, ShowStart1End2Angle, Line1Start, Line2End);
			recalcAngle(End1Start2AngleLabel, ShowEnd1Start2Angle, Line1End, Line2Start);
			recalcAngle(Start1Start2AngleLabel, ShowStart1Start2Angle, Line1Start, Line2Start);
			recalcAngle(End1End2AngleLabel, ShowEnd1End2Angle, Line1End, Line2End);


			// All four labels are placed exactly at this point's coordinates, after their texts
			// have been computed.
			Start1End2AngleLabel.X = X;
			Start1End2AngleLabel.Y = Y;

			Start1Start2AngleLabel.X = X;
			Start1Start2AngleLabel.Y = Y;

			End1End2AngleLabel.X = X;
			End1End2AngleLabel.Y = Y;

			End1Start2AngleLabel.X = X;
			End1Start2AngleLabel.Y = Y;
		}

		/// <summary>
		/// A label is visible only when its flag is set and this object is visible; its color
		/// follows this object.
		/// </summary>
		private void recalcAngle(LabelGraphObject aAngleLabel, bool abVisible, Point aPoint1, Point aPoint2)
		{
			aAngleLabel.Visible = abVisible && Visible;
			aAngleLabel.Color = Color;

			// Degenerate cases give empty text: either ray has zero length, or both rays end at
			// the same point.
			if (pointsEqual(X, Y, aPoint1.X, aPoint1.Y)
				|| pointsEqual(X, Y, aPoint2.X, aPoint2.Y)
				|| pointsEqual(aPoint1.X, aPoint1.Y, aPoint2.X, aPoint2.Y))
			{
				aAngleLabel.Text = string.Empty;
				return;
			}
			// Both segments are passed as starting at (X, Y), so the result is the angle between
			// the rays to aPoint1 and aPoint2. It is then converted by toDegree and formatted.
			double ldAngle = GeometryTools.calcIntersectionAnglePoints(
				X, Y,
				aPoint1.X, aPoint1.Y,
				X, Y,
				aPoint2.X, aPoint2.Y);
			aAngleLabel.Text = FormatterUtil.formatAngle(GeometryTools.toDegree(ldAngle));
		}

		private bool pointsEqual(double aPoint1X, double aPoint1Y, double aPoint2X, double aPoint2Y)
		{
			return GeometryTools.compareNumbers(aPoint1X, aPoint2X)
				&& GeometryTools.compareNumbers(aPoint1Y, aPoint2Y);
		}

		/// <summary>
		/// Appends the four angle labels after the labels the base class reports.
		/// </summary>
		public override List<GraphObject> Labels
		{
			get
			{
				var lList = base.Labels;
				lList.Add(Start1End2AngleLabel);
				lList.Add(Start1Start2AngleLabel);
				lList.Add(End1End2AngleLabel);
				lList.Add(End1Start2AngleLabel);
				return lList;
			}
		}

		protected override GraphObject NewInstance()
		{
			return new IntersectionGraphObject();
		}

		/// <summary>
		/// If this point lies strictly between the segment's ends, the segment's own ends are used.
		/// Otherwise the farther end is kept and the nearer end is replaced by the far end mirrored
		/// through this point, so the two points always straddle the crossing.
		/// </summary>
		private LinePoints getPointsAtIntersection(LineGraphObject aLine)
		{
			Point lStart = new Point(0, 0);
			Point lEnd = new Point(0, 0);
			if ((GeometryTools.isPointInsideSegment(X, Y, aLine.Start.X, aLine.Start.Y, aLine.End.X, aLine.End.Y)
				&& !(GeometryTools.comparePoints(X, Y, aLine.Start.X, aLine.Start.Y)
					|| GeometryTools.comparePoints(X, Y, aLine.End.X, aLine.End.Y))))
			{
				lStart.X = aLine.Start.X;
				lStart.Y = aLine.Start.Y;
				lEnd.X = aLine.End.X;
				lEnd.Y = aLine.End.Y;
			}
			else
			{
				// Example: crossing at (0,0) with segment (1,0)-(3,0). Distance 1 < 3, so the end
				// stays (3,0) and the start becomes (-3,0). A crossing exactly on an endpoint also
				// lands here, with distance 0 to that end, so that end is the one replaced.
				double ldDist1 = GeometryTools.pointDistance(this, aLine.Start);
				double ldDist2 = GeometryTools.pointDistance(this, aLine.End);
				if (ldDist1 < ldDist2)
				{
					lEnd.X = aLine.End.X;
					lEnd.Y = aLine.End.Y;
					lStart = reflectPoint(this, aLine.End);
				}
				else
				{
					lStart.X = aLine.Start.X;
					lStart.Y = aLine.Start.Y;
					lEnd = reflectPoint(this, aLine.Start);
				}
			}
			return new LinePoints { start = lStart, end = lEnd };
		}

		/// <summary>
		/// Reflects aPoint through aOrigin. Example: origin (1,1) and point (4,2) give (-2,0).
		/// </summary>
		private Point reflectPoint(PointGraphObject aOrigin, PointGraphObject aPoint)
		{
			double ldX = aOrigin.X - (aPoint.X - aOrigin.X);
			double ldY = aOrigin.Y - (aPoint.Y - aOrigin.Y);
			return new Point(ldX, ldY);
		}

	}
}
