/*
 * Undo step for a theme switch that records the old and new theme names. On undo or redo it
 * reloads the chosen theme into the style manager, restyles and revalidates the paper, raises
 * Changed and saves the name under the theme setting. The constructor only records the new theme
 * as current and applies nothing.
 */
using System;
using Geometry.Core.Style;
using Geometry.Core.UI;
using Common.Core.UndoRedo;
using Geometry.UI.Core.Options;

namespace Geometry.UI.Core
{
	public class ThemeUndoRedoAtom: IUndoRedoAtom
	{
		private GraphPaper _paper;
		private string _oldTheme;
		private string _newTheme;
		private string _allThemes;
		private IMobileStyleManager _styles;
		
		public ThemeUndoRedoAtom(GraphPaper paper, string oldTheme, string newTheme, IMobileStyleManager styles, string allThemes)
		{
			_paper = paper;
			_oldTheme = oldTheme;
			_newTheme = newTheme;
			_styles = styles;
			_allThemes = allThemes;
			
			CurrentTheme = _newTheme;
		}
		
		#region IUndoRedoAtom implementation
		public void undo ()
		{
			SetTheme(_oldTheme);
		}

		public void redo ()
		{
			SetTheme(_newTheme);
		}
		
		public String CurrentTheme {get; set;}
		#endregion

		public event EventHandler Changed;
		
		private void SetTheme(string theme)
		{
			// The styles are reloaded before the paper is reset so objects pick up the new ones;
			// the setting is saved last and Settings.Changed is not raised.
			MobileStyleLoader.loadTheme(_styles, theme, _allThemes);
			
			// notify objects that their styles were changed
			_paper.ResetStyles (null, false);
			_paper.Validate(null);
			_paper.InvalidateDisplayList();
			CurrentTheme = theme;
			if (Changed != null) {
				Changed(this, EventArgs.Empty);
			}
			Settings.Instance.SetValue("theme", theme);
		}
	}
}
