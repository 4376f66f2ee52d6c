/*
 * Android view that hosts a GraphPaper and stacks one NativeLayer child per graph layer, each
 * filling the view, with image views and native controls inserted among them. It turns
 * MotionEvents into a single-slot CommonTouchSequence and passes them to the one touch client it
 * holds. It also creates the platform controls, images and timers the paper asks for, renders the
 * layers to SVG, and centres the coordinate converter after the first layout.
 */
namespace Geometry.UI.Core
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.Views;
	using Android.Widget;
	using Android.Util;
	using Android.Animation;
	using Common.Core;
	using Common.Core.UI;
	using Common.Core.UndoRedo;
	using Geometry.Core.Painters;
	using Geometry.Core.Model;
	using Geometry.Core.UI;
	using Android.Extra;
	using Android.Text;

	public class GraphPaperView : RelativeLayout, INativeView, IFactory<ITextLabel>
	{
		bool _defaultScaleApplied;
		int _layerCount;
		ITouchClient _touchClient;
		/// <summary>
		/// Holds one touch slot; OnTouchEvent writes each pointer into slot 0 in turn and reports
		/// it separately.
		/// </summary>
		CommonTouchSequence _touches = new CommonTouchSequence(new CommonTouch[1]);
		/// <summary>
		/// The single CommonTouch object that every conversion fills in again, so slot 0 always
		/// holds this same instance.
		/// </summary>
		CommonTouch _touchCache = new CommonTouch(0, 0);
		Dictionary<NativeImageKind, int> _imageKindToResId = new Dictionary<NativeImageKind, int>();
		List<NativeGraphImage> _images = new List<NativeGraphImage>();
		List<NativeLayer> _layers = new List<NativeLayer>();

		public GraphPaperView (Context context) : base(context)
		{
			Create (context);

			Geometry.Core.UI.Objects.LabelObjectLayerEntry.PaddingTop = TypedValue.ApplyDimension (
				ComplexUnitType.Dip, 4f, context.Resources.DisplayMetrics);
		}

		public GraphPaperView (Context context, IAttributeSet set) : base (context, set)
		{
			Create (context);
		}

		public IGraphPaperDocumentView Document { get; set; }

		public void ScaleCenter()
		{
			// Puts the paper origin at the view centre with a scale of 100; an 800×600 view gives
			// offsets 400 and 300.
			Paper.Converter.Scale = 100;
			Paper.Converter.OffsetX = Math.Round(Width / 2.0);
			Paper.Converter.OffsetY = Math.Round(Height / 2.0);
		}


		public void Undo()
		{
			GraphPaperTools.Undo(Paper);
		}

		public void Redo()
		{
			Paper.UndoRedoManager.redo();
		}

		public bool TouchEnabled { get; set; }

		public event EventHandler TouchStart;

		public override bool OnTouchEvent (MotionEvent e)
		{
			// With touch turned off, the event goes to RelativeLayout's default handling and the
			// client sees nothing.
			if (!TouchEnabled)
				return base.OnTouchEvent (e);
			
			if (_touchClient != null) {
				_touches.ActiveTouchCount = e.PointerCount;
				// For Down, Up and Cancel only the pointer that caused the action is reported;
				// Move sets slot 0 itself, once for each pointer.
				if (e.ActionMasked != MotionEventActions.Move)
					_touches.Touches [0] = MotionEventToTouch (e);
				switch (e.ActionMasked) {
					case MotionEventActions.Down:
					case MotionEventActions.PointerDown:
						_touchClient.OnTouchDown (_touches);
						if (TouchStart != null)
							TouchStart (this, EventArgs.Empty);
						break;
					case MotionEventActions.Move:
						// Android sends one Move for all pointers, so the client receives one
						// OnTouchMove for each pointer, one after another.
						for (int ctr = 0; ctr < e.PointerCount; ctr++) {
							_touches.Touches [0] = MotionEventToTouch (e, idx: ctr);
							_touchClient.OnTouchMove (_touches);
						}
						break;
					case MotionEventActions.Up:
					case MotionEventActions.PointerUp:
					// PointerCount still includes the pointer being lifted, so it is taken off the
					// active count before the client is told.
					_touches.ActiveTouchCount--;
						_touchClient.OnTouchEnd (_touches);
						break;
					case MotionEventActions.Cancel:
						_touchClient.OnTouchCancel (_touches);
						break;
				}
				// Returning true consumes the gesture, so Android keeps sending the following
				// events of the gesture to this view.
				return true;
			} else {
				return false;
			}
		}

		private CommonTouch MotionEventToTouch (MotionEvent e)
		{
			return MotionEventToTouch (e, e.ActionIndex);
		}

		private CommonTouch MotionEventToTouch (MotionEvent e, int idx)
		{
			int id = e.GetPointerId (idx);
			CommonTouch touch = _touchCache;

			touch.X = e.GetX (idx);
			touch.Y = e.GetY (idx);  
			touch.TapCount = 1;
			switch (e.ActionMasked) {
			case MotionEventActions.Down:
			case MotionEventActions.PointerDown:
				// Only the pointer named by ActionIndex is Began or Ended; other pointers are
				// reported as Stationary.
				touch.Phase = e.ActionIndex == idx ? CommonTouchPhase.Began : CommonTouchPhase.Stationary;
				break;
			case MotionEventActions.Move:
				touch.Phase = CommonTouchPhase.Moved;
				break;
			case MotionEventActions.Up:
			case MotionEventActions.PointerUp:
				touch.Phase = e.ActionIndex == idx ? CommonTouchPhase.Ended : CommonTouchPhase.Stationary;
				break;
			case MotionEventActions.Cancel:
				touch.Phase = CommonTouchPhase.Canceled;
				break;
			}
			touch.Id = (long)id;
			return touch;
		}

		protected virtual void Create (Context context)
		{
			// Maps image kinds to drawable resources for LoadImage; kinds not listed here load as
			// null.
			_imageKindToResId [NativeImageKind.RulerHorz] = Resource.Drawable.ruler_horz;
			_imageKindToResId [NativeImageKind.RulerVert] = Resource.Drawable.ruller_vert;
			_imageKindToResId [NativeImageKind.IconHandMale] = Resource.Drawable.class_male;
			_imageKindToResId [NativeImageKind.IconHandFemale] = Resource.Drawable.class_female;
			_imageKindToResId [NativeImageKind.AddNoteImage] = Resource.Drawable.myclass_placeholder;

			TouchEnabled = true;

			Paper = new GraphPaper (this);
			Paper.UndoRedoManager = new UndoRedoManager();
			(GeometryPadApp.Instance).Context = context;
			Paper.Styles = (GeometryPadApp.Instance).Styles;

			Paper.Create (); 

			// The drawing cache is the bitmap that SaveToImage reads from.
			this.DrawingCacheEnabled = true;

			UpdateBackground ();
		}

		public void UpdateBackground ()
		{
			this.SetBackgroundColor (CanvasGraphics.GetColor (Paper.Grid.getBackgroundColor ()));
		}

		public void DrawTo (Canvas canvas)
		{
			// The cache is turned off on this view and on every layer so that Draw paints the live
			// content onto the given canvas, and it is turned back on afterwards.
			DrawingCacheEnabled = false;
			foreach (var layer in _layers){
				layer.DrawingCacheEnabled = false;
			}
			Draw (canvas);
			DrawingCacheEnabled = true;
			foreach (var layer in _layers){
				layer.DrawingCacheEnabled = true;
			}
		}

		public string RenderToSVG ()
		{
			SVGGraphics graphics = new SVGGraphics (new System.Text.StringBuilder(), "Helvetica", 11.0f);
			graphics.StartRender (Width, Height);
			var color = Paper.Grid.getBackgroundColor ();
			graphics.BeginFill (color);
			// The background is painted as a full-size filled rectangle first, then each layer is
			// rendered with forced rendering in stacking order.
			graphics.DrawRect (0, 0, Width, Height,true);
			graphics.EndFill ();

			foreach (var layer in _layers) {
				Paper.Render (graphics, ((INativeLayer)layer).Layer, true);
			}

			graphics.EndRender ();
			return graphics.Content;
		}

		protected override void OnLayout (bool changed, int l, int t, int r, int b)
		{
			base.OnLayout (changed, l, t, r, b);
			// Width and Height are only known after layout, so the default centring waits until
			// here and runs at most once, and not at all if the converter is already set up.
			if (!_defaultScaleApplied && !Paper.Converter.IsInitialized) {
				ScaleCenter ();
				_defaultScaleApplied = true;
			}
		}

		#region INativeView implementation

		public GraphPaper Paper { get; private set; }

		Size INativeView.Bounds {
			get { return new Size(Width, Height); }
		}

		IFactory<ITextLabel> INativeView.LabelFactory  {
			get { return this;}
		}

		ITextLabel IFactory<ITextLabel>.newInstance ()
		{
			return new NativeTextLabel ();
		}

		internal void InsertImage (NativeGraphImage image, GraphLayerLocation loc)
		{
			if (_images.Contains(image)) {
				RemoveView (image.View);
			} 
			int index = -1;
			switch (loc)
			{
			case GraphLayerLocation.Bottom:
				// Needs at least two layers. Bottom puts the image just beneath the first layer,
				// AboveGrid just beneath the second, and Top just above the second.
				index = IndexOfChild (_layers [0]);
				break;
			case GraphLayerLocation.AboveGrid:
				index = IndexOfChild (_layers [1]);
				break;
			case GraphLayerLocation.Top:
				index = IndexOfChild (_layers [1]) + 1;
				break;
			}
			// Any other location leaves index at -1, so the image is added to the list but never
			// to the view tree.
			if (index >= 0) {
				LayoutParams lp = new LayoutParams ((int)image.Size.Width, (int)image.Size.Height);
				lp.LeftMargin = (int)image.Position.X;
				lp.TopMargin = (int)image.Position.Y;
				AddView (image.View, index, lp);
			}
			// A repeated insert only moves the image's view, because the list keeps a single entry
			// for each image.
			if (!_images.Contains(image))
				_images.Add(image);

			foreach (var layer in _layers) {
				((INativeLayer)layer).Layer.invalidateDisplayList();
			}
		}

		internal void RemoveImage (NativeGraphImage image)
		{
			_images.Remove (image);
			RemoveView(image.View);
		}

		void INativeView.AddLayer (INativeLayer layer)
		{
			var nativeLayer = layer as NativeLayer;
			// The zero size is overridden by the four alignment rules, which stretch the layer
			// over the whole view.
			LayoutParams lp = new LayoutParams (0, 0);
			lp.AddRule (LayoutRules.AlignParentLeft);
			lp.AddRule (LayoutRules.AlignParentTop);
			lp.AddRule (LayoutRules.AlignParentRight);
			lp.AddRule (LayoutRules.AlignParentBottom);

			AddView (nativeLayer, lp);
			_layerCount++;
			_layers.Add (nativeLayer);
		}

		void INativeView.RemoveLayer (INativeLayer layer)
		{
			_layerCount--;
			var nativeLayer = layer as NativeLayer;
			_layers.Remove (nativeLayer);
			RemoveView (nativeLayer);
		}

		INativeLayer INativeView.CreateLayer()
		{
			return new NativeLayer(Context, this);
		}

		void INativeView.InvalidateProperties()
		{
		}

		void INativeView.Invalidate()
		{
			Invalidate();
		}

		void INativeView.AddTouchClient (ITouchClient client)
		{
			_touchClient = client;
		}

		void INativeView.RemoveTouchClient (ITouchClient client)
		{
			if(_touchClient == client)
				_touchClient = null;
		}

		void INativeView.AnimateScrollTo (float x, float y)
		{
			// The two offsets are animated separately over 200 ms, starting together, and each
			// update writes straight into the converter.
			var xAnimator = ValueAnimator.OfFloat ((float)Paper.Converter.OffsetX, x);
			xAnimator.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs e) => {
				Paper.Converter.OffsetX = (float)e.Animation.AnimatedValue;
			};
			var YAnimator = ValueAnimator.OfFloat ((float)Paper.Converter.OffsetY, y);
			YAnimator.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs e) => {
				Paper.Converter.OffsetY = (float)e.Animation.AnimatedValue;
			};
			xAnimator.SetDuration (200);
			YAnimator.SetDuration (200);
			xAnimator.Start ();
			YAnimator.Start ();
		}

		INativeImage INativeView.SaveToImage (float x, float y, float width, float height)
		{
			var orgDc = this.DrawingCache;
			// The region is clamped to the cached bitmap; with an 800×600 cache, x -10, y 50,
			// width 300 and height 600 give a 300×550 image starting at (0, 50).
			int iX = (int)Math.Max (x, 0);
			int iY = (int)Math.Max (y, 0);

			int dx = (int)Math.Min (width, orgDc.Width - iX);
			int dy = (int)Math.Min (height, orgDc.Height - iY);

			return new NativeImage (orgDc, iX, iY, dx, dy);
		}

		void INativeView.InvokeOnUIThread (EmptyMethodCall method)
		{
			// Expects the view's Context to be an Activity, since the call is queued with
			// RunOnUiThread.
			var activity = (Context as Activity);
			activity.RunOnUiThread (() => {
				method ();
			});
		}

		INativeControl INativeView.CreateControl (NativeControlKind kind)
		{
			switch (kind)
			{
			case NativeControlKind.Loupe:
				return new NativeLoupe(this);
			case NativeControlKind.FinishPolygonButton:{
					Button btn = CreateButton (Resource.String.ButtonDone);
					NativeButton nbtn = new NativeButton (btn);
					return nbtn;
				}
			case NativeControlKind.FlipButton:{
					Button btn = CreateButton (Resource.String.ButtonFlip);
					return new NativeButton (btn);
				}
			case NativeControlKind.VertexControl:{
					NumberEditor numEd = NumberEditor.CreateFrom (Context as Activity, Resource.Layout.number_ctrl);
					// The vertex stepper accepts values from 3 to 50.
					numEd.MinValue = 3;
					numEd.MaxValue = 50;
					AddView (numEd.Content, new RelativeLayout.LayoutParams(-2,-2));
					return new NativeStepper (numEd);
				}
			case NativeControlKind.MeasurementsView:{
					MeasurementsView view = new MeasurementsView(Context, (int)Resources.GetDimension(Resource.Dimension.measurements_margin_left));
					(ParentLayout).AddView (view, (ParentLayout).IndexOfChild(this) + 1);
					return view;
				}
			case NativeControlKind.Image:
				return new NativeGraphImage (this);
			case NativeControlKind.NumberInput:{
					// Resource id 0 makes CreateButton leave the button without text.
					Button btn = CreateButton (0);
					NativeNumberControl nbtn = new NativeNumberControl (btn, Paper.Converter);
					return nbtn;
				}
			default:
				return null;
			}
		}

		RelativeLayout ParentLayout
		{
			get { return Parent as RelativeLayout; }
		}

		private Button CreateButton(int resId)
		{
			Button btn = new Button(Context);
			if (resId != 0)
				btn.SetText(resId);
			LayoutParams lp = new RelativeLayout.LayoutParams(-2,-2);
			AddView(btn, lp);
			// Measuring with 0 specs (unspecified) gives the button its natural size before any
			// layout pass.
			btn.Measure (0, 0);
			return btn;
		}

		void INativeView.RemoveControl (INativeControl ctrl)
		{
			// Measurements views belong to the parent layout, images are also taken off the image
			// list, and every other control is expected to be a NativeControl whose View is a
			// child of this view.
			if (ctrl is INativeMeasurementsView)
				(ParentLayout).RemoveView (ctrl as MeasurementsView);

			else if(ctrl is NativeGraphImage)
				RemoveImage(ctrl as NativeGraphImage);

			else
				RemoveView ((ctrl as NativeControl).View);
		}

		INativeImage INativeView.LoadImage (NativeImageKind kind)
		{
			int resId = 0;
			// Returns null when the kind has no resource or the drawable cannot be loaded;
			// otherwise the image uses the drawable's intrinsic size.
			if (_imageKindToResId.TryGetValue (kind, out resId)) {
				Android.Graphics.Drawables.Drawable drw = Resources.GetDrawable (resId);
				if (drw != null) {
					return new NativeImage (drw, 0, 0, drw.IntrinsicWidth, drw.IntrinsicHeight);
				}
			}
			return null;
		}

		INativeTimer INativeView.CreateTimer (double timeout)
		{
			return new NativeTimer (timeout);
		}

		#endregion
	}

}
