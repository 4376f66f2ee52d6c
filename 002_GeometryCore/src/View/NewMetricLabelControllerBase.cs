/*
 * Lets the user attach a metric label, a text showing a measured value such as a length or an
 * area, to selected objects. The constructor subscribes to the paper's NewMetricLabel event.
 * SelectMetricLabel keeps the selected objects and owners that support labels, records where the
 * first accepted one was picked, builds a list of caption and template choices, and hands it to
 * the subclass through ShowMetricLabelSelection at that screen point. When the subclass calls
 * CreateMetricLabel with the chosen template, the label is placed at the stored origin, connected
 * to the measured object, recorded for undo and added to the paper.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Controllers;
using Geometry.Core.Events;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.UI;
using Geometry.Core.Undo;
using Common.Core.UndoRedo;
using Common.Core.Resources;
using Geometry.Core.Resources;

namespace Geometry.Core.View {
  public abstract class NewMetricLabelControllerBase {
    private GraphPaper _paper;
    /// <summary>
    /// Logical coordinates for the next label. They are set only when a choice list is shown and
    /// are read by CreateMetricLabel, so a creation uses the origin of the last list shown.
    /// </summary>
    private double _originX;
    private double _originY;

    /// <summary>
    /// One entry in the choice list: Label is the localized caption, Template is the label text
    /// with placeholders such as "{length}", and Object is the object the value is measured on.
    /// </summary>
    public class MetricLabel {
      public MetricLabel(string label, string template, GraphObject obj) {
        Label = label;
        Template = template;
        Object = obj;
      }

      public string Label { get; set; }
      public string Template { get; set; }
      public GraphObject Object { get; set; }
    }

    protected abstract void ShowMetricLabelSelection(float x, float y, List <MetricLabel> labels);

    public NewMetricLabelControllerBase(GraphPaper paper) {
      _paper = paper;
      _paper.NewMetricLabel += (sender, e) => SelectMetricLabel(e.getSelectedObjects(), e.getSelectedObjectsPoints()); 
    }

    /// <summary>
    /// aObjects and aPoints are parallel lists: aPoints[index] is where aObjects[index] was picked.
    /// Each object and its Owner are added at most once; the IndexOf checks keep duplicates out, so
    /// two sides of one polygon add that polygon only once. The origin is taken from the first
    /// index that added anything, and later indexes do not move it.
    /// </summary>
    private void SelectMetricLabel(List <GraphObject> aObjects, List <Point> aPoints) {
      List <GraphObject> objects = new List <GraphObject>();
      float originX = float.NaN;
      float originY = float.NaN;

      for (int index = 0; index < aObjects.Count; index++) {
        GraphObject obj = aObjects [index];
      
        bool objChecked = false;
        if (SupportMetricLabels(obj) && (objects.IndexOf(obj) < 0)) {
          objects.Add(obj);
          objChecked = true;
        }
      
        // Owner may be null; SupportMetricLabels returns false for null, so nothing is added in
        // that case.
        GraphObject topOwner = obj.Owner;
        if (SupportMetricLabels(topOwner) && (objects.IndexOf(topOwner) < 0)) {
          objects.Add(topOwner);
          objChecked = true;
        }

        if ((float.IsNaN(originX) || float.IsNaN(originY)) && objChecked) {
          originX = (float) aPoints [index].X;
          originY = (float) aPoints [index].Y;
        }
      }

      // The origin fields change only when there is a list to show, so a selection that yields no
      // choices keeps the previous origin.
      if (objects.Count > 0) {
        List <MetricLabel> labels = BuildLabelList(objects);
        if (labels.Count > 0) {
          _originX = originX;
          _originY = originY;
          ShowMetricLabelSelection((float) _paper.Converter.LogicalXToScreen(originX), (float) _paper.Converter.LogicalYToScreen(originY), labels);
        }
      }
    }

    /// <summary>
    /// Adding the label and creating its connection go into one UndoRedoCommand, so a single undo
    /// removes both. The connection links the label, the measured object and, when it differs, the
    /// object's TopOwner. RecalcMetrics runs before the command is stored and before CommitChanges.
    /// </summary>
    protected MetricLabelGraphObject CreateMetricLabel(string template, GraphObject obj) {
      UndoRedoCommand command = new UndoRedoCommand();

      MetricLabelGraphObject label = new MetricLabelGraphObject();
      label.Format = new GraphTextFormat();
      label.Origin.X = _originX;
      label.Origin.Y = _originY;
      label.TemplateText = template;
      // Text color comes from the ShapeColor preset, with 0 as the fallback value.
      label.TextColor = _paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0);

      command.addAtom(new AddGraphObjectAtom(_paper, label));

      MetricLabelConnection connection = new MetricLabelConnection();
      connection.AddObject(label);
      connection.AddObject(obj);
      if (obj.TopOwner != obj) {
        connection.AddObject(obj.TopOwner);
      }
      connection.RecalcMetrics();
      command.addAtom(new CreateGraphConnectionAtom(connection));

      label.CommitChanges();
      _paper.UndoRedoManager.addCommand(command);
      _paper.AddObject(label);

      // A dragging controller that is still active is told that the operation is complete.
      if (_paper.Instruments.ActiveController is BaseDraggingController) {
        (_paper.Instruments.ActiveController as BaseDraggingController).OnComplete();
      }

      // Placeholder in template should be filled later so don't show object info yet
      if (template.IndexOf("{") < 0) {
        // A template with no "{", such as the "Name" choice, selects the new label at once at its
        // screen position.
        _paper.OnObjectSelected(label, _paper.Converter.LogicalXToScreen(_originX), _paper.Converter.LogicalYToScreen(_originY), null);
      }
  
      return label;
    }

    /// <summary>
    /// Parts of a polyline are refused even when their own type qualifies; a vertex owned by a
    /// polygon is accepted; otherwise only the listed types qualify. A null object returns false at
    /// every check.
    /// </summary>
    private bool SupportMetricLabels(GraphObject obj) {
      if (obj != null && obj.Owner != obj && obj.Owner is PolylineGraphObject) {
        return false;
      }

      if (obj is VertexGraphObject && obj.Owner is PolygonGraphObject) {
        return true;
      }

      return
        (obj is LineGraphObject) ||
        (obj is PolygonGraphObject) ||
        (obj is CircleGraphObject) ||
        (obj is PlaneCurveGraphObject) ||
        (obj is EllipseGraphObject) ||
        (obj is ArcGraphObject) ||
        (obj is AngleGraphObject);
    }

    /// <summary>
    /// The flag named first turns true after its first use, so exactly one Name entry is added, for
    /// the first object only, followed by the entries for each object's type. For example, a line
    /// picked with an owner that is a polygon gives Name, length, angle and equation for the line,
    /// then perimeter and area for the polygon.
    /// </summary>
    private List <MetricLabel> BuildLabelList(List <GraphObject> objects) {
      List <MetricLabel> labels = new List <MetricLabel>();

      bool first = false;

      foreach (GraphObject obj in objects) {
        if (!first) {
          first = true;
          AddMetricData(labels, "PropName", "Name", obj);
        }

        if (obj is VertexGraphObject && obj.Owner is PolygonGraphObject) {
          AddMetricData(labels, CoreResourceId.MetricAngle, "{angle}", obj);
        } else if (obj is LineGraphObject) {
          // Tangent lines get no length choice, only the angle and equation choices.
          if (obj.SubType != "tangent") {
            AddMetricData(labels, CoreResourceId.MetricLength, "{length}", obj);
          }
          AddMetricData(labels, CoreResourceId.MetricAngle, "∠ = {angle}", obj);
          AddMetricData(labels, CoreResourceId.PropEquation, "{equation}", obj);
        } else if (obj is PolylineGraphObject) {
          AddMetricData(labels, CoreResourceId.MetricLength, "{length}", obj);
        } else if (obj is PolygonGraphObject) {
          AddMetricData(labels, CoreResourceId.PropPerimeter, "P = {perimeter}", obj);
          AddMetricData(labels, CoreResourceId.PropArea, "S = {area}", obj);
        } else if (obj is CircleGraphObject) {
          AddMetricData(labels, CoreResourceId.MetricRadius, "R = {radius}", obj);
          AddMetricData(labels, CoreResourceId.PropCircumference, "L = {length}", obj);
          AddMetricData(labels, CoreResourceId.PropArea, "S = {area}", obj);
          AddMetricData(labels, CoreResourceId.PropEquation, "{equation}", obj);
        } else if (obj is PlaneCurveGraphObject) {
          AddMetricData(labels, CoreResourceId.PropEquation, "{equation}", obj);
          // Parabolas get a second equation choice using "{equationV}", whose caption has the
          // vertex form appended so the two equation entries can be told apart.
          if (obj is ParabolaGraphObject) {
            MetricLabel label = AddMetricData(labels, CoreResourceId.PropEquation, "{equationV}", obj);
            label.Label += " y = (x - x0)² + y0";
          }
        } else if (obj is EllipseGraphObject) {
          AddMetricData(labels, CoreResourceId.MetricLength, "L = {length}", obj);
          AddMetricData(labels, CoreResourceId.PropArea, "S = {area}", obj);
        } else if (obj is ArcGraphObject) {
          ArcGraphObject arc = obj as ArcGraphObject;
          // A plain arc offers its length, while a sector offers its area instead; both offer
          // angle and radius.
          if (!arc.IsSector) {
            AddMetricData(labels, CoreResourceId.MetricLength, "L = {length}", obj);
          }
          AddMetricData(labels, CoreResourceId.MetricAngle, "{angle}", obj);
          AddMetricData(labels, CoreResourceId.MetricRadius, "R = {radius}", obj);
          if (arc.IsSector) {
            AddMetricData(labels, CoreResourceId.PropArea, "S = {area}", obj);
          }
        } else if (obj is AngleGraphObject) {
          AddMetricData(labels, CoreResourceId.MetricAngle, "{angle}", obj);
        }
      }

      return labels;
    }

    /// <summary>
    /// Looks up the caption in CoreBundles.Text with an empty argument array, appends the entry and
    /// returns it so that the caller can adjust its Label.
    /// </summary>
    private MetricLabel AddMetricData(List <MetricLabel> labels, string id, string template, GraphObject obj) {
      MetricLabel label = new MetricLabel(ResourceManager.Instance.getString(CoreBundles.Text, id, new string[0]), template, obj);
      labels.Add(label);
      return label;
    }
  }
}
