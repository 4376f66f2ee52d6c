/*
 * Turns each finger on the canvas into a live measurement readout for the geometry under it. Each
 * touch index gets a meta record holding a pinnable tooltip view, along with a marker point on the
 * paper. Every touch-begin or touch-move hit-tests the finger position, picks an intersection or
 * object point, and fills the tooltip with categories from MeasurementsBuilder. When exactly two
 * touches exist, a third, fixed tooltip shows combined measurements centred between them, and it
 * is removed as soon as the count changes. Pinning a tooltip passes its meta record to a
 * MeasurementTipController and releases the touch while keeping the view on screen.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Calc;
using Geometry.Core.Controllers.Tools;
using Geometry.Core.Events;
using Geometry.Core.Measure;
using Geometry.Core.Model;
using Geometry.Core.UI;

using Common.Core;


namespace Geometry.Core.Controllers
{

	public class MeasureToolController : BaseGraphController, IGraphTouchController
	{

		/// <summary>
		/// Keyed by the touch's index in the sequence, not by a platform touch id; markers are kept
		/// in a parallel map under the same keys.
		/// </summary>
		Dictionary<int, MeasureToolTouchMeta> _touches = new Dictionary<int, MeasureToolTouchMeta>();
		Dictionary<int, PointGraphObject> _touchMarkersMap = new Dictionary<int, PointGraphObject>();

		/// <summary>
		/// The combined two-touch tooltip; it is non-null only while exactly two touches are
		/// tracked.
		/// </summary>
		MeasureToolTouchMeta mMetricsMeta;

		public event EventHandler<GraphControllerEventArgs> Change;

		public MeasureToolController() : base()
		{
			this.SnapToIntersections = false;
			this.Change = null;
		}

		public void Reset()
		{
		}
			
		public override GraphControllerPriority Priority
		{
			get
			{
				return GraphControllerPriority.High;
			}
		}

		public override bool IsMultyTouch
		{
			get
			{
				return true;
			}
		}
			
		public override bool OnTouchBegin(CommonTouchSequence aEvent)
		{
			for (var i = 0; i < aEvent.Touches.Length; ++i)
			{
				var touch = aEvent.Touches[i];

				// Entries persist across events, so an index that is already tracked just moves.
				if (!_touches.ContainsKey(i))
					createTouch(i);

				moveTouch(i, touch.X, touch.Y);
			}

			return true;
		}

		public override bool OnTouchMove(CommonTouchSequence aEvent)
		{
			for (var i = 0; i < aEvent.Touches.Length; ++i)
				moveTouch(i, aEvent.Touches[i].X, aEvent.Touches[i].Y);

			return true;
		}

		public override bool OnTouchEnd(CommonTouchSequence aEvent)
		{
			// The touches are cleared here only when the ending sequence still reports more than
			// one touch.
			if (aEvent.Touches.Length > 1) {
				clearTouches();
			}
			return true;
		}

		public override void OnTouchCancel(CommonTouchSequence aEvent)
		{
			clearTouches();
		}

		public override void Activate()
		{
		}

		public override void Deactivate()
		{
			clearTouches();
		}

		private void clearTouches()
		{
			// The keys are copied first because releaseTouch removes entries from _touches while
			// the loop runs.
			var keys = new List<int>(_touches.Keys);
			foreach (var key in keys)
				releaseTouch(key, true);
		}
			
		private MeasureToolTouchMeta createTouch(int aiTouchID)
		{
			// Drops any earlier tooltip and marker under this id, so the marker lookup below never
			// finds one and a new marker is always added to the paper.
			releaseTouch(aiTouchID);

			var meta = new MeasureToolTouchMeta();
			meta.touchID = aiTouchID;

			var note = Paper.View.CreateControl(NativeControlKind.MeasurementsView) as INativeMeasurementsView;
			note.ViewState = MeasurementViewState.Pinned;
			// The handler captures this meta record, so pinning hands over the exact record whose
			// tooltip was pinned.
			note.Pinned += delegate(object sender, EventArgs e) {
				this.PinTip(meta);
			};

                meta.tooltip = note;

                _touches[aiTouchID] = meta;

                PointGraphObject marker = null;
                if (!_touchMarkersMap.TryGetValue(aiTouchID, out marker)) {
                    marker = new PointGraphObject();
                    marker.Color = Paper.Styles.GetColorStyle("theme.reflection", "color", 0);
                    marker.IsToolObject = true;
                    marker.IsUnderConstruction = true;
                    marker.Width = DefaultStrokeWidth * 2;
                    marker.PointStyle = PointStyle.Empty;

                    _touchMarkersMap[aiTouchID] = marker;
                    Paper.AddObject(marker);
                }

			return meta;
		}

		private void moveTouch(int aiTouchID, double adLocalX, double adLocalY)
		{
			var meta = _touches[aiTouchID];
			if (meta == null)
				return;

			var loc = new Point(0, 0);
			// buildTouchProperties fills loc with the chosen logical location: an intersection, an
			// object point, or a snapped free point.
			buildTouchProperties(meta, adLocalX, adLocalY, loc);
                meta.tooltip.MoveTo((float)Converter.LogicalXToScreenRound(loc.X), (float)Converter.LogicalYToScreenRound(loc.Y));

                PointGraphObject marker = null;
                if (_touchMarkersMap.TryGetValue(aiTouchID, out marker)) {
                    marker.X = loc.X;
                    marker.Y = loc.Y;
                    Paper.InvalidateObject(marker);
                }

			refreshMetricsTip();
		}

		void refreshMetricsTip()
		{
			// Assumes the two tracked touches have keys 0 and 1.
			if (_touches.Count == 2) {
				var touch1 = _touches[0];
				var touch2 = _touches[1];
				var data = MeasurementsBuilder.buildCombinedMeasurements(touch1, touch2);
				 
				if (mMetricsMeta == null) 
				{
					mMetricsMeta = new MeasureToolTouchMeta();
                        mMetricsMeta.tooltip = Paper.View.CreateControl(NativeControlKind.MeasurementsView) as INativeMeasurementsView;
					mMetricsMeta.tooltip.CanMove = false;
					mMetricsMeta.tooltip.CanPin = false;
					mMetricsMeta.tooltip.CanClose = false;
					mMetricsMeta.tooltip.ViewState = MeasurementViewState.Floating;
				}
				mMetricsMeta.tooltip.Data = data;

				var touch1x = touch1.tooltip.Position.X;
                                var touch1y = touch1.tooltip.Position.Y;
                                var touch2x = touch2.tooltip.Position.X;
                                var touch2y = touch2.tooltip.Position.Y;
                                // Centres the view between the two touch tooltips; for example,
                                // positions (100,200) and (300,400) with a size of 80x40 give
                                // (160,280), whose centre is (200,300).
                                mMetricsMeta.tooltip.MoveTo(
                                    (float)Math.Round(((touch1x + touch2x) - mMetricsMeta.tooltip.Size.Width) / 2),
                                    (float)Math.Round(((touch1y + touch2y) - mMetricsMeta.tooltip.Size.Height) / 2));
                        }

                        if (_touches.Count != 2 && mMetricsMeta != null)
			{
				Paper.View.RemoveControl(mMetricsMeta.tooltip);
				mMetricsMeta = null;
			}
		}

		private void releaseTouch(int aiTouchID, Boolean abRemoveTip = true)
		{
			MeasureToolTouchMeta meta = null;
			if (_touches.TryGetValue(aiTouchID, out meta))
			{
				// Passing false leaves the view on screen; PinTip uses this so the pinned tip
				// keeps its view.
				if (abRemoveTip == true)
					Paper.View.RemoveControl(meta.tooltip);

				_touches.Remove(aiTouchID);
			}

			// Any change away from two touches also removes the combined tooltip.
			if (_touches.Count != 2 && mMetricsMeta != null)
			{
				Paper.View.RemoveControl(mMetricsMeta.tooltip);
				mMetricsMeta = null;
			} 

			PointGraphObject marker = null;
			if (_touchMarkersMap.TryGetValue(aiTouchID, out marker))
			{
				Paper.RemoveObject(marker, null);
				_touchMarkersMap.Remove(aiTouchID);
			}
		}
			
		private void buildTouchProperties(MeasureToolTouchMeta meta, double x, double y, Point aLocation)
		{
			var objectList = new List<GraphObject>();
			var objectPoints = new List<Point>();
			getObjectsAtPoint(x, y, objectList, objectPoints);

			var categories = new List<CategoryMetaData>();
			// Reset on every move; compressObjectListAtPoint sets it again only if it finds a
			// nearby intersection.
			meta.intersection = null;
			CategoryMetaData data = null;

			if (objectList.Count > 0)
			{
				if (objectList.Count > 1)
					compressObjectListAtPoint(meta, x, y, objectList, objectPoints, categories);
				// A non-empty categories list at this point can only hold the intersection
				// category, so per-object builds then get a null point.
				var intersectionsRequested = categories.Count > 0;

				for (var i = 0; i < objectList.Count; ++i)
				{
					// After compression every point is the same, so aLocation ends at the
					// intersection; otherwise it ends at the last object's hit point.
					aLocation.X = objectPoints[i].X;
					aLocation.Y = objectPoints[i].Y;
					data = MeasurementsBuilder.buildObjectProperties(objectList[i], intersectionsRequested ? null : objectPoints[i], objectList);
					// Objects that yield no parameters are skipped instead of adding an empty
					// category.
					if (data != null && data.getParameters().Count > 0)
						categories.Add(data);
					data = null;
				}

				meta.objectsAtPoint = objectList;
				meta.tooltip.ViewState = MeasurementViewState.Pinned;
			}

			// When nothing under the finger produced data, the readout becomes a free point at the
			// snapped logical position, and such a tip cannot be pinned.
			if (categories.Count == 0)
			{
				aLocation.X = snapCoordinate(Converter.ScreenXToLogical(x), true);
				aLocation.Y = snapCoordinate(Converter.ScreenYToLogical(y), false);
				categories.Add(MeasurementsBuilder.buildFreePointProperties(aLocation.X, aLocation.Y, string.Empty));
				meta.objectsAtPoint = null;
				meta.tooltip.CanPin = false;
			} else
				meta.tooltip.CanPin = true;

			meta.location.X = aLocation.X;
			meta.location.Y = aLocation.Y;

			meta.tooltip.Data = categories;
		}

		/// <summary>
		/// Scans pairs (i, j) with i &lt; j for the first intersection whose screen position lies
		/// within the hit distance of the touch. If none is found, it falls back to the first
		/// object and its hit point. It then moves every point to that location and removes objects
		/// that do not pass through it.
		/// </summary>
		private void compressObjectListAtPoint(MeasureToolTouchMeta meta, double x, double y, List<GraphObject> aObjectList, List<Point> aObjectPoints, List<CategoryMetaData> aCategories)
		{
			Point intersectionPoint = null;
			GraphObject obj1 = null;
			GraphObject obj2 = null;
			List<Point> intersectionPointList = null;

			//search for double intersections
			for (var i = 0; i < aObjectList.Count && intersectionPoint == null; ++i)
			{
				for (var j = i+1; j < aObjectList.Count && intersectionPoint == null; ++j)
				{
					intersectionPointList = GeometryTools.getIntersections(aObjectList[i], aObjectList[j]);
					if (intersectionPointList == null)
						continue; 
					
					foreach(var ipoint in intersectionPointList) 
					{
						var sx = Converter.LogicalXToScreen(ipoint.X);
						var sy = Converter.LogicalYToScreen(ipoint.Y);
						// The distance is measured in screen units, so the logical intersection is
						// converted before it is compared with the touch.
						if (GeometryTools.distance(sx,sy, x, y) <= getHitDistance()) 
						{
							obj1 = aObjectList[i];
							obj2 = aObjectList[j];
							intersectionPoint = ipoint;
							break; 
						}
					}

				}
			}

			if (intersectionPoint == null) 
			{
				obj1 = aObjectList[0];
				intersectionPoint = aObjectPoints[0];
			} else {
				meta.intersection = new GraphObjectIntersection(obj1, obj2);
			}

			if (aObjectList.Count > 0)
				for (var i = aObjectList.Count - 1; i >= 0; --i)
				{
					// The Point instances themselves are overwritten, so the caller's list now
					// holds the chosen location.
					aObjectPoints[i].X = intersectionPoint.X;
					aObjectPoints[i].Y = intersectionPoint.Y;

					if (!isObjectPoint(intersectionPoint, aObjectList[i]))
					{
						aObjectList.RemoveAt(i);
						aObjectPoints.RemoveAt(i);
					}
				}
			
			// Both objects are set only when a real intersection was found, so the fallback adds
			// no category.
			if (obj1 != null && obj2 != null)
				aCategories. Add(MeasurementsBuilder.buildIntersectionProperties(obj1, obj2, intersectionPoint));
		}

		private Boolean isObjectPoint(Point aPoint, GraphObject aObj)
		{
			if (aObj is PointGraphObject)
			{
				var pt = aObj as PointGraphObject;
				return GeometryTools.compareNumbers(aPoint.X, pt.X) && GeometryTools.compareNumbers(aPoint.Y, pt.Y);
			}

			if (aObj is LineGraphObject)
			{
				var line = aObj as LineGraphObject;

				// The line is tested as an infinite line through Start and End, with no check
				// against the segment bounds. For a vertical line, B holds the x value.
				var lineEq = GeometryTools.lineEquationPoints(line.Start, line.End);
				if (lineEq.IsVertical)
					return GeometryTools.compareNumbers(lineEq.B, aPoint.X);

				return GeometryTools.compareNumbers(lineEq.K * aPoint.X + lineEq.B, aPoint.Y);
			}

			if (aObj is PolygonGraphObject)
			{
				var poly = aObj as PolygonGraphObject;
				LineGraphObject line;
				foreach(var side in poly.Sides) 
				{
					line = side;
					if (isObjectPoint(aPoint, line))
						return true;
				}
				return false;
			}

			if (aObj.Type == GraphObjectType.Circle)
			{
				var circle = aObj as CircleGraphObject;

				var dx = aPoint.X - circle.Center.X;
				var dy = aPoint.Y - circle.Center.Y;
				// Compares squared distances, so no square root is needed; for example, centre
				// (0,0) with radius 5 and point (3,4) gives 9+16 against 25.
				return GeometryTools.compareNumbers(dx * dx + dy * dy, circle.Radius * circle.Radius);
			}

			if (aObj.Type == GraphObjectType.Arc)
			{
				var arc = aObj as ArcGraphObject;

				var dx = aPoint.X - arc.Center.X;
				var dy = aPoint.Y - arc.Center.Y;
				// Only the radius is checked, not the arc's angular range.
				return GeometryTools.compareNumbers(dx * dx + dy * dy, arc.Radius * arc.Radius);
			}

			if (aObj.Type == GraphObjectType.Angle)
			{
				var angle = aObj as AngleGraphObject;
				return isObjectPoint(aPoint, angle.HandleSide1) || isObjectPoint(aPoint, angle.HandleSide2); 
			}

			if (aObj.Type == GraphObjectType.Ellipse)
			{
				var edg = aObj as EllipseGraphObject;
				return GeometryTools.isEllipsePoint(aPoint.X, aPoint.Y, edg);
			}

			if (aObj.Type == GraphObjectType.PlaneCurve)
			{
				var gr = aObj as PlaneCurveGraphObject;
				return gr.Equation.ContainsPoint(aPoint.X, aPoint.Y);
			}   

			return false;
		}
			
		private void PinTip(MeasureToolTouchMeta tipInfo)
		{
			var measurementController = new MeasurementTipController(tipInfo, Paper);
			measurementController.initialize();
			Paper.AddMeasurementTip(measurementController);
			// Releases the touch with false so the tip keeps the tooltip view.
			releaseTouch(tipInfo.touchID, false);
			if (Change != null)
				Change(this, new GraphControllerEventArgs(GraphControllerEventArgs.Stage.COMPLETE, Geometry.Core.Player.ConstructionToolId.Unknown));
		}

	}
}
