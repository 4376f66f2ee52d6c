/*
 * Full-size child view that draws one graph layer by pointing its own CanvasGraphics at the canvas
 * and calling Paper.Render. Invalidation turns the drawing cache off until the next OnDraw.
 * Property invalidation is deferred: OnDraw runs Paper.Validate first, then renders, and
 * ForceRender applies to one draw only.
 */
namespace Geometry.UI.Core
{
	using Android.Graphics;
	using Android.Content;
	using Android.Views;
	using Geometry.Core.Model;
	using Geometry.Core.UI;

	public class NativeLayer : View, INativeLayer
	{
		GraphPaperView _owner;
		CanvasGraphics _graphics;
		bool _invalidProperties;

		public NativeLayer(Context context, GraphPaperView owner) : base (context)
		{
			_owner = owner;
			_graphics = new CanvasGraphics ();
			// ScaledDensity also takes in the user's font scale setting, so text and dash sizes
			// follow it.
			_graphics.Density = context.Resources.DisplayMetrics.ScaledDensity;
			ForceRender = false;
		}

		#region INativeLayer implementation

		IGraphLayer INativeLayer.Layer {
			get;set;
		}

		void INativeLayer.Invalidate ()
		{
			Invalidate ();
			DrawingCacheEnabled = false;
		}

		void INativeLayer.InvalidateProperties ()
		{
			_invalidProperties = true;
			Invalidate ();
			DrawingCacheEnabled = false;
		}

		protected override void OnDraw (Canvas canvas)
		{
			base.OnDraw (canvas);
			ValidateProperties ();
			_graphics.Context = canvas;
			_graphics.UseFastRendering = _owner.Paper.UseFastRendering;
			_owner.Paper.Render (_graphics, (this as INativeLayer).Layer, ForceRender);
			// ForceRender applies to a single draw and is cleared once that draw has run.
			ForceRender = false;
			DrawingCacheEnabled = true;
		}

		public bool ForceRender { get; set;}

		public void ValidateProperties ()
		{
			if (_invalidProperties) {
				_invalidProperties = false;
				_owner.Paper.Validate ((this as INativeLayer).Layer);
			}
		}

		#endregion
	}
}
