/*
 * Holds the string keys used to look up localized text, grouped by the bundle they are read from
 * and by the panels that show them. Each field is a key passed to
 * ResourceManager.Instance.getString along with a bundle name, as AddMetricData in
 * NewMetricLabelControllerBase does with CoreBundles.Text and CoreResourceId entries. A field's
 * value does not always match its name: many titles reuse a "Menu..." key, so one translated
 * string serves both a tool's menu entry and its panel title. The fields are public static and not
 * readonly, so assigning one at run time changes the key for every later lookup.
 */
namespace Geometry.Core.Resources {
// ReSharper disable InconsistentNaming
  public class CoreBundles {
    public static string Text = "Text";
    /// <summary>
    /// UI names a second bundle, separate from Text, so a key looked up under it resolves in a
    /// different bundle.
    /// </summary>
    public static string UI = "zsMobileUI";
  }

  /// <summary>
  /// Keys for titles, computed property captions, metric captions, shape type names, buttons and
  /// distance suffixes used by the core layer; the shown lookup of these keys, in AddMetricData,
  /// passes CoreBundles.Text.
  /// </summary>
  public class CoreResourceId {
    public static string TitlePointProperties = "TitlePointProperties";
    public static string TitleLineProperties = "TitleLineProperties";
    public static string TitleAngleProperties = "TitleAngleProperties";
    public static string TitlePolygonProperties = "TitlePolygonProperties";
    public static string TitleTriangleProperties = "TitleTriangleProperties";
    public static string TitleQuadrangleProperties = "TitleQuadrangleProperties";
    /// <summary>
    /// From here down, most titles point at "Menu..." keys, so a panel title reads the same as the
    /// menu entry of the tool that builds the object, and changing that menu key changes both.
    /// </summary>
    public static string TitleRegularPolygonProperties = "MenuRegularPolygon";
    public static string TitleCircle = "MenuCircle";
    public static string TitleBisector = "MenuBisector";
    public static string TitleMedian = "MenuMedian";
    public static string TitleAltitude = "MenuAltitude";
    public static string TitleRadius = "MenuRadius";
    public static string TitleChord = "MenuChord";
    public static string TitleAngleSide = "TitleAngleSide";
    public static string TitleIntersection = "TitleIntersection";
    /// <summary>
    /// The metrics title reuses the "CategoryMetrics" key, the same value as
    /// PropertyResourceId.CategoryMetrics, so the title and that category heading always match.
    /// </summary>
    public static string TitleMetrics = "CategoryMetrics";
    public static string TitleTouch1And2 = "TitleTouch1And2";
    public static string TitleArc = "MenuArc";
    public static string TitleSector = "MenuSector";
    public static string TitleEllipse = "MenuEllipse";
    public static string TitleParabola = "MenuParabola";
    public static string TitleHyperbola = "MenuHyperbola";
    public static string TitlePlainHyperbola = "MenuPlainHyperbola";
    public static string TitleTangent = "MenuTangent";
    public static string TitleVector = "MenuVector";

    // Common
    public static string PropArea = "PropArea";
    public static string PropPerimeter = "PropPerimeter";
    public static string PropType = "PropType";
    public static string PropSlope = "PropSlope";
    public static string PropPosition = "PropPosition";
    public static string PropVertexN = "PropVertexN";
    public static string PropSideN = "PropSideN";
    public static string PropDistance = "PropDistance";
    public static string PropMidPoint = "PropMidPoint";

    /// <summary>
    /// These keys have the same values as the matching PropertyResourceId fields, so both classes
    /// read one translated string for each.
    /// </summary>
    public static string PropStart = "PropStart";
    public static string PropEnd = "PropEnd";
    public static string PropEquation = "PropEquation";
    public static string PropEquationV = "PropEquationV";

    // Ellipse
    public static string PropSemiMajorAxis = "PropSemiMajorAxis";
    public static string PropSemiMinorAxis = "PropSemiMinorAxis";
    public static string PropCircumference = "PropCircumference";

    // Conic sections
    public static string PropFocusDistance = "PropFocusDistance";
  
    /// <summary>
    /// Captions that BuildLabelList shows next to each metric label choice: MetricLength for
    /// lengths and MetricAngle for angles, with MetricRadius further down.
    /// </summary>
    public static string MetricLength = "MetricLength";
    public static string MetricAngle = "MetricAngle";
    public static string MetricAngleObtuse = "MetricAngleObtuse";
    /// <summary>
    /// The radius caption uses the "MenuRadius" key, the same value TitleRadius holds, so the
    /// radius choice in the metric label list reads like the Radius menu entry.
    /// </summary>
    public static string MetricRadius = "MenuRadius";

