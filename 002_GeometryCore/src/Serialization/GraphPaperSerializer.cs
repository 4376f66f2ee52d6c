/*
 * Turns a GraphPaper into a document by driving an IWorkbookSerializer through nested start/end
 * calls. It writes the paper-level properties first, then every top-level object with its
 * properties and children, then the connections between objects. Each object written is appended
 * to a shared list, and its non-empty connections are collected into a second list as a side
 * effect. Connections are written only after all objects, so they can refer to objects by their
 * 1-based position in that list. That position is also the "index" each object records for itself.
 * Both lists are recreated on every call to save, so indices restart at 1 for each paper.
 */
using System.Linq;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;
using System.Collections.Generic;
using System;

namespace Geometry.Core.Serialization
{
	/// <summary>
	/// Keeps only the writer between saves; the two lists describe a single save pass.
	/// </summary>
	public class GraphPaperSerializer
	{
		/// <summary>
		/// Stores the writer that receives every start, end and writeProperty call; it is not
		/// checked for null here.
		/// </summary>
		public GraphPaperSerializer(IWorkbookSerializer aSerializer)
		{
			mSerializer = aSerializer;
		}

		/// <summary>
		/// Returns whatever the output writer produces from endDocument; the properties block
		/// opened at the start is closed before the objects are written.
		/// </summary>
		public string save(GraphPaper aPaper)
		{
			mSerializer.startDocument();
			mSerializer.startProperties();
			writeDocumentProperties(aPaper);
			mSerializer.endProperties();
			// The lists are created before any object is written because markObjectSaved and
			// saveCommon both read them.
			maSerializedObjects = new List<GraphObject>();
			maConnections = new List<GraphObjectConnection>();
			writeDocument(aPaper);

			return mSerializer.endDocument();
		}

		/// <summary>
		/// Writes the converter's scale, offsets and meters per unit and the style theme id as
		/// strings, each under a fixed key.
		/// </summary>
		protected void writeDocumentProperties(GraphPaper aPaper)
		{
			mSerializer.writeProperty("scale", aPaper.Converter.Scale.ToString());
			mSerializer.writeProperty("offsetX", aPaper.Converter.OffsetX.ToString());
			mSerializer.writeProperty("offsetY", aPaper.Converter.OffsetY.ToString());
			mSerializer.writeProperty("theme", aPaper.Styles.ThemeId);
			mSerializer.writeProperty("metersPerUnit", aPaper.Converter.MetersPerUnit.ToString());
		}

		/// <summary>
		/// Writes the top-level objects in paper order, then the connections gathered while writing
		/// them.
		/// </summary>
		protected void writeDocument(GraphPaper aPaper)
		{

			// A null object collection writes no objects and therefore collects no connections
			// either.
			if(aPaper.Objects != null)
				foreach (GraphObjectLayerEntry entry in aPaper.Objects)
					saveObject(entry.get_object());

			// This loop runs after the object loop so that every object a connection refers to
			// already has its position in maSerializedObjects.
			if (maConnections != null)
				foreach (var connection in maConnections)
					saveConnection(connection);
		}

