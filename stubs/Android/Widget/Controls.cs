// Stand-in for Android.Widget's ProgressBar, SeekBar and NumberPicker of Mono.Android: drawn
// plainly, a bar and a knob, or "-  value  +"; a drag or a tap sets the value.
using System;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class ProgressBar : View
	{
		int _max = 100, _progress;

		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : this(context) { }

		public int Max { get { return _max; } set { _max = Math.Max(0, value); Progress = _progress; } }

		public int Progress
		{
			get { return _progress; }
			set
			{
				var v = Math.Max(0, Math.Min(_max, value));
				if (v == _progress) return;
				_progress = v;
				Invalidate();
				OnProgressChanged(false);
			}
		}

		internal virtual void OnProgressChanged(bool fromUser) { }

		internal override void ApplyAttributes(AttributeSet a)
		{
			base.ApplyAttributes(a);
			if (a.Int("max") != null) Max = a.Int("max").Value;
			if (a.Int("progress") != null) Progress = a.Int("progress").Value;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetContentSize((int)(200 * Resources.DisplayMetrics.Density), (int)(32 * Resources.DisplayMetrics.Density), widthMeasureSpec, heightMeasureSpec);
		}

		internal float TrackLeft { get { return PaddingLeft + 12 * Resources.DisplayMetrics.Density; } }
		internal float TrackRight { get { return Width - PaddingRight - 12 * Resources.DisplayMetrics.Density; } }

		protected override void OnDraw(Canvas canvas)
		{
			float y = Height / 2f, x = TrackLeft + (TrackRight - TrackLeft) * (_max == 0 ? 0 : (float)_progress / _max);
			var p = new Paint { AntiAlias = true, StrokeWidth = 4 * Resources.DisplayMetrics.Density };
			p.Color = Theme.Border;
			canvas.DrawLine(TrackLeft, y, TrackRight, y, p);
			p.Color = Theme.Accent;
			canvas.DrawLine(TrackLeft, y, x, y, p);
			DrawKnob(canvas, x, y);
		}

		internal virtual void DrawKnob(Canvas canvas, float x, float y) { }
	}

	public abstract class AbsSeekBar : ProgressBar
	{
		protected AbsSeekBar(Context context) : base(context) { Clickable = true; }
	}

	public class SeekBar : AbsSeekBar
	{
		public SeekBar(Context context) : base(context) { }
		public SeekBar(Context context, IAttributeSet attrs) : this(context) { }

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
			public SeekBar SeekBar { get; private set; }
			public int Progress { get; private set; }
			public bool FromUser { get; private set; }
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		bool _fromUser;

		internal override void OnProgressChanged(bool fromUser)
		{
			if (ProgressChanged != null) ProgressChanged(this, new ProgressChangedEventArgs(this, Progress, _fromUser));
		}

		internal override void DrawKnob(Canvas canvas, float x, float y)
		{
			var p = new Paint { AntiAlias = true, Color = Theme.Accent };
			canvas.DrawCircle(x, y, 8 * Resources.DisplayMetrics.Density, p);
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			// A disabled bar still consumes the touch and reports true here, whereas Android's
			// AbsSeekBar returns false from OnTouchEvent when it is disabled.
			if (!Enabled) return true;
			if (e.ActionMasked == MotionEventActions.Down || e.ActionMasked == MotionEventActions.Move || e.ActionMasked == MotionEventActions.Up)
			{
				var f = (e.GetX() - TrackLeft) / Math.Max(1, TrackRight - TrackLeft);
				_fromUser = true;
				Progress = (int)Math.Round(Math.Max(0, Math.Min(1, f)) * Max);
				_fromUser = false;
			}
			return true;
		}
	}

	public class NumberPicker : LinearLayout
	{
		int _min, _max, _value;
		readonly Paint _paint = new Paint { AntiAlias = true };

		public NumberPicker(Context context) : base(context)
		{
			_paint.TextSize = 18 * context.Resources.DisplayMetrics.ScaledDensity;
			Clickable = true;
		}

		public NumberPicker(Context context, IAttributeSet attrs) : this(context) { }

		/// <summary>
		/// Negative limits are accepted here, while Android's NumberPicker throws an exception when
		/// MinValue or MaxValue is set below zero.
		/// </summary>
		public int MinValue { get { return _min; } set { _min = value; Value = _value; } }
		public int MaxValue { get { return _max; } set { _max = value; Value = _value; } }
		public bool WrapSelectorWheel { get; set; }

		public int Value
		{
			get { return _value; }
			set
			{
				var v = Math.Max(_min, Math.Min(_max, value));
				if (v == _value) return;
				_value = v;
				Invalidate();
			}
		}

		internal override string VisibleText { get { return _value.ToString(); } }

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var d = Resources.DisplayMetrics.Density;
			SetContentSize((int)(160 * d), (int)(48 * d), widthMeasureSpec, heightMeasureSpec);
		}

		protected override void OnDraw(Canvas canvas)
		{
			float third = Width / 3f, y = Height / 2f - (_paint.Ascent() + _paint.Descent()) / 2;
			var box = new Paint { Color = Theme.Button };
			canvas.DrawRect(0, 0, third, Height, box);
			canvas.DrawRect(2 * third, 0, Width, Height, box);
			_paint.Color = Theme.Text;
			foreach (var t in new[] { Tuple.Create("-", third / 2), Tuple.Create(_value.ToString(), Width / 2f), Tuple.Create("+", 2.5f * third) })
				canvas.DrawText(t.Item1, t.Item2 - _paint.MeasureText(t.Item1) / 2, y, _paint);
		}

		public override bool DispatchTouchEvent(MotionEvent e) { return OnTouchEvent(e); }

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.ActionMasked == MotionEventActions.Up && Enabled)
			{
				int step = e.GetX() < Width / 3f ? -1 : e.GetX() > 2 * Width / 3f ? 1 : 0;
				if (step != 0)
				{
					var v = _value + step;
					if (WrapSelectorWheel && v > _max) v = _min;
					if (WrapSelectorWheel && v < _min) v = _max;
					// A tap changes the value without any notification, whereas Android's
					// NumberPicker raises its value-change event when the user changes the value.
					Value = v;
				}
			}
			return true;
		}
	}
}
