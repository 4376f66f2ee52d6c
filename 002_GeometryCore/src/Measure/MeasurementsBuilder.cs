/*
 * Builds the localized property panels a measure tool shows for geometry objects: titles,
 * positions, lengths, angles, areas, perimeters and equations. buildObjectProperties picks a
 * per-shape builder from the object's type. Each builder creates a CategoryMetaData, sets its
 * label through getText, then appends text rows through addParameter, so rows appear in the order
 * they are added. getObjectTitle and GetObjectCategory return only names, and
 * buildCombinedMeasurements compares two touch points. All members are static and keep no state of
 * their own, using the ResourceManager.Instance and CoordinateConverter.Instance singletons for
 * text and units.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Formatters;
using Geometry.Core.Resources;
using Geometry.Core.FileSystem;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Controllers.Tools;

namespace Geometry.Core.Measure
{
	public class MeasurementsBuilder
	{
		public MeasurementsBuilder ()
		{
		}
		
		
		/// <summary>
		/// Maps an object type to its localized category title. Types with no case here, such as
		/// Vertex, Side or PolygonLine, leave resourceId null and return an empty string without a
		/// resource lookup. Some cases use literal resource keys instead of CoreResourceId
		/// constants.
		/// </summary>
		public static string GetObjectCategory(GraphObjectType type)
		{
			string resourceId = null;
			
			switch(type)
			{
				case GraphObjectType.Point : resourceId = CoreResourceId.TitlePointProperties ; break;
				case GraphObjectType.Angle : resourceId = CoreResourceId.TitleAngleProperties ; break;
				case GraphObjectType.Polygon : resourceId = CoreResourceId.TitlePolygonProperties ; break;
				case GraphObjectType.Polyline : resourceId = "TitlePolyline" ; break;
				case GraphObjectType.Triangle : resourceId = CoreResourceId.TitleTriangleProperties ; break;
				case GraphObjectType.Quadrangle : resourceId = CoreResourceId.TitleQuadrangleProperties ; break;
				case GraphObjectType.RegularPolygon : resourceId = CoreResourceId.TitleRegularPolygonProperties ; break;
				case GraphObjectType.ChordLine : resourceId = CoreResourceId.TitleChord ; break;
				case GraphObjectType.RadiusLine : resourceId = CoreResourceId.TitleRadius ; break;
				case GraphObjectType.Line : resourceId = CoreResourceId.TitleLineProperties ; break;
				case GraphObjectType.Circle : resourceId = CoreResourceId.TitleCircle ; break;
				case GraphObjectType.Arc : resourceId = CoreResourceId.TitleArc ; break;
				case GraphObjectType.Ellipse : resourceId = CoreResourceId.TitleEllipse ; break;
				case GraphObjectType.TextAnnotation : resourceId = "MenuText" ; break;
				case GraphObjectType.MetricLabel : resourceId = "MenuMetricLabel" ; break;
				case GraphObjectType.PlaneCurve : resourceId = "LbFunction" ; break;	
				case GraphObjectType.Image : resourceId = "LbImage" ; break;	
			}
				
			return resourceId != null ? getText(resourceId) : string.Empty;
			
		}
		
		/// <summary>
		/// Builds "title name" for an object. The name is preset only for polygon, point, line, arc
		/// and ellipse objects. Angle and circle cases replace it with another point's name.
		/// Vertex, Side and PolygonLine cases may return early with their own format. A type with
		/// no case keeps txId empty, so the result is " " followed by the name.
		/// </summary>
		public static string getObjectTitle(GraphObject aObj)
		{
			string txId = string.Empty;
			string name = string.Empty;
			
			if(aObj is PolygonGraphObject || aObj is PointGraphObject || aObj is LineGraphObject || aObj is ArcGraphObject
				|| aObj is EllipseGraphObject)
				name = aObj.Name;
			
			switch (aObj.Type)
			{
				case GraphObjectType.Point : txId = CoreResourceId.TitlePointProperties ; break;
				case GraphObjectType.Vertex :
					
					// A vertex counts as a midpoint only when its owner is a line whose MidPoint
					// is this same vertex. Any other vertex gets the numbered vertex text.
					bool isMidPoint = aObj.Owner is LineGraphObject && ((aObj.Owner as LineGraphObject).MidPoint == aObj);
					if(isMidPoint)
					{
						txId = CoreResourceId.PropMidPoint;
					}else{
						return getText(CoreResourceId.PropVertexN, (aObj as VertexGraphObject).Name);
					}
					break;
				
				case GraphObjectType.Angle : txId = CoreResourceId.TitleAngleProperties ;
					// An angle's title carries the name of its AnglePoint, not the angle object's
					// own name.
					name = (aObj is AngleGraphObject ? (AngleGraphObject) aObj : null).AnglePoint.Name;
					break;
				case GraphObjectType.Polygon : txId = CoreResourceId.TitlePolygonProperties ; break;
				case GraphObjectType.Polyline : txId = "TitlePolyline" ; break;
				case GraphObjectType.Triangle : txId = CoreResourceId.TitleTriangleProperties ; break;
				case GraphObjectType.Quadrangle : txId = CoreResourceId.TitleQuadrangleProperties ; break;
				case GraphObjectType.RegularPolygon : txId = CoreResourceId.TitleRegularPolygonProperties ; break;
				case GraphObjectType.Side :
					
					// Type is already Side in this case, so the test reduces to whether the owner
					// is an angle. Other sides return PropSideN formatted with name, which stays
					// empty unless aObj matched one of the classes tested above.
					bool isAngleSide = aObj.Type == GraphObjectType.Side && aObj.Owner != null && aObj.Owner.Type == GraphObjectType.Angle;
					if(isAngleSide)
					{
						txId = CoreResourceId.TitleAngleSide;
					}else{
						return getText(CoreResourceId.PropSideN, name);
					}
					break;
				
				case GraphObjectType.PolygonLine :
					
					PolygonLineGraphObject line = aObj is PolygonLineGraphObject ? (PolygonLineGraphObject) aObj : null;
					switch(line.Kind)
					{
						case PolygonLineType.Median : txId = CoreResourceId.TitleMedian; break;
						case PolygonLineType.Bisector : txId = CoreResourceId.TitleBisector; break;
						case PolygonLineType.Altitude : txId = CoreResourceId.TitleAltitude; break;
					}
					// The suffix joins the vertex and end names with no separator; for Vertex "A"
					// and End "M" it is "AM". If Kind matches no case, txId stays empty and
					// getText yields an empty title.
					return getText(txId) + " " + line.Vertex.Name + line.End.Name;
					
				// A chord flagged IsDiameter uses the "LbDiameter" key instead of the chord title.
				case GraphObjectType.ChordLine : txId = (aObj as ChordGraphObject).IsDiameter ? "LbDiameter" : CoreResourceId.TitleChord ; break;
				case GraphObjectType.RadiusLine : txId = CoreResourceId.TitleRadius ; break;
				case GraphObjectType.Line : 
					// SubType strings pick special titles for plain lines. Here the vector case
					// uses the literal key "MenuVector", while buildLineProperties uses
					// CoreResourceId.TitleVector.
					if(aObj.SubType == "tangent"){
						txId = CoreResourceId.TitleTangent;
					}else if(aObj.SubType == "angleBisector"){
						txId = CoreResourceId.TitleBisector;
					}else if(aObj.SubType == "vector"){
						txId = "MenuVector";
					}else{
						txId = CoreResourceId.TitleLineProperties ; 
					}
					break;
					
				case GraphObjectType.Circle :
					txId = CoreResourceId.TitleCircle ;
					name = (aObj is CircleGraphObject ? (CircleGraphObject) aObj : null).Center.Name;
					break;
				
				case GraphObjectType.Arc :
					// An arc flagged IsSector is titled as a sector; any other arc is titled as an
					// arc.
					txId = (aObj is ArcGraphObject ? (ArcGraphObject) aObj : null).IsSector ? CoreResourceId.TitleSector : CoreResourceId.TitleArc ; break;
				
				case GraphObjectType.Ellipse : txId = CoreResourceId.TitleEllipse ; break;
			}
			
			return getText(txId) + " " + name;
		}
		
		
		/// <summary>
		/// Lists the intersection position, followed by a second point after a comma when aPoint2
		/// is given. An angle row appears only when both objects are lines.
		/// </summary>
		public static CategoryMetaData buildIntersectionProperties(GraphObject obj1, GraphObject obj2, Point aPoint, Point aPoint2)
		{
			CategoryMetaData cat = new CategoryMetaData( getText(CoreResourceId.TitleIntersection)) ;
				
			string pos = FormatterUtil.formatPosition(aPoint.X, aPoint.Y, true);
			if (aPoint2 != null) pos += ", " + FormatterUtil.formatPosition(aPoint2.X, aPoint2.Y, true);
			addParameter(cat, CoreResourceId.PropPosition, pos);
			
			// angle
			if(obj1 is LineGraphObject && obj2 is LineGraphObject)
			{
				LineGraphObject line1 = obj1 is LineGraphObject ? (LineGraphObject) obj1 : null;
				LineGraphObject line2 = obj2 is LineGraphObject ? (LineGraphObject) obj2 : null;
				
				double AB = GeometryTools.calcIntersectionAngle(line1.Start, line1.End, line2.Start, line2.End);
				AB = GeometryTools.toDegree(AB);
				
				// Folds the angle between the lines into 0 to 90 degrees; for example 120 becomes
				// 60.
				if (AB > 90.0) AB = 180.0 - AB;
				
				addParameter(cat, CoreResourceId.MetricAngle, FormatterUtil.formatAngle(AB));
					
				// Unless the folded angle matches 90 by compareNumbers, the supplementary angle is
				// added as a second row; 60 adds 120.
				if (!GeometryTools.compareNumbers(AB, 90.0))
				{
					addParameter(cat, CoreResourceId.MetricAngleObtuse, FormatterUtil.formatAngle(180.0 - AB));
				}			
			}
			
			return cat;
		}
		
		/// <summary>
		/// Passes a null second point, so only one position is listed.
		/// </summary>
		public static CategoryMetaData buildIntersectionProperties(GraphObject obj1, GraphObject obj2, Point aPoint)
		{
			return buildIntersectionProperties(obj1, obj2, aPoint, null);
		}
		
		/// <summary>
		/// Every line-like type shares buildLineProperties, which chooses its own label. Types with
		/// no builder, such as Angle, TextAnnotation, MetricLabel and Image, return null, so
		/// callers must handle null.
		/// </summary>
		public static CategoryMetaData buildObjectProperties(GraphObject aObj, Point aLocation, List<GraphObject> aFullList)
		{
			switch(aObj.Type)
			{
				case GraphObjectType.Point : return buildPointProperties(aObj is PointGraphObject ? (PointGraphObject) aObj : null, aLocation);
				case GraphObjectType.Vertex : return buildVertexProperties(aObj is VertexGraphObject ? (VertexGraphObject) aObj : null, aLocation);
				
				case GraphObjectType.Line :
				case GraphObjectType.Side :
				case GraphObjectType.PolygonLine :
				case GraphObjectType.RadiusLine :
				case GraphObjectType.ChordLine :
					return buildLineProperties(aObj is LineGraphObject ? (LineGraphObject) aObj : null, aLocation, aFullList);
				
				case GraphObjectType.Polygon :
				case GraphObjectType.Triangle :
				case GraphObjectType.Quadrangle :
				case GraphObjectType.RegularPolygon :
					return buildPolygonProperties(aObj is PolygonGraphObject ? (PolygonGraphObject) aObj : null, aLocation);
				
				case GraphObjectType.Polyline :
					return buildPolylineProperties(aObj as PolylineGraphObject, aLocation);
				
				case GraphObjectType.Circle :
					return buildCircleProperties(aObj is CircleGraphObject ? (CircleGraphObject) aObj : null, aLocation);
				
				case GraphObjectType.Arc :
					return buildArcProperties(aObj is ArcGraphObject ? (ArcGraphObject) aObj : null, aLocation);
				
				case GraphObjectType.Ellipse :
					return buildEllipseProperties(aObj is EllipseGraphObject ? (EllipseGraphObject) aObj : null, aLocation);
				
				case GraphObjectType.PlaneCurve:
					return buildCurveProperties(aObj is PlaneCurveGraphObject ? (PlaneCurveGraphObject) aObj : null, aLocation);
				
				default: return null;
			}
		}
		
		public static CategoryMetaData buildVertexProperties(VertexGraphObject aVertex, Point aLocation)
		{
			// Starts from point properties. With a null location that is only a title; otherwise
			// it also has a position row taken from the vertex's own coordinates. The label is
			// then replaced below.
			CategoryMetaData cat = buildPointProperties(aVertex, aLocation);
			
			bool isMidPoint = aVertex.Owner is LineGraphObject && ((aVertex.Owner is LineGraphObject ? (LineGraphObject) aVertex.Owner : null).MidPoint == aVertex);
			if(isMidPoint)
			{
				cat.setLabel( getText(CoreResourceId.PropMidPoint));
				// A midpoint gets its position even without a touch location, while other vertices
				// without a location show none.
				if(aLocation == null)
					addParameter(cat, CoreResourceId.PropPosition, FormatterUtil.formatPosition(aVertex.X, aVertex.Y, true));
			}else{
				cat.setLabel(getText(CoreResourceId.PropVertexN, aVertex.Name));
			}
			
			bool hasAngle = false;
			// Whether an angle row appears depends on the owner's type. A vertex with no owner
			// switches on its own type, matches no case and shows no angle. A polyline owner
			// decides per vertex through HasAngle.
			switch(aVertex.Owner != null ? aVertex.Owner.Type : aVertex.Type)
			{
				case GraphObjectType.Polygon :
				case GraphObjectType.Triangle :
				case GraphObjectType.Quadrangle :
				case GraphObjectType.RegularPolygon :
					hasAngle = true;
					break;
					
				case GraphObjectType.Polyline :	
					hasAngle = (aVertex.Owner as PolylineGraphObject).HasAngle(aVertex);	
					break;
			}
					
			// angle
			if(hasAngle)
			{
				// The value goes through toDegree before formatting, so calcVertexAngle is used as
				// returning radians.
				double A = GeometryTools.calcVertexAngle(aVertex);
				A = GeometryTools.toDegree( A);
				addParameter(cat, CoreResourceId.MetricAngle, FormatterUtil.formatAngle(A));
			}
			return cat;
		}
		
		/// <summary>
		/// The title defaults to the generic polygon text and changes only for triangle, quadrangle
		/// and regular polygon types. Area and perimeter are formatted in units through
		/// CoordinateConverter.
		/// </summary>
		public static CategoryMetaData buildPolygonProperties(PolygonGraphObject aPolygon, Point aLocation)
		{
			CategoryMetaData cat = new CategoryMetaData(string.Empty);
			string title = CoreResourceId.TitlePolygonProperties;
			
			switch(aPolygon.Type)
			{
				case GraphObjectType.Triangle : title = CoreResourceId.TitleTriangleProperties ; break;
				case GraphObjectType.Quadrangle : title = CoreResourceId.TitleQuadrangleProperties ; break;
				case GraphObjectType.RegularPolygon : title = CoreResourceId.TitleRegularPolygonProperties ; break;
			}
			cat.setLabel( getText(title) + " " + aPolygon.Name);
			
			// area
			double a = GeometryTools.calcArea(aPolygon);
			addParameter(cat, CoreResourceId.PropArea, FormatterUtil.formatUnitsArea(a, CoordinateConverter.Instance));
			
			// perimeter
			double p = GeometryTools.calcPerimeter(aPolygon);
			addParameter(cat, CoreResourceId.PropPerimeter, FormatterUtil.formatUnitsDistance(p, CoordinateConverter.Instance));
			
			string s = FormatterUtil.formatPolygonType(aPolygon);
			// The type row is added only when formatPolygonType returns a description.
			if(s != null) addParameter(cat, CoreResourceId.PropType, s);
			
			return cat;
		}
		
		/// <summary>
		/// A polyline shows only its total length, computed by calcPolylineLength.
		/// </summary>
		public static CategoryMetaData buildPolylineProperties(PolylineGraphObject line, Point aLocation)
		{
			CategoryMetaData cat = new CategoryMetaData(string.Empty);
			cat.setLabel( getText("TitlePolyline") + " " + line.Name);
			
			double l = GeometryTools.calcPolylineLength(line);
			addParameter(cat, CoreResourceId.MetricLength, FormatterUtil.formatUnitsDistance(l, CoordinateConverter.Instance));
			
			return cat;
		}
		
		public static CategoryMetaData buildLineProperties(LineGraphObject aLine, Point aLocation, List<GraphObject> aFullList)
		{
			// Computed once because it drives both the label and the skipping of every metric row
			// for sides of an angle.
			bool isAngleSide = aLine.Type == GraphObjectType.Side && aLine.Owner != null && aLine.Owner.Type == GraphObjectType.Angle;
			
			CategoryMetaData cat = new CategoryMetaData(string.Empty);
			// Type checks come before SubType checks, so Side, PolygonLine, ChordLine and
			// RadiusLine objects get type-based labels whatever their SubType.
			if(isAngleSide)
			{
				cat.setLabel( getText(CoreResourceId.TitleAngleSide));
			}else if(aLine.Type == GraphObjectType.Side){
				cat.setLabel ( getText(CoreResourceId.PropSideN, aLine.Name));
			}else if(aLine.Type == GraphObjectType.PolygonLine)
			{
				PolygonLineGraphObject line = aLine is PolygonLineGraphObject ? (PolygonLineGraphObject) aLine : null;
				string title = null;
				switch(line.Kind)
				{
					case PolygonLineType.Median : title = CoreResourceId.TitleMedian; break;
					case PolygonLineType.Bisector : title = CoreResourceId.TitleBisector; break;
					case PolygonLineType.Altitude : title = CoreResourceId.TitleAltitude; break;
				}
				cat.setLabel( getText(title) + " " + line.Vertex.Name + line.End.Name);
			}else if(aLine.Type == GraphObjectType.ChordLine)
			{
				string txId = (aLine as ChordGraphObject).IsDiameter ? "LbDiameter" : CoreResourceId.TitleChord;
				cat.setLabel( getText(txId)+ " " + aLine.Name);
			}
			else if(aLine.Type == GraphObjectType.RadiusLine)
			{
				cat.setLabel( getText(CoreResourceId.TitleRadius) + " " + aLine.Name);
			}
			else if(aLine.SubType == "tangent")
			{
				cat.setLabel( getText(CoreResourceId.TitleTangent));
			}
			else if(aLine.SubType == "angleBisector")
			{
				cat.setLabel( getText(CoreResourceId.TitleBisector));
			}
			else if(aLine.SubType == "vector")
			{
				cat.setLabel( getText(CoreResourceId.TitleVector));
			}else{
				cat.setLabel( getText(CoreResourceId.TitleLineProperties) + " " + aLine.Name);
			}
			
			// position
			if(aLocation != null && aFullList.IndexOf(aLine.Start) < 0 && aFullList.IndexOf(aLine.End) < 0)
			{
				addParameter(cat, CoreResourceId.PropPosition, FormatterUtil.formatPosition(aLocation.X, aLocation.Y, true));
			}
			
			if(!isAngleSide)
			{
				// length
				if(aLine.SubType != "tangent" && aLine.SubType != "angleBisector")
				{
					double l = GeometryTools.pointDistance(aLine.Start, aLine.End);
					addParameter(cat, CoreResourceId.MetricLength, FormatterUtil.formatUnitsDistance(l, CoordinateConverter.Instance));
				}
				
				// angle
				double a = GeometryTools.calcSegmentAngle2(aLine.Start, aLine.End);
				a = GeometryTools.toDegree(a);
				addParameter(cat, CoreResourceId.MetricAngle, FormatterUtil.formatAngle(a));
				
						// slope
				FractionNumber slope = GeometryTools.calcSlope(aLine.Start, aLine.End);
				// A zero denominator means a vertical line and shows the localized infinity text.
				// Otherwise the FractionNumber's own ToString is used.
				string s = (slope.Denominator == 0.0) ? getText(CoreResourceId.LbInfinity): slope.ToString();
				addParameter(cat, CoreResourceId.PropSlope, s);
			
				// equation
				addParameter(cat, CoreResourceId.PropEquation, FormatterUtil.formatLineEquation(aLine));
			}
			
			return cat;
		}
		
		
		/// <summary>
		/// Without a location only the title is built. With one, the position row uses the point's
		/// own X and Y, not aLocation.
		/// </summary>
		public static CategoryMetaData buildPointProperties(PointGraphObject aPoint, Point aLocation)
		{
			if(aLocation == null)
			{
				return new CategoryMetaData(getText(CoreResourceId.TitlePointProperties) + " " + aPoint.Name);
			}else{
				return buildFreePointProperties(aPoint.X, aPoint.Y, aPoint.Name);
			}
		}
		
		/// <summary>
		/// Takes raw coordinates and a name, so a position panel can be built for a spot with no
		/// point object.
		/// </summary>
		public static CategoryMetaData buildFreePointProperties(double x, double y, string asName)
		{
			CategoryMetaData cat = new CategoryMetaData(getText(CoreResourceId.TitlePointProperties) + " " + asName);
			
			// position
			addParameter(cat, CoreResourceId.PropPosition, FormatterUtil.formatPosition(x, y, true));
						
			return cat;
		}
		/// <summary>
		/// Rows are added as area, circumference, radius, optional touch position and equation.
		/// addParameter numbers them in that order.
		/// </summary>
		public static CategoryMetaData buildCircleProperties(CircleGraphObject aCircle, Point aLocation)
		{
			CategoryMetaData cat = new CategoryMetaData(getText(CoreResourceId.TitleCircle));

			// area
			double a = GeometryTools.calcCircleArea(aCircle);
			addParameter(cat, CoreResourceId.PropArea, FormatterUtil.formatUnitsArea(a, CoordinateConverter.Instance));
			
			// perimeter
			double c = GeometryTools.calcCircleLength(aCircle);
			addParameter(cat, CoreResourceId.PropCircumference, FormatterUtil.formatUnitsDistance(c, CoordinateConverter.Instance));
			
			// radius
			addParameter(cat, CoreResourceId.MetricRadius, FormatterUtil.formatUnitsDistance(aCircle.Radius, CoordinateConverter.Instance));

			// position
			if(aLocation != null)
			{
				addParameter(cat, CoreResourceId.PropPosition, FormatterUtil.formatPosition(aLocation.X, aLocation.Y, true));
			}
			
			// equation
			addParameter(cat, CoreResourceId.PropEquation, FormatterUtil.formatCircleEquation(aCircle));
			
			return cat;
		}
		
		
		public static CategoryMetaData buildArcProperties(ArcGraphObject aArc, Point aLocation)
		{	
			// The sector title is chosen when IsSector is true; otherwise the arc title is used.
			CategoryMetaData cat = new CategoryMetaData(getText(aArc.IsSector ? CoreResourceId.TitleSector : CoreResourceId.TitleArc));
			
						// area
			double a = GeometryTools.calcSegmentArea(aArc.Radius, aArc.Angle);
			if(aArc.IsSector)
			{
				addParameter(cat, CoreResourceId.PropArea, FormatterUtil.formatUnitsArea(a, CoordinateConverter.Instance));
			}
			
			// perimeter
			double c = GeometryTools.calcArcLength(aArc.Radius, aArc.Angle);
				addParameter(cat, CoreResourceId.MetricLength, FormatterUtil.formatUnitsDistance(c, CoordinateConverter.Instance));
			
			// radius
			addParameter(cat, CoreResourceId.MetricRadius, FormatterUtil.formatUnitsDistance(aArc.Radius, CoordinateConverter.Instance));
			
			// position
			if(aLocation != null)
			{
				addParameter(cat, CoreResourceId.PropPosition, FormatterUtil.formatPosition(aLocation.X, aLocation.Y, true));
			}
			
			return cat;
		}
		
		public static CategoryMetaData buildEllipseProperties(EllipseGraphObject aEllipse, Point aLocation)
		{
			CategoryMetaData cat = new CategoryMetaData(getText(CoreResourceId.TitleEllipse));

			// area
			double a = GeometryTools.calcEllipseArea(aEllipse.MajorSemiAxis, aEllipse.MinorSemiAxis);
			addParameter(cat, CoreResourceId.PropArea, FormatterUtil.formatUnitsArea(a, CoordinateConverter.Instance));
			
			// perimeter
			double c = GeometryTools.calcEllipseLength(aEllipse.MajorSemiAxis, aEllipse.MinorSemiAxis);
			addParameter(cat, CoreResourceId.PropCircumference, FormatterUtil.formatUnitsDistance(c, CoordinateConverter.Instance));
			
			addParameter(cat, CoreResourceId.PropSemiMajorAxis, FormatterUtil.formatUnitsDistance(aEllipse.MajorSemiAxis, CoordinateConverter.Instance));
			addParameter(cat, CoreResourceId.PropSemiMinorAxis, FormatterUtil.formatUnitsDistance(aEllipse.MinorSemiAxis, CoordinateConverter.Instance));
			double distance = GeometryTools.calcEllipseFocus(aEllipse.MajorSemiAxis, aEllipse.MinorSemiAxis);
			addParameter(cat, CoreResourceId.PropFocusDistance, FormatterUtil.formatUnitsDistance( distance, CoordinateConverter.Instance));
			
			// position
			if(aLocation != null)
			{
				addParameter(cat, CoreResourceId.PropPosition, FormatterUtil.formatPosition(aLocation.X, aLocation.Y, true));
			}
			
			return cat;
		}
		
		public static CategoryMetaData buildCurveProperties(PlaneCurveGraphObject aCurve, Point aLocation)
		{
			// The title is chosen by the curve's subclass: parabola, hyperbola or plain hyperbola.
			CategoryMetaData cat = null;
			if(aCurve is ParabolaGraphObject)
			{
				cat = new CategoryMetaData(getText(CoreResourceId.TitleParabola));
				
			}else if(aCurve is HyperbolaGraphObject)
			{
				cat = new CategoryMetaData(getText(CoreResourceId.TitleHyperbola));
				
			}else if(aCurve is PlainHyperbolaGraphObject)
			{
				cat = new CategoryMetaData(getText(CoreResourceId.TitlePlainHyperbola));
				
			}	
			
			addParameter(cat, CoreResourceId.PropEquation, FormatterUtil.formatCurveEquation(aCurve));
			
			if(aCurve is ParabolaGraphObject)
			{
				// A parabola gets a second equation row in vertex form. Its label id is empty, so
				// getText gives it an empty label.
				addParameter(cat, string.Empty, FormatterUtil.formatParabolaVertexEquation(aCurve is ParabolaGraphObject ? (ParabolaGraphObject) aCurve : null));	
			}
			
			// position
			if(aLocation != null)
			{
				addParameter(cat, CoreResourceId.PropPosition, FormatterUtil.formatPosition(aLocation.X, aLocation.Y, true));
			}
			
			return cat;
		}
		
		/// <summary>
		/// Each new parameter's index is the row count before adding, so rows are numbered 0, 1, 2
		/// in insertion order. The label id is resolved through getText. The created parameter is
		/// returned so callers can adjust it.
		/// </summary>
		public static ParameterMetaData addParameter(CategoryMetaData aCat, string asLabelId, string asValue)
		{
			ParameterMetaData cp = new ParameterMetaData(ParameterType.TEXT, aCat.getParameters().Count, getText(asLabelId), asValue, false, null, true);
			aCat.getParameters().Add(cp);
			return cp;
		}
		
		/// <summary>
		/// The first category always holds the distance between the two touch locations, formatted
		/// by formatMetric.
		/// </summary>
		public static List<CategoryMetaData> buildCombinedMeasurements(MeasureToolTouchMeta meta1, MeasureToolTouchMeta meta2)
		{
			List<CategoryMetaData> result = new List<CategoryMetaData>();
			
			CategoryMetaData cat = new CategoryMetaData( getText(CoreResourceId.TitleTouch1And2));
			result.Add(cat);

			double d = GeometryTools.distance(meta1.location.X, meta1.location.Y, meta2.location.X, meta2.location.Y);
			addParameter(cat, CoreResourceId.PropDistance, FormatterUtil.formatMetric(d));
			
			// Takes the first line found under each touch. A second category is added only when
			// both touches found lines and they are different objects.
			LineGraphObject line1 = getLineObject(meta1.objectsAtPoint);
			LineGraphObject line2 = getLineObject(meta2.objectsAtPoint);
			if(line1 != line2 && line1 != null && line2 != null)
			{
				CategoryMetaData catInt = new CategoryMetaData (getText(CoreResourceId.TitleLineProperties) + " " + line1.Name + " & " + line2.Name);
				result.Add(catInt);
			
				double AB = GeometryTools.calcIntersectionAngle(line1.Start, line1.End, line2.Start, line2.End);
				AB = GeometryTools.toDegree(AB);
				
				// Folds the angle into 0 to 90 degrees as in buildIntersectionProperties, but with
				// no supplementary row.
				if (AB > 90.0) AB = 180.0 - AB;
				addParameter(catInt, CoreResourceId.MetricAngle, FormatterUtil.formatAngle(AB));
				
				List<Point> l = GeometryTools.getIntersections(line1, line2);
				string intersection = null;
				// A position is shown only when getIntersections returns exactly one point. A null
				// list, an empty list or several points show the localized "none" text.
				if(l != null && l.Count == 1)
				{
					intersection = FormatterUtil.formatPosition(l[0].X, l[0].Y, true);
				}else{
					intersection = getText(CoreResourceId.LbNone);
				}
				
				addParameter(catInt, CoreResourceId.TitleIntersection, intersection);
			
			}
			
			return result;
		}
		
		/// <summary>
		/// A null or empty id short-circuits to an empty string. Otherwise the text is looked up in
		/// CoreBundles.Text with p as format arguments.
		/// </summary>
		protected static string getText(string asId, params string[] p)
		{
			if(asId == null || asId == string.Empty) return string.Empty;
			return Common.Core.Resources.ResourceManager.Instance.getString(CoreBundles.Text, asId, p);
		}
		
		/// <summary>
		/// Returns the first LineGraphObject in list order. Subclasses such as chords count too.
		/// Returns null for a null list or when no line is present.
		/// </summary>
		private static LineGraphObject getLineObject(List<GraphObject> aList)
		{
			if(aList == null) return null;
			foreach(GraphObject obj in aList)
			{
				if(obj is LineGraphObject) return obj is LineGraphObject ? (LineGraphObject) obj : null;
			}
			return null;
		}
	}
}