		/// <summary>
		/// Writes one connection as its type, a comma-separated list of the positions of its
		/// objects, and extra values that depend on the type.
		/// </summary>
		private void saveConnection(GraphObjectConnection aConnection)
		{
			mSerializer.startConnection(aConnection);
			mSerializer.startProperties();

			mSerializer.writeProperty("type", EnumFormatters.FGraphObjectConnectionType.ToString(aConnection.Type));
			// Builds the list without a leading comma; it stays an empty string when none of the
			// connection's objects were written.
			string objIndices = string.Empty;
			if (aConnection.Objects != null)
				foreach (var obj in aConnection.Objects)
				{
					// Positions are 1-based, and objects that were never written, such as tool
					// objects, are left out. For example, a connection joining the 1st and 3rd
					// written objects plus one unwritten object gives "1,3".
					int index = maSerializedObjects.IndexOf(obj);
					if (index >= 0)
					{
						index++;
						if(objIndices.Length > 0)
							objIndices += ",";
						objIndices += index.ToString();
					}
				}
			mSerializer.writeProperty("objects", objIndices);
			// Each case casts with as to the class matching the type. Types without a case write
			// only "type" and "objects".
			switch (aConnection.Type)
			{
				case GraphObjectConnectionType.Vertex2Line:
					mSerializer.writeProperty("ratio", (aConnection as Vertex2LineConnection).getRatio().ToString());
					break;

				case GraphObjectConnectionType.Vertex2Arc:
					mSerializer.writeProperty("ratio", (aConnection as Vertex2ArcConnection).getRatio().ToString());
					break;

				case GraphObjectConnectionType.Vertex2Ellipse:
					mSerializer.writeProperty("angle", (aConnection as Vertex2EllipseConnection).getAngle().ToString());
					break;

				case GraphObjectConnectionType.PerpendicularLines:
					PerpendicularLinesConnection plcon = (aConnection as PerpendicularLinesConnection);
					mSerializer.writeProperty("intersectionRatio", plcon.getIntersectionRatio().ToString());
					mSerializer.writeProperty("startDistance", plcon.getStartDistance().ToString());
					mSerializer.writeProperty("endDistance", plcon.getEndDistance().ToString());
					break;

				case GraphObjectConnectionType.ParallelLines:
					ParallelLinesConnection plcon2 = (aConnection as ParallelLinesConnection);
					mSerializer.writeProperty("startRatio", plcon2.getStartRatio().ToString());
					mSerializer.writeProperty("endRatio", plcon2.getEndRatio().ToString());
					mSerializer.writeProperty("distance", plcon2.getDistance().ToString());
					break;

				case GraphObjectConnectionType.Vertex2Circle:
					Vertex2CircleConnection con1 = (aConnection as Vertex2CircleConnection);
					mSerializer.writeProperty("angle", con1.getAngle().ToString());
					break;

				case GraphObjectConnectionType.Vertex2Intersection:
					Vertex2IntersectionConnection con2 = (aConnection as Vertex2IntersectionConnection);
					// Here "index" is the connection's own point index, not an object position,
					// because connections never go through saveCommon.
					mSerializer.writeProperty("index", con2.getPointIndex().ToString());
					break;

				case GraphObjectConnectionType.Arc2Object:
					Arc2ObjectConnection con3 = (aConnection as Arc2ObjectConnection);
					mSerializer.writeProperty("startAngleDiff", con3.getStartAngleDiff().ToString());
					mSerializer.writeProperty("endAngleDiff", con3.getEndAngleDiff().ToString());
					break;

				case GraphObjectConnectionType.TangentLine:
					TangentLineConnection con4 = (aConnection as TangentLineConnection);
					mSerializer.writeProperty("fromStartPoint", con4.getFromStartPoint().ToString());
					mSerializer.writeProperty("pointIndex", con4.getPointIndex().ToString());
					break;

				// Writes every entry of the connection's dictionary under the entry's own key, in
				// the dictionary's enumeration order.
				case GraphObjectConnectionType.MetricLabel:
					MetricLabelConnection con5 = (aConnection as MetricLabelConnection);
					Dictionary<string,double> props = con5.getProperties();
					foreach (string name in props.Keys)
						mSerializer.writeProperty(name, props[name].ToString());

					break;

				case GraphObjectConnectionType.Vertex2Parabola:
					Vertex2ParabolaConnection con6 = (aConnection as Vertex2ParabolaConnection);
					mSerializer.writeProperty("distance", con6.getDistance().ToString());
					mSerializer.writeProperty("index", con6.getIndex().ToString());
					break;

				case GraphObjectConnectionType.Vertex2Hyperbola:
					Vertex2HyperbolaConnection con7 = (aConnection as Vertex2HyperbolaConnection);
					mSerializer.writeProperty("distance", con7.getDistance().ToString());
					mSerializer.writeProperty("index", con7.getIndex().ToString());
					break;

				case GraphObjectConnectionType.Vertex2PlainHyperbola:
					Vertex2PlainHyperbolaConnection con8 = (aConnection as Vertex2PlainHyperbolaConnection);
					mSerializer.writeProperty("distance", con8.getDistance().ToString());
					break;
			}

			mSerializer.endProperties();
			mSerializer.endConnection();
		}

		/// <summary>
		/// Writes an object only when it is neither one of the nested line types nor a tool object.
		/// Skipped objects get no position, so connections cannot refer to them. asId names the
		/// slot the object fills in its parent, such as "center" or "vertex2", and is empty at top
		/// level.
		/// </summary>
		protected void saveObject(GraphObject aObject, string asId)
		{
			if (!isNestedObject(aObject) && !aObject.IsToolObject)
			{
				// Must come before saveObjectProperties, because saveCommon writes the list count
				// as the object's index. With two objects already written, this adds the third,
				// Count becomes 3, and "index" is written as "3", matching IndexOf + 1 in
				// saveConnection. Children are written after their parent's saveCommon, so they
				// always get higher numbers than the parent.
				markObjectSaved(aObject);
				mSerializer.startObject(aObject, asId);
				saveObjectProperties(aObject, asId);
				mSerializer.endObject();
			}
		}