    public static string LbNone = "LbNone";
    public static string LbInfinity = "LbInfinity";
    public static string LbTextPrompt = "LbTextPrompt";
    /// <summary>
    /// LbCenter is stored under a "Prop" key, the same value as PropertyResourceId.PropCenter, so
    /// the label and the property caption share one string.
    /// </summary>
    public static string LbCenter = "PropCenter";
    public static string LbScaleFactor = "LbScaleFactor";

    /// <summary>
    /// Shape type names reuse the menu keys of the tools that build each shape; TypeGeneric is the
    /// only entry in this group with its own key.
    /// </summary>
    public static string TypeTriangle = "MenuTriangle";
    public static string TypeIsosceles = "MenuIsosceles";
    public static string TypeEquilateral = "MenuEquilateral";
    public static string TypeRight = "MenuRight";
    public static string TypeSquare = "MenuSquare";
    public static string TypeRectangle = "MenuRectangle";
    public static string TypeParallelogram = "MenuParallelogram";
    public static string TypeRhombus = "MenuRhombus";
    public static string TypeQuadrangle = "MenuQuadrangle";
    public static string TypeGeneric = "TypeGeneric";

    /// <summary>
    /// Button captions for flip and done actions.
    /// </summary>
    public static string ButtonFlip = "ButtonFlip";
    public static string ButtonDone = "ButtonDone";

    /// <summary>
    /// Unit suffixes for distances in feet, miles, meters and kilometers.
    /// </summary>
    public static string SuffixFeet = "SuffixFeet";
    public static string SuffixMiles = "SuffixMiles";
    public static string SuffixMeters = "SuffixMeters";
    public static string SuffixKilometers = "SuffixKilometers";
  }

  /// <summary>
  /// Bundle name for the properties panel; its value equals CoreBundles.Text, so lookups under
  /// either name reach the same bundle.
  /// </summary>
  public static class PropertiesBundle {
    public static string Text = "Text";
  }

  /// <summary>
  /// Keys for the object properties panel: titles, category headings, captions for editable and
  /// computed properties, and a few messages. Many entries repeat CoreResourceId fields with
  /// identical values, so one translation feeds both; changing a value in one class alone makes the
  /// two places read differently.
  /// </summary>
  public class PropertyResourceId {
    public static string TitlePointProperties = "TitlePointProperties";
    public static string TitleLineProperties = "TitleLineProperties";
    public static string TitleAngleProperties = "TitleAngleProperties";
    public static string TitlePolygonProperties = "TitlePolygonProperties";
    public static string TitleTriangleProperties = "TitleTriangleProperties";
    public static string TitleQuadrangleProperties = "TitleQuadrangleProperties";
    public static string TitleRegularPolygonProperties = "MenuRegularPolygon";
    public static string TitleCircle = "MenuCircle";
    public static string TitleBisector = "MenuBisector";
    public static string TitleMedian = "MenuMedian";
    public static string TitleAltitude = "MenuAltitude";
    public static string TitleRadius = "MenuRadius";
    public static string TitleChord = "MenuChord";
    /// <summary>
    /// The annotation, segment and ray titles have no CoreResourceId counterpart and reuse the menu
    /// keys of their tools.
    /// </summary>
    public static string TitleAnnotation = "MenuText";
    public static string TitleSegmentProperties = "MenuSegment";
    public static string TitleRayProperties = "MenuRay";
    public static string TitleIntersection = "TitleIntersection";
    public static string TitleArc = "MenuArc";
    public static string TitleSector = "MenuSector";
    public static string TitleEllipse = "MenuEllipse";
    public static string TitleFreehand = "TitleFreehand";
    public static string TitlePerpendicularBisector = "MenuPBisector";
    public static string TitleParabola = "MenuParabola";
    public static string TitleHyperbola = "MenuHyperbola";
    public static string TitlePlainHyperbola = "MenuPlainHyperbola";
    public static string TitleTangent = "MenuTangent";

