/*
 * Computes and caches where two graph objects cross. Polygons are split into their sides, and an
 * angle object is split into its two handle sides. Rebuild crosses every pair of these parts and
 * fills three parallel lists. For each i, Points[i] is a crossing, and Parts1[i] and Parts2[i] are
 * the two parts that made it. The list getters rebuild lazily while the cache is invalid, and
 * Invalidate marks it invalid again after either object changes. Each list stays null when no
 * crossing was found.
 */
using System.Collections.Generic;
namespace Geometry.Core.Model.Intersections
{
	public class ObjectsIntersection
	{
		private readonly GraphObject mObject1;
		private readonly GraphObject mObject2;
		/// <summary>
		/// Parts crossed by Rebuild. It is built only while null, so for types other than regular
		/// polygons the part list from the first build is reused after Invalidate.
		/// </summary>
		private List<GraphObject> maObjects;
		private List<GraphObject> maParts1;
		private List<GraphObject> maParts2;
		private List<Point> maPoints;
		/// <summary>
		/// Cleared at the start of each rebuild and set again if any part was hidden or passed
		/// checkForIntersection; Rebuild does nothing while it is false.
		/// </summary>
		private bool mbCanIntersect = true;
		private bool mbInvalid = true;

		public ObjectsIntersection(GraphObject aObject1, GraphObject aObject2)
		{
			mObject1 = aObject1;
			mObject2 = aObject2;
		}

		public GraphObject Object1
		{
			get
			{
				return mObject1;
			}
		}

		public GraphObject Object2
		{
			get
			{
				return mObject2;
			}
		}

		public List<Point> Points
		{
			get
			{
				if (mbInvalid)
					Rebuild();
				return maPoints;
			}
		}

		public List<GraphObject> Parts1
		{
			get
			{
				if (mbInvalid)
					Rebuild();
				return maParts1;
			}
		}

		public List<GraphObject> Parts2
		{
			get
			{
				if (mbInvalid)
					Rebuild();
				return maParts2;
			}
		}

		public void Invalidate()
		{
			mbInvalid = true;
			mbCanIntersect = true;
			maPoints = null;
			maParts1 = null;
			maParts2 = null;
			// Only regular polygons drop their part list, so their sides are collected again on
			// the next rebuild.
			if (mObject1.Type == GraphObjectType.RegularPolygon || mObject2.Type == GraphObjectType.RegularPolygon)
				maObjects = null;
		}

		public bool HasObject(GraphObject aObject)
		{
			// Rebuilding first makes sure the part list exists before it is searched.
			Rebuild();
			if (aObject == Object1 || aObject == Object2)
				return true;
			return maObjects?.IndexOf(aObject) >= 0;
		}

		private void Rebuild()
		{
			if (!mbCanIntersect || !mbInvalid)
				return;
			mbInvalid = false;
			if (maObjects == null)
			{
				maObjects = new List<GraphObject>();
				// If either object is hidden at the first build, the part list stays empty and no
				// crossings are found.
				if (mObject1.Visible && mObject2.Visible)
				{
					if (mObject1 is PolygonGraphObject)
						AddSides(mObject1 as PolygonGraphObject);
					else if (mObject1 is AngleGraphObject)
					{
						AngleGraphObject angleGraphObject = mObject1 as AngleGraphObject;
						maObjects.Add(angleGraphObject.HandleSide1);
						maObjects.Add(angleGraphObject.HandleSide2);
					}
					else
						maObjects.Add(mObject1);
					if (mObject2 is PolygonGraphObject)
						AddSides(mObject2 as PolygonGraphObject);
					else
						maObjects.Add(mObject2);
				}
			}
			maPoints = null;
			maParts1 = null;
			maParts2 = null;
			mbCanIntersect = false;
			// Each pair is tried once (index2 > index1). A part that fails the
			// checkForIntersection, valid-line or under-construction test is not used as the first
			// of a pair.
			for (int index1 = 0; index1 < maObjects.Count; ++index1)
			{
				GraphObject part1 = maObjects[index1];
				if (!part1.Visible)
					mbCanIntersect = true;
				else if (Geometry.Core.Calc.GeometryTools.checkForIntersection(part1) && (!(part1 is LineGraphObject) || Geometry.Core.Calc.GeometryTools.isValidLine(part1 as LineGraphObject)) && !part1.IsUnderConstruction)
				{
					for (int index2 = index1 + 1; index2 < maObjects.Count; ++index2)
					{
						GraphObject part2 = maObjects[index2];
						if (!part2.Visible)
							mbCanIntersect = true;
						else
						{
							if (Geometry.Core.Calc.GeometryTools.checkForIntersection(part2))
								mbCanIntersect = true;
							// Parts with the same owner (for example, sides of one polygon or the
							// two handle sides of an angle) are skipped, except when both are
							// polygon lines.
							if ((!(part2 is LineGraphObject) || Geometry.Core.Calc.GeometryTools.isValidLine(part2 as LineGraphObject)) && !part2.IsUnderConstruction && (part1.Owner != part2.Owner || part1.Owner == null || part1.Type == GraphObjectType.PolygonLine && part2.Type == GraphObjectType.PolygonLine))
							{
								List<Point> mPointList = Geometry.Core.Calc.GeometryTools.getIntersections(part1, part2);
								if (mPointList != null && mPointList.Count > 0)
								{
									if (maPoints == null)
										maPoints = new List<Point>();
									if (maParts1 == null)
										maParts1 = new List<GraphObject>();
									if (maParts2 == null)
										maParts2 = new List<GraphObject>();
									List<Point> points = mPointList;
									if (points != null)
									{
										foreach (Point pt in points)
										{
											// A crossing is kept only if it is not at a line
											// part's Start or End for either part.
											if (IsIntersectionVisibleFor(part1, pt) && IsIntersectionVisibleFor(part2, pt))
											{
												maPoints.Add(pt);
												maParts1.Add(part1);
												maParts2.Add(part2);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		private bool IsIntersectionVisibleFor(GraphObject obj, Point pt)
		{
            if (obj is LineGraphObject)
            {
                LineGraphObject lineGraphObject = obj as LineGraphObject;
                // For example, two segments that share an end point at (0, 0) report no crossing
                // there.
                return !Geometry.Core.Calc.GeometryTools.comparePoints(lineGraphObject.Start.X, lineGraphObject.Start.Y, pt.X, pt.Y) && !Geometry.Core.Calc.GeometryTools.comparePoints(lineGraphObject.End.X, lineGraphObject.End.Y, pt.X, pt.Y);
            }

            return true;
		}

		private void AddSides(PolygonGraphObject aPolygon)
		{
			List<PolygonSideGraphObject> sides = aPolygon.Sides;
			if (sides != null)
			{
				// Each side is used as a LineGraphObject, so the sides must be of that type or the
				// cast fails.
				foreach (LineGraphObject side in sides)
					maObjects.Add(side);
			}
		}
	}
}
