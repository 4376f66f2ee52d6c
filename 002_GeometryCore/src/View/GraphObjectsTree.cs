/*
 * Builds a grouped list of the objects on a GraphPaper for display and gives each object a title
 * and a one-line description. Build walks paper.Objects, skips tool objects, and passes each
 * object to GetGroupFrom, which merges the line kinds into one Line group and drops labels,
 * vertices, sides and freehand drawings; the groups are then sorted by title. GetObjectTitle and
 * GetObjectInfo produce a row's text independently of grouping, and GetObjectInfo recurses into
 * the points an object is built from.
 */
using System.Collections.Generic;
using Common.Core.Resources;
using Geometry.Core.Formatters;
using Geometry.Core.Measure;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.View {
  public class GraphObjectsTree {
    /// <summary>
    /// One section of the list: the objects of one merged GraphObjectType, titled with the category
    /// name from MeasurementsBuilder.GetObjectCategory.
    /// </summary>
    public class Group {
      public Group(string title, GraphObjectType graphType) {
        Title = title;
        Objects = new List <GraphObject>();
        GraphType = graphType;
      }

      public string Title { get; set; }
      public List <GraphObject> Objects { get; private set; }
      public GraphObjectType GraphType { get; private set; }
    }

    public static List <Group> Build(GraphPaper paper) {
      Dictionary <GraphObjectType, Group> sectionMap = new Dictionary <GraphObjectType, Group>();
      // Objects keep their paper order within each group. Groups are created on the first object
      // of a kind, so kinds with no objects produce no group, and an empty paper yields an empty
      // list.
      foreach (GraphObjectLayerEntry objectEntry in paper.Objects) {
        GraphObject obj = objectEntry.get_object();
        if (obj.IsToolObject) {
          continue;
        }

        Group group = GetGroupFrom(obj, sectionMap);
        if (group != null) {
          group.Objects.Add(obj);
        }
      }

      List <Group> groups = new List <Group>(sectionMap.Values);
      // Sorting uses string.CompareTo, which is culture-sensitive; List.Sort is unstable, so two
      // groups whose titles compare equal can come out in either order.
      groups.Sort((section1, section2) => section1.Title.CompareTo(section2.Title));

      return groups;
    }

    /// <summary>
    /// Returns null for kinds kept out of the list; otherwise it finds or creates the group keyed
    /// by the merged kind. For example, a RadiusLine and a ChordLine both land in the one Line
    /// group, titled with the Line category.
    /// </summary>
    private static Group GetGroupFrom(GraphObject obj, Dictionary <GraphObjectType, Group> sectionMap) {
      GraphObjectType objKind = GraphObjectType.None;
      switch (obj.Type) {
        case GraphObjectType.Label:
        case GraphObjectType.Vertex:
        case GraphObjectType.Side:
        case GraphObjectType.Freehand:
          return null;
        case GraphObjectType.Line:
        case GraphObjectType.PolygonLine:
        case GraphObjectType.RadiusLine:
        case GraphObjectType.ChordLine:
          objKind = GraphObjectType.Line;
          break;
        default:
          objKind = obj.Type;
          break;
      }

      Group group = null;
      if (!sectionMap.TryGetValue(objKind, out group)) {
        group = new Group(MeasurementsBuilder.GetObjectCategory(objKind), objKind);
        sectionMap[objKind] = group;
      }

      return group;
    }

    /// <summary>
    /// Images get a map or image caption depending on their Kind; every other type takes its title
    /// from MeasurementsBuilder.
    /// </summary>
    public static string GetObjectTitle(GraphObject obj) {
      if (obj.Type == GraphObjectType.Image) {
        if ((obj as ImageGraphObject).Kind == ImageKind.Map) {
          return ResourceManager.Instance.getString(string.Empty, "LbMap");
        }

        return ResourceManager.Instance.getString(string.Empty, "LbImage");
      }
      
      return MeasurementsBuilder.getObjectTitle(obj);
    }

    /// <summary>
    /// The first matching type check wins, so an object that matches several listed types gets the
    /// earlier description. A line reads "start - end", a circle or arc "center -&gt; radius", an
    /// ellipse "center - major x minor", and an angle "value @ vertex". Types not listed give an
    /// empty string.
    /// </summary>
    public static string GetObjectInfo(GraphObject obj) {
      string info = string.Empty;

      if (obj is PointGraphObject) {
        PointGraphObject point = obj as PointGraphObject;
        info = FormatterUtil.formatPosition(point.X, point.Y, false);
      } else if (obj is LineGraphObject) {
        LineGraphObject line = obj as LineGraphObject;
        info = GetObjectInfo(line.Start) + " - " + GetObjectInfo(line.End);
      } else if (obj is CircleGraphObject) {
        CircleGraphObject circle = obj as CircleGraphObject;
        info = GetObjectInfo(circle.Center) + " -> " + FormatterUtil.formatMetric(circle.Radius);
      } else if (obj is EllipseGraphObject) {
        EllipseGraphObject ellipse = obj as EllipseGraphObject;
        info = GetObjectInfo(ellipse.Center) + " - " + FormatterUtil.formatMetric(ellipse.MajorSemiAxis) + "x" + FormatterUtil.formatMetric(ellipse.MinorSemiAxis);
      } else if (obj is TextAnnotationGraphObject) {
        TextAnnotationGraphObject annotation = obj as TextAnnotationGraphObject;
        info = annotation.Text;
      } else if (obj is MetricLabelGraphObject) {
        MetricLabelGraphObject metrics = obj as MetricLabelGraphObject;
        info = metrics.Text;
      } else if (obj is ArcGraphObject) {
        ArcGraphObject circle = obj as ArcGraphObject;
        info = GetObjectInfo(circle.Center) + " -> " + FormatterUtil.formatMetric(circle.Radius);
      } else if (obj is PlaneCurveGraphObject) {
        PlaneCurveGraphObject curve = obj as PlaneCurveGraphObject;
        info = FormatterUtil.formatCurveEquation(curve);
      } else if (obj is AngleGraphObject) {
        AngleGraphObject angle = obj as AngleGraphObject;
        info = FormatterUtil.formatAngle(angle.AngleValue) + " @ " + GetObjectInfo(angle.AnglePoint);
      } else if (obj is PolygonGraphObject) {
        PolygonGraphObject polygon = obj as PolygonGraphObject;
        // Writes the separator before every vertex except the first, so a triangle with vertices
        // (0,0), (3,0) and (0,4) yields three formatted positions joined by two " - ".
        for (int i = 0; i < polygon.VertexCount; ++i) {
          if (i > 0) {
            info += " - ";
          }
          info += GetObjectInfo(polygon.Vertices[i]);
        }
      }

      return info;
    }
  }
}