    /// <summary>
    /// Category headings that group rows in the properties panel.
    /// </summary>
    public static string CategoryProperties = "CategoryProperties";
    public static string CategoryMetrics = "CategoryMetrics";
    public static string CategoryPoints = "CategoryPoints";
    public static string CategoryLines = "CategoryLines";
    public static string CategoryVertices = "CategoryVertices";
    public static string CategoryAngles = "CategoryAngles";
    /// <summary>
    /// The shapes heading reuses an "Opt" key, so it reads the same as that option's text.
    /// </summary>
    public static string CategoryShapes = "OptShapes";
    public static string CategoryLines2 = "CategoryLines2";

    /// <summary>
    /// Captions for editable properties such as name, color, style, extension and visibility
    /// toggles.
    /// </summary>
    public static string PropName = "PropName";
    public static string PropColor = "PropColor";
    public static string PropShowCoordinates = "PropShowCoordinates";
    public static string PropStyle = "PropStyle";
    public static string PropExtensionStyle = "PropExtensionStyle";
    public static string PropExtendStart = "PropExtendStart";
    public static string PropExtendEnd = "PropExtendEnd";
    public static string PropShowLength = "PropShowLength";
    public static string PropStart = "PropStart";
    public static string PropEnd = "PropEnd";
    public static string PropAnglePoint = "PropAnglePoint";
    public static string PropPointN = "PropPointN";
    public static string PropVertexN = "PropVertexN";
    public static string PropSideN = "PropSideN";
    public static string PropShowValue = "PropShowValue";
    public static string PropArea = "PropArea";
    public static string PropPerimeter = "PropPerimeter";
    public static string PropCenter = "PropCenter";
    public static string PropMarksCount = "PropMarksCount";
    public static string PropType = "PropType";
    public static string PropSlope = "PropSlope";
    public static string PropTextColor = "PropTextColor";
    public static string PropBackgroundColor = "PropBackgroundColor";
    public static string PropBackgroundAlpha = "PropBackgroundAlpha";
    public static string PropPinned = "PropPinned";
    public static string PropShowMidPoint = "PropShowMidPoint";
    public static string PropMidPoint = "PropMidPoint";
    public static string PropShowCenter = "PropShowCenter";
    public static string PropShowAngle = "PropShowAngle";
    public static string PropFill = "PropFill";
    public static string PropVertexControl = "PropVertexControl";

    // Ellipse
    public static string PropSemiMajorAxis = "PropSemiMajorAxis";
    public static string PropSemiMinorAxis = "PropSemiMinorAxis";
    public static string PropCircumference = "PropCircumference";

    // Conic sections
    public static string PropShowFocus = "PropShowFocus";
    public static string PropFocus = "PropFocus";
    public static string PropFocusDistance = "PropFocusDistance";
    /// <summary>
    /// The thickness caption is stored under an "Lb" key rather than a "Prop" one.
    /// </summary>
    public static string PropThickness = "LbThickness";
    public static string PropShowFocusSingle = "PropShowFocusSingle";
    public static string PropShowDirectrix = "PropShowDirectrix";
    public static string PropDirectrix = "PropDirectrix";
    public static string PropShowAsymptote = "PropShowAsymptote";
    public static string PropAsymptote = "PropAsymptote";

    /// <summary>
    /// Metric captions matching the CoreResourceId ones; MetricRadius again uses the "MenuRadius"
    /// key.
    /// </summary>
    public static string MetricLength = "MetricLength";
    public static string MetricAngle = "MetricAngle";
    public static string MetricRadius = "MenuRadius";

    public static string LbNone = "LbNone";
    public static string LbInfinity = "LbInfinity";

    public static string TypeTriangle = "MenuTriangle";
    public static string TypeIsosceles = "MenuIsosceles";
    public static string TypeEquilateral = "MenuEquilateral";
    public static string TypeRight = "MenuRight";
    public static string TypeSquare = "MenuSquare";
    public static string TypeRectangle = "MenuRectangle";
    public static string TypeParallelogram = "MenuParallelogram";
    public static string TypeRhombus = "MenuRhombus";
    public static string TypeQuadrangle = "MenuQuadrangle";

    /// <summary>
    /// Message keys for failures while connecting to or authorizing with Dropbox; each is looked up
    /// exactly as its value is written.
    /// </summary>
    public static string MsgDropboxConnectionFailure = "MgsDropboxConnectionFailure";
    public static string MsgDropboxAuthorizeFailure = "MsgDropboxAuthorizeFailure";
  }
// ReSharper restore InconsistentNaming
}
