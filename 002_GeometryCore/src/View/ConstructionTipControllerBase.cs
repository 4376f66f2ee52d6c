/*
 * Shows or hides a construction hint in response to GraphPaper events. The constructor subscribes
 * to ControllerChange and RotateObject; when a tool activates, GetToolTip maps its
 * ConstructionToolId to a hint key and resolves it through ResourceManager, and ShowTip displays
 * the result. Deactivation, the Reset rotation stage, a tool with no hint or disabled hints all
 * lead to HideTip. Subclasses supply ShowTip and HideTip and may override IsTipEnabled and
 * GetToolTip to change when and what is shown.
 */
using Geometry.Core.Events;
using Geometry.Core.Player;

namespace Geometry.Core.View {
  public abstract class ConstructionTipControllerBase {
    public ConstructionTipControllerBase(UI.GraphPaper paper) {
      paper.ControllerChange += OnControllerChange;
      // At the Wait stage the stretch and rotate hint is shown, but only if hints are enabled;
      // when they are off nothing happens, not even a hide. Reset hides the hint, and every other
      // stage leaves it as it is.
      paper.RotateObject += (object sender, ObjectRotateEventArgs e) => {
        if (e.RotationStage == ObjectRotateEventArgs.Stage.Wait && IsTipEnabled) {
          ShowTip(Common.Core.Resources.ResourceManager.Instance.getString(string.Empty, "TipStretchRotate"));
        } else if (e.RotationStage == ObjectRotateEventArgs.Stage.Reset) {
          HideTip();
        }
      };
    }

    /// <summary>
    /// Only ACTIVATE and DEACTIVATE act. On ACTIVATE a null hint (a tool missing from GetToolTip)
    /// or disabled hints call HideTip, so a hint left over from the previous tool does not stay on
    /// screen.
    /// </summary>
    private void OnControllerChange(object sender, GraphControllerEventArgs e) {
      if (e.ActiveStage == GraphControllerEventArgs.Stage.DEACTIVATE) {
        HideTip();
      } else if (e.ActiveStage == GraphControllerEventArgs.Stage.ACTIVATE) {
        string text = GetToolTip(e.getToolId());
        if ((text != null) && IsTipEnabled) {
          ShowTip(text);
        } else {
          HideTip();
        }
      }
    }

    protected abstract void HideTip();
    protected abstract void ShowTip(string text);

    /// <summary>
    /// Checked on each activation and each rotation Wait, so an override that changes its answer
    /// takes effect at the next event.
    /// </summary>
    protected virtual bool IsTipEnabled {
      get { return true; }
    }

    /// <summary>
    /// Maps a tool to a hint key, then resolves it with an empty bundle name. Segment, Line, Ray
    /// and Vector share one key; any tool not listed keeps textId null. An override may return null
    /// to make OnControllerChange hide the hint for that tool.
    /// </summary>
    protected virtual string GetToolTip(ConstructionToolId toolId) {
      string textId = null;

      switch (toolId) {
        case ConstructionToolId.Segment:
        case ConstructionToolId.Line:
        case ConstructionToolId.Ray:
        case ConstructionToolId.Vector:
          textId = "TipLine";
          break;

        case ConstructionToolId.Point:
          textId = "TipPoint";
          break;

        case ConstructionToolId.Angle:
          textId = "TipAngle";
          break;

        case ConstructionToolId.Triangle:
          textId = "TipTriangle";
          break;

        case ConstructionToolId.TriangleRight:
          textId = "TipRightTriangle";
          break;

        case ConstructionToolId.TriangleIsosceles:
          textId = "TipIsoscelesTriangle";
          break;

        case ConstructionToolId.TriangleEquilateral:
          textId = "TipEquilateralTriangle";
          break;

        case ConstructionToolId.Quadrangle:
          textId = "TipQuadilateral";
          break;

        case ConstructionToolId.Square:
          textId = "TipSquare";
          break;

        case ConstructionToolId.Parallelogram:
          textId = "TipParallelogram";
          break;

        case ConstructionToolId.Rectangle:
          textId = "TipRectangle";
          break;

        case ConstructionToolId.Rhombus:
          textId = "TipRhombus";
          break;

        case ConstructionToolId.Circle:
          textId = "TipCircle";
          break;

        case ConstructionToolId.Radius:
          textId = "TipRadius";
          break;

        case ConstructionToolId.Chord:
          textId = "TipChord";
          break;

        case ConstructionToolId.Polygon:
          textId = "TipPolygon";
          break;

        case ConstructionToolId.RegularPolygon:
          textId = "TipRegularPolygon";
          break;

        case ConstructionToolId.Arc:
          textId = "TipArc";
          break;

        case ConstructionToolId.Sector:
          textId = "TipSector";
          break;

        case ConstructionToolId.Ellipse:
          textId = "TipEllipse";
          break;

        case ConstructionToolId.PBisector:
          textId = "TipPBisector";
          break;

        case ConstructionToolId.Tangent:
          textId = "TipTangent";
          break;

        case ConstructionToolId.Median:
          textId = "TipMedian";
          break;

        case ConstructionToolId.Bisector:
          textId = "TipBisector";
          break;

        case ConstructionToolId.Altitude:
          textId = "TipAltitude";
          break;

        case ConstructionToolId.Text:
          textId = "TipText";
          break;

        case ConstructionToolId.MetricLabel:
          textId = "TipMetricLabel";
          break;

        case ConstructionToolId.Circle3Point:
          textId = "Tip3PointCircle";
          break;

        case ConstructionToolId.Polyline:
          textId = "TipPolyline";
          break;

        case ConstructionToolId.ParallelLine:
          textId = "TipParallelLine";
          break;

        case ConstructionToolId.PerpendicularFrom:
          textId = "TipPerpendicularFrom";
          break;

        case ConstructionToolId.PerpendicularTo:
          textId = "TipPerpendicularTo";
          break;

        case ConstructionToolId.Enlargment:
          textId = "TipEnlargeTool";
          break;

        case ConstructionToolId.Rotation:
          textId = "TipRotateTool";
          break;

        case ConstructionToolId.Translation:
          textId = "TipTranslationTool";
          break;

        case ConstructionToolId.Reflection:
          textId = "TipReflectionTool";
          break;
      }

      // With no key chosen, null is returned without any resource lookup.
      return textId != null ? Common.Core.Resources.ResourceManager.Instance.getString(string.Empty, textId) : null;
    }
  }
}
