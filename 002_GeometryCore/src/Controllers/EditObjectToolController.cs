/*
 * Turns a selected geometry object into a list of editable parameters and writes edited values
 * back into the model. getProperties builds a CategoryMetaData of numbered parameters for points,
 * lines, angles, circles, arcs, ellipses and three curve kinds, and disables every parameter when
 * the object is not free-hand. applyParameter takes one edited parameter and dispatches on the
 * object's type to a shape routine that moves points or sets properties. It then commits the top
 * owner, records the undo command if anything changed, and invalidates the paper. Every write goes
 * through changeProperty, which adds an undo atom to the shared mCommand, so mCommand must be
 * created before any apply routine runs.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Calc;
using Geometry.Core.Events;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Resources;
using Geometry.Core.Undo;

namespace Geometry.Core.Controllers
{
    /// <summary>
    /// Acts as the IObjectEditorCallback for the property editor. mObject and mCommand are both
    /// reassigned at the start of each applyParameter call, and the private apply and adjust
    /// helpers rely on them holding that call's values.
    /// </summary>
    public class EditObjectToolController : IObjectEditorCallback
    {
        /// <summary>
        /// Each id links a ParameterMetaData built in getProperties to the branch that applies it.
        /// X, Y, Angle, A, B and C are reused by several shape types, so an id's meaning depends on
        /// the type of the object being edited.
        /// </summary>
        private const int ParamIdX = 0;
        private const int ParamIdY = 1;
        private const int ParamIdStartX = 2;
        private const int ParamIdStartY = 3;
        private const int ParamIdEndX = 4;
        private const int ParamIdEndY = 5;
        private const int ParamIdLength = 6;
        private const int ParamIdAngle = 7;
        private const int ParamIdRadius = 8;
        private const int ParamIdMajorAxis = 9;
        private const int ParamIdMinorAxis = 10;
        private const int ParamIdFocus = 11;
        private const int ParamIdA = 12;
        private const int ParamIdB = 13;
        private const int ParamIdC = 14;

        /// <summary>
        /// This is in degrees. adjustAngleRegular uses it on triangles to cap a new angle so that
        /// the rest of the triangle keeps at least this much angle.
        /// </summary>
        private const double MIN_ANGLE = 10;

        /// <summary>
        /// A fresh command is created for each applyParameter call, so one edited value becomes one
        /// undo step. changeProperty appends atoms to it, so it must not be null when any apply
        /// helper runs.
        /// </summary>
        private UndoRedoCommand mCommand;
        private GraphObject mObject;

        /// <summary>
        /// Supplies the undo manager and the invalidation target, and is handed to every
        /// ChangeGraphPropertyAtom.
        /// </summary>
        public GraphPaper Paper { get; set; }

        public EditObjectToolController(GraphPaper paper)
        {
            Paper = paper;
        }

        /// <summary>
        /// Only one level is climbed. If the input's direct owner is one of the six listed
        /// composite types, that owner is edited instead. For example, a part owned by a circle
        /// resolves to the circle. Any other object is returned unchanged. Input must not be null,
        /// because its Owner is read first.
        /// </summary>
        public GraphObject GetObjectToEdit(GraphObject input)
        {
            if (input.Owner is CircleGraphObject || input.Owner is AngleGraphObject || input.Owner is ArcGraphObject ||
                input.Owner is EllipseGraphObject || input.Owner is PlaneCurveGraphObject || input.Owner is RegularPolygonGraphObject)
            {
                input = input.Owner;
            }

            return input;
        }

        /// <summary>
        /// A null object does nothing. The type tests run in order and the first match wins, so a
        /// class deriving from an earlier-tested type takes the earlier branch. If no type matches,
        /// the object is still committed and invalidated, and the command stays empty.
        /// </summary>
        public void applyParameter(GraphObject obj, ParameterMetaData aParam)
        {
            mObject = obj;
            if (mObject != null)
            {
                mCommand = new UndoRedoCommand();

                if (mObject is PointGraphObject)
                {
                    applyPointParameter(mObject as PointGraphObject, aParam);
                }
                else if (mObject is LineGraphObject)
                {
                    applyLineParameter(mObject as LineGraphObject, aParam);
                }
                else if (mObject is CircleGraphObject)
                {
                    applyCircleParameter(mObject as CircleGraphObject, aParam);
                }
                else if (mObject is AngleGraphObject)
                {
                    applyAngleParameter(mObject as AngleGraphObject, aParam);
                }
                else if (mObject is ArcGraphObject)
                {
                    applyArcParameter(mObject as ArcGraphObject, aParam);
                }
                else if (mObject is EllipseGraphObject)
                {
                    applyEllipseParameter(mObject as EllipseGraphObject, aParam);
                }
                else if (mObject is ParabolaGraphObject)
                {
                    applyParabolaParameter(mObject as ParabolaGraphObject, aParam);
                }
                else if (mObject is HyperbolaGraphObject)
                {
                    applyHyperbolaParameter(mObject as HyperbolaGraphObject, aParam);
                }
                else if (mObject is PlainHyperbolaGraphObject)
                {
                    applyPlainHyperbolaParameter(mObject as PlainHyperbolaGraphObject, aParam);
                }

                // This runs on the outermost owner after the shape routine has finished writing,
                // whether or not any property changed.
                mObject.TopOwner.CommitChanges();

                // An edit that set every value to what it already was adds no atoms. Skipping the
                // empty command keeps such edits out of the undo history.
                if (!mCommand.getIsEmpty())
                {
                    Paper.UndoRedoManager.addCommand(mCommand);
                }

                // The top owner is invalidated rather than mObject, so a compound shape is redrawn
                // as a whole after one of its parts changes.
                Paper.InvalidateObject(mObject.TopOwner);
            }
        }

        /// <summary>
        /// Builds the label and the parameter list for the given object. An object of a type not
        /// listed here returns an empty label and an empty parameter list. Values shown for angles
        /// are in degrees, and the apply routines convert them back where needed.
        /// </summary>
        public CategoryMetaData getProperties(GraphObject aObject)
        {
            CategoryMetaData category = new CategoryMetaData(string.Empty);
            IResourceManager resources = ResourceManager.Instance;

            if (aObject is PointGraphObject)
            {
                // For an intersection point, !isIntersection is passed as false to the X and Y
                // parameters only.
                bool isIntersection = aObject.Type == GraphObjectType.Intersection;

                var point = aObject as PointGraphObject;
                // A vertex whose owner is not a line gets the "vertex N" resource formatted with
                // its name. Every other point gets the point-properties title followed by the
                // name.
                category.setLabel(
                    point is VertexGraphObject && point.Owner != null &&
                    point.Owner.Type != GraphObjectType.Line
                        ? resources.getString(CoreBundles.Text, CoreResourceId.PropVertexN, point.Name)
                        : resources.getString(CoreBundles.Text, CoreResourceId.TitlePointProperties) + " " + point.Name);

                category.getParameters().Add(
                    new ParameterMetaData(ParameterType.NUMBER, ParamIdX, "X", point.X, !isIntersection));
                category.getParameters().Add(
                    new ParameterMetaData(ParameterType.NUMBER, ParamIdY, "Y", point.Y, !isIntersection));

                // The angle entry appears only for vertices of non-regular polygons, and only when
                // CanChangeAngle allows it for that vertex.
                if (point is VertexGraphObject && point.Owner is PolygonGraphObject &&
                    !(point.Owner is RegularPolygonGraphObject))
                {
                    // The vertex angle goes through toDegree before display. applyPointParameter
                    // passes the edited degrees to adjustAngle, whose routines convert them back
                    // with toRadians.
                    var angleValue = GeometryTools.calcVertexAngle(point as VertexGraphObject);
                    angleValue = GeometryTools.toDegree(angleValue);

                    if(CanChangeAngle(point, angleValue))
                        category.getParameters().Add(
                        new ParameterMetaData(ParameterType.NUMBER, ParamIdAngle, resources.getString(CoreBundles.Text, CoreResourceId.MetricAngle), angleValue));
                }
            }
            else if (aObject is LineGraphObject)
            {
                var line = aObject as LineGraphObject;

                // Polygon sides are labelled with the "side N" resource. Free lines get the
                // line-properties title followed by the name.
                category.setLabel((line is PolygonSideGraphObject
                    ? resources.getString(CoreBundles.Text, CoreResourceId.PropSideN, line.Name)
                    : resources.getString(CoreBundles.Text, CoreResourceId.TitleLineProperties) + " " + line.Name));

                // Coordinate labels use the endpoint's name when it has one, for example "A.X".
                // Otherwise they fall back to the localized Start or End text.
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdStartX,
                    getCoordinateName(line.Start.Name, CoreResourceId.PropStart, "X"),
                    line.Start.X));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdStartY,
                    getCoordinateName(line.Start.Name, CoreResourceId.PropStart, "Y"),
                    line.Start.Y));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdEndX,
                    getCoordinateName(line.End.Name, CoreResourceId.PropEnd, "X"),
                    line.End.X));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdEndY,
                    getCoordinateName(line.End.Name, CoreResourceId.PropEnd, "Y"),
                    line.End.Y));
                // The length is derived from the endpoints, not stored. Applying it goes through
                // changeLineLength, which moves endpoints to match.
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.METRIC,
                    ParamIdLength,
                    resources.getString(CoreBundles.Text, CoreResourceId.MetricLength),
                    GeometryTools.pointDistance(line.Start, line.End)));
            }
            else if (aObject is AngleGraphObject)
            {
                var angle = aObject as AngleGraphObject;
                category.setLabel(resources.getString(CoreBundles.Text, CoreResourceId.TitleAngleProperties) + " " + angle.AnglePoint.Name);

                // The stored AngleValue is shown as it is. On apply, applyAngleParameter rotates a
                // handle point by the edited value, read as degrees.
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdAngle,
                    resources.getString(CoreBundles.Text, CoreResourceId.MetricAngle),
                    angle.AngleValue));
            }
            else if (aObject is CircleGraphObject)
            {
                var circle = aObject as CircleGraphObject;
                category.setLabel(resources.getString(CoreBundles.Text, CoreResourceId.TitleCircle) + " " + circle.Center.Name);

                // For a circle, X and Y are its center coordinates. applyCircleParameter moves the
                // radius point along with the center.
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdX,
                    "X",
                    circle.Center.X));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdY,
                    "Y",
                    circle.Center.Y));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.METRIC,
                    ParamIdRadius,
                    resources.getString(CoreBundles.Text, CoreResourceId.MetricRadius),
                    circle.Radius));
            }
            else if (aObject is ArcGraphObject)
            {
                var arc = aObject as ArcGraphObject;
                // An arc flagged as a sector gets the sector title. Otherwise it gets the arc
                // title.
                var resourceId = arc.IsSector ? CoreResourceId.TitleSector : CoreResourceId.TitleArc;
                category.setLabel(resources.getString(CoreBundles.Text, resourceId) + " " + arc.Name);

                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdX,
                    "X",
                    arc.Center.X));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdY,
                    "Y",
                    arc.Center.Y));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.METRIC,
                    ParamIdRadius,
                    resources.getString(CoreBundles.Text, CoreResourceId.MetricRadius),
                    arc.Radius));
                // arc.Angle is shown in degrees. applyArcParameter converts the edited value back
                // with toRadians, so a value that was not changed round-trips to the same stored
                // angle.
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdAngle,
                    resources.getString(CoreBundles.Text, CoreResourceId.MetricAngle),
                    GeometryTools.toDegree(arc.Angle)));
            }
            else if (aObject is EllipseGraphObject)
            {
                var ellipse = aObject as EllipseGraphObject;
                category.setLabel(resources.getString(CoreBundles.Text, CoreResourceId.TitleEllipse) + " " + ellipse.Name);

                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdX,
                    "X",
                    ellipse.Center.X));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdY,
                    "Y",
                    ellipse.Center.Y));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.METRIC,
                    ParamIdMajorAxis,
                    resources.getString(CoreBundles.Text, CoreResourceId.PropSemiMajorAxis),
                    ellipse.MajorSemiAxis));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.METRIC,
                    ParamIdMinorAxis,
                    resources.getString(CoreBundles.Text, CoreResourceId.PropSemiMinorAxis),
                    ellipse.MinorSemiAxis));
                // The focus distance is derived from the two semi-axes. applyEllipseParameter
                // inverts it by keeping the minor semi-axis and setting the major to sqrt(f² +
                // b²).
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.METRIC,
                    ParamIdFocus,
                    resources.getString(CoreBundles.Text, CoreResourceId.PropFocusDistance),
                    GeometryTools.calcEllipseFocus(ellipse.MajorSemiAxis, ellipse.MinorSemiAxis)));
            }
            else if (aObject is ParabolaGraphObject)
            {
                var prb = aObject as ParabolaGraphObject;
                category.setLabel(resources.getString(CoreBundles.Text, CoreResourceId.TitleParabola) + " y = a*x² + b*x + c");

                // The coefficients are read from the equation object, not the graph object. The
                // apply routines write them back the same way, through changeProperty's fourth
                // argument.
                var prbEq = prb.Equation as ParabolaEquation;
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdA,
                    "a",
                    prbEq.a));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdB,
                    "b",
                    prbEq.b));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdC,
                    "c",
                    prbEq.c));
            }
            else if (aObject is HyperbolaGraphObject)
            {
                var hpr = aObject as HyperbolaGraphObject;
                category.setLabel(resources.getString(CoreBundles.Text, CoreResourceId.TitleHyperbola) + " x²/a² - y²/b² = 1");

                // Only a and b are offered here, matching the x²/a² - y²/b² = 1 form in the label.
                var hprEq = hpr.Equation as HyperbolaEquation;
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdA,
                    "a",
                    hprEq.a));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdB,
                    "b",
                    hprEq.b));
            }
            else if (aObject is PlainHyperbolaGraphObject)
            {
                var hpr = aObject as PlainHyperbolaGraphObject;
                category.setLabel(resources.getString(CoreBundles.Text, CoreResourceId.TitleHyperbola) + " y = a/(x + b) + c");

                // The three coefficients of y = a/(x + b) + c are exposed under the shared A, B
                // and C ids.
                var hprEq = hpr.Equation as PlainHyperbolaEquation;
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdA,
                    "a",
                    hprEq.a));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdB,
                    "b",
                    hprEq.b));
                category.getParameters().Add(new ParameterMetaData(
                    ParameterType.NUMBER,
                    ParamIdC,
                    "c",
                    hprEq.c));
            }

            // Parameters of constrained objects are still listed, but all are switched off, so
            // they appear read-only.
            bool isFreeHand = isFreeHandObject(aObject);
            if (!isFreeHand)
            {
                enableParameters(category, false);
            }

            return category;
        }

        /// <summary>
        /// Decides whether a vertex's angle entry is offered. In a right triangle, only the vertex
        /// whose angle compares equal to 90 is hidden. Equilateral triangles, squares and
        /// rectangles hide every vertex angle. Every other owner, including general polygons,
        /// allows the edit.
        /// </summary>
        private bool CanChangeAngle(GraphObject vertex, double angle)
        {
            var polygon = vertex.Owner as PolygonGraphObject;
            if (polygon is TriangleGraphObject)
            {
                var triangle = polygon as TriangleGraphObject;

                if (triangle.Kind == TriangleType.Right && GeometryTools.compareNumbers(angle, 90))
                    return false;
                if (triangle.Kind == TriangleType.Equilateral)
                    return false;
            }
            else if(polygon is QuadrangleGraphObject)
            {
                var quadrangle = polygon as QuadrangleGraphObject;

                if (quadrangle.Kind == QuadrangleType.Square || quadrangle.Kind == QuadrangleType.Rectangle)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false as soon as any check marks the object as constrained, and true only when
        /// all of them pass. getProperties uses the result to disable the whole parameter list.
        /// </summary>
        private bool isFreeHandObject(GraphObject aObject)
        {
            // The check walks up the owner chain, so a piece of a constrained owner is itself
            // constrained, except a vertex or side of a special triangle or quadrangle. The
            // reference check stops an object that owns itself from recursing forever.
            if (aObject.Owner != null && !ReferenceEquals(aObject.Owner, aObject) && !isFreeHandObject(aObject.Owner)
                && !(OwnedBySpecialPolygon(aObject) && !(aObject.Owner is RegularPolygonGraphObject)))
            {
                // Example: a vertex of a regular polygon has a constrained owner and is not
                // exempted, so it ends here. A vertex of a right triangle is exempted and goes on
                // to the checks below.
                return false;
            }

            // Lines whose SubType marks them as tangents, perpendicular bisectors or angle
            // bisectors are locked.
            if (aObject.SubType == "tangent" ||
                aObject.SubType == "pbisector" ||
                aObject.SubType == "angleBisector")
            {
                return false;
            }

            // Lines that belong to a polygon by type, radius objects and chord objects are never
            // editable directly.
            if (aObject is PolygonLineGraphObject || aObject is RadiusGraphObject || aObject is ChordGraphObject)
            {
                return false;
            }

            if (aObject is RegularPolygonGraphObject)
            {
                return false;
            }

            // && binds tighter than ||, so this reads as a triangle of non-default kind or a
            // quadrangle of non-default kind. The special polygon itself is locked, while its
            // vertices and sides stay editable through the exemption above.
            if (aObject is TriangleGraphObject && (aObject as TriangleGraphObject).Kind != TriangleType.Default
                || aObject is QuadrangleGraphObject && (aObject as QuadrangleGraphObject).Kind != QuadrangleType.Default)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null parameter list is tolerated and left as it is.
        /// </summary>
        private void enableParameters(CategoryMetaData aCategory, bool abEnabled)
        {
            List<ParameterMetaData> pms = aCategory.getParameters();
            if (pms != null)
            {
                foreach (ParameterMetaData pm in pms)
                {
                    pm.setEnabled(abEnabled);
                }
            }
        }

        /// <summary>
        /// Dependent connections of the point are broken before any value is written, with mCommand
        /// passed along. Any other parameter id changes nothing further.
        /// </summary>
        private void applyPointParameter(PointGraphObject aPoint, ParameterMetaData aParam)
        {
            BaseGraphController.breakDependentObjectConnections(aPoint, mCommand);
            var ownedBySpecial = OwnedBySpecialPolygon(aPoint);

            if (aParam.getId() == ParamIdX)
            {
                // Moving one vertex of a special polygon on its own would break its shape, so the
                // whole polygon is shifted by the same amount instead.
                if(ownedBySpecial)
                    ShiftPolygon(aPoint, aParam, "X"); 
                else
                    changeProperty(aPoint, "X", aParam.value);
            }
            else if (aParam.getId() == ParamIdY)
            {
                if(ownedBySpecial)
                    ShiftPolygon(aPoint, aParam, "Y");
                else
                    changeProperty(aPoint, "Y", aParam.value);
            }
            else if (aParam.getId() == ParamIdAngle)
            {
                // The degree value is passed on unconverted. The adjust routines do their own
                // radian conversion.
                adjustAngle(aPoint, (double)aParam.value);
            }

        }

        /// <summary>
        /// diff is the requested value minus the point's current value, and it is added to every
        /// vertex, including the point itself, which therefore lands exactly on the request.
        /// Example: X goes from 2 to 5, so diff is 3 and a vertex at X 7 moves to 10. The
        /// coordinate is read and written by property name through reflection.
        /// </summary>
        private void ShiftPolygon(PointGraphObject point, ParameterMetaData param, string propName)
        {
            var polygon = point.Owner as PolygonGraphObject;

            double diff = (double)param.value - (double)ReflectionTools.GetProperty(point, propName);

            foreach (var vertex in polygon.Vertices)
            {
                changeProperty(vertex, propName, 
                    (double)ReflectionTools.GetProperty(vertex, propName) + diff);
            }
        }

        /// <summary>
        /// Only the direct owner is inspected. Non-default triangles and quadrangles, and regular
        /// polygons, count as special. Any other owner, or no owner, counts as not special.
        /// </summary>
        private bool OwnedBySpecialPolygon(GraphObject obj)
        {
            if (obj.Owner == null || !(obj.Owner is PolygonGraphObject))
                return false;

            var polygon = obj.Owner;
            if ((polygon is TriangleGraphObject) && (polygon as TriangleGraphObject).Kind != TriangleType.Default)
                    return true;
            if ((polygon is QuadrangleGraphObject) && (polygon as QuadrangleGraphObject).Kind != QuadrangleType.Default)
                return true;
            if (polygon is RegularPolygonGraphObject)
                return true;

            return false;
        }

        /// <summary>
        /// handled starts true and is set false once a kind-specific routine has run. Right and
        /// isosceles triangles, and parallelograms and rhombi, use their own routines. Everything
        /// else, including general polygons and default-kind shapes, falls through to
        /// adjustAngleRegular.
        /// </summary>
        private void adjustAngle(PointGraphObject aVertex, double adValue)
        {
            var polygon = aVertex.Owner as PolygonGraphObject;
            var handled = true;
            if (polygon is TriangleGraphObject)
            {
                var triangle = polygon as TriangleGraphObject;
                if (triangle.Kind == TriangleType.Right)
                {
                    adjustRightTriangleAngle(aVertex, adValue);
                    handled = false;
                }
                else if (triangle.Kind == TriangleType.Isosceles)
                {
                    adjustIsoscelesAngle(aVertex, adValue);
                    handled = false;
                }
            }
            else if (polygon is QuadrangleGraphObject)
            {
                var quadrangle = polygon as QuadrangleGraphObject;
                if (quadrangle.Kind == QuadrangleType.Parallelogram)
                {
                    adjustParallelogramAngle(polygon, aVertex, adValue);
                    handled = false;
                }
                else if (quadrangle.Kind == QuadrangleType.Rhombus)
                {
                    adjustRhombusAngle(polygon, aVertex, adValue);
                    handled = false;
                }
            }

            if(handled)
                adjustAngleRegular(aVertex, adValue);
        }

        /// <summary>
        /// Values of 180 degrees or more are ignored. The vertex is rotated around its next
        /// neighbour, and the previous vertex is then moved by the same displacement. The side
        /// between those two keeps its length and direction while the other vertices stay put.
        /// </summary>
        private void adjustParallelogramAngle(PolygonGraphObject polygon, PointGraphObject point, double angle)
        {
            if (angle >= 180)
                return;

            // The signed area sets the polygon's orientation, so that GetNextVertex and
            // GetPreviousVertex pick neighbours consistently for either winding.
            var area = GeometryTools.CalcSignedArea(polygon);
            var v1 = polygon.Vertices.IndexOf(point as VertexGraphObject);
            var v1Next = GeometryTools.GetNextVertex(polygon, v1, area);
            var nextPoint = polygon.Vertices[v1Next];

            // Both angles are in radians here. The rotation amount is old minus new. Example: an
            // old angle of 60° and a request of 80° rotate by the radian form of -20°.
            angle = GeometryTools.toRadians(angle);
            var pointAngle = GeometryTools.calcVertexAngle(point as VertexGraphObject); //old angle
            
            var pointClone = new Geometry.Core.Model.Point(point.X, point.Y);
            GeometryTools.rotatePointAround(pointClone, pointAngle - angle, nextPoint.X, nextPoint.Y); //new coordinates
            
            var diffX = pointClone.X - point.X;
            var diffY = pointClone.Y - point.Y;
            changeProperty(point, "X", pointClone.X);
            changeProperty(point, "Y", pointClone.Y);

            //now we have to align the prev vertex accordingly
            var v1Prev = GeometryTools.GetPreviousVertex(polygon, v1, area);
            var prevPoint = polygon.Vertices[v1Prev];
            
            changeProperty(prevPoint, "X", prevPoint.X + diffX);
            changeProperty(prevPoint, "Y", prevPoint.Y + diffY);
        }

        /// <summary>
        /// Values of 180 degrees or more are ignored. The center is the midpoint of the edited
        /// vertex and the one across from it. The distance from the center to an adjacent vertex is
        /// half the other diagonal, and it is kept. The edited vertex and its opposite are slid
        /// along their diagonal to dist / tan(angle/2) from the center.
        /// </summary>
        private void adjustRhombusAngle(PolygonGraphObject polygon, PointGraphObject point, double angle)
        {
            if(angle >= 180)
                return;

            angle = GeometryTools.toRadians(angle);
            var v1 = polygon.Vertices.IndexOf(point as VertexGraphObject);
            var v3 = (v1 + 2) % 4;
            var pointAcross = polygon.Vertices[v3];
            double cx = (point.X + pointAcross.X) / 2;
            double cy = (point.Y + pointAcross.Y) / 2;
            var v2 = (v1 + 1) % 4;

            var dist = GeometryTools.distance(cx, cy, polygon.Vertices[v2].X, polygon.Vertices[v2].Y);
            // Example: dist 3 with a 90° angle gives 3 / tan 45° = 3, which makes a square. With
            // 60° it gives 3 / tan 30°, about 5.196.
            var dist2 = dist / Math.Tan(angle/2);
            changeLineLength(cx, cy, point, dist2);
            changeLineLength(cx, cy, pointAcross, dist2);
        }

        /// <summary>
        /// Values above 90 are ignored. The right-angle vertex itself, or a triangle where no right
        /// vertex is found, changes nothing. If the vertex after the edited one is not the right
        /// vertex, the regular routine applies the value directly.
        /// </summary>
        private void adjustRightTriangleAngle(PointGraphObject v, double angle)
        {
            if(angle > 90)
                return;

            var polygon = v.Owner as PolygonGraphObject;
            int vertexRightIdx = GeometryTools.getRightVertexIdx(polygon);
            if (vertexRightIdx >= 0)
            {
                int vertexIdx = polygon.Vertices.IndexOf(v as VertexGraphObject);
                if (vertexIdx != vertexRightIdx)
                {
                    int nextVertex = (vertexIdx + 1) % 3;
                    if (nextVertex != vertexRightIdx)
                        adjustAngleRegular(v, angle); //just regular logic
                    else
                    {
                        // Otherwise the complementary angle is applied at the third vertex.
                        // Example: the right angle is at index 1 and vertex 0 is set to 30°, so
                        // vertex 2 gets 60°. adjustAngleRegular does that by moving the vertex
                        // after index 2, which is vertex 0 again.
                        nextVertex = (nextVertex + 1) % 3;
                        adjustAngleRegular(polygon.Vertices[nextVertex], 90 - angle);
                    }
                }
            }
        }

        /// <summary>
        /// Values above 180 are ignored. Editing either vertex other than the one returned by
        /// getIsoscelesVertexIdx is turned into an edit of that vertex, with angle π - 2·angle,
        /// because the two other angles stay equal. If the result is not positive, the edit is
        /// dropped.
        /// </summary>
        private void adjustIsoscelesAngle(PointGraphObject v, double angle)
        {
            if(angle > 180)
                return;

            var polygon = v.Owner as PolygonGraphObject;
            int vertexIdx = polygon.Vertices.IndexOf(v as VertexGraphObject);
            int vertexLeftIdx = GeometryTools.getIsoscelesVertexIdx(polygon);
            angle = GeometryTools.toRadians(angle);
            if (vertexIdx != vertexLeftIdx)
            {
                vertexIdx = vertexLeftIdx;
                v = polygon.Vertices[vertexLeftIdx];
                // Example: asking for 50° at a base vertex gives 180 - 100 = 80° at the vertex
                // from getIsoscelesVertexIdx. Asking for 90° or more there gives zero or less, so
                // the method returns.
                angle = System.Math.PI - 2 * angle;
                if (angle <= 0)
                    return;
            }

            // That vertex is moved along the perpendicular from the opposite side, called the base
            // here, to the height where half the base over tan(angle/2) gives the requested angle.
            // Example: base 6 at 90° gives a height of 3 / tan 45° = 3.
            int baseIdx = (vertexLeftIdx + 1) % 3;
            var apexVertex = polygon.Vertices[vertexLeftIdx];
            var baseEquation = GeometryTools.lineEquationPoints(polygon.Sides[baseIdx].Start, polygon.Sides[baseIdx].End);
            var normalEquation = GeometryTools.normalEquation(baseEquation, apexVertex.X, apexVertex.Y);
            var rootPoint = GeometryTools.lineIntersection(baseEquation, normalEquation);
            var baseLength = GeometryTools.lengthSide(polygon.Sides[baseIdx]);
            var dist = (baseLength / 2) / Math.Tan(angle / 2);
            // The direction from the perpendicular's foot to the current vertex is kept, so the
            // vertex stays on the same side of the base.
            var angleSide = GeometryTools.calcSegmentAngle(rootPoint.X, rootPoint.Y, v.X, v.Y);

            changeProperty(v, "X", rootPoint.X + dist * Math.Cos(angleSide));
            changeProperty(v, "Y", rootPoint.Y + dist * Math.Sin(angleSide));
        }

        /// <summary>
        /// The edited vertex is the cut point. The side before it is the incept side and the side
        /// at its own index is the cut side. The cut side is re-aimed so that it makes the
        /// requested angle with the incept side, keeping its length. Only the vertex after the cut
        /// point is moved.
        /// </summary>
        private void adjustAngleRegular(PointGraphObject aVertex, double adValue)
        {
            double rad = GeometryTools.toRadians(adValue);
            PolygonGraphObject l_pgo = aVertex.Owner is PolygonGraphObject ? (PolygonGraphObject)aVertex.Owner : null;
            int l_iCutPointIndex = l_pgo.Vertices.IndexOf(aVertex as VertexGraphObject);
            // Index 0 wraps to VertexCount - 1, so the first vertex uses the last side as its
            // incept side.
            int l_iInceptPointIndex = l_iCutPointIndex > 0 ? l_iCutPointIndex - 1 : l_pgo.VertexCount - 1;
            PolygonSideGraphObject l_inceptLine = l_pgo.Sides[l_iInceptPointIndex];
            PolygonSideGraphObject l_cutLine = l_pgo.Sides[l_iCutPointIndex];

            if (l_pgo.VertexCount == 3)
            {
                // Example: if the angle at the incept side's start is 60°, the cap is 180 - (60 +
                // 10) = 110°, and any larger request is clamped to 110°.
                double MIN_ANGLE_RAD = GeometryTools.toRadians(MIN_ANGLE);
                var t_ratA = GeometryTools.calcVertexAngle(l_inceptLine.Start);
                var t_Max = Math.PI - (t_ratA + MIN_ANGLE_RAD);
                if (rad > t_Max)
                    rad = t_Max;
            }

            double l_dInceptLineAngleEnd = GeometryTools.calcSegmentAngle2(l_inceptLine.End, l_inceptLine.Start);
            double l_dCutVertexAngle = GeometryTools.calcVertexAngle(aVertex is VertexGraphObject ? (VertexGraphObject)aVertex : null);
            double l_dCutLineAngle = GeometryTools.calcSegmentAngle2(l_cutLine.Start, l_cutLine.End);

            // If the cut side's current direction equals the incept direction minus the current
            // vertex angle, the new direction is the incept direction minus rad. Otherwise it is
            // plus rad. This keeps the vertex turning to the same side as before, for either
            // winding.
            double l_dCutLineAngleEnd = GeometryTools.compareNumbers(l_dInceptLineAngleEnd - l_dCutVertexAngle, l_dCutLineAngle) ?
                l_dInceptLineAngleEnd - rad : rad + l_dInceptLineAngleEnd;

            double l_dCutLineLength = GeometryTools.pointDistance(l_cutLine.Start, l_cutLine.End);
            double l_dEnd_X = l_cutLine.Start.X + l_dCutLineLength * Math.Cos(l_dCutLineAngleEnd);
            double l_dEnd_Y = l_cutLine.Start.Y + l_dCutLineLength * Math.Sin(l_dCutLineAngleEnd);

            // The moved vertex is the next one around the polygon, wrapping from the last index to
            // 0.
            var l_iAngleRedefinedVertexIdx = (l_iCutPointIndex + 1) % l_pgo.VertexCount;
            var l_AngleRedefinedVertex = l_pgo.Vertices[l_iAngleRedefinedVertexIdx];

            // In a triangle, the moved vertex is placed where the re-aimed cut side meets the line
            // of the side at the moved vertex's index. If lineIntersection returns null, nothing
            // moves.
            if (l_pgo.VertexCount == 3)
            {
                var l_oppositeLine = l_pgo.Sides[l_iAngleRedefinedVertexIdx];
                var l_param1 = GeometryTools.lineEquationPoints(l_oppositeLine.Start, l_oppositeLine.End);
                var l_param2 = GeometryTools.lineEquation(l_cutLine.Start.X, l_cutLine.Start.Y, l_dEnd_X, l_dEnd_Y);
                var l_pt = GeometryTools.lineIntersection(l_param1, l_param2);
                if (l_pt != null)
                {
                    changeProperty(l_AngleRedefinedVertex, "X", l_pt.X);
                    changeProperty(l_AngleRedefinedVertex, "Y", l_pt.Y);
                }
            }
            else
            {
                changeProperty(l_AngleRedefinedVertex, "X", l_dEnd_X);
                changeProperty(l_AngleRedefinedVertex, "Y", l_dEnd_Y);
            }
        }

        /// <summary>
        /// An endpoint edit breaks connections of that endpoint only. A length edit breaks those of
        /// both endpoints and of the line itself before resizing. Parameter ids not listed here
        /// change nothing.
        /// </summary>
        private void applyLineParameter(LineGraphObject aLine, ParameterMetaData aParam)
        {
            var ownedBySpecial = OwnedBySpecialPolygon(aLine);
            if (aParam.getId() == ParamIdStartX)
            {
                BaseGraphController.breakDependentObjectConnections(aLine.Start, mCommand);
                if(ownedBySpecial)
                    ShiftPolygon(aLine.Start, aParam, "X");
                else
                    changeProperty(aLine.Start, "X", aParam.value);
            }
            else if (aParam.getId() == ParamIdStartY)
            {
                BaseGraphController.breakDependentObjectConnections(aLine.Start, mCommand);
                if(ownedBySpecial)
                    ShiftPolygon(aLine.Start, aParam, "Y");
                else
                    changeProperty(aLine.Start, "Y", aParam.value);
            }
            else if (aParam.getId() == ParamIdEndX)
            {
                BaseGraphController.breakDependentObjectConnections(aLine.End, mCommand);
                if(ownedBySpecial)
                    ShiftPolygon(aLine.End, aParam, "X");
                else
                    changeProperty(aLine.End, "X", aParam.value);
            }
            else if (aParam.getId() == ParamIdEndY)
            {
                BaseGraphController.breakDependentObjectConnections(aLine.End, mCommand);
                if(ownedBySpecial)
                    ShiftPolygon(aLine.End, aParam, "Y");
                else
                    changeProperty(aLine.End, "Y", aParam.value);
            }
            else if (aParam.getId() == ParamIdLength)
            {
                BaseGraphController.breakDependentObjectConnections(aLine.Start, mCommand);
                BaseGraphController.breakDependentObjectConnections(aLine.End, mCommand);
                BaseGraphController.breakDependentObjectConnections(aLine, mCommand);

                changeLineLength(aLine, (double)aParam.value);
            }
        }

        /// <summary>
        /// For an X or Y edit, the radius point's offset from the center is read before the center
        /// moves and then reapplied, so the radius is kept. Example: center (0,0), radius point
        /// (3,0), and X set to 5 puts the radius point at (8,0).
        /// </summary>
        private void applyCircleParameter(CircleGraphObject aCircle, ParameterMetaData aParam)
        {
            BaseGraphController.breakDependentObjectConnections(aCircle, mCommand);
            if (aParam.getId() == ParamIdX || aParam.getId() == ParamIdY)
            {
                double x1 = aCircle.RadiusPoint.X - aCircle.Center.X;
                double y1 = aCircle.RadiusPoint.Y - aCircle.Center.Y;
                applyPointParameter(aCircle.Center, aParam);
                changeProperty(aCircle.RadiusPoint, "X", aCircle.Center.X + x1);
                changeProperty(aCircle.RadiusPoint, "Y", aCircle.Center.Y + y1);
            }
            else if (aParam.getId() == ParamIdRadius)
            {
                changeProperty(aCircle, "Radius", aParam.value);
            }
        }

        /// <summary>
        /// Moving an arc moves only its center point. The angle is entered in degrees and stored in
        /// radians.
        /// </summary>
        private void applyArcParameter(ArcGraphObject aArc, ParameterMetaData aParam)
        {
            BaseGraphController.breakDependentObjectConnections(aArc, mCommand);
            if (aParam.getId() == ParamIdX || aParam.getId() == ParamIdY)
            {
                applyPointParameter(aArc.Center, aParam);
            }
            else if (aParam.getId() == ParamIdRadius)
            {
                changeProperty(aArc, "Radius", aParam.value);
            }
            else if (aParam.getId() == ParamIdAngle)
            {
                changeProperty(aArc, "Angle", GeometryTools.toRadians((double)aParam.value));
            }
        }

        private void applyEllipseParameter(EllipseGraphObject aEllipse, ParameterMetaData aParam)
        {
            BaseGraphController.breakDependentObjectConnections(aEllipse, mCommand);
            // The value is unboxed before the id is checked, so every parameter sent to an ellipse
            // must carry a boxed double.
            double value = (double)aParam.value;
            if (aParam.getId() == ParamIdX || aParam.getId() == ParamIdY)
            {
                applyPointParameter(aEllipse.Center, aParam);
            }
            else if (aParam.getId() == ParamIdMajorAxis)
            {
                // The semi-axes are clamped so the major never drops below the minor and the minor
                // never exceeds the major. A request past the other axis makes the ellipse a
                // circle.
                if (value < aEllipse.MinorSemiAxis)
                {
                    value = aEllipse.MinorSemiAxis;
                }
                changeProperty(aEllipse, "MajorSemiAxis", value);
            }
            else if (aParam.getId() == ParamIdMinorAxis)
            {
                if (value > aEllipse.MajorSemiAxis)
                {
                    value = aEllipse.MajorSemiAxis;
                }
                changeProperty(aEllipse, "MinorSemiAxis", value);
            }
            else if (aParam.getId() == ParamIdFocus)
            {
                // A focus edit keeps the minor semi-axis and derives the major as sqrt(f² + b²).
                // Example: minor 3 with focus 4 gives a major of 5.
                var focus = (double)aParam.value;
                var newMajSemiAxis = Math.Sqrt(focus * focus + aEllipse.MinorSemiAxis * aEllipse.MinorSemiAxis);
                if (newMajSemiAxis < aEllipse.MinorSemiAxis)
                {
                    newMajSemiAxis = aEllipse.MinorSemiAxis;
                }
                changeProperty(aEllipse, "MajorSemiAxis", newMajSemiAxis);
            }
        }

        /// <summary>
        /// HandlePoint2 is set to HandlePoint1 rotated around AnglePoint by the entered degrees.
        /// With the value negated, the formulas equal the standard counter-clockwise rotation by
        /// the value. Example: HandlePoint1 at offset (1,0) and 90 give offset (0,1). Here
        /// connections are broken after the move.
        /// </summary>
        private void applyAngleParameter(AngleGraphObject aAngle, ParameterMetaData aParam)
        {
            if (aParam.getId() == ParamIdAngle)
            {
                var angle = GeometryTools.toRadians(-(double)aParam.value);

                var vertex = aAngle.HandlePoint1;
                var x = vertex.X - aAngle.AnglePoint.X;
                var y = vertex.Y - aAngle.AnglePoint.Y;
                var nx = x * Math.Cos(angle) + y * Math.Sin(angle);
                var ny = -x * Math.Sin(angle) + y * Math.Cos(angle);

                changeProperty(aAngle.HandlePoint2, "X", nx + aAngle.AnglePoint.X);
                changeProperty(aAngle.HandlePoint2, "Y", ny + aAngle.AnglePoint.Y);

                BaseGraphController.breakDependentObjectConnections(aAngle.HandlePoint2, mCommand);
            }
        }

        /// <summary>
        /// The equation object is passed as changeProperty's fourth argument, so reflection reads
        /// and writes the coefficient on the equation, while the undo atom still refers to the
        /// parabola or its owner.
        /// </summary>
        private void applyParabolaParameter(ParabolaGraphObject aParabola, ParameterMetaData aParam)
        {
            var eq = aParabola.Equation as ParabolaEquation;
            switch (aParam.getId())
            {
                case ParamIdA:
                    changeProperty(aParabola, "a", aParam.value, eq);
                    break;
                case ParamIdB:
                    changeProperty(aParabola, "b", aParam.value, eq);
                    break;
                case ParamIdC:
                    changeProperty(aParabola, "c", aParam.value, eq);
                    break;
            }
        }

        /// <summary>
        /// Only a and b are accepted for this form. Any other id, including C, is ignored.
        /// </summary>
        private void applyHyperbolaParameter(HyperbolaGraphObject aHyperbola, ParameterMetaData aParam)
        {
            var eq = aHyperbola.Equation as HyperbolaEquation;
            switch (aParam.getId())
            {
                case ParamIdA:
                    changeProperty(aHyperbola, "a", aParam.value, eq);
                    break;
                case ParamIdB:
                    changeProperty(aHyperbola, "b", aParam.value, eq);
                    break;
            }
        }

        private void applyPlainHyperbolaParameter(PlainHyperbolaGraphObject aHyperbola, ParameterMetaData aParam)
        {
            var eq = aHyperbola.Equation as PlainHyperbolaEquation;
            switch (aParam.getId())
            {
                case ParamIdA:
                    changeProperty(aHyperbola, "a", aParam.value, eq);
                    break;
                case ParamIdB:
                    changeProperty(aHyperbola, "b", aParam.value, eq);
                    break;
                case ParamIdC:
                    changeProperty(aHyperbola, "c", aParam.value, eq);
                    break;
            }
        }

        /// <summary>
        /// Every model write in this class goes through here. The old value is read by reflection
        /// and must be a boxed double, and the new value is unboxed as a double. Exactly equal
        /// values return early with no atom. The atom names the target's owner, or the target
        /// itself if it has none, and it is added to mCommand before the property is set.
        /// </summary>
        protected void changeProperty(GraphObject aTarget, string asProperty, object aNewValue, object aObject = null)
        {
            object obj = aObject ?? aTarget;
            double old = (double)ReflectionTools.GetProperty(obj, asProperty);
            if ((double) aNewValue == old)
            {
                return;
            }
            var atom = new ChangeGraphPropertyAtom(Paper, aTarget.Owner != null ? aTarget.Owner : aTarget, obj, asProperty, old, aNewValue);
            mCommand.addAtom(atom);
            ReflectionTools.SetProperty(obj, asProperty, aNewValue);
        }

        /// <summary>
        /// Example: a point named A gives "A.X". An unnamed point gives the localized resource text
        /// followed by ".X".
        /// </summary>
        private string getCoordinateName(string asPointName, string asResourceId, string asBaseName)
        {
            string base2 = !string.IsNullOrEmpty(asPointName) ? asPointName : ResourceManager.Instance.getString(CoreBundles.Text, asResourceId);
            return base2 + "." + asBaseName;
        }

        /// <summary>
        /// Sides of special polygons are routed by kind so the shape's constraints hold. Any other
        /// line keeps its start and direction and moves its end to the new distance.
        /// </summary>
        private void changeLineLength(LineGraphObject aLine, double adLength)
        {
            if (OwnedBySpecialPolygon(aLine))
            {
                var polygon = aLine.Owner as PolygonGraphObject;
                if (polygon is TriangleGraphObject)
                {
                    var triangle = polygon as TriangleGraphObject;
                    if (triangle.Kind == TriangleType.Right)
                        changeLineLengthInRightTriangle(aLine, adLength);
                    else if (triangle.Kind == TriangleType.Isosceles)
                        changeLineLengthInIsoscelesTriangle(aLine, adLength);
                    else if (triangle.Kind == TriangleType.Equilateral)
                        changeLineLengthInEquilateralTriangle(aLine, adLength);
                }
                else if (polygon is QuadrangleGraphObject)
                {
                    var quadrangle = polygon as QuadrangleGraphObject;
                    if (quadrangle.Kind == QuadrangleType.Parallelogram)
                        changeSideInParallelogram(aLine, adLength);
                    else if (quadrangle.Kind == QuadrangleType.Rhombus)
                        changeSideInRhombus(aLine, adLength);
                    else if (quadrangle.Kind == QuadrangleType.Square)
                        changeSideInSquare(aLine, adLength);
                    else if (quadrangle.Kind == QuadrangleType.Rectangle)
                        changeSideInRectangle(aLine, adLength);
                }
            }
            else
            {
                changeLineLength(aLine.Start, aLine.End, adLength);
            }
        }

        /// <summary>
        /// The edited side keeps its start and moves its end. The opposite side, at index plus two
        /// modulo four, is then resized from its End, moving its Start, so the two opposite sides
        /// stay equal in length.
        /// </summary>
        private void changeSideInParallelogram(LineGraphObject line, double length)
        {
            changeLineLength(line.Start, line.End, length);

            var polygon = line.Owner as PolygonGraphObject;
            var idx = polygon.Sides.IndexOf(line as PolygonSideGraphObject);
            idx = (idx + 2) % 4;
            var parallelLine = polygon.Sides[idx];

            changeLineLength(parallelLine.End, parallelLine.Start, length);
        }

        /// <summary>
        /// Vertex 0's angle and side 0's length stand for every vertex and side. Each diagonal is
        /// resized in two steps, each moving one end by half the change, so the rhombus's center
        /// stays put.
        /// </summary>
        private void changeSideInRhombus(LineGraphObject line, double length)
        {
            var polygon = line.Owner as PolygonGraphObject;
            var angle = GeometryTools.calcVertexAngle(polygon.Vertices[0]);
            var curSideLen = GeometryTools.lengthSide(polygon.Sides[0]);
            // Example: side 5 at 60° gives a diagonal of about 8.66, and a new side of 10 gives
            // 17.32. Vertex 2 first moves to 12.99 from vertex 0, then vertex 0 moves to 17.32
            // from vertex 2.
            var curDiag = curSideLen * Math.Cos(angle / 2) * 2;
            var newDiag = length * Math.Cos(angle / 2) * 2;
            changeLineLength(polygon.Vertices[0], polygon.Vertices[2], curDiag + (newDiag - curDiag) / 2);
            changeLineLength(polygon.Vertices[2], polygon.Vertices[0], newDiag);
            // The other diagonal is 2·side·sin(angle/2) and is rescaled the same way.
            var curDiag2 = curSideLen * Math.Sin(angle / 2) * 2;
            var newDiag2 = length * Math.Sin(angle / 2) * 2;
            changeLineLength(polygon.Vertices[1], polygon.Vertices[3], curDiag2 + (newDiag2 - curDiag2) / 2);
            changeLineLength(polygon.Vertices[3], polygon.Vertices[1], newDiag2);
        }

        /// <summary>
        /// The edited side and the side after it both get the new length, each through the
        /// rectangle routine, so all four sides end up equal.
        /// </summary>
        private void changeSideInSquare(LineGraphObject line, double length)
        {
            changeSideInRectangle(line, length);
            var polygon = line.Owner as PolygonGraphObject;
            var idx = polygon.Sides.IndexOf(line as PolygonSideGraphObject);
            changeSideInRectangle(polygon.Sides[(idx + 1) % 4], length);
        }

        /// <summary>
        /// Like the parallelogram case: the edited side is resized from its start, and the opposite
        /// side at index plus two modulo four is resized from its End.
        /// </summary>
        private void changeSideInRectangle(LineGraphObject line, double length)
        {
            var polygon = line.Owner as PolygonGraphObject;

            changeLineLength(line.Start, line.End, length);

            var idx = polygon.Sides.IndexOf(line as PolygonSideGraphObject);
            idx = (idx + 2) % 4;
            var parallelLine = polygon.Sides[idx];

            changeLineLength(parallelLine.End, parallelLine.Start, length);
        }

        /// <summary>
        /// start never moves. end slides along the start-to-end direction until the two are length
        /// apart.
        /// </summary>
        private void changeLineLength(PointGraphObject start, PointGraphObject end, double length)
        {
             changeLineLength(start.X, start.Y, end, length);
        }

        /// <summary>
        /// Takes the start as raw coordinates, so the rhombus routine can measure from a center
        /// that is not a point object. Example: start (0,0), end (3,4) and length 10 put end at
        /// (6,8).
        /// </summary>
        private void changeLineLength(double startX, double startY, PointGraphObject end, double length)
        {
            var angle = 
                GeometryTools.calcSegmentAngle(startX, startY, end.X, end.Y);

            changeProperty(end, "X", startX + length * Math.Cos(angle));
            changeProperty(end, "Y", startY + length * Math.Sin(angle));
        }

        /// <summary>
        /// A side touching the right-angle vertex keeps that vertex fixed and moves its other end.
        /// For the side opposite it, both legs are scaled by newLength / sqrt(leg1² + leg2²), and
        /// the recursive calls then take the first branches.
        /// </summary>
        private void changeLineLengthInRightTriangle(LineGraphObject aLine, double adLength)
        {
            var triangle = aLine.Owner as PolygonGraphObject;
            var rightVertex = GeometryTools.getRightVertexIdx(triangle);
            if (rightVertex < 0)
                return;

            if (triangle.Vertices.IndexOf(aLine.End) == rightVertex)
                changeLineLength(aLine.End, aLine.Start, adLength);
            else if (triangle.Vertices.IndexOf(aLine.Start) == rightVertex)
                changeLineLength(aLine.Start, aLine.End, adLength);
            else
            {
                var prevSide = triangle.Sides[rightVertex];
                var rightSide = triangle.Sides[rightVertex > 0 ? rightVertex - 1 : 2];
                var preVal = GeometryTools.lengthSegment(prevSide);
                var rightVal = GeometryTools.lengthSegment(rightSide);
                // Example: legs 3 and 4 with a new length of 10 give a coefficient of 2, so the
                // legs become 6 and 8.
                var coef = Math.Sqrt(adLength * adLength / (preVal * preVal + rightVal * rightVal));
                changeLineLengthInRightTriangle(prevSide, preVal * coef);
                changeLineLengthInRightTriangle(rightSide, rightVal * coef);
            }
        }

        /// <summary>
        /// A base edit moves each base end by half the change, so the base's midpoint stays.
        /// Example: base 6 to 10 sets an intermediate length of 8, then the full 10. Editing either
        /// leg sets both legs to the new length.
        /// </summary>
        private void changeLineLengthInIsoscelesTriangle(LineGraphObject line, double length)
        {
            var triangle = line.Owner as PolygonGraphObject;
            var leftIdx = GeometryTools.getIsoscelesVertexIdx(triangle);
            var baseLine = GeometryTools.getIsoscelesBase(triangle);
            if (line == baseLine)
            {
                var baseVal = GeometryTools.lengthSegment(baseLine);
                var dif = (length - baseVal) / 2;
                var baseLength = baseVal + dif;

                changeLineLength(line.Start, line.End, baseLength);
                changeLineLength(line.End, line.Start, length);
            }
            else
            {
                // The two legs are the side at the index from getIsoscelesVertexIdx and the side
                // before it. One is resized from its Start and the other from its End.
                var sideLine = triangle.Sides[leftIdx];
                var side2 = triangle.Sides[leftIdx > 0 ? leftIdx - 1 : 2];
                changeLineLength(sideLine.Start, sideLine.End, length);

                changeLineLength(side2.End, side2.Start, length);
            }
        }

        /// <summary>
        /// The next side's direction is read before the edited side is resized, because that resize
        /// can move one of its endpoints. The next side's end is then placed at the new length
        /// along that saved direction from its start.
        /// </summary>
        private void changeLineLengthInEquilateralTriangle(LineGraphObject line, double length)
        {
            var triangle = line.Owner as PolygonGraphObject;
            var idxThis = triangle.Sides.IndexOf(line as PolygonSideGraphObject);
            var idx = (idxThis + 1) % 3;
            var side = triangle.Sides[idx];
            var angleSide = GeometryTools.calcSegmentAngle2(side.Start, side.End);
            
            changeLineLength(line.Start, line.End, length);

            changeProperty(side.End, "X", side.Start.X + length * Math.Cos(angleSide));
            changeProperty(side.End, "Y", side.Start.Y + length * Math.Sin(angleSide));
        }

    }
}