		protected void saveObject(GraphObject aObject)
		{
			saveObject(aObject, string.Empty);
		}

		/// <summary>
		/// Records an object as written and collects its connections. IsEmpty connections are
		/// dropped, and a connection shared by two objects is added only once, when the first of
		/// them is written.
		/// </summary>
		private void markObjectSaved(GraphObject aObject)
		{
			maSerializedObjects.Add(aObject);
			if(aObject.Connections != null)
				foreach (var connection in aObject.Connections)
					if (!connection.IsEmpty && (maConnections.IndexOf(connection) < 0))
						maConnections.Add(connection);
		}

		/// <summary>
		/// Dispatches on Type to the writer for that shape. A type with no case gets an empty
		/// object between startObject and endObject. asId is not passed to the writers.
		/// </summary>
		private void saveObjectProperties(GraphObject aObject, string asId)
		{
			switch (aObject.Type)
			{
				case GraphObjectType.Angle:
					saveAngle(aObject as AngleGraphObject);
					break;
				case GraphObjectType.Point:
					savePoint(aObject as PointGraphObject);
					break;
				case GraphObjectType.Vertex:
					saveVertex(aObject as VertexGraphObject);
					break;
				case GraphObjectType.Intersection:
					saveIntersection(aObject as IntersectionGraphObject);
					break;
				case GraphObjectType.Line:
					saveLine(aObject as LineGraphObject);
					break;
				case GraphObjectType.Side:
					saveSide(aObject as PolygonSideGraphObject);
					break;
				// Polygon and Polyline pass an empty polygon type, so savePolygon writes
				// vertexCount instead.
				case GraphObjectType.Polygon:
					savePolygon(aObject as PolygonGraphObject, string.Empty);
					break;
				case GraphObjectType.Polyline:
					savePolygon(aObject as PolygonGraphObject, string.Empty);
					break;
				case GraphObjectType.RegularPolygon:
					saveRegularPolygon(aObject as RegularPolygonGraphObject);
					break;
				case GraphObjectType.Triangle:
					saveTriangle(aObject as TriangleGraphObject);
					break;
				case GraphObjectType.Quadrangle:
					saveQuadrilateral(aObject as QuadrangleGraphObject);
					break;
				case GraphObjectType.Circle:
					saveCircle(aObject as CircleGraphObject);
					break;
				case GraphObjectType.TextAnnotation:
					saveAnnotation(aObject as TextAnnotationGraphObject);
					break;
				case GraphObjectType.Arc:
					saveArc(aObject as ArcGraphObject);
					break;
				case GraphObjectType.Ellipse:
					saveEllipse(aObject as EllipseGraphObject);
					break;
				case GraphObjectType.Freehand:
					saveFreehand(aObject as FreehandGraphObject);
					break;
				case GraphObjectType.MetricLabel:
					saveMetricLabel(aObject as MetricLabelGraphObject);
					break;
				case GraphObjectType.PlaneCurve:
					savePlaneCurve(aObject as PlaneCurveGraphObject);
					break;
				case GraphObjectType.Image:
					saveImage(aObject as ImageGraphObject);
					break;
			}
		}

		private void saveObjectProperties(GraphObject aObject)
		{
			saveObjectProperties(aObject, string.Empty);
		}

		/// <summary>
		/// Writes a dependent object without the nested and tool checks of saveObject. Radius,
		/// chord and polygon lines reach the output only through here. Other dependent types fall
		/// back to the normal dispatch.
		/// </summary>
		private void saveNestedObject(GraphObject aObject, string asId)
		{
			markObjectSaved(aObject);
			mSerializer.startObject(aObject, asId);
			switch (aObject.Type)
			{
				case GraphObjectType.PolygonLine:
					savePolygonLine(aObject as PolygonLineGraphObject);
					break;
				case GraphObjectType.RadiusLine:
					saveRadius(aObject as RadiusGraphObject);
					break;
				case GraphObjectType.ChordLine:
					saveChord(aObject as ChordGraphObject);
					break;
				default:
					saveObjectProperties(aObject, asId);
					break;
			}
			mSerializer.endObject();
		}

