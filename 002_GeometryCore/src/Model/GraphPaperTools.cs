/*
 * Performs editing actions on a GraphPaper: removing, duplicating, intersecting, changing a
 * polygon's vertex count and undoing. Most actions wrap their change in an UndoRedoCommand pushed
 * to the paper's UndoRedoManager. That command is filled by the paper in RemoveObject, by a
 * transformation in Duplicate, or from atoms built here. RemoveMap discards its command instead,
 * so that removal is not undoable through the manager.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;
using Geometry.Core.Controllers;
using Common.Core.UndoRedo;
using Geometry.Core.Undo;
using Geometry.Core.Model.Connections;
using Geometry.Core.Painters;
using Geometry.Core.Transformations;

namespace Geometry.Core.Model
{
	public static class GraphPaperTools
	{
		public static void RemoveObject(GraphPaper paper, GraphObject obj)
		{
			UndoRedoCommand cmd = new UndoRedoCommand();
			// The paper fills cmd with whatever atoms the removal needs before the command is
			// registered.
			paper.RemoveObject(obj, cmd);
			paper.UndoRedoManager.addCommand(cmd);
		}

		/// <summary>
		/// Removes the first image of kind Map among the layer entries and resets MetersPerUnit to
		/// 0. The loop stops after that one image.
		/// </summary>
		public static void RemoveMap(GraphPaper paper)
		{
			foreach (GraphObjectLayerEntry entry in paper.Objects)
			{
				if (entry.get_object().Type == GraphObjectType.Image)
				{
					ImageGraphObject obj = entry.get_object() as ImageGraphObject;
					if (obj.Kind == ImageKind.Map)
					{
						// This new command is never handed to the undo manager.
						paper.RemoveObject(obj, new UndoRedoCommand());
						paper.Converter.MetersPerUnit = 0;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Null objects, bisector and tangent subtypes, and the listed dependent types cannot be
		/// duplicated.
		/// </summary>
		public static bool CanDuplicate(GraphObject obj)
		{
			if (obj == null)
				return false;

			if (obj.SubType == "pbisector"
				|| obj.SubType == "tangent"
				|| obj.SubType == "angleBisector")
				return false;

			switch (obj.Type)
			{
				case GraphObjectType.RadiusLine:
				case GraphObjectType.ChordLine:
				case GraphObjectType.TextAnnotation:
				case GraphObjectType.Intersection:
				case GraphObjectType.MetricLabel:
				case GraphObjectType.PolygonLine:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Copies obj with a translation instead of moving it. The horizontal offset is one
		/// twentieth of the screen width in logical units, and the vertical offset is the same
		/// distance with its sign taken from the negated ScreenVerticalDirection. SetInputObjects
		/// may return a different list, and that list is used for Prepare and Transform before the
		/// undo command is created.
		/// </summary>
		public static void Duplicate(GraphPaper paper, GraphObject obj)
		{
			// Copy all objects
			double dx = paper.Converter.ScreenDistanceToLogical(paper.Converter.ScreenWidth / 20);

			TransformationCustomSettings customSetttings = new TransformationCustomSettings();
			customSetttings.setCopyObjects(true);

			List<GraphObject> objects = new List<GraphObject>();
			objects.Add(obj);

			TranslateTransformation tt = new TranslateTransformation();
			tt.Settings = customSetttings;
			objects = tt.SetInputObjects(paper, objects);
			tt.Prepare(objects);
			tt.Transform(paper, objects, new object[]{dx, dx * - paper.Converter.ScreenVerticalDirection});
			tt.CreateUndoRedo(paper);
		}

		/// <summary>
		/// Angle flags come from digits in the IntersectionAngles preset: "13" turns on
		/// Start1Start2 and End1Start2. The connection links the marker, each input object and any
		/// distinct top owner. It is computed before the marker joins the paper, and the command
		/// holds the add atom followed by the connection atom.
		/// </summary>
		public static void CreateIntersection(GraphPaper paper, List<GraphObject> objects)
		{
			UndoRedoCommand cmd = new UndoRedoCommand();

			IntersectionGraphObject obj = new IntersectionGraphObject();
			string angles = paper.Presets.getOption(GraphPaperPresetKey.IntersectionAngles, string.Empty);
			obj.Name = string.Empty;
			obj.AngleMarksCount = 1;
			obj.ShowEnd1End2Angle = angles.IndexOf("4") >= 0;
			obj.ShowEnd1Start2Angle = angles.IndexOf("3") >= 0;
			obj.ShowStart1End2Angle = angles.IndexOf("2") >= 0;
			obj.ShowStart1Start2Angle = angles.IndexOf("1") >= 0;
			obj.ShowCoordinates = false;
			obj.Color = paper.Presets.getOptionUint(GraphPaperPresetKey.ShapeColor, 0);

			cmd.addAtom(new AddGraphObjectAtom(paper, obj));

			IntersectionConnection connection = new IntersectionConnection();
			connection.AddObject(obj);
			foreach(GraphObject line in objects)
				connection.AddObject(line);
			foreach(GraphObject line in objects)
				if (line.TopOwner != null && line.TopOwner != line)
					connection.AddObject(line.TopOwner);
			connection.RecalcMetrics();
			connection.Recalc(null);

			cmd.addAtom(new CreateGraphConnectionAtom(connection));

			paper.AddObject(obj);
			paper.UndoRedoManager.addCommand(cmd);
		}

		public static void ChangeVertexCount(GraphPaper paper, RegularPolygonGraphObject polygon, int count)
		{
			// Counts outside 3..50 are ignored without any message.
			if (count < 3 || count > 50)
				return;

			// The atom is built and the command is registered before the polygon changes.
			ChangeVertexCountAtom atom = new ChangeVertexCountAtom(paper, polygon, count);
			UndoRedoCommand cmd = new UndoRedoCommand();
			cmd.addAtom(atom);
			paper.UndoRedoManager.addCommand(cmd);

			polygon.VertexCount = count;
			polygon.CommitChanges();
			ChangeVertexCountAtom.rebuildPolygonLabels(polygon, paper);
			paper.InvalidateObject(polygon);
			// Stores the count in the presets.
			paper.Presets.setOption(GraphPaperPresetKey.PolygonVertexCount, count);
		}

		/// <summary>
		/// While a creation tool is active, Undo only returns to the default instrument and leaves
		/// the undo history untouched.
		/// </summary>
		public static void Undo(GraphPaper paper)
		{
			if (paper.Instruments.IsCreationToolActive)
			{
				paper.Instruments.DefaultInstrument();
				return;
			}

			paper.UndoRedoManager.undo();
			paper.Instruments.ResetActive();
		}
	}
}
