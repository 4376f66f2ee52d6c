/*
 * Rebuilds a GraphPaper from a serialized document by acting as the callback that an
 * IWorkbookDeserializer drives. load stores the target paper and passes the data to readDocument,
 * which then calls startDocument, startObject/endObject pairs, startConnection and endDocument. An
 * element without an id creates a new object from its "type" property. An element with a non-empty
 * id names a part of the object on top of maObjectStack and has its properties read into that
 * existing part. Objects with a positive "index" are registered in maObjectMap, and connections
 * resolve their "objects" list against it, so an object must be read before any connection that
 * names it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Painters;
using Geometry.Core.UI;

namespace Geometry.Core.Serialization {
/// <summary>
/// Десериализатор из формата документа рабочей бумаги
/// </summary>
public class GraphPaperDeserializer: IDeserializerCallback {

	/// <summary>
	/// Source of the current element's properties through readProperty; it also drives every
	/// callback in this class.
	/// </summary>
	protected  	IWorkbookDeserializer 			mDeserializer;
	/// <summary>
	/// Set only by load. readDocumentProperties and completeObject write into it, so the callbacks
	/// rely on load having run first.
	/// </summary>
	private		GraphPaper						mPaper;

	/// <summary>
	/// Maps the decimal text of an element's positive "index" to its object. It is recreated in
	/// startDocument and read by startConnection.
	/// </summary>
	private Dictionary<String, GraphObject>					maObjectMap;
	/// <summary>
	/// Path of currently open objects. The top entry is the parent for id-named parts and for the
	/// radius, chord and polygon-line readers. startDocument does not reset it.
	/// </summary>
	private readonly List<GraphObject>						maObjectStack = new List<GraphObject>();

	/// <summary>
	/// Connections whose objects all resolved. endDocument recalculates their metrics and then
	/// replaces the list.
	/// </summary>
	private		List<GraphObjectConnection>	mConnectionList = new List<GraphObjectConnection>();

	/// <summary>
	/// Theme id kept from the document properties so that getThemeId can return it after loading.
	/// </summary>
	private		string						msThemeId = string.Empty;

	/// <summary>
	/// Конструктор класса
	/// </summary>
	public GraphPaperDeserializer(IWorkbookDeserializer aDeserializer) {
		mDeserializer = aDeserializer;
	}

	/// <summary>
	/// Событие старта загрузки документа
	/// </summary>
	public void startDocument() {
		// Both collections are replaced before anything is read, so indices and connections from a
		// previous document do not carry over.
		mConnectionList = new List<GraphObjectConnection>();
		maObjectMap = new Dictionary<String, GraphObject>();
		// сохраняем id темы,
		// потому что в пэинтере не хватает данных для загрузки темы (а она в настройках)
		msThemeId = mDeserializer.readProperty("theme");

		readDocumentProperties();
	}

	/// <summary>
	/// Событие старта элемента документа
	/// </summary>
	/// <returns><c>true</c>, если следует считывать и данный элемент, <c>false</c> иначе</returns>
	public bool startObject(string asId) {
		// Returns true only when the element resolved to an object. That object is then pushed so
		// that its children find it as parent and endObject can commit it.
		GraphObject	lObject = null;
		int			i = 0;

		// A non-empty id means a named part of the open parent. With no open parent, there is
		// nothing to attach it to and the element is rejected.
		if(asId != null && asId.Length > 0) {
			if(maObjectStack.Count == 0) {
				return false;
			}
			// The parts already exist on the parent. Only their properties are read here, and an
			// unmatched id leaves lObject null so the element is skipped.
			GraphObject lParent = (GraphObject) maObjectStack[maObjectStack.Count - 1];

			switch(lParent.Type) {
				case GraphObjectType.Angle: {
					AngleGraphObject angle = lParent as AngleGraphObject;
					if(asId == "vertex")  { lObject = angle.AnglePoint; readVertex(angle.AnglePoint); }
					else if(asId == "point1")  { lObject = angle.HandlePoint1; readVertex(angle.HandlePoint1); }
					else if(asId == "point2")  { lObject = angle.HandlePoint2; readVertex(angle.HandlePoint2); }
					else if(asId == "side1") { lObject = angle.HandleSide1; readSide(angle.HandleSide1); }
					else if(asId == "side2") { lObject = angle.HandleSide2; readSide(angle.HandleSide2); }
				} break;
				case GraphObjectType.Line:
				case GraphObjectType.Side: {
					LineGraphObject	line = lParent as LineGraphObject;
					// Lines and polygon sides share the same four named parts, including the
					// midpoint and the golden-section point.
					if(asId == "start")  { lObject = line.Start; readVertex(line.Start); }
					else if(asId == "end") { lObject = line.End; readVertex(line.End); }
					else if(asId == "midPoint") { lObject = line.MidPoint; readVertex(line.MidPoint); }
					else if(asId == "goldenPoint") { lObject = line.GoldenSectionPoint; readVertex(line.GoldenSectionPoint); }
				} break;
				case GraphObjectType.Polygon:
				case GraphObjectType.Triangle:
				case GraphObjectType.Quadrangle:
				case GraphObjectType.RegularPolygon:
				case GraphObjectType.Polyline: {
					PolygonGraphObject polygon = lParent as PolygonGraphObject;
					// The number after the prefix selects the vertex. For example, "vertex3" gives
					// Substring(6) = "3", which selects index 3. A suffix that does not parse
					// falls back to 0, so "vertexA" reads vertex 0.
					if(asId.StartsWith("vertex")) {
						i = parseInt(asId.Substring(6), 0);
						if(i >= 0 && i < polygon.VertexCount) {
							lObject = polygon.Vertices[i]; readVertex(polygon.Vertices[i]);
						}
					} else if(asId.StartsWith("side")) {
						// Sides are bounded by VertexCount as well. For example, "side2" reads
						// Sides[2] when the polygon has at least three vertices.
						i = parseInt(asId.Substring(4), 0);
						if(i >= 0 && i < polygon.VertexCount) { lObject = polygon.Sides[i]; readSide(polygon.Sides[i]); }
					}
					// Regular polygons also expose center and origin parts. These ids start with
					// neither prefix, so they only match here.
					if(polygon is RegularPolygonGraphObject) {
						RegularPolygonGraphObject rectangle = lParent as RegularPolygonGraphObject;
						if(asId == "center")  { lObject = rectangle.Center; readVertex(rectangle.Center); }
						else if(asId == "origin")  { lObject = rectangle.Origin; readVertex(rectangle.Origin); }
					}
				} break;
				case GraphObjectType.Freehand: {
					FreehandGraphObject lLine = lParent as FreehandGraphObject;
					// The bound is the list that readFreehand filled from "vertexCount" when the
					// parent was created.
					if(asId.StartsWith("vertex")) {
						i = parseInt(asId.Substring(6), 0);
						if(i >= 0 && i < lLine.Vertices.Count) { lObject = lLine.Vertices[i]; readVertex(lLine.Vertices[i]); }
					}
				} break;
				case GraphObjectType.Circle: {
					CircleGraphObject circle = lParent as CircleGraphObject;
					if(asId == "center")  {
						lObject = circle.Center;
						// The radius is captured before the center is read and written back
						// afterwards when non-zero. This keeps the value set by readCircle over
						// any change that moving the center makes.
						double	ld = circle.Radius;
						readVertex(circle.Center);
						if(ld != 0) { circle.Radius = ld; }
					} else if(asId == "radiusPoint") { lObject = circle.RadiusPoint; readVertex(circle.RadiusPoint); }
				} break;
				case GraphObjectType.Arc: {
					ArcGraphObject lArc = lParent as ArcGraphObject;
					if(asId == "center")  { lObject = lArc.Center; readVertex(lArc.Center); }
					else if(asId == "start") { lObject = lArc.Start; readVertex(lArc.Start); }
					else if(asId == "end") { lObject = lArc.End; readVertex(lArc.End); }
					else if(asId == "radiusStart") { lObject = lArc.RadiusStart; readLine(lArc.RadiusStart); }
					else if(asId == "radiusEnd") { lObject = lArc.RadiusEnd; readLine(lArc.RadiusEnd); }
				} break;
				case GraphObjectType.Ellipse: {
					EllipseGraphObject lEllipse = lParent as EllipseGraphObject;
					if(asId == "center")  { lObject = lEllipse.Center; readVertex(lEllipse.Center); }
					else if(asId == "focus1") { lObject = lEllipse.Focus1; readVertex(lEllipse.Focus1); }
					else if(asId == "focus2") { lObject = lEllipse.Focus2; readVertex(lEllipse.Focus2); }
					else if(asId == "majorAxisPoint") { lObject = lEllipse.MajorAxisPoint; readVertex(lEllipse.MajorAxisPoint); }
					else if(asId == "minorAxisPoint") { lObject = lEllipse.MinorAxisPoint; readVertex(lEllipse.MinorAxisPoint); }
				} break;
				case GraphObjectType.MetricLabel: {
					MetricLabelGraphObject	lLabel = lParent as MetricLabelGraphObject;
					if(asId == "origin")  { lObject = lLabel.Origin; readVertex(lLabel.Origin); }
				} break;
				case GraphObjectType.Image: {
					ImageGraphObject	image = lParent as ImageGraphObject;
					if(asId == "origin")  { lObject = image.Origin; readVertex(image.Origin); }
				} break;
				case GraphObjectType.PlaneCurve: {
					PlaneCurveGraphObject	curve = lParent as PlaneCurveGraphObject;
					// The available parts depend on SubType, which readCommon set when the curve
					// was created. Other subtypes match no id here.
					if(curve.SubType == "parabola") {
						ParabolaGraphObject		parabola = curve as ParabolaGraphObject;
						if(asId == "focus")  { lObject = parabola.Focus; readVertex(parabola.Focus); }
						else if(asId == "directrix")  { lObject = parabola.Directrix; readLine(parabola.Directrix); }
					} else if(curve.SubType == "hyperbola") {
						HyperbolaGraphObject	hyperbola = curve as HyperbolaGraphObject;
						if(asId == "focusLeft") { lObject = hyperbola.FocusLeft; readVertex(hyperbola.FocusLeft); }
						else if(asId == "focusRight") { lObject = hyperbola.FocusRight; readVertex(hyperbola.FocusRight); }
						else if(asId == "directrixLeft")  { lObject = hyperbola.DirectrixLeft; readLine(hyperbola.DirectrixLeft); }
						else if(asId == "directrixRight")  { lObject = hyperbola.DirectrixRight; readLine(hyperbola.DirectrixRight); }
						else if(asId == "asymptote1")  { lObject = hyperbola.Asymptote1; readLine(hyperbola.Asymptote1); }
						else if(asId == "asymptote2")  { lObject = hyperbola.Asymptote2; readLine(hyperbola.Asymptote2); }
					}
				} break;
			}
		} else {
			// No id means a standalone or nested object built from "type". A type that maps to
			// None rejects the element, and so does a type that the switch below does not create.
			string				lsType = mDeserializer.readProperty("type");
			GraphObjectType		kind = EnumFormatters.FGraphObjectType.FromString(lsType);

			if(kind == GraphObjectType.None) {
				return false;
			}

			switch(kind) {
				case GraphObjectType.Angle:
					lObject = new AngleGraphObject();
					readAngle(lObject as AngleGraphObject);
					break;
				case GraphObjectType.Point:
					lObject = new PointGraphObject();
					readPoint(lObject as PointGraphObject);
					break;
				case GraphObjectType.Intersection:
					lObject = new IntersectionGraphObject();
					readIntersection(lObject as IntersectionGraphObject);
					break;
				case GraphObjectType.Line:
					lObject = new LineGraphObject();
					readLine(lObject as LineGraphObject);
					break;
				case GraphObjectType.Polygon:
					// An empty polygon type never matches a triangle or quadrangle kind, so
					// createPolygon returns a generic polygon sized by "vertexCount".
					lObject = createPolygon("");
					readPolygon(lObject as PolygonGraphObject);
					break;
				case GraphObjectType.Polyline:
					// The vertex count is read before construction because it is passed to the
					// constructor.
					lObject = new PolylineGraphObject(readInt("vertexCount"));
					readPolygon(lObject as PolygonGraphObject);
					break;
				case GraphObjectType.RegularPolygon:
					lObject = new RegularPolygonGraphObject(readInt("vertexCount"));
					readRegularPolygon(lObject as RegularPolygonGraphObject);
					break;
				case GraphObjectType.PolygonLine:
					// Polygon lines, radii and chords take the object on top of the stack as their
					// owner; see their readers.
					lObject = new PolygonLineGraphObject();
					readPolygonLine(lObject as PolygonLineGraphObject);
					break;
				case GraphObjectType.Triangle:
					// A "polygonType" that is not a triangle kind makes createPolygon fall back to
					// a generic polygon sized by "vertexCount" instead of three vertices.
					lObject = createPolygon(mDeserializer.readProperty("polygonType"), 3);
					readPolygon(lObject as PolygonGraphObject);
					break;
				case GraphObjectType.Quadrangle:
					lObject = createPolygon(mDeserializer.readProperty("polygonType"), 4);
					readPolygon(lObject as PolygonGraphObject);
					break;
				case GraphObjectType.Circle:
					lObject = new CircleGraphObject();
					readCircle(lObject as CircleGraphObject);
					break;
				case GraphObjectType.RadiusLine:
					lObject = new RadiusGraphObject();
					readRadius(lObject as RadiusGraphObject);
					break;
				case GraphObjectType.ChordLine:
					lObject = new ChordGraphObject();
					readChord(lObject as ChordGraphObject);
					break;
				case GraphObjectType.TextAnnotation:
					lObject = new TextAnnotationGraphObject();
					readTextAnnotation(lObject as TextAnnotationGraphObject);
					break;
				case GraphObjectType.Arc:
					lObject = new ArcGraphObject();
					readArc(lObject as ArcGraphObject);
					break;
				case GraphObjectType.Ellipse:
					lObject = new EllipseGraphObject();
					readEllipse(lObject as EllipseGraphObject);
					break;
				case GraphObjectType.Freehand:
					lObject = new FreehandGraphObject();
					readFreehand(lObject as FreehandGraphObject);
					break;
				case GraphObjectType.MetricLabel:
					lObject = new MetricLabelGraphObject();
					readMetricLabel(lObject as MetricLabelGraphObject);
					break;
				case GraphObjectType.PlaneCurve:
					lObject = createPlaneCurve(mDeserializer.readProperty("subType"));
					readPlaneCurve(lObject as PlaneCurveGraphObject);
					break;
				case GraphObjectType.Image:
					lObject = new ImageGraphObject();
					readImage(lObject as ImageGraphObject);
					break;
			}
		}

		// A rejected element leaves the stack unchanged.
		if(lObject != null) {
			maObjectStack.Add(lObject);
		}

		// "index" is read for parts too, so a polygon vertex or a line end can be a connection
		// target. A missing, zero or negative index registers nothing. A repeated index replaces
		// the earlier entry, and a rejected element with a positive index stores null, which later
		// fails any connection that names it.
		i = parseInt(mDeserializer.readProperty("index"), 0);
		if(i > 0) {
			maObjectMap[i.ToString()] = lObject;
		}

		return lObject != null;
	}

	/// <summary>
	/// Событие старта считывания списка потомков объекта 
	/// </summary>
	public void startChildren() {
	}

	/// <summary>
	/// Событие окончания считывания списка потомков объекта 
	/// </summary>
	public void endChildren() {
	}

	/// <summary>
	/// Событие окончания считывания элемента документа
	/// </summary>
	public void endObject() {
		// Pops the object pushed by the matching startObject. CommitChanges runs before the object
		// reaches the paper, so the paper receives the finished state.
		GraphObject lObject = maObjectStack[maObjectStack.Count - 1];
		maObjectStack.RemoveAt(maObjectStack.Count - 1);

		// update object after loading
		lObject.CommitChanges();

		// add to paper
		completeObject(lObject);
	}

	/// <summary>
	/// Событие окончания загрузки документа
	/// </summary>
	public void endDocument() {
		// Empty connections are skipped. Recalculation waits until now so that every connected
		// object has been committed.
		if(mConnectionList != null) {
			foreach(GraphObjectConnection connection in mConnectionList) {
				if(!connection.IsEmpty) {
					connection.RecalcMetrics();
				}
			}
		}
		mConnectionList = new List<GraphObjectConnection>();
	}


	/// <summary>
	/// Событие старта считывания связей элементов
	/// </summary>
	/// <returns><c>true</c>, если следует считывать связь, <c>false</c> иначе</returns>
	public bool startConnection() {
		// Builds the connection from "type", reads the parameters specific to that type from the
		// same element, and then links the objects listed in "objects".
		string				lsType = mDeserializer.readProperty("type");
		GraphObjectConnectionType	type = EnumFormatters.FGraphObjectConnectionType.FromString(lsType);

		if(type == GraphObjectConnectionType.None) {
			return false;
		}

		GraphObjectConnection	connection = null;

		switch(type) {
			case GraphObjectConnectionType.TriangleIncircle: {
				connection = new TriangleIncircleConnection();
			} break;
			case GraphObjectConnectionType.Vertex2Vertex: {
				connection = new Vertex2VertexConnection();
			} break;
			case GraphObjectConnectionType.Vertex2Line: {
				connection = new Vertex2LineConnection();
				// A missing ratio reads as 0. Ratios of 0 and 1 are not applied, so the connection
				// keeps whatever ratio it was constructed with.
				double ld = readNumber("ratio");
				if(ld != 0 && ld != 1) {
					(connection as Vertex2LineConnection).setRatio(ld);
				}
			} break;
			case GraphObjectConnectionType.Vertex2Arc: {
				connection = new Vertex2ArcConnection();
				// Unlike Vertex2Line, the ratio is always applied, including 0 when the property
				// is missing.
				double ld = readNumber("ratio");
				(connection as Vertex2ArcConnection).setRatio(ld);
			} break;
			case GraphObjectConnectionType.Vertex2Ellipse: {
				connection = new Vertex2EllipseConnection();
				(connection as Vertex2EllipseConnection).setAngle(readNumber("angle"));
			} break;
			case GraphObjectConnectionType.Vertex2Intersection: {
				connection = new Vertex2IntersectionConnection();
				(connection as Vertex2IntersectionConnection).setPointIndex(readInt("index"));
			} break;
			case GraphObjectConnectionType.PerpendicularLines: {
				PerpendicularLinesConnection perpendicularLinesConnection = new PerpendicularLinesConnection();
				perpendicularLinesConnection.setIntersectionRatio(readNumber("intersectionRatio"));
				perpendicularLinesConnection.setStartDistance(readNumber("startDistance"));
				perpendicularLinesConnection.setEndDistance(readNumber("endDistance"));
				connection = perpendicularLinesConnection;
			} break;
			case GraphObjectConnectionType.ParallelLines: {
				ParallelLinesConnection parallelLinesConnection = new ParallelLinesConnection();
				parallelLinesConnection.setStartRatio(readNumber("startRatio"));
				parallelLinesConnection.setEndRatio(readNumber("endRatio"));
				parallelLinesConnection.setDistance(readNumber("distance"));

				connection = parallelLinesConnection;
			} break;
			case GraphObjectConnectionType.Vertex2Circle: {
				Vertex2CircleConnection vertEx2CircleConnection = new Vertex2CircleConnection();
				vertEx2CircleConnection.setAngle(readNumber("angle"));
				connection = vertEx2CircleConnection;
			} break;
			case GraphObjectConnectionType.Intersection: {
				connection = new IntersectionConnection();
			} break;
			case GraphObjectConnectionType.Arc2Object: {
				Arc2ObjectConnection arc2ObjectConnection = new Arc2ObjectConnection();
				arc2ObjectConnection.setStartAngleDiff(readNumber("startAngleDiff"));
				arc2ObjectConnection.setEndAngleDiff(readNumber("endAngleDiff"));
				connection = arc2ObjectConnection;
			} break;
			case GraphObjectConnectionType.MetricLabel: {
				MetricLabelConnection	mconnection = new MetricLabelConnection();
				connection = mconnection;
				// The connection's own property names serve as the list of keys to read. Each key
				// is read as a number, and any missing key becomes 0.
				Dictionary<String, double> lhProps = mconnection.getProperties();
				Dictionary<String, double> lProps = new Dictionary<String, double>();
				foreach(String s in lhProps.Keys) {
					lProps[s] = readNumber(s);
				}
				mconnection.setProperties(lProps);
			} break;
			case GraphObjectConnectionType.TangentLine: {
				TangentLineConnection       tangentLineConnection = new TangentLineConnection();
				tangentLineConnection.setFromStartPoint(readBoolean("fromStartPoint"));
				tangentLineConnection.setPointIndex(readInt("pointIndex"));
				connection = tangentLineConnection;
			} break;
			case GraphObjectConnectionType.Vertex2Parabola: {
				Vertex2ParabolaConnection	c = new Vertex2ParabolaConnection();
				c.setDistance(readNumber("distance"));
				c.setIndex(readInt("index"));
				connection = c;
			} break;
			case GraphObjectConnectionType.Vertex2Hyperbola: {
				Vertex2HyperbolaConnection	c = new Vertex2HyperbolaConnection();
				c.setDistance(readNumber("distance"));
				c.setIndex(readInt("index"));
				connection = c;
			} break;
			case GraphObjectConnectionType.Vertex2PlainHyperbola: {
				Vertex2PlainHyperbolaConnection	c = new Vertex2PlainHyperbolaConnection();
				c.setDistance(readNumber("distance"));
				connection = c;
			} break;
			case GraphObjectConnectionType.TangentLineFixed: {
				connection = new TangentLineFixedConnection();
			} break;
			case GraphObjectConnectionType.AngleBisector: {
				connection = new AngleBisectorConnection();
			} break;
		}

		// Connection types not handled above leave connection null and are rejected.
		if(connection == null) {
			return false;
		}

		// считываем связанные объекты
		string					lsObjects = mDeserializer.readProperty("objects");
		// Without an "objects" list the connection is dropped before any object is added to it.
		if(lsObjects == null) {
			return false;
		}
		// For example, "3,7" looks up "3" and then "7", and AddObject receives the objects in that
		// order. Tokens are used as written, so " 7" would not match the key "7".
		string[]				indices = lsObjects.Split(',');

		foreach(string ls in indices) {
			GraphObject	object2Connect;
			maObjectMap.TryGetValue(ls, out object2Connect);
			// One unresolved token undoes the objects already added through Disconnect and drops
			// the whole connection.
			if(object2Connect == null) {
				connection.Disconnect();
				return false;
			}
			connection.AddObject(object2Connect);
		}

		// при попытке найти объект может быть ошибка в документе!
		mConnectionList.Add(connection);
		return true;
	}

	/// <summary>
	/// Событие окончания загрузки связи
	/// </summary>
	public void endConnection() {
	}
			

	/// <summary>
	/// Assigns the paper before reading, because startDocument and the object callbacks write into
	/// it during readDocument.
	/// </summary>
	public void load(string data, GraphPaper aPaper) {
		mPaper = aPaper;
		mDeserializer.readDocument(data, this);
	}

	/// <summary>
	/// Считывает параметры документа
	/// </summary>
	protected void readDocumentProperties() {
		// A scale below 1, which includes a missing value read as 0, leaves scale and both offsets
		// unchanged. metersPerUnit is always overwritten and becomes 0 when missing.
		double ld = parseFloat(mDeserializer.readProperty("scale"), 0);
		if(ld >= 1) {
			mPaper.Converter.Scale = ld;
			mPaper.Converter.OffsetX = parseFloat(mDeserializer.readProperty("offsetX"), 0);
			mPaper.Converter.OffsetY = parseFloat(mDeserializer.readProperty("offsetY"), 0);
		}
		mPaper.Converter.MetersPerUnit = parseFloat(mDeserializer.readProperty("metersPerUnit"), 0);
	}

	/// <summary>
	/// Null or text that parses in neither culture returns def.
	/// </summary>
	private double parseFloat(String text, double def = 0) {
		double	res;
		// A dot reads as the decimal point in any locale; a file saved with the device's own
		// separator still reads as before.
		if(!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out res) && !double.TryParse(text, out res)) {
			res = def;
		}
		return res;
	}

	private int parseInt(String text, int def = 0) {
		int	res;
		// Parses with the current culture. Null or invalid text gives def.
		if(!int.TryParse(text, out res)) {
			res = def;
		}
		return res;
	}

	private uint parseUint(String text, uint def = 0) {
		uint	res;
		// Colors are read through this method, so a missing or invalid color becomes def, which is
		// 0.
		if(!uint.TryParse(text, out res)) {
			res = def;
		}
		return res;
	}

	public String getThemeId() {
		// Holds the "theme" property read at startDocument and stays empty before any document has
		// been loaded.
		return msThemeId;
	}

	private bool isNestedObject(GraphObject aObject) {
		switch(aObject.Type) {
			case GraphObjectType.RadiusLine:
			case GraphObjectType.ChordLine:
			case GraphObjectType.PolygonLine:
				return true;
		}
		return false;
	}

	protected void completeObject(GraphObject obj) {
		// Objects with an Owner, such as radii, chords and polygon lines attached by their
		// readers, reach the paper only through that owner.
		if(obj.Owner == null) {			// добавляем на бумагу объекты не составные части потомков
			mPaper.AddObject(obj);
		}
	}

	// компоненты счтывания объектов
	protected bool readBoolean(string asName, bool def = false) {
		// The comparison ignores case. For example, "TRUE" gives true, a missing or empty value
		// gives def, and any other text such as "1" gives false.
		string	ls = mDeserializer.readProperty(asName);
		if(ls != null) {
			ls = ls.ToLowerInvariant();
		}
		if(ls == null || ls.Length == 0) {
			ls = def ? "true" : "false"; // устанавливааем значение по умолчанию
		}
		return ls == "true";
	}

	protected uint readColor(string asName) {
		return parseUint(mDeserializer.readProperty(asName), 0);
	}

	protected LineStyle readStyle(string asName) {
		// A style name that the formatter does not recognize falls back to Solid.
		LineStyle	res = EnumFormatters.FLineStyle.FromString(mDeserializer.readProperty(asName));
		return res != null ? res : LineStyle.Solid;
	}

	protected int readInt(string asName) {
		return parseInt(mDeserializer.readProperty(asName), 0);
	}

	protected double readNumber(string asName, double adDefault) {
		string	ls = mDeserializer.readProperty(asName);
		// The default applies only when the value is missing or empty. Text that is present but
		// does not parse gives 0, not adDefault.
		if(ls == null || ls.Length == 0) {
			return adDefault;
		}
		return parseFloat(ls, 0);
	}

	protected double readNumber(string asName) {
		return readNumber(asName, 0);
	}

	// Считывает значения объектов
	private void readAngle(AngleGraphObject angle) {
		readCommon(angle);
		// The angle itself has no coordinates; its vertex and handles arrive later as the id-named
		// parts "vertex", "point1" and "point2".
		angle.ShowAngleValue = readBoolean("showAngleValue", false);
		angle.AngleMarkCount = readInt("angleMarkCount");
	}

	private void readPoint(PointGraphObject point) {
		readCommon(point);
		point.X = readNumber("x");
		point.Y = readNumber("y");
		point.Name = mDeserializer.readProperty("name");
		point.ShowCoordinates = readBoolean("showCoordinates", false);
		point.PointStyle = EnumFormatters.FPointStyle.FromString(mDeserializer.readProperty("pointStyle"));
	}

	private void readLine(LineGraphObject line) {
		readBaseLineProperties(line);
	}

	private void readSide(PolygonSideGraphObject line) {
		// Sides do not go through readCommon, so their color, width, visibility and subtype are
		// not read here.
		line.IsStartExtended = readBoolean("isStartExtended", false);
		line.IsEndExtended = readBoolean("isEndExtended", false);
		line.ExtensionStyle = readStyle("extensionStyle");
		line.ShowLength = readBoolean("showLength", false);
		line.MarksCount = readInt("marks");
		line.ShowMidPoint = readBoolean("showMidPoint", false);
		line.ShowGoldenSectionPoint = readBoolean("showGolden", false);
	}

	private void readVertex(VertexGraphObject point) {
		// Reads the same fields as readPoint, plus the angle-mark count and the angle-value flag
		// shown at a vertex.
		readCommon(point);
		point.X = readNumber("x");
		point.Y = readNumber("y");
		point.Name = mDeserializer.readProperty("name");
		point.ShowCoordinates = readBoolean("showCoordinates", false);
		point.AngleMarksCount = readInt("angleMarks");
		point.ShowAngleValue = readBoolean("showAngleValue", false);
		point.PointStyle = EnumFormatters.FPointStyle.FromString(mDeserializer.readProperty("pointStyle"));
	}

	private void readIntersection(IntersectionGraphObject intersection) {
		// An intersection is read as a vertex first, then gets its four angle flags.
		readVertex(intersection);
		intersection.ShowStart1End2Angle = readBoolean("showStart1End2Angle", false);
		intersection.ShowEnd1End2Angle = readBoolean("showEnd1End2Angle", false);
		intersection.ShowEnd1Start2Angle = readBoolean("showEnd1Start2Angle", false);
		intersection.ShowStart1Start2Angle = readBoolean("showStart1Start2Angle", false);
	}

	private void readRegularPolygon(RegularPolygonGraphObject polygon) {
		readPolygon(polygon);
		polygon.ShowVertexControl = readBoolean("showVertexControl", false);
	}

	private void readPolygon(PolygonGraphObject polygon) {
		readCommon(polygon);
	}

	private void readPolygonLine(PolygonLineGraphObject line) {
		// The parent must be a polygon on top of the stack. Every early return leaves Owner
		// unassigned and the line off the parent's Dependents, while startObject still pushes it.
		if(maObjectStack.Count == 0) {
			return;
		}
		PolygonGraphObject lParent = maObjectStack[maObjectStack.Count - 1] as PolygonGraphObject;
		if(lParent == null) {
			return;
		}
		PolygonLineType		kind = EnumFormatters.FPolygonLineType.FromString(mDeserializer.readProperty("lineType"));
		if(kind == PolygonLineType.None) {
			return;
		}
		line.Kind = kind;

		// The vertex index must lie within the polygon. An out-of-range side index is tolerated
		// only for Bisector. For example, sideIndex -1 with Bisector leaves Side unassigned and
		// still reads the line.
		int	i = readInt("vertexIndex");
		if(i < 0 || i >= lParent.VertexCount) {
			return;
		}
		line.Vertex = lParent.Vertices[i];
		i = readInt("sideIndex");
		if(i < 0 || i >= lParent.VertexCount) {
			if(kind != PolygonLineType.Bisector) {
				return;
			}
		} else {
			line.Side = lParent.Sides[i];
		}
		// Base line properties are read only after the vertex and side checks pass. The line is
		// then registered as a dependent and given its owner.
		readBaseLineProperties(line);
		lParent.Dependents.Add(line);
		line.Owner = lParent;
	}

	private void readCircle(CircleGraphObject circle) {
		readCommon(circle);
		circle.Radius = readNumber("radius");
		// The document stores the inverse flag, so a missing "hideCenter" shows the center.
		circle.ShowCenter = !readBoolean("hideCenter", false);
	}

	private void readImage(ImageGraphObject image) {
		readCommon(image);

		string	lsBase64 = mDeserializer.readProperty("data");
		if(lsBase64 != null && lsBase64.Length > 0) {
			// Data that is not valid Base64 is ignored and image.Data keeps its previous value.
			try {
				image.Data = Convert.FromBase64String(lsBase64);
			} catch(Exception) {
			}
		}
		image.Scale = readNumber("scale");
		// Both integers are cast directly to their enums, so a missing value becomes the enum
		// member equal to 0.
		image.LayerLocation = (GraphLayerLocation) readInt("layer");
		image.Kind = (ImageKind) readInt("kind");
	}

	private void readRadius(RadiusGraphObject radius) {
		// Radii attach only to a circle on top of the stack. Otherwise the radius is left unowned
		// with none of its properties read.
		if(maObjectStack.Count == 0) {
			return;
		}
		CircleGraphObject lParent = maObjectStack[maObjectStack.Count - 1] as CircleGraphObject;
		if(lParent == null) {
			return;
		}
		readBaseLineProperties(radius);
		radius.Angle = readNumber("angle");

		radius.Owner = lParent;
		lParent.Dependents.Add(radius);
	}

	private void readChord(ChordGraphObject chord) {
		// Chords follow the same parent rule as radii and read a start and an end angle instead of
		// one angle.
		if(maObjectStack.Count == 0) {
			return;
		}
		CircleGraphObject lParent = maObjectStack[maObjectStack.Count - 1] as CircleGraphObject;
		if(lParent == null) {
			return;
		}
		readBaseLineProperties(chord);
		chord.AngleStart = readNumber("angleStart");
		chord.AngleEnd = readNumber("angleEnd");

		chord.Owner = lParent;
		lParent.Dependents.Add(chord);
	}

	private void readTextAnnotation(TextAnnotationGraphObject textObj) {
		// Common and text-style properties come first; position, size, text and background follow.
		readStyledText(textObj);

		textObj.X = readNumber("x");
		textObj.Y = readNumber("y");
		textObj.Width = readNumber("width");
		textObj.Height = readNumber("height");
		textObj.Text = mDeserializer.readProperty("text");
		textObj.BackgroundAlpha = readNumber("alpha");
		textObj.BackgroundColor = readColor("backgroundColor");

		textObj.IsPinned = readBoolean("isPinned", false);
	}

	private void readStyledText(StyledTextGraphObject textObj) {
		readCommon(textObj);
		textObj.TextColor = readColor("textColor");
		textObj.Format.Bold = readBoolean("format.bold", false);
		textObj.Format.Italic = readBoolean("format.italic", false);
		textObj.Format.Underlined = readBoolean("format.underlined", false);
		// A missing size factor gives 1.0, so text without this property keeps its normal size.
		textObj.Format.SizeFactor = readNumber("format.sizeFactor", 1.0);
	}

	private void readMetricLabel(MetricLabelGraphObject label) {
		readStyledText(label);
		label.TemplateText = mDeserializer.readProperty("templateText");
	}

	private void readArc(ArcGraphObject arc) {
		readCommon(arc);
		arc.ShowCenter = readBoolean("showCenter", false);
		arc.ShowAngle = readBoolean("showAngle", false);
		arc.StartAngle = readNumber("startAngle");
		arc.EndAngle = readNumber("endAngle");
		arc.Radius = readNumber("radius");
		arc.IsSector = readBoolean("isSector", false);
		arc.LineStyle = readStyle("lineStyle");
	}

	private void readEllipse(EllipseGraphObject ellipse) {
		readCommon(ellipse);
		ellipse.ShowCenter = readBoolean("showCenter", false);
		ellipse.ShowFocus = readBoolean("showFocus", false);
		ellipse.MajorSemiAxis = readNumber("majorSemiAxis");
		ellipse.MinorSemiAxis = readNumber("minorSemiAxis");
		ellipse.Angle = readNumber("angle");
	}

	private void readBaseLineProperties(LineGraphObject line) {
		// Shared by lines, arc radii, directrices, asymptotes, polygon lines, radii and chords, so
		// every one of them reads the same extension and marking flags.
		readCommon(line);
		line.IsStartExtended = readBoolean("isStartExtended", false);
		line.IsEndExtended = readBoolean("isEndExtended", false);
		line.ExtensionStyle = readStyle("extensionStyle");
		line.ShowLength = readBoolean("showLength", false);
		line.ShowMidPoint = readBoolean("showMidPoint", false);
		line.ShowGoldenSectionPoint = readBoolean("showGolden", false);
		line.ShowParallelMarks = readBoolean("showParallelMarks", false);
		line.Name = mDeserializer.readProperty("name");
	}

	// Общие свойства объектов
	private void readCommon(GraphObject obj) {
		// An object that is both stroked and enclosed gets both groups of properties. "visible"
		// defaults to true, while every other flag here defaults to false.
		if(obj is StrokedGraphObject) {
			StrokedGraphObject color = obj as StrokedGraphObject;
			color.Color = readColor("color");
			color.Width = readNumber("width");
			color.Style = readStyle("style");
		}
		if(obj is EnclosedGraphObject) {
			EnclosedGraphObject region = obj as EnclosedGraphObject;
			region.FillAlpha = readNumber("fillAlpha");
		}
		obj.IsLocked = readBoolean("isLocked", false);
		obj.IsServingObject = readBoolean("isServing", false);
		obj.Visible = readBoolean("visible", true);
		// SubType is read here and later decides which parts and flags a plane curve accepts.
		obj.SubType = mDeserializer.readProperty("subType");
	}

	private PolygonGraphObject createPolygon(String asType, int aiVertexCount = 0) {
		// A triangle kind is used only when three vertices are requested, and a quadrangle kind
		// only when four are. For example, a quadrangle kind named for a Triangle element falls
		// through to a generic polygon sized by "vertexCount".
		TriangleType	triangle = EnumFormatters.FTriangleType.FromString(asType);
		if(triangle != TriangleType.None && aiVertexCount == 3) {
			return new TriangleGraphObject() {Kind = triangle};
		} else {
			QuadrangleType	quad = EnumFormatters.FQuadrangleType.FromString(asType);
			if(quad != QuadrangleType.None && aiVertexCount == 4) {
				return new QuadrangleGraphObject() {Kind = quad};
			}
		}
		return new PolygonGraphObject(readInt("vertexCount"));
	}

	private void readFreehand(FreehandGraphObject shape) {
		// Vertices are created before the element's parts are read, so that "vertexN" ids in
		// startObject can find them by index.
		int liVertexCount = readInt("vertexCount");
		for(int ix = 0; ix < liVertexCount; ix++) {
			VertexGraphObject vertex = new VertexGraphObject();
			vertex.Name = "";
			vertex.ShowCoordinates = false;
			shape.AddVertex(vertex);
		}
		readCommon(shape);
	}

	private PlaneCurveGraphObject createPlaneCurve(String asSubType) {
		// A null or unknown subtype reaches the default branch and yields a generic plane curve.
		switch(asSubType) {
			case  "parabola":
				return new ParabolaGraphObject();
			case "hyperbola":
				return new HyperbolaGraphObject();
			case "plainHyperbola":				
				return new PlainHyperbolaGraphObject();
			default:
				return new PlaneCurveGraphObject();
		}
	}

	private void readPlaneCurve(PlaneCurveGraphObject curve) {
		readCommon(curve);
		// The equation's current keys serve as the list of keys to read. Each value is read from
		// "e." plus the key, and any missing value becomes 0.
		Dictionary<String, double> lhProps = curve.Equation.SaveToDictionary();
		Dictionary<String, double> props = new Dictionary<String, double>();
		foreach(String s in lhProps.Keys) {
			props[s] = readNumber("e." + s);
		}

		curve.Equation.LoadFromDictionary(props);
		// These casts assume the "subType" read by readCommon matches the class that
		// createPlaneCurve built from the same property.
		if(curve.SubType == "parabola") {
			ParabolaGraphObject	parabola = curve as ParabolaGraphObject;
			parabola.ShowFocus = readBoolean("showFocus", false);
			parabola.ShowDirectrix = readBoolean("showDirectrix", false);
		}
		if(curve.SubType == "hyperbola") {
			HyperbolaGraphObject	hyperbola = curve as HyperbolaGraphObject;
			hyperbola.ShowFocus = readBoolean("showFocus", false);
			hyperbola.ShowDirectrix = readBoolean("showDirectrix", false);
			hyperbola.ShowAsymptote = readBoolean("showAsymptote", false);
		}
	}

} // GraphPaperDeserializer
}   // namespace