		private void saveNestedObject(GraphObject aObject)
		{
			saveNestedObject(aObject, string.Empty);
		}

		/// <summary>
		/// These three line types are refused by saveObject and are written only through
		/// saveNestedObjects.
		/// </summary>
		private bool isNestedObject(GraphObject aObject)
		{
			switch (aObject.Type)
			{
				case GraphObjectType.RadiusLine:
				case GraphObjectType.ChordLine:
				case GraphObjectType.PolygonLine:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Writes layer and kind as the integer values of their enums. The image bytes are written
		/// as Base64, or as an empty string when Data is null. The origin is written as a child.
		/// </summary>
		private void saveImage(ImageGraphObject image)
		{
			mSerializer.startProperties();
			saveCommon(image);
			mSerializer.writeProperty("scale", image.Scale.ToString());
			mSerializer.writeProperty("layer", ((int)image.LayerLocation).ToString());
			mSerializer.writeProperty("data", image.Data != null ? Convert.ToBase64String(image.Data) : string.Empty);
			mSerializer.writeProperty("kind", ((int)image.Kind).ToString());
			mSerializer.endProperties();
			mSerializer.startChildren();

			saveObject(image.Origin, "origin");

			mSerializer.endChildren();
		}

		/// <summary>
		/// Writes the display flags, then the vertex, the two handle points and the two handle
		/// sides as children, in that order.
		/// </summary>
		private void saveAngle(AngleGraphObject angle)
		{
			mSerializer.startProperties();

			saveCommon(angle);
			mSerializer.writeProperty("showAngleValue", angle.ShowAngleValue.ToString());
			mSerializer.writeProperty("angleMarkCount", angle.AngleMarkCount.ToString());

			mSerializer.endProperties();
			mSerializer.startChildren();

			saveObject(angle.AnglePoint, "vertex");
			saveObject(angle.HandlePoint1, "point1");
			saveObject(angle.HandlePoint2, "point2");
			saveObject(angle.HandleSide1, "side1");
			saveObject(angle.HandleSide2, "side2");

			mSerializer.endChildren();
		}

		private void saveArc(ArcGraphObject arc)
		{
			mSerializer.startProperties();

			saveCommon(arc);
			mSerializer.writeProperty("showAngle", arc.ShowAngle.ToString());
			mSerializer.writeProperty("showCenter", arc.ShowCenter.ToString());
			// This line style is separate from the stroke style that saveCommon writes for stroked
			// objects.
			mSerializer.writeProperty("lineStyle", EnumFormatters.FLineStyle.ToString(arc.LineStyle));
			mSerializer.writeProperty("radius", arc.Radius.ToString());
			mSerializer.writeProperty("startAngle", arc.StartAngle.ToString());
			mSerializer.writeProperty("endAngle", arc.EndAngle.ToString());
			mSerializer.writeProperty("isSector", arc.IsSector.ToString());
			mSerializer.endProperties();
			mSerializer.startChildren();

			saveObject(arc.Center, "center");
			saveObject(arc.Start, "start");
			saveObject(arc.End, "end");
			saveObject(arc.RadiusStart, "radiusStart");
			saveObject(arc.RadiusEnd, "radiusEnd");

			mSerializer.endChildren();
		}

		private void saveEllipse(EllipseGraphObject ellipse)
		{
			mSerializer.startProperties();
			saveCommon(ellipse);
			mSerializer.writeProperty("showCenter", ellipse.ShowCenter.ToString());
			mSerializer.writeProperty("showFocus", ellipse.ShowFocus.ToString());
			mSerializer.writeProperty("majorSemiAxis", ellipse.MajorSemiAxis.ToString());
			mSerializer.writeProperty("minorSemiAxis", ellipse.MinorSemiAxis.ToString());
			mSerializer.writeProperty("angle", ellipse.Angle.ToString());
			mSerializer.endProperties();
			mSerializer.startChildren();

			saveObject(ellipse.Center, "center");
			saveObject(ellipse.Focus1, "focus1");
			saveObject(ellipse.Focus2, "focus2");
			saveObject(ellipse.MajorAxisPoint, "majorAxisPoint");
			saveObject(ellipse.MinorAxisPoint, "minorAxisPoint");

			mSerializer.endChildren();
		}

		/// <summary>
		/// A free point stores its coordinates, name, coordinate display and point style after the
		/// common values.
		/// </summary>
		private void savePoint(PointGraphObject point)
		{
			mSerializer.startProperties();

			saveCommon(point);
			mSerializer.writeProperty("x", point.X.ToString());
			mSerializer.writeProperty("y", point.Y.ToString());
			mSerializer.writeProperty("name", point.Name);
			mSerializer.writeProperty("showCoordinates", point.ShowCoordinates.ToString());
			mSerializer.writeProperty("pointStyle", EnumFormatters.FPointStyle.ToString(point.PointStyle));

			mSerializer.endProperties();
		}

		/// <summary>
		/// Unlike sides and nested lines, a free line also writes its start and end points as
		/// children, before the midpoint and golden-section point.
		/// </summary>
		private void saveLine(LineGraphObject line)
		{
			mSerializer.startProperties();

			saveBaseLineProperties(line);

			mSerializer.endProperties();
			mSerializer.startChildren();

			saveObject(line.Start, "start");
			saveObject(line.End, "end");
			saveObject(line.MidPoint, "midPoint");
			saveObject(line.GoldenSectionPoint, "goldenPoint");

			mSerializer.endChildren();
		}

		/// <summary>
		/// A side writes its own property list: it adds "marks" but leaves out showParallelMarks
		/// and the custom name. Only its midpoint and golden point are written as children.
		/// </summary>
		private void saveSide(PolygonSideGraphObject line)
		{
			mSerializer.startProperties();

			saveCommon(line);
			mSerializer.writeProperty("isStartExtended", line.IsStartExtended.ToString());
			mSerializer.writeProperty("isEndExtended", line.IsEndExtended.ToString());
			mSerializer.writeProperty("extensionStyle", EnumFormatters.FLineStyle.ToString(line.ExtensionStyle));
			mSerializer.writeProperty("showLength", line.ShowLength.ToString());
			mSerializer.writeProperty("marks", line.MarksCount.ToString());
			mSerializer.writeProperty("showMidPoint", line.ShowMidPoint.ToString());
			mSerializer.writeProperty("showGolden", line.ShowGoldenSectionPoint.ToString());

			mSerializer.endProperties();

			saveBaseLineChildren(line);
		}

		/// <summary>
		/// Shared child block for line kinds whose endpoints are not written as their children.
		/// </summary>
		private void saveBaseLineChildren(LineGraphObject line)
		{
			mSerializer.startChildren();

			saveObject(line.MidPoint, "midPoint");
			saveObject(line.GoldenSectionPoint, "goldenPoint");

			mSerializer.endChildren();
		}

		/// <summary>
		/// Writes the common values and coordinates for every vertex; the display properties follow
		/// only when the owner is not a freehand shape.
		/// </summary>
		private void saveVertex(VertexGraphObject point)
		{
			mSerializer.startProperties();

			saveCommon(point);
			mSerializer.writeProperty("x", point.X.ToString());
			mSerializer.writeProperty("y", point.Y.ToString());

			// A freehand vertex stores only the common values and x and y. Owner is read without a
			// null check, so every vertex that reaches here needs an owner.
			if (point.Owner.Type != GraphObjectType.Freehand)
			{
				mSerializer.writeProperty("name", point.Name);
				mSerializer.writeProperty("showCoordinates", point.ShowCoordinates.ToString());
				mSerializer.writeProperty("angleMarks", point.AngleMarksCount.ToString());
				mSerializer.writeProperty("showAngleValue", point.ShowAngleValue.ToString());
				mSerializer.writeProperty("pointStyle", EnumFormatters.FPointStyle.ToString(point.PointStyle));
		}

			mSerializer.endProperties();
		}

		/// <summary>
		/// Writes the coordinates, the name, the mark count and the four flags for angle display.
		/// </summary>
		private void saveIntersection(IntersectionGraphObject intersection)
		{
			mSerializer.startProperties();

			saveCommon(intersection);
			mSerializer.writeProperty("x", intersection.X.ToString());
			mSerializer.writeProperty("y", intersection.Y.ToString());
			mSerializer.writeProperty("name", intersection.Name);
			mSerializer.writeProperty("showCoordinates", intersection.ShowCoordinates.ToString());
			mSerializer.writeProperty("angleMarks", intersection.AngleMarksCount.ToString());
			mSerializer.writeProperty("showEnd1End2Angle", intersection.ShowEnd1End2Angle.ToString());
			mSerializer.writeProperty("showEnd1Start2Angle", intersection.ShowEnd1Start2Angle.ToString());
			mSerializer.writeProperty("showStart1End2Angle", intersection.ShowStart1End2Angle.ToString());
			mSerializer.writeProperty("showStart1Start2Angle", intersection.ShowStart1Start2Angle.ToString());

			mSerializer.endProperties();
		}

		/// <summary>
		/// The triangle kind is written as "polygonType" in place of vertexCount whenever its
		/// formatted text is non-empty.
		/// </summary>
		private void saveTriangle(TriangleGraphObject triangle)
		{
			savePolygon(triangle, EnumFormatters.FTriangleType.ToString(triangle.Kind));
		}

		/// <summary>
		/// The quadrangle kind is handled like the triangle kind in savePolygon.
		/// </summary>
		private void saveQuadrilateral(QuadrangleGraphObject quadrilateral)
		{
			savePolygon(quadrilateral, EnumFormatters.FQuadrangleType.ToString(quadrilateral.Kind));
		}

		private void savePolygon(PolygonGraphObject polygon, string asType)
		{
			mSerializer.startProperties();

			saveCommon(polygon);
			// A non-empty asType is written instead of vertexCount, never both; a null asType
			// counts as empty.
			if ((asType != null) && (asType.Length > 0))
				 mSerializer.writeProperty("polygonType", asType);
			else
			    mSerializer.writeProperty("vertexCount", polygon.VertexCount.ToString());

			mSerializer.endProperties();
			mSerializer.startChildren();

			// Vertices and sides are interleaved and share an index. A triangle gives vertex0,
			// side0, vertex1, side1, vertex2, side2. Sides must hold at least VertexCount entries.
			for (int i = 0; i < polygon.VertexCount; i++)
			{
				saveObject(polygon.Vertices[i], "vertex" + i);
				saveObject(polygon.Sides[i], "side" + i);
			}

			// Dependents follow all vertices and sides, so they get the highest positions inside
			// this polygon's block.
			saveNestedObjects(polygon);

			mSerializer.endChildren();
		}

		/// <summary>
		/// Writes vertexCount whatever the kind. Center and origin come before the interleaved
		/// vertices and sides, and dependents come last.
		/// </summary>
		private void saveRegularPolygon(RegularPolygonGraphObject polygon)
		{
			mSerializer.startProperties();

			saveCommon(polygon);
			mSerializer.writeProperty("vertexCount", polygon.VertexCount.ToString());
			mSerializer.writeProperty("showVertexControl", polygon.ShowVertexControl.ToString());

			mSerializer.endProperties();
			mSerializer.startChildren();

			saveObject(polygon.Center, "center");
			saveObject(polygon.Origin, "origin");

			for (int i = 0; i < polygon.VertexCount; i++)
			{
				saveObject(polygon.Vertices[i], "vertex" + i);
				saveObject(polygon.Sides[i], "side" + i);
			}

			saveNestedObjects(polygon);

			mSerializer.endChildren();
		}

		/// <summary>
		/// Refers to its vertex and side by their position in the owning polygon's lists; IndexOf
		/// gives -1 for one that is not found there. The owner is cast with as and then
		/// dereferenced, so a polygon line needs a polygon owner. lineType and the indices are
		/// written before the common values.
		/// </summary>
		private void savePolygonLine(PolygonLineGraphObject line)
		{
			mSerializer.startProperties();

			PolygonGraphObject polygon = line.Owner as PolygonGraphObject;
			mSerializer.writeProperty("lineType", EnumFormatters.FPolygonLineType.ToString(line.Kind));
			mSerializer.writeProperty("vertexIndex", polygon.Vertices.IndexOf(line.Vertex).ToString());
			mSerializer.writeProperty("sideIndex", polygon.Sides.IndexOf(line.Side).ToString());
			saveBaseLineProperties(line);

			mSerializer.endProperties();

			saveBaseLineChildren(line);
		}

		private void saveCircle(CircleGraphObject circle)
		{
			mSerializer.startProperties();

			saveCommon(circle);
			// Stores the negation of ShowCenter, so a circle whose center is shown writes "False".
			mSerializer.writeProperty("hideCenter", (!circle.ShowCenter).ToString());

			mSerializer.endProperties();
			mSerializer.startChildren();

			// Center and radius point come first, then the circle's dependents, each written
			// through saveNestedObject.
			saveObject(circle.Center, "center");
			saveObject(circle.RadiusPoint, "radiusPoint");
			saveNestedObjects(circle);

			mSerializer.endChildren();
		}

		/// <summary>
		/// Adds the radius angle after the shared line values; only the midpoint and golden point
		/// are written as children.
		/// </summary>
		private void saveRadius(RadiusGraphObject radius)
		{
			mSerializer.startProperties();

			saveBaseLineProperties(radius);
			mSerializer.writeProperty("angle", radius.Angle.ToString());

			mSerializer.endProperties();

			saveBaseLineChildren(radius);
		}

		/// <summary>
		/// Adds the chord's two angles after the shared line values; only the midpoint and golden
		/// point are written as children.
		/// </summary>
		private void saveChord(ChordGraphObject chord)
		{
			mSerializer.startProperties();

			saveBaseLineProperties(chord);
			mSerializer.writeProperty("angleStart", chord.AngleStart.ToString());
			mSerializer.writeProperty("angleEnd", chord.AngleEnd.ToString());

			mSerializer.endProperties();

			saveBaseLineChildren(chord);
		}

		/// <summary>
		/// Shared by the line, polygon-line, radius and chord writers. The name is written only
		/// when HasCustomName is true, so lines without one have no "name" key.
		/// </summary>
		private void saveBaseLineProperties(LineGraphObject line)
		{
			saveCommon(line);
			mSerializer.writeProperty("isStartExtended", line.IsStartExtended.ToString());
			mSerializer.writeProperty("isEndExtended", line.IsEndExtended.ToString());
			mSerializer.writeProperty("extensionStyle", EnumFormatters.FLineStyle.ToString(line.ExtensionStyle));
			mSerializer.writeProperty("showLength", line.ShowLength.ToString());
			mSerializer.writeProperty("showMidPoint", line.ShowMidPoint.ToString());
			mSerializer.writeProperty("showGolden", line.ShowGoldenSectionPoint.ToString());
			mSerializer.writeProperty("showParallelMarks", line.ShowParallelMarks.ToString());
			if (line.HasCustomName)
				mSerializer.writeProperty("name", line.Name);
		}

		/// <summary>
		/// Writes the styled-text values first, then the text, the background, the pin flag and the
		/// box position and size.
		/// </summary>
		private void saveAnnotation(TextAnnotationGraphObject textObj)
		{
			mSerializer.startProperties();

			saveStyledText(textObj);
			mSerializer.writeProperty("text", textObj.Text);
			mSerializer.writeProperty("backgroundColor", textObj.BackgroundColor.ToString());
			mSerializer.writeProperty("isPinned", textObj.IsPinned.ToString());
			mSerializer.writeProperty("alpha", textObj.BackgroundAlpha.ToString());
			mSerializer.writeProperty("x", textObj.X.ToString());
			mSerializer.writeProperty("y", textObj.Y.ToString());
			mSerializer.writeProperty("width", textObj.Width.ToString());
			mSerializer.writeProperty("height", textObj.Height.ToString());

			mSerializer.endProperties();
		}

		/// <summary>
		/// Writes the common values, then the text color and four format values under keys prefixed
		/// with "format.".
		/// </summary>
		private void saveStyledText(StyledTextGraphObject textObj)
		{
			saveCommon(textObj);
			mSerializer.writeProperty("textColor", textObj.TextColor.ToString());
			mSerializer.writeProperty("format.bold", textObj.Format.Bold.ToString());
			mSerializer.writeProperty("format.italic", textObj.Format.Italic.ToString());
			mSerializer.writeProperty("format.underlined", textObj.Format.Underlined.ToString());
			mSerializer.writeProperty("format.sizeFactor", textObj.Format.SizeFactor.ToString());
		}

		/// <summary>
		/// Writes the styled-text values and template text, then the origin as the only child.
		/// </summary>
		private void saveMetricLabel(MetricLabelGraphObject label)
		{
			saveStyledText(label);
			mSerializer.writeProperty("templateText", label.TemplateText);
			mSerializer.startChildren();

			saveObject(label.Origin, "origin");

			mSerializer.endChildren();
		}

		/// <summary>
		/// Each equation value is written under its dictionary key with "e." in front, so a key k
		/// becomes "e.k". The parabola and hyperbola checks are independent. A curve that is
		/// neither still writes an empty children block.
		/// </summary>
		private void savePlaneCurve(PlaneCurveGraphObject curve)
		{
			saveCommon(curve);
			Dictionary<string, double> dict = curve.Equation.SaveToDictionary();
			foreach (string key in dict.Keys)
				mSerializer.writeProperty("e." + key, dict[key].ToString());

			ParabolaGraphObject parabola = curve as ParabolaGraphObject;
			if (parabola != null)
			{
				mSerializer.writeProperty("showFocus", parabola.ShowFocus.ToString());
				mSerializer.writeProperty("showDirectrix", parabola.ShowDirectrix.ToString());
			}

			HyperbolaGraphObject hyperbola = curve as HyperbolaGraphObject;
			if (hyperbola != null)
			{
				mSerializer.writeProperty("showFocus", hyperbola.ShowFocus.ToString());
				mSerializer.writeProperty("showAsymptote", hyperbola.ShowAsymptote.ToString());
				mSerializer.writeProperty("showDirectrix", hyperbola.ShowDirectrix.ToString());
			}

			mSerializer.startChildren();

			if (parabola != null)
			{
				saveObject(parabola.Focus, "focus");
				saveObject(parabola.Directrix, "directrix");
			}

			if (hyperbola != null)
			{
				saveObject(hyperbola.FocusLeft, "focusLeft");
				saveObject(hyperbola.FocusRight, "focusRight");
				saveObject(hyperbola.DirectrixLeft, "directrixLeft");
				saveObject(hyperbola.DirectrixRight, "directrixRight");
				saveObject(hyperbola.Asymptote1, "asymptote1");
				saveObject(hyperbola.Asymptote2, "asymptote2");
			}

			mSerializer.endChildren();
		}

		/// <summary>
		/// vertexCount is taken from the vertex list itself. Children are named "vertex0",
		/// "vertex1" and so on in list order.
		/// </summary>
		private void saveFreehand(FreehandGraphObject shape)
		{
			mSerializer.startProperties();
			saveCommon(shape);
			mSerializer.writeProperty("vertexCount", shape.Vertices.Count.ToString());
			mSerializer.endProperties();
			mSerializer.startChildren();
			for (int i = 0; i < shape.Vertices.Count; i++)
				saveObject(shape.Vertices[i], "vertex" + i.ToString());
			mSerializer.endChildren();
		}

		/// <summary>
		/// Passes every dependent to saveNestedObject in Dependents order, whatever its type; a
		/// null list writes nothing.
		/// </summary>
		private void saveNestedObjects(GraphObject aObject)
		{
			if (aObject.Dependents != null)
				foreach (var o in aObject.Dependents)
					saveNestedObject(o);
		}

    /// <summary>
    /// Saves the properties that are common for all graph objects
    /// </summary>
		private void saveCommon(GraphObject aObject)
		{
			mSerializer.writeProperty("type", EnumFormatters.FGraphObjectType.ToString(aObject.Type));
			// Count already includes this object because markObjectSaved ran first, so the value
			// is its 1-based position.
			mSerializer.writeProperty("index", maSerializedObjects.Count.ToString());
			mSerializer.writeProperty("isLocked", aObject.IsLocked.ToString());
			mSerializer.writeProperty("isServing", aObject.IsServingObject.ToString());
			mSerializer.writeProperty("visible", aObject.Visible.ToString());

			//If this object has a stroke then save stroke properties
			if (aObject is StrokedGraphObject)
				if ((aObject.Owner == null) || (aObject.Owner.Type != GraphObjectType.Freehand)) //Do not serialize stroke properties for freehand vertex because it is deduced from the owner
				{
					StrokedGraphObject o = aObject as StrokedGraphObject;
					mSerializer.writeProperty("color", o.Color.ToString());
					mSerializer.writeProperty("width", o.Width.ToString());
					mSerializer.writeProperty("style", EnumFormatters.FLineStyle.ToString(o.Style));
				}

			if (aObject is EnclosedGraphObject)
			{
				EnclosedGraphObject o = aObject as EnclosedGraphObject;
				mSerializer.writeProperty("fillAlpha", o.FillAlpha.ToString());
			}

			// subType is written only when it is non-empty, so objects without one have no
			// "subType" key.
			if (aObject.SubType.Length > 0)
				mSerializer.writeProperty("subType", aObject.SubType);
		}

		/// <summary>
		/// Output writer; every start call made by this class is matched by the corresponding end
		/// call.
		/// </summary>
		private readonly IWorkbookSerializer mSerializer;
		/// <summary>
		/// Connections gathered from written objects, without duplicates, in the order first met.
		/// They are written after all objects.
		/// </summary>
		private List<GraphObjectConnection> maConnections;
		/// <summary>
		/// Written objects in output order; an object's 1-based position here is its "index" and
		/// the number connections use for it.
		/// </summary>
		private List<GraphObject> maSerializedObjects;
	}
}
