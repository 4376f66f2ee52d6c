using Geometry.UI.Fragments;

namespace Geometry.Core.Controllers
{
	/// <summary>
	/// The tool menu's entries. Each value is the GraphCommand of the same tool, since the menu
	/// hands the value to GraphPaperToolbarController.Execute as a GraphCommand; the entries
	/// without a command have values of their own, above the commands.
	/// </summary>
	public enum GraphControllerType
	{
		Selection = GraphCommand.Default,
		Erase = GraphCommand.Eraser,
		MarkingTool = GraphCommand.Freehand,
		Protractor = GraphCommand.Protractor,
		Scale = GraphCommand.Measurements,
		Compass = GraphCommand.Compass,
		Slider = GraphCommand.Rotation,
		Angle = GraphCommand.Angle,
		Chalk = GraphCommand.Freehand,
		MouseText = GraphCommand.Text,
		Cursor = GraphCommand.Pointer,
		Calculator = GraphCommand.Calculator,
		Point = GraphCommand.Point,
		FreeAngle = GraphCommand.Angle,
		FreeLine = GraphCommand.Line,
		ParallelThroughPointLine = GraphCommand.ParallelLine,
		PerpendicularThroughPointLine = GraphCommand.PerpendicularFromPoint,
		PerpendicularToLineAtPointLine = GraphCommand.PerpendicularToPoint,
		FreeRay = GraphCommand.Ray,
		FreeSegment = GraphCommand.Segment,
		FreePolyline = GraphCommand.Polyline,
		Vector = GraphCommand.Vector,
		PerpendicularBisector = GraphCommand.PerpendicularBisector,
		Tangent = GraphCommand.Tangent,
		TriangleMedians = GraphCommand.Median,
		TriangleAltitudes = GraphCommand.Altitude,
		TriangleBisectors = GraphCommand.Bisector,
		Triangle = GraphCommand.Triangle,
		RightTriangle = GraphCommand.TriangleRight,
		IsoscelesTriangle = GraphCommand.TriangleIsosceles,
		EquilateralTriangle = GraphCommand.TriangleEquilateral,
		Quadrilateral = GraphCommand.Quadrilateral,
		Square = GraphCommand.Square,
		Rectangle = GraphCommand.Rectangle,
		Parallelogram = GraphCommand.Parallelogram,
		Rhombus = GraphCommand.Rhombus,
		FreePolygon = GraphCommand.Polygon,
		RegularPolygon = GraphCommand.RegularPolygon,
		FreeCircle = GraphCommand.Circle,
		CircleThroughThreePoints = GraphCommand.Circle3Points,
		Radius = GraphCommand.Radius,
		Chord = GraphCommand.Chord,
		Sector = GraphCommand.Sector,
		Arc = GraphCommand.Arc,
		EllipseTwoVerticesCenter = GraphCommand.EllipseFoci,
		Ellipse = GraphCommand.EllipseFociPoint,
		EllipseCenterTwoVertices = GraphCommand.EllipseCenterAxisPoint,
		Text = GraphCommand.Text,
		Measurement = GraphCommand.Metric,
		Ruler = 100,
		Label,
		Literal,
		Connect,
		Intersection,
		Vertice,
	}
}
