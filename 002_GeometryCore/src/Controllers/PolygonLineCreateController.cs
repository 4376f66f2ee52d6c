/*
 * Creates lines bound to polygons in up to two taps. The first tap on a vertex, or for bisectors
 * on an angle's apex, creates the line. When the line still needs a target side, a second tap on a
 * side of a quadrangle or polygon that does not touch that vertex attaches it. mLine holds that
 * unfinished line between the taps and is null otherwise, and this decides which phase
 * canStartDragging and startDragging run. The undo/redo command is opened and committed within the
 * first tap only.
 */
using System;

using Common.Core;
using Geometry.Core.Model;
using Geometry.Core.Painters;

namespace Geometry.Core.Controllers
{
	public class PolygonLineCreateController : PointMoveController
	{
		/// <summary>
		/// Fixed at construction: Bisector accepts any polygon and angle objects, while the other
		/// kinds accept only triangles.
		/// </summary>
		private readonly PolygonLineType           mKind;
		/// <summary>
		/// Line waiting for its side; non-null only between the first and the second tap.
		/// </summary>
		private PolygonLineGraphObject             mLine;
		private AngleGraphObject                   mAngle;
		private PolygonGraphObject                 mPolygon;
		private VertexGraphObject                  mVertex;
		private PolygonSideGraphObject			   mSide;

		public PolygonLineCreateController(PolygonLineType aKind)
		{
			mKind = aKind;
		}

		public override GraphControllerPriority Priority
		{
			get { return GraphControllerPriority.High; }
		}

		public override bool getIsLoupeVisible()
		{
			return false;
		}

		/// <summary>
		/// In the first phase, scans the paper objects in order and takes the first hit. A polygon
		/// vertex sets mPolygon and mVertex, and for bisectors an angle apex sets mAngle. It
		/// returns false when nothing is hit, so no drag starts.
		/// </summary>
		protected override bool canStartDragging (CommonTouchSequence aEvent)
		{
			PolygonGraphObject poly = null;
			GraphObjectType type = GraphObjectType.None;
			
			// Clears the targets of an earlier tap, so startDragging sees only this one; mVertex
			// is kept because the second phase needs it.
			mAngle = null;
			mPolygon = null;

			if (mLine == null)
			{
				if (Paper.Objects != null)
				{
					foreach (var graph in Paper.Objects)
					{
						type = graph.get_object().Type;
						
						if (((graph.get_object() is PolygonGraphObject) && (mKind == PolygonLineType.Bisector)) ||
						    (graph.get_object() is TriangleGraphObject))
						{
							poly = (graph.get_object() as PolygonGraphObject);

							if (poly.Vertices != null)
							{
								foreach (VertexGraphObject vertex in poly.Vertices)
								{
									if (hitTestPoint(vertex, aEvent.Touches[0].X, aEvent.Touches[0].Y))
									{
										mPolygon = poly;
										mVertex = vertex;
										return true;
									}
								}
							}
						}
						else if ((mKind == PolygonLineType.Bisector) && (graph.get_object() is AngleGraphObject))
						{
							if (hitTestPoint((graph.get_object() as AngleGraphObject).AnglePoint, aEvent.Touches[0].X, aEvent.Touches[0].Y))
							{
								mAngle = (graph.get_object() as AngleGraphObject);
								return true;
							}
						}
					}
				}
			}
			else
			{
				if (Paper.Objects != null)
				{
					foreach (var graph in Paper.Objects)
					{
						type = graph.get_object().Type;

						// In the second phase, only quadrangle and polygon types are searched, and
						// sides with mVertex as an end point are skipped.
						if ((type == GraphObjectType.Quadrangle) || (type == GraphObjectType.Polygon))
						{
							poly = graph.get_object() as PolygonGraphObject;

							if (poly.Sides != null)
							{
								foreach (var side in poly.Sides)
								{
									if ((side.Start != mVertex) && (side.End != mVertex) &&
									    hitTestGraphLine(side, aEvent.Touches[0].X, aEvent.Touches[0].Y))
									{
										mSide = side;
										return true;
									}
								}
							}
						}
					}
				}
			}
			
			return false;
		}
		
