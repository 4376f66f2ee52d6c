/*
 * Holds app-wide state behind one lazily created instance. Setting Context installs the resource
 * manager and picks metric or imperial units from the device country. The first successful Context
 * assignment also loads the default and all theme stylesheets, scaled to the screen density.
 * ActivateTheme later swaps the active theme on a paper using the cached theme text. The premium
 * flag lives in Settings, and PremiumChanged is raised when it changes. Context must be set before
 * Styles, AllThemes, ActivateTheme or ShowPremiumRequiredAlert are used, because they read fields
 * the setter fills.
 */
using System;
using System.IO;
using System.Text;

using Environment = System.Environment;

using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.App;

using Xamarin.InAppBilling;

using Geometry.Core.Style;
using Geometry.UI.Core.Options;
using Geometry.UI.Controls;
using Geometry.Core.UI;
using Common.Core.UndoRedo;

namespace Geometry.UI.Core
{
	public class GeometryPadApp
	{
		private IMobileStyleManager _styles;
		private IMobileStyleManager _allStyles;
		/// <summary>
		/// Raw text of all themes, kept so ActivateTheme and its undo atoms can reload a theme
		/// without reading the resource again.
		/// </summary>
		private string _themesContent;
		/// <summary>
		/// Id of the theme currently applied. It starts from the "theme" setting and is updated by
		/// ActivateTheme and by undo or redo of a theme change.
		/// </summary>
		private string _themeId;	
		private Context _context;	
		/// <summary>
		/// Set only after every theme step succeeds, so a failed load is tried again the next time
		/// Context is assigned.
		/// </summary>
		private bool _themesLoaded;

		private GeometryPadApp()
		{
			PremiumFeaturesProduct = null;
		}

		public Context Context {
			get {
				return _context;
			}
			set {
				_context = value;				
				Common.Core.Resources.ResourceManager.Instance = new NativeResourceManager(_context);

				string country = Java.Util.Locale.Default.Country;
				// These three country codes get imperial units; any other code, including an empty
				// one, gets metric.
				if(country == "US" || country == "LR" || country == "MM") {
					Geometry.Core.Calc.MetricSystem.Kind =  Geometry.Core.Calc.MetricSystemKind.Imperial;
				} else {
					Geometry.Core.Calc.MetricSystem.Kind =  Geometry.Core.Calc.MetricSystemKind.Metric;
				}
				if(!_themesLoaded) {
					try
					{
						string styles = ReadAllTextFromResource (Resource.Raw.default_theme);
						string themes = ReadAllTextFromResource(Resource.Raw.all_themes);
						// Density buckets: below 200 dpi uses the 160 selector with icon ratio 1,
						// below 280 uses 240 with ratio 1.5, and anything higher uses 320 with
						// ratio 2. For example, 213 dpi falls in the 240 bucket with ratio 1.5.
						float dpi = (int)_context.Resources.DisplayMetrics.DensityDpi;
						float programmaticIconsRatio = 1f;
						if(dpi < 200) {
							MobileStyleLoader.DPISelector = 160;
						} else if(dpi < 280) {
							MobileStyleLoader.DPISelector = 240;
							programmaticIconsRatio = 1.5f;
						} else {
							MobileStyleLoader.DPISelector = 320;
							programmaticIconsRatio = 2f;
						}
						ProgrammaticIcon.Ratio = programmaticIconsRatio;
						_themeId = Settings.Instance.GetString("theme", "white");
						_styles = MobileStyleLoader.loadDefault(_themeId, styles, themes);
						_allStyles = MobileStyleLoader.loadAllThemes(themes);
						_themesContent = themes;
						_themesLoaded = true;
					} catch(Exception ex) {
						System.Console.WriteLine(ex.Message);
					}	
				}
			}
		}
		/// <summary>
		/// Reads the raw resource in 1024-byte chunks, decodes each chunk with the default encoding
		/// and appends it to the result.
		/// </summary>
		private string ReadAllTextFromResource(int id)
		{
			Stream stream = _context.Resources.OpenRawResource (id); 
			byte[] buf = new byte[1024];
			var nread = 0;						
			var curString = string.Empty;
			while ((nread = stream.Read (buf, 0, 1024)) > 0)
			{
				curString += Encoding.Default.GetString (buf, 0, nread);
			}
			stream.Close ();
			return curString;
		}

