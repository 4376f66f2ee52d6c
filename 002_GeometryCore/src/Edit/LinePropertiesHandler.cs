/*
 * Builds the property sheet and window title for line-type objects. The handler's object type, the
 * object's owner and its SubType string decide which rows appear. Sides of angles, sides with
 * other owners, lines owned by a parabola, tangents and angle bisectors each hide a different set
 * of rows. Editable rows are registered through the base addParameter, so edits come back through
 * the inherited commitParameter. The metrics category holds read-only angle, slope and equation
 * text computed from the start and end points.
 */
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.Formatters;
using Geometry.Core.Model;
using Geometry.Core.Resources;
using Geometry.Core.UI;
using Geometry.Core.Undo;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Edit
{
    public class LinePropertiesHandler : ObjectPropertiesHandler
    {
        public LinePropertiesHandler(GraphPaper aPaper, GraphObjectType aType)
            : base(aPaper, aType)
        {
        }

        public override List<CategoryMetaData> buildParameters(GraphObject aObject)
        {
            LineGraphObject line = aObject as LineGraphObject;
            List<CategoryMetaData> categories = startPropertyList();
            // A Side owned by an Angle. It keeps the name, extension and parallel-mark rows but
            // loses the midpoint, golden, style, length and metrics rows.
            bool slave = (getObjectType() == GraphObjectType.Side && aObject.Owner != null && 
                aObject.Owner.Type == GraphObjectType.Angle);
            // A Side whose owner is anything other than an Angle. It hides the name and style rows
            // and is the only case that gets a marks-count row.
            bool angleSide = getObjectType() == GraphObjectType.Side && aObject.Owner != null && !slave;
            // This checks only the owner's class, not the handler type, and it suppresses just the
            // style rows.
            bool curveSide = aObject.Owner is ParabolaGraphObject;

            // SubType is compared as an exact string. Tangents and angle bisectors hide the
            // midpoint, golden-point and length rows.
            bool tangent = aObject.SubType == "tangent";
            bool angleBisector = aObject.SubType == "angleBisector";

            startCategory(createPropertiesCategory());
            if (!angleSide)
            {
                // The name row edits CustomName, while getPropertiesTitle shows line.Name.
                addParameter(ParameterType.TEXT, LinePropertyId.Name, "CustomName", getTextResource(PropertyResourceId.PropName), line.CustomName);
            }
            if (!slave && !tangent && !angleBisector)
            {
                // The midpoint and golden-section switches are skipped for angle sides, tangents
                // and angle bisectors.
                addParameter(ParameterType.SWITCH, LinePropertyId.ShowMidPoint, "ShowMidPoint", getTextResource(PropertyResourceId.PropShowMidPoint), line.ShowMidPoint, true, null, true);
                addParameter(ParameterType.SWITCH, LinePropertyId.ShowGolden, "ShowGoldenSectionPoint", getTextResource("ShowGolden"), line.ShowGoldenSectionPoint, true, null, true);
            }

            if (!slave && !angleSide && !curveSide)
            {
                // Style
                addParameter(ParameterType.COLOR, LinePropertyId.Color, "Color", getTextResource(PropertyResourceId.PropColor), line.Color);
                addParameter(ParameterType.LINE_STYLE, LinePropertyId.Style, "Style", getTextResource(PropertyResourceId.PropStyle), line.Style);
                addParameter(ParameterType.LINE_WIDTH, 1111, "Width", getTextResource(PropertyResourceId.PropThickness), line.Width);
            }
            // extensions
            addParameter(ParameterType.SWITCH, LinePropertyId.ExtendStart, "IsStartExtended", getTextResource(PropertyResourceId.PropExtendStart), line.IsStartExtended);
            addParameter(ParameterType.SWITCH, LinePropertyId.ExtendEnd, "IsEndExtended", getTextResource(PropertyResourceId.PropExtendEnd), line.IsEndExtended);
            addParameter(ParameterType.LINE_STYLE, LinePropertyId.ExtensionStyle, "ExtensionStyle", getTextResource(PropertyResourceId.PropExtensionStyle), line.ExtensionStyle);

            if (!slave && !tangent && !angleBisector)
            {
                addParameter(ParameterType.SWITCH, LinePropertyId.ShowLength, "ShowLength", getTextResource(PropertyResourceId.PropShowLength), line.ShowLength);
            }
            var marksParam = null as ParameterMetaData;
            if (angleSide)
            {
                // Every angleSide object must be a PolygonSideGraphObject, because `as` gives null
                // otherwise and reading MarksCount throws. The count is bounded 0 to 5 in steps of
                // 1.
                marksParam = addParameter(ParameterType.NUMBER_BOUND, LinePropertyId.MarksCount, "MarksCount", getTextResource(PropertyResourceId.PropMarksCount), (aObject as PolygonSideGraphObject).MarksCount);
                marksParam.setMinimum(0);
                marksParam.setMaximum(5);
                marksParam.setStep(1);
            }
            addParameter(ParameterType.SWITCH, LinePropertyId.ShowParallel, "ShowParallelMarks", getTextResource("LbParallelMarks"), line.ShowParallelMarks);

            if (!slave)
            {
                startCategory(createMetricsCategory());
                // The direction from Start to End is converted to degrees before it is formatted.
                double angle = GeometryTools.calcSegmentAngle2(line.Start, line.End);
                angle = GeometryTools.toDegree(angle);
                addParameter(ParameterType.TEXT, LinePropertyId.Calc_Angle, "", getTextResource(PropertyResourceId.MetricAngle), FormatterUtil.formatAngle(angle), false);

                var slope = GeometryTools.calcSlope(line.Start, line.End);
                // A zero denominator shows the infinity resource text instead of the fraction's
                // ToString.
                var slopeStr = slope.Denominator == 0 ? getTextResource(CoreResourceId.LbInfinity) : slope.ToString();
                addParameter(ParameterType.TEXT, LinePropertyId.Calc_Slope, "", getTextResource(PropertyResourceId.PropSlope), slopeStr, false);
                // Like the angle and slope rows, the equation is registered read-only with an
                // empty data field.
                addParameter(ParameterType.TEXT, 100, "", getTextResource(CoreResourceId.PropEquation), FormatterUtil.formatLineEquation(line), false);
            }
            return categories;
        }

        public override string getPropertiesTitle(GraphObject aObject)
        {
            LineGraphObject line = aObject as LineGraphObject;
            // The default title comes from the extension flags: neither end extended gives
            // segment, exactly one gives ray, and both give line.
            string title = PropertyResourceId.TitleLineProperties;
            if (!line.IsStartExtended && !line.IsEndExtended)
            {
                title = PropertyResourceId.TitleSegmentProperties;
            }
            else if (line.IsStartExtended != line.IsEndExtended)
            {
                title = PropertyResourceId.TitleRayProperties;
            }
            switch (getObjectType())
            {
                case GraphObjectType.Side:
                    // Sides return at once with PropSideN filled with the name, so the SubType
                    // overrides below never apply to them.
                    return ResourceManager.Instance.getString(PropertiesBundle.Text, PropertyResourceId.PropSideN, line.Name);
                case GraphObjectType.ChordLine:
                    // A diameter uses the resource key LbDiameter directly.
                    title = (aObject as ChordGraphObject).IsDiameter ? "LbDiameter" : PropertyResourceId.TitleChord;
                    break;
                case GraphObjectType.RadiusLine:
                    title = PropertyResourceId.TitleRadius;
                    break;
                case GraphObjectType.PolygonLine:
                    var pl = aObject as PolygonLineGraphObject;
                    switch (pl.Kind)
                    {
                        case PolygonLineType.Altitude:
                            title = PropertyResourceId.TitleAltitude;
                            break;
                        case PolygonLineType.Bisector:
                            title = PropertyResourceId.TitleBisector;
                            break;
                        case PolygonLineType.Median:
                            title = PropertyResourceId.TitleMedian;
                            break;
                    }
                    break;
            }
            // SubType checks run last and replace any type-based title; e.g. a ChordLine with
            // SubType tangent gets the tangent title.
            if (aObject.SubType == "pbisector")
            {
                title = PropertyResourceId.TitlePerpendicularBisector;
            }
            else if (aObject.SubType == "tangent")
            {
                title = PropertyResourceId.TitleTangent;
            }
            else if (aObject.SubType == "angleBisector")
            {
                title = PropertyResourceId.TitleBisector;
            }
            else if (aObject.SubType == "vector")
            {
                title = "MenuVector";
            }
            // Example: an unextended segment named AB with no SubType gives the segment title
            // text, a space, then AB.
            return ResourceManager.Instance.getString(PropertiesBundle.Text, title) + " " + line.Name;
        }
    }
}
