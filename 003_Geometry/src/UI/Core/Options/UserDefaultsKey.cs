/*
 * Holds the string keys under which app settings are stored and read, grouped by area: documents,
 * premium state, display, tools, snapping, presets, tokens, storage, export and instruments.
 */
using System.Json;

using Geometry.Core.UI;
using Geometry.Core.FileSystem;
using Geometry.Core.Model;
using Geometry.Core.Painters;

namespace Geometry.UI.Core.Options
{
	public static class UserDefaultsKey
	{
		/// <summary>
		/// Lookups match on these string values, not on the constant names.
		/// </summary>
		public const string ActiveDocument = "activeDocument";
		public const string RecentList = "recentList";

		public const string IsPremium = "isPremium";
		public const string PremiumRestored = "premiumRestored";

		public const string ShowGrid = "showGrid";
		public const string ShowAxes = "showAxes";
		public const string ShowTips = "showTips";

		public const string Theme = "theme";

		public const string AutoDeactivateTools = "autoDeactivateTools";
		public const string AssignLabels = "assignLabels";
		public const string UseLoupe = "useLoupe";

		public const string ZoomButtons = "zoomButtons";
		public const string LockView = "lockView";

		public const string SnapToGrid = "snapToGrid";
		public const string SnapToObjects = "snapToObjects";
		public const string SnapToPerpendicular = "snapToPerpendicular";
		public const string SnapToParallel = "snapToParallel";
		public const string SnapToTangent = "snapToTangent";

		public const string ObjectPresets = "objectPresets";

		public const string AccessTokenSecret = "accessTokenSecret";
		public const string AccessTokenKey = "accessTokenKey";

		public const string ShowIntersections = "showIntersections";
		public const string PointStyle = "pointStyle";

		public const string ShowNewApps = "showNewApps";

		/// <summary>
		/// The stored key "storage" differs from the constant's name.
		/// </summary>
		public const string DefaultStorage = "storage";
		public const string DefaultExportFormat = "exportFormat";

		public const string IsometricDotPaper = "isometricDotPaper";

		public const string DocumentsConverted = "documentsConverted";

		public const string Precision = "precision";

		/// <summary>
		/// The stored key "instrumentSettings" differs from the constant's name.
		/// </summary>
		public const string InstrumentOptions = "instrumentSettings";
	}
}