		public IMobileStyleManager Styles {
			get {
				return _styles;
			}
		}

		public IMobileStyleManager AllThemes {
			get {
				return _allStyles;
			}
		}
		public string Version {
			get {
				return "2.7.9";
			}
		}

		public string Name {
			get {
				return "Geometry Pad";
			}
		}

		public string FAQUrl {
			get {
				return "http://www.padmaker.example/geometry-pad/faq";
			}
		}

		public string DemoVideosUrl {
			get {
				return "http://www.padmaker.example/geometry-pad/demo-videos";
			}
		}

		public string About {
			get {								
				string template = "LbVersion";
				// Formats the localized "LbVersion" string with the version as its only argument,
				// using the resource manager installed by the Context setter.
				return Common.Core.Resources.ResourceManager.Instance.getString(string.Empty, template, new string[] { Version }); 
			}
		}

		public string FeedbackEmail {
			get {
				return "support@padmaker.example";
			}
		}

		public string PremiumFeaturesProductID {
			get {
				return "com.example.premium";
			}
		}

		public Product PremiumFeaturesProduct {
			get;
			set;
		}

		public IAppStore Store {
			get;
			set;
		}

		#region singleton

		private static GeometryPadApp _instance;

		public static GeometryPadApp Instance {
			get {
				// The instance is created on first access.
				if(_instance == null) {
					_instance = new GeometryPadApp();
				}
				return _instance;
			}
		}
		#endregion

		/// <summary>
		/// Does nothing when the requested theme is already active. Otherwise it reloads styles
		/// into the existing manager, then resets the paper styles and records that into one
		/// command. An undo atom is added and the command pushed to the undo stack only when colors
		/// are reset. The atom is built before _themeId is overwritten, so it captures both the old
		/// and new ids, and its Changed handler keeps _themeId in step when the change is undone or
		/// redone.
		/// </summary>
		public void ActivateTheme(GraphPaper paper, string asThemeId, bool abResetColors = true) {
			if(_themeId != asThemeId) {
				MobileStyleLoader.loadTheme(Styles, asThemeId, _themesContent);
				UndoRedoCommand command = new UndoRedoCommand();
				paper.ResetStyles(command, abResetColors);
				if(abResetColors) {
					ThemeUndoRedoAtom atom = new ThemeUndoRedoAtom(paper, _themeId, asThemeId, _styles, _themesContent);
					atom.Changed += (object sender, EventArgs e) => {
						_themeId = atom.CurrentTheme;
					};
					command.addAtom(atom);
					paper.UndoRedoManager.addCommand(command);
				}
				// Revalidates and redraws the paper so the new styles appear.
				paper.Validate(null);
				paper.InvalidateDisplayList();
				_themeId = asThemeId;
			}
		}

		public bool HasPremiumFeatures {
			get {
				return Settings.Instance.GetBool("isPremium", false);
			}
			set {
				// Writes the setting and raises PremiumChanged only when the value actually
				// changes; assigning the same value does nothing.
				bool oldValue = HasPremiumFeatures; 
				if(oldValue != value) {
					Settings.Instance.SetValue("isPremium", value);
					if(PremiumChanged != null) {
						PremiumChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public event EventHandler PremiumChanged;

		public void ShowPremiumRequiredAlert(global::Android.Content.Context context) {
			// The message text is read through the app Context, while the dialog is attached to
			// the caller's context.
			global::Android.Extra.AlertDialogFactory.Information(context, Resource.String.ActionReqPremiumTitle, _context.Resources.GetString(Resource.String.ActionReqPremiumMessage), null);
		}

		public void ShowStore(Context context) {
			// PremiumFeaturesProduct starts null from the constructor; while it is null, the user
			// sees an unavailable message instead of the store dialog.
			if(PremiumFeaturesProduct != null) {
				global::Android.App.Dialog dialog = new PremiumStoreDialog(context);
				dialog.Show();
			}
			else {
				global::Android.Extra.AlertDialogFactory.Information(context, 
					Resource.String.ActionReqPremiumTitle, 
					context.Resources.GetString(Resource.String.ActionReqPremiumUnavailableMessage), 
					null);
			}
		}

	}
}
