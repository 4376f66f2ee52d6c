/*
 * Applies point transformations (reflection across a line, rotation about a control's center, and
 * translation) to chosen graph objects, optionally working on prime-named copies, and records the
 * result as one undoable command. A caller picks objects with GetObjects or SetInputObjects, then
 * calls Prepare, which breaks each included object down into its points and saves their starting
 * coordinates. Transform then recomputes every point from those saved coordinates, so repeated
 * calls with new parameters replace the earlier result instead of adding to it. Arc and ellipse
 * values that depend on the points are refreshed after each point moves. CreateUndoRedo pairs the
 * saved values with the current ones, and Prepare must run before Transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Geometry.Core.UI;
using Geometry.Core.Model;
using Geometry.Core.UI.Objects;
using Geometry.Core.Undo;
using Geometry.Core.Calc;
using Geometry.Core.Controllers;
using Common.Core.UndoRedo;

namespace Geometry.Core.Transformations
{
    /// <summary>
    /// Subclasses supply TransformPoint and may override Prepare and PostProcessArcPoint; the base
    /// class handles object selection, copying, point collection and undo.
    /// </summary>
    public abstract class GraphTransformationBase
    {
        /// <summary>
        /// Sets pt's position from its original coordinates x and y; aParams carries the per-call
        /// values that Transform passes through unchanged, such as an angle or an offset.
        /// </summary>
        protected abstract void TransformPoint(PointGraphObject pt, double x, double y, params object[] aParams);

        /// <summary>
        /// Points to move, kept parallel by index with mPointCoordinates; both lists are rebuilt on
        /// every Prepare call.
        /// </summary>
        private List<PointGraphObject> mPoints;
        public List<PointGraphObject> Points
        {
            get { return mPoints; }
        }

        /// <summary>
        /// Coordinates each point had when Prepare ran; Transform always starts from these, and
        /// CreateUndoRedo uses them as the undo values.
        /// </summary>
        private List<Point> mPointCoordinates;
        public List<Point> OriginalCoordinates
        {
            get { return mPointCoordinates; }
        }

        /// <summary>
        /// Resets all per-run state and records the points of every object the settings include.
        /// With no settings, every object is included; a null list leaves the lists empty. A point
        /// reached through two objects is recorded twice, which does not change Transform's result
        /// because both entries hold the same original coordinates.
        /// </summary>
        public virtual void Prepare(List<GraphObject> aObjects)
        {
            mPoints = new List<PointGraphObject>();
            mPointCoordinates = new List<Point>();
            mDeferredChanges = new List<DeferredPropertyChange>();
            if (aObjects != null)
            {
                foreach (GraphObject obj in aObjects)
                {
                    if (this.Settings != null && !(this.Settings.isObjectIncluded(obj)))
                    {
                        continue;
                    }
                    SaveObjectCoordinates(obj);
                }
            }
        }

        public TransformationCustomSettings Settings
        {
            get { return mSettings; }
            set { mSettings = value; }
        }

        /// <summary>
        /// When null, every object is included and nothing is copied.
        /// </summary>
        private TransformationCustomSettings mSettings = null;

        /// <summary>
        /// Moves each recorded point, then commits and repaints the objects in aObjects that pass
        /// the same settings filter that Prepare used.
        /// </summary>
        public void Transform(GraphPaper aPaper, List<GraphObject> aObjects, params object[] aParams)
        {
            for (int i = 0; i < (mPoints.Count); i++)
            {
                // Each point is computed from its saved coordinates rather than its current
                // position, so a rotation call with 0.2 after one with 0.1 gives a total turn of
                // 0.2, not 0.3.
                TransformPoint(mPoints[i], mPointCoordinates[i].X, mPointCoordinates[i].Y, aParams);
                // Runs right after the point moves, so arc and ellipse values use a center that
                // Prepare recorded earlier in the list and that has therefore already been
                // transformed.
                PostProcessPoint(mPoints[i]);
            }
            if (aObjects != null)
            {
                foreach (GraphObject obj in aObjects)
                {
                    if ((this.Settings != null))
                    {
                        if (!(this.Settings.isObjectIncluded(obj)))
                        {
                            continue;
                        }
                    }
                    obj.CommitChanges();
                    aPaper.InvalidateObject(obj);
                }
            }
        }
		/// <summary>
		/// Collects the paper's elementary shapes that are visible, unlocked and not tool objects,
		/// in layer order, then sorts them with CompareObjects; objects of any other type are left
		/// out.
		/// </summary>
		public static List<GraphObject> GetObjects(GraphPaper aPaper)
		{
			List<GraphObject> result = new List<GraphObject>();
			for (int i = 0; i < aPaper.Objects.Count; i++)
			{
				GraphObjectLayerEntry layerObj = aPaper.Objects[i];
				GraphObject obj = layerObj.get_object();
				if (obj.IsToolObject || !obj.Visible || obj.IsLocked)
				{
					continue;
				}
				
				// we allow to transform only elementary objects
				switch (obj.Type)
				{
					case GraphObjectType.Point:
					case GraphObjectType.Angle:
					case GraphObjectType.Line:
					case GraphObjectType.Polygon:
					case GraphObjectType.Triangle:
					case GraphObjectType.Quadrangle:
					case GraphObjectType.Circle:
					case GraphObjectType.RegularPolygon:
					case GraphObjectType.Arc:
					case GraphObjectType.Ellipse:
					case GraphObjectType.Polyline:
						result.Add(obj);
						break;
				}
			}

            result.Sort(CompareObjects);

			return result;
		}

		/// <summary>
		/// Puts PolygonLine first, then all other types by ascending type value, then ChordLine,
		/// and RadiusLine last. Example: for a RadiusLine against a ChordLine, the RadiusLine test
		/// runs first and returns 1, so the chord sorts before the radius line.
		/// </summary>
		private static int CompareObjects(GraphObject aObj1, GraphObject aObj2)
		{
			if (aObj1.Type == GraphObjectType.PolygonLine && aObj2.Type != GraphObjectType.PolygonLine)
			{
				return -1;
			}
			else if (aObj1.Type != GraphObjectType.PolygonLine && aObj2.Type == GraphObjectType.PolygonLine)
			{
				return 1;
			}
            if (aObj1.Type == GraphObjectType.RadiusLine && aObj2.Type != GraphObjectType.RadiusLine)
            {
                return 1;
            }
            else if (aObj1.Type != GraphObjectType.RadiusLine && aObj2.Type == GraphObjectType.RadiusLine)
            {
                return -1;
            }
            if (aObj1.Type == GraphObjectType.ChordLine && aObj2.Type != GraphObjectType.ChordLine)
            {
                return 1;
            }
            else if (aObj1.Type != GraphObjectType.ChordLine && aObj2.Type == GraphObjectType.ChordLine)
            {
                return -1;
            }
			if (aObj1.Type < aObj2.Type)
			{
				return -1;
			}
			else if (aObj1.Type > aObj2.Type)
			{
				return 1;
			}
			return 0;
		}

        public List<GraphObject> GetAllInputObjects(GraphPaper aPaper)
        {
            return (SetInputObjects(aPaper, GetObjects(aPaper)));
        }

		/// <summary>
		/// Fixes the original list on the first call only; later calls keep that list and ignore
		/// aObjects for it. With copying on, every original is cloned in order, so
		/// mCopiedObjects[i] is the copy of mOriginalObjects[i], which findCopiedObject relies on.
		/// Only copies of included objects are placed on the paper. Returns the copies when
		/// copying, otherwise the originals.
		/// </summary>
		public List<GraphObject> SetInputObjects(GraphPaper aPaper, List<GraphObject> aObjects)
		{
            if (mOriginalObjects == null)
            {
                mOriginalObjects = aObjects;
            }

            if (Settings != null && Settings.getCopyObjects())
            {
                mCopiedObjects = new List<GraphObject>();


                if (mOriginalObjects != null)
                {
                    foreach (GraphObject obj in mOriginalObjects)
                    {
                        GraphObject copy = CloneObject(obj);

                        copy.Selected = false;
                        copy.CommitChanges();

                        mCopiedObjects.Add(copy);
                        // Excluded originals still get a copy in the list so that indices stay
                        // aligned; they are just not added to the paper.
                        if (Settings.isObjectIncluded(obj))
                        {
                            aPaper.AddObject(copy);
                        }
                    }
                }
            }
            else
            {
                mCopiedObjects = null;
            }
            // The settings receive both lists, with the copy list null when copying is off.
            if (Settings != null)
            {
                Settings.setOriginalObjects(mOriginalObjects);
                Settings.setCopiedObjects(mCopiedObjects);
            }
            return (mCopiedObjects != null ? mCopiedObjects : mOriginalObjects);
		}

		/// <summary>
		/// Clones an object and rebinds lines that belong to an owner to the owner's copy. If the
		/// owner has no copy yet, or a side or vertex can't be matched, the copy falls back to a
		/// free LineGraphObject filled from the original. Copies that carry points then get names
		/// with a prime mark.
		/// </summary>
		private GraphObject CloneObject(GraphObject obj)
		{
			GraphObject copiedObj = obj.Clone();

            if (copiedObj.Type == GraphObjectType.PolygonLine)
            {
                PolygonLineGraphObject obj2 = obj as PolygonLineGraphObject;
                PolygonLineGraphObject copiedObj2 = copiedObj as PolygonLineGraphObject;

                PolygonGraphObject poly = obj.Owner as PolygonGraphObject;
                // Finds the owner's copy only if the owner was cloned earlier in this pass,
                // because findCopiedObject looks only among copies made so far.
                PolygonGraphObject polycopy = findCopiedObject(obj.Owner) as PolygonGraphObject;

                if ((polycopy != null) && (poly != null))
                {
                    polycopy.Dependents.Add(copiedObj);
                    copiedObj.Owner = polycopy;

                    // Side and vertex are mapped by position: if the line's side is the original
                    // polygon's third side, the copy uses the copied polygon's third side.
                    int index = -1;
                    index = poly.Sides.IndexOf(obj2.Side);
                    if (index >= 0)
                    {
                        copiedObj2.Side = polycopy.Sides[index];
                    }
                    else
                    {
                        // A null side needs no mapping; a non-null side that the polygon doesn't
                        // list cancels the rebinding.
                        if (obj2.Side != null)
                        {
                            copiedObj2 = null;
                        }
                    }
                    index = poly.Vertices.IndexOf(obj2.Vertex);
                    if (index >= 0)
                    {
                        if (copiedObj2 != null)
                        {
                            copiedObj2.Vertex = polycopy.Vertices[index];
                        }
                    }
                    else
                    {
                        if (obj2.Vertex != null)
                        {
                            copiedObj2 = null;
                        }
                    }
                }
                else
                {
                    copiedObj2 = null;
                }
                // This covers a missing owner copy or an unmatched side or vertex: the line keeps
                // its geometry but loses its tie to any polygon.
                if (copiedObj2 == null)
                {
                    copiedObj = new LineGraphObject();
                    copiedObj.Copy(obj);
                }
            }
            else if ((copiedObj.Type == GraphObjectType.ChordLine) || (copiedObj.Type == GraphObjectType.RadiusLine))
            {
                if (!restoreOwnership(copiedObj, obj))
                {
                    copiedObj = new LineGraphObject();
                    copiedObj.Copy(obj);
                }
            }

			if (copiedObj is PointGraphObject)
			{
				setNameWithPrimeMarks(copiedObj as PointGraphObject, obj as PointGraphObject);
			}
			else if (copiedObj is LineGraphObject)
			{
				LineGraphObject copiedType = copiedObj as LineGraphObject; 
                LineGraphObject lineObj = obj as LineGraphObject;
				
				setNameWithPrimeMarks(copiedType.Start, lineObj.Start );
				setNameWithPrimeMarks(copiedType.End, lineObj.End );
                // A custom line name also gets the mark, so "a" becomes "a'".
                if (lineObj.HasCustomName == true)
                {
                        copiedType.Name = lineObj.Name + "'";
                }
            }
            else if (copiedObj is PolygonGraphObject)
            {
                PolygonGraphObject copiedPoly = copiedObj as PolygonGraphObject;
                PolygonGraphObject polyObj = obj as PolygonGraphObject;
                for (int i = 0; i < copiedPoly.VertexCount; i++)
                {
                    setNameWithPrimeMarks(copiedPoly.Vertices[i], polyObj.Vertices[i]);
                }
            }
            else if (copiedObj is CircleGraphObject)
            {
                CircleGraphObject c = copiedObj as CircleGraphObject;
                CircleGraphObject o = obj as CircleGraphObject;

                setNameWithPrimeMarks(c.Center, o.Center);
            }
            else if (copiedObj is EllipseGraphObject)
            {
                EllipseGraphObject copy1 = copiedObj as EllipseGraphObject;
                EllipseGraphObject orig = obj as EllipseGraphObject;

                setNameWithPrimeMarks(copy1.Center, orig.Center);
                setNameWithPrimeMarks(copy1.Focus1, orig.Focus1);
                setNameWithPrimeMarks(copy1.Focus2, orig.Focus2);
            }
            else if (copiedObj is ArcGraphObject)
            {
                ArcGraphObject copy = copiedObj as ArcGraphObject;
                ArcGraphObject orig = obj as ArcGraphObject;

                setNameWithPrimeMarks(copy.Center, orig.Center);
                setNameWithPrimeMarks(copy.Start, orig.Start);
                setNameWithPrimeMarks(copy.End, orig.End);
            }
			return copiedObj;
		}

        /// <summary>
        /// Builds the name from the original's name, so copying point A twice gives A' both times
        /// rather than A''; copies with an empty name stay unnamed.
        /// </summary>
        private void setNameWithPrimeMarks(PointGraphObject aPointCopy, PointGraphObject aPointOriginal)
        {
            if (aPointCopy.Name.Length > 0)
            {
                aPointCopy.Name = (aPointOriginal.Name + getPrimeMarksForCopy(aPointOriginal));
            }
        }

        /// <summary>
        /// Always returns a single mark, whatever the point.
        /// </summary>
        private string getPrimeMarksForCopy(PointGraphObject aPoint)
        {
            return("'");
        }

		/// <summary>
		/// Links the copy and its owner's copy in both directions and reports whether such an owner
		/// copy exists.
		/// </summary>
		private bool restoreOwnership(GraphObject aObjChildCopy, GraphObject aObjChild)
		{
			GraphObject ownerCopy = findCopiedObject(aObjChild.Owner);
			if (ownerCopy != null)
			{
				ownerCopy.Dependents.Add(aObjChildCopy);
				aObjChildCopy.Owner = ownerCopy;
			}
			return (ownerCopy != null);
		}

		/// <summary>
		/// Maps an original to its copy by their shared index. Returns null when the original isn't
		/// in the list, or when its copy hasn't been made yet (an index at or past the copy count).
		/// </summary>
		private GraphObject findCopiedObject(GraphObject aOriginal)
		{
			int index = mOriginalObjects.IndexOf(aOriginal);
			if ((index >= 0) && (index < mCopiedObjects.Count))
			{
				return mCopiedObjects[index];
			}
			return null;
		}

		/// <summary>
		/// Builds one command: an add for each copy still on the paper, then X and Y changes from
		/// each saved coordinate to the point's current value, then the deferred arc and ellipse
		/// changes. Call it after Transform so the current values are the final ones. The command
		/// goes to the paper's undo manager only when it holds atoms, but it is returned in either
		/// case.
		/// </summary>
		public UndoRedoCommand CreateUndoRedo(GraphPaper aPaper)
		{
			UndoRedoCommand command = new UndoRedoCommand();
			if (mCopiedObjects != null)
			{
                foreach (GraphObject obj in mCopiedObjects)
                {
                    // Copies of excluded objects were never added to the paper, so they are
                    // skipped here.
                    if (aPaper.HasObject(obj))
                    {
                        command.addAtom(new AddGraphObjectAtom(aPaper, obj));
                    }
			    }
            }

            if (Points != null)
            {
                ChangeGraphPropertyAtom pointPropAtom = null;
                List<Point> pts = OriginalCoordinates;
                for (int i = 0; i < Points.Count; i++)
                {
                    PointGraphObject point = Points[i];
                    pointPropAtom = new ChangeGraphPropertyAtom(aPaper, point.TopOwner, point,
                       "X", pts[i].X, point.X);

                    command.addAtom(pointPropAtom);

                    pointPropAtom = new ChangeGraphPropertyAtom(aPaper, point.TopOwner, point,
                        "Y", pts[i].Y, point.Y);

                    command.addAtom(pointPropAtom);
                }
                if (mDeferredChanges != null)
                {
                    foreach (DeferredPropertyChange dpc in mDeferredChanges)
                    {
                        command.addAtom(dpc.createAtom(aPaper));
                    }
                }
            }

			if (!(command.getIsEmpty()))
			{
				aPaper.UndoRedoManager.addCommand(command);
			}
			return command;
		}

		/// <summary>
		/// Refreshes values that an arc or ellipse stores apart from its points once one of its
		/// points has moved; points with any other owner, or no owner, are left alone.
		/// </summary>
		protected void PostProcessPoint(PointGraphObject pt)
		{
			if (pt.Owner != null)
			{
				if (pt.Owner.Type == GraphObjectType.Arc)
				{
					PostProcessArcPoint(pt, ((pt.Owner) as ArcGraphObject));
				}
                else if (pt.Owner.Type == GraphObjectType.Ellipse)
                {
                    PostProcessEllipsePoint(pt, ((pt.Owner) as EllipseGraphObject));
                }
			}
		}

		/// <summary>
		/// Example: with the center at (0,0) and Start moved to (0,2), Radius becomes 2 and
		/// StartAngle becomes the angle from the center to (0,2). The center itself matches neither
		/// branch.
		/// </summary>
		protected virtual void PostProcessArcPoint(PointGraphObject aPoint, ArcGraphObject aArc)
		{
			if (((aPoint == aArc.Start) || (aPoint == aArc.End)))
			{
				aArc.Radius = GeometryTools.pointDistance(aArc.Center, aPoint);
				if (aPoint == aArc.Start)
				{
					aArc.StartAngle = GeometryTools.calcSegmentAngle2(aArc.Center, aPoint);
				}
				else if (aPoint == aArc.End)
				{
					aArc.EndAngle = GeometryTools.calcSegmentAngle2(aArc.Center, aPoint);
				}
			}
		}

        /// <summary>
        /// Moving either axis point recomputes the angle and both semi-axes. Because Prepare
        /// records the center, then the major point, then the minor point, processing the major
        /// point uses a minor point that hasn't moved yet; the minor semi-axis is corrected when
        /// the minor point is processed next.
        /// </summary>
        protected void PostProcessEllipsePoint(PointGraphObject aPoint, EllipseGraphObject aEllipse)
        {
            if ((aPoint == aEllipse.MajorAxisPoint) || (aPoint == aEllipse.MinorAxisPoint))
            {
                aEllipse.Angle = GeometryTools.calcSegmentAngle2(aEllipse.Center, aEllipse.MajorAxisPoint);
                aEllipse.MajorSemiAxis = GeometryTools.pointDistance(aEllipse.Center, aEllipse.MajorAxisPoint);
                aEllipse.MinorSemiAxis = GeometryTools.pointDistance(aEllipse.Center, aEllipse.MinorAxisPoint);
            }
        }

		/// <summary>
		/// Breaks an object down into the points that define it, recursing until it reaches a
		/// PointGraphObject, which is the only branch that records anything. A regular polygon
		/// records only its center and origin, not its vertices.
		/// </summary>
		private void SaveObjectCoordinates(GraphObject aObject)
		{
			if (aObject is RegularPolygonGraphObject)
			{
				RegularPolygonGraphObject rp = aObject as RegularPolygonGraphObject;
				SaveObjectCoordinates(rp.Center);
				SaveObjectCoordinates(rp.Origin);
			}
			else if (aObject is PolygonGraphObject)
			{
				PolygonGraphObject obj = aObject as PolygonGraphObject;
                if (obj.Vertices != null)
                {
                    foreach (VertexGraphObject point in obj.Vertices)
                    {
                        SaveObjectCoordinates(point);
                    }
                }
			}
			else if (aObject is LineGraphObject)
			{
                LineGraphObject l = aObject as LineGraphObject;
                SaveObjectCoordinates(l.Start);
                SaveObjectCoordinates(l.End);
            }
			else if (aObject is AngleGraphObject)
			{
				AngleGraphObject obj = aObject as AngleGraphObject;
				SaveObjectCoordinates(obj.AnglePoint);
				SaveObjectCoordinates(obj.HandlePoint1);
				SaveObjectCoordinates(obj.HandlePoint2);
			}
			else if (aObject is CircleGraphObject)
			{
				SaveObjectCoordinates((aObject as CircleGraphObject).Center);
				SaveObjectCoordinates((aObject as CircleGraphObject).RadiusPoint);
			}
			else if (aObject is ArcGraphObject)
			{
                ArcGraphObject a = aObject as ArcGraphObject;
                SaveObjectCoordinates(a.Center);
				SaveObjectCoordinates(a.Start);
				SaveObjectCoordinates(a.End);

                // The arc's radius and angles are reset by PostProcessArcPoint rather than through
                // recorded points, so they are noted here and turned into undo atoms by
                // CreateUndoRedo.
                mDeferredChanges.Add(new DeferredPropertyChange(a, "Radius"));
                mDeferredChanges.Add(new DeferredPropertyChange(a, "StartAngle"));
                mDeferredChanges.Add(new DeferredPropertyChange(a, "EndAngle"));
			}
            else if (aObject is EllipseGraphObject)
            {
                EllipseGraphObject a = (aObject as EllipseGraphObject);
                SaveObjectCoordinates(a.Center);
                SaveObjectCoordinates(a.MajorAxisPoint);
                SaveObjectCoordinates(a.MinorAxisPoint);

                mDeferredChanges.Add(new DeferredPropertyChange(a, "MajorSemiAxis"));
                mDeferredChanges.Add(new DeferredPropertyChange(a, "MinorSemiAxis"));
                mDeferredChanges.Add(new DeferredPropertyChange(a, "Angle"));
            }
            else if (aObject is PointGraphObject)
            {
                PointGraphObject p = aObject as PointGraphObject;
                mPoints.Add(p);
                mPointCoordinates.Add(new Point(p.X, p.Y));
            }
		}

        /// <summary>
        /// Copies aligned by index with mOriginalObjects; null when copying is off.
        /// </summary>
        private List<GraphObject> mCopiedObjects;
        private List<GraphObject> mOriginalObjects;
        /// <summary>
        /// Recreated by each Prepare call and filled only for arcs and ellipses.
        /// </summary>
        private List<DeferredPropertyChange> mDeferredChanges;

	}


    /// <summary>
    /// Mirrors points across mLine. The line's equation is computed once in Prepare, so moving the
    /// line afterward has no effect until Prepare runs again.
    /// </summary>
    public class ReflectTransformation : GraphTransformationBase
    {
        private readonly LineGraphObject mLine;

        public ReflectTransformation(LineGraphObject aLine)
		{
			mLine = aLine;
		}
		
		private LineEquation mLineEquation;

        public override void Prepare(List<GraphObject> aObjects)
        {
            base.Prepare(aObjects);
            mLineEquation = GeometryTools.lineEquationPoints(mLine.Start, mLine.End);
        }

        /// <summary>
        /// Drops a perpendicular from (x,y) onto the mirror line and places the point as far beyond
        /// the foot as it started before it. Example: mirroring across the x-axis, (3,4) has its
        /// foot at (3,0) and becomes (3,-4).
        /// </summary>
        protected override void TransformPoint(PointGraphObject ptObject, double x, double y, params object[] aParams)
        {
            LineEquation normalEquation = GeometryTools.normalEquation(mLineEquation, x, y);
            Point normalIntersectionPoint = GeometryTools.lineIntersection(mLineEquation, normalEquation);
            ptObject.X = normalIntersectionPoint.X + (normalIntersectionPoint.X - x);
            ptObject.Y = normalIntersectionPoint.Y + (normalIntersectionPoint.Y - y);
        }

		/// <summary>
		/// Mirroring reverses the direction around the center, so the moved Start sets EndAngle and
		/// the moved End sets StartAngle. Radius is left as it is because mirroring keeps
		/// distances.
		/// </summary>
		protected override void PostProcessArcPoint(PointGraphObject aPoint, ArcGraphObject aArc)
		{
			if (((aPoint == aArc.Start) || (aPoint == aArc.End)))
			{
				if (aPoint == aArc.Start)
				{
					aArc.EndAngle = GeometryTools.calcSegmentAngle2(aArc.Center, aPoint);
				}
				else if (aPoint == aArc.End)
				{
					aArc.StartAngle = GeometryTools.calcSegmentAngle2(aArc.Center, aPoint);
				}
			}
		}
    }


    public class RotationTransformation : GraphTransformationBase
    {
        public RotationTransformation(RotationControlObject aControl)
        { 
            mControl = aControl;
        }

        private RotationControlObject mControl;

        /// <summary>
        /// aParams[0] must be a boxed double in radians, since unboxing a boxed int to double
        /// throws. The center is read from the control on every call.
        /// </summary>
        protected override void TransformPoint(PointGraphObject pt, double x, double y, params object[] aParams)
        {
            rotatePoint(pt, x, y, mControl.getCenter().X, mControl.getCenter().Y, (double)aParams[0]);
        }

        /// <summary>
        /// Shifts the point to the center, applies the rotation matrix, then shifts it back.
        /// Example: with the center at (0,0) and an angle of π/2, (1,0) becomes (0,-1), so positive
        /// angles turn clockwise in y-up coordinates.
        /// </summary>
        public static void rotatePoint(PointGraphObject pt, double x, double y, double xCenter, double yCenter, double dAngle)
        {
            x -= xCenter;
            y -= yCenter;
            double x1 = x * Math.Cos(dAngle) + y * Math.Sin(dAngle);
            double y1 = -x*Math.Sin(dAngle) + y*Math.Cos(dAngle);
            pt.X = x1 + xCenter;
            pt.Y = y1 + yCenter;
        }
    }


    public class TranslateTransformation : GraphTransformationBase
    {
        public TranslateTransformation()
        { 
        }

        /// <summary>
        /// aParams[0] and aParams[1] must be boxed doubles. Example: (2,3) with offsets (1,-1)
        /// gives (3,2).
        /// </summary>
        protected override void TransformPoint(PointGraphObject pt, double x, double y, params object[] aParams)
        {
            double dX = (double)aParams[0];
            double dY = (double)aParams[1];
            pt.X = x + dX;
            pt.Y = y + dY;
        }
    }
}