		protected override void notifyObjectClicked ()
		{
			// do nothing so we dont open toolbox or something like that.
		}
		
		protected override void handleLongTap ()
		{
			// do nothing - we dont want to start dragging here after doing long tap. Its better that way
		}
		
		protected override void startDragging (CommonTouchSequence aEvent)
		{
			// Only the first tap opens an undo/redo command, so only that tap commits one at the
			// end.
			bool commandStarted = (mLine == null);

			if (mLine == null)
			{
				startUndoRedoCommand();
				if (mPolygon != null)
				{
					createPolygonLine();
				}
				else if (mAngle != null)
				{
					createAngleBisector();
				}
				
				Paper.AddObject(mObject);
				
				// mLine being null after creation means the line was finished at once, so the tool
				// completes without a second tap.
				if (mLine == null)
				{
					OnComplete();
				}
			}
			else
			{
                // Second tap: binds the chosen side, repaints the line and clears mLine so the
                // next tap starts a new line.
                mLine.Side = mSide;
                Paper.InvalidateObject(mLine);
				mLine = null;
				
				OnComplete();
			}
			
			// mObject still refers to the line from the first tap during the second phase.
			mObject.CommitChanges();
			
			base.startDragging(aEvent);
			
			if (commandStarted)
			{
				commitUndoRedoCommand();
			}
		}
		
		private void createPolygonLine()
		{
			mLine = new PolygonLineGraphObject();
			
			mLine.Vertex = mVertex;
			mLine.Owner = mPolygon;
			
			mLine.Kind = mKind;
			mLine.Color = DefaultShapeColor;
			mLine.Style = DefaultStrokeStyle;
			mLine.Width = DefaultStrokeWidth;
			
			mPolygon.Dependents.Add(mLine);
			
			mObject = mLine;
			
			// For a triangle, the side is picked automatically at the index after the vertex,
			// wrapping from 3 to 0. For example, vertex 0 gets Sides[1], and vertex 2 gets
			// Sides[0]. Clearing mLine then skips the second tap.
			if (mPolygon.VertexCount == 3)
			{
				int index = mPolygon.Vertices.IndexOf(mVertex);
				
				index++;
				
				if (index >= 3)
				{
					index = 0;
				}
				
				mLine.Side = mPolygon.Sides[index];
				
				mLine = null;
			}
            else if (mKind == PolygonLineType.Bisector)
            {
				// Bisectors of other polygons need no side and also finish at once.
				mLine = null;
            }

            // Records the addition only after mObject has been set to the new line.
            recordAddObject();
		}
		
		private void createAngleBisector()
		{
			// Builds a bounded segment of subtype "angleBisector" from the angle's apex to its
			// first handle point. AngleBisectorConnectionHandler then links it to the angle under
			// the current command, and the connection, when one is returned, recalculates it from
			// the angle.
			LineGraphObject line = new LineGraphObject();
			
			line.SubType = "angleBisector";
			line.Start.Name = string.Empty;
			line.Start.Label.AxisAngle = 270;
			line.Start.ShowCoordinates = false;
			line.End.Name = string.Empty;
			line.End.ShowCoordinates = false;
			line.End.Label.AxisAngle = 270;
			line.Style = LineStyle.Solid;
			line.IsStartExtended = false;
			line.IsEndExtended = false;
			line.ExtensionStyle = LineStyle.Solid;
			line.ShowLength = false;
			
			mObject = line;
			
			recordAddObject();
			
			line.Start.X = mAngle.AnglePoint.X;
			line.Start.Y = mAngle.AnglePoint.Y;
			line.End.X = mAngle.HandlePoint1.X;
			line.End.Y = mAngle.HandlePoint1.Y;
			
			var connectionHandler = new Connections.AngleBisectorConnectionHandler();
			var connection = connectionHandler.UpdateConnection(line, mAngle, mCommand);
			if (connection != null)
			{
				connection.Recalc(mAngle);
			}
			
			// An angle bisector never waits for a second tap.
			mLine = null;
		}
	}
}
