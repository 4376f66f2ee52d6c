/*
 * Keeps a GraphPaper in step with user settings. Each known setting key maps to an action that
 * copies its value onto the paper, its presets or the global number formatting. The constructor
 * runs every action once to apply the current values, and after that Settings.Changed replays only
 * the action for the changed key. Some keys add work after their action, such as restyling
 * existing points or resetting the scale. After Dispose the controller unsubscribes and drops the
 * paper, so later changes are ignored.
 */
using System;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;
using Geometry.Core.Formatters;
using Geometry.UI.Core.Options;
using Common.Core.UndoRedo;
using static Geometry.Core.EnumFormatters;

namespace Geometry.UI.Core.Options
{
	public class GraphPaperOptionsController : IDisposable
	{
		private GraphPaper _paper;
		/// <summary>
		/// Keyed by preference key; ApplyOptionValue ignores keys that are not in the map.
		/// </summary>
		private System.Collections.Generic.Dictionary<string,Action> _actions = new System.Collections.Generic.Dictionary<string, System.Action>();
		
		public GraphPaperOptionsController(GraphPaper paper)
		{
			_paper = paper;
			// Set to false here; none of the mapped actions changes it from settings.
			_paper.AutoDeactivateTools = false;
			
			Settings.Instance.Changed += OnOptionChanged;
			_actions["showGrid"] = UpdateGridLinesVisibility;
			_actions["showAxes"] = UpdateAxesVisibility;
			_actions["assignLabels"] = UpdateLabelsMode;
			_actions["pointStyle"] = UpdatePointStyle;
			_actions["isometricDotPaper"] = UpdateIsometricDotMode;
			_actions["showIntersections"] = UpdateShowIntersections;
			_actions["lockView"] = UpdateLockView;
			_actions["useLoupe"] = UpdateUseLoupe;
			_actions["precision"] = UpdatePrecision;
			_actions["theme"] = UpdateTheme;
			
			// Applies every setting at startup; ThemeChanged raised from here has no outside
			// subscribers yet because the constructor has not returned.
			foreach(var s in _actions.Keys) 
			{
				_actions[s]();
			}
		}
		
		#region IDisposable implementation
		public void Dispose ()
		{
			Settings.Instance.Changed -= OnOptionChanged;
			_paper = null;
		}
		#endregion

		private void OnOptionChanged(object sender, OptionEventArgs e)
		{
			ApplyOptionValue(e.Option);
		}
		
		private void ApplyOptionValue(String option)
		{
			// Ignores events that arrive after Dispose.
			if (_paper == null) {
				return;
			}
			
			Action action = null;
			if (_actions.TryGetValue(option, out action)) 
			{
				action();
			}
			
			// Extra steps after the mapped action: a point style change restyles existing points,
			// switching isometric dot paper on sets the converter scale to 100, and an
			// intersections change repaints everything.
			if (option == "pointStyle") {
				ApplyPointStyle();
			} else if (option == "isometricDotPaper" && _paper.IsometricDotPaper) {
				_paper.Converter.Scale = 100.0;
			} else if (option == "showIntersections") {
				_paper.InvalidateAll();
			}
		}
		
		private void UpdateGridLinesVisibility()
		{
			_paper.ShowGrid = Settings.Instance.GetBool("showGrid", true);
		}
		
		private void UpdateAxesVisibility()
		{
			_paper.ShowAxes = Settings.Instance.GetBool("showAxes", true);
		}
		
		private void UpdateToolDeactivationMode()
		{
			_paper.AutoDeactivateTools = Settings.Instance.GetBool("autoDeactivateTools", true);
		}
		
		private void UpdateLabelsMode()
		{
			_paper.AssignLabels = Settings.Instance.GetBool("assignLabels", true);
		}
		
		private void UpdateLockView()
		{
			_paper.IsViewLocked = Settings.Instance.GetBool("lockView", false);
		}
		
		private void UpdateShowIntersections()
		{
			_paper.Presets.setOption (GraphPaperPresetKey.ShowIntersections, Settings.Instance.GetBool("showIntersections", true));
		}
		
		private void UpdatePointStyle()
		{
			_paper.Presets.setOption(GraphPaperPresetKey.PointStyle, Settings.Instance.GetString("pointStyle", "circle"));
		}
		
		private void UpdateIsometricDotMode()
		{			
			_paper.IsometricDotPaper = Settings.Instance.GetBool("isometricDotPaper", false);
		}
		
		private void UpdateUseLoupe()
		{
			// Changes only the UseLoupe bit and leaves the other controller options as they are.
			var opt = _paper.Instruments.Options;
			if (Settings.Instance.GetBool("useLoupe", true)) {
				opt |= Geometry.Core.Controllers.GraphControllerOption.UseLoupe;
			} else {
				opt &= ~Geometry.Core.Controllers.GraphControllerOption.UseLoupe;
			}
			_paper.Instruments.Options = opt;
		}
		
		public event EventHandler ThemeChanged;
		
		/// <summary>
		/// Resets the instrument before switching theme; the theme name defaults to white.
		/// </summary>
		private void UpdateTheme()
		{
			_paper.Instruments.DefaultInstrument();
			GeometryPadApp.Instance.ActivateTheme(_paper, Settings.Instance.GetString("theme", "white"), true);
			
			if (ThemeChanged != null) {
				ThemeChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Restyles the vertex parts of every non-vector object in one undo command, so a single
		/// undo restores all previous styles; parts already in the chosen style add no atom.
		/// </summary>
		private void ApplyPointStyle()
		{
			PointStyle ps = FPointStyle.FromString(Settings.Instance.GetString("pointStyle", "circle"));
			
			// ptreat style by point type - for vectors it is selected different way
			UndoRedoCommand cmd = new UndoRedoCommand();
			foreach(GraphObjectLayerEntry e in _paper.Objects) 
			{
				var o = e.get_object();
				if (o.SubType == "vector") {
					continue;
				}
				
				foreach(GraphObject part in o.Parts) 
					if (part is VertexGraphObject) 
				{
					PointGraphObject pt = part as PointGraphObject;
					if (pt.PointStyle != ps) {
						cmd.addAtom(new Geometry.Core.Undo.ChangeGraphPropertyAtom(_paper, o, part, "PointStyle", pt.PointStyle, ps));
						pt.PointStyle = ps;
					}
				} // if (part is VertexGraphObject)
			} //foreach, applied point style changed for points
			_paper.UndoRedoManager.addCommand(cmd);
			_paper.InvalidateAll();
		}
		
		/// <summary>
		/// Precision defaults to 2 and is global to FormatterUtil.
		/// </summary>
		private void UpdatePrecision()
		{
			FormatterUtil.Precision = Settings.Instance.GetInt("precision", 2);
			// enforce commit changes for all objects, because some of them may have
			// fixed text representation which depends on precision (e.g. vectors)
			foreach(GraphObjectLayerEntry e in _paper.Objects) {
				e.get_object().CommitChanges();
			}
			_paper.InvalidateAll();
		}
	}
}
