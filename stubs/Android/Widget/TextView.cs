// Stand-in for Android.Widget's text views of Mono.Android (TextView, Button, EditText,
// CheckedTextView, CompoundButton, Switch, CheckBox, RadioButton): they draw themselves plainly,
// a box, a mark and their text.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public interface ICheckable
	{
		bool Checked { get; set; }
		void Toggle();
	}

	public class TextView : View
	{
		string _text = string.Empty;
		readonly Paint _paint = new Paint { AntiAlias = true };
		Color _textColor = Theme.Text;
		int _lines;

		public TextView(Context context) : base(context)
		{
			_paint.TextSize = 14 * context.Resources.DisplayMetrics.ScaledDensity;
			Gravity = GravityFlags.Top | GravityFlags.Left;
		}

		/// <summary>
		/// The attribute set is ignored in this stub, unlike Android, where these constructors
		/// apply it.
		/// </summary>
		public TextView(Context context, IAttributeSet attrs) : this(context) { }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		public virtual string Text
		{
			get { return _text; }
			set { _text = value ?? string.Empty; RequestLayout(); Invalidate(); }
		}

		public string Hint { get; set; }
		public GravityFlags Gravity { get; set; }
		public float TextSize { get { return _paint.TextSize; } set { _paint.TextSize = value; RequestLayout(); } }
		public Typeface Typeface { set { _paint.SetTypeface(value); } }

		public void SetText(int resId) { Text = Resources.GetString(resId); }
		public void SetTextColor(Color color) { _textColor = color; Invalidate(); }
		public void SetLines(int lines) { _lines = lines; RequestLayout(); }
		public void SetSingleLine(bool single) { _lines = single ? 1 : 0; }

		/// <summary>Takes the text size, colour and style of a style resource.</summary>
		public void SetTextAppearance(Context context, int resId)
		{
			var style = context.Resources.Table.Value(resId);
			if (style == null) return;
			foreach (var item in style.Elements("item"))
			{
				var name = ((string)item.Attribute("name") ?? string.Empty).Replace("android:", "");
				var value = context.Resources.Table.Resolve(item.Value.Trim());
				if (name == "textSize") TextSize = ResourceTable.Dimension(value, context.Resources.DisplayMetrics);
				else if (name == "textColor" && value.StartsWith("#")) SetTextColor(Color.ParseColor(value));
				else if (name == "textStyle") _paint.SetTypeface(Typeface.Create(null, value.Contains("bold") ? (value.Contains("italic") ? TypefaceStyle.BoldItalic : TypefaceStyle.Bold) : value.Contains("italic") ? TypefaceStyle.Italic : TypefaceStyle.Normal));
			}
		}

		internal override string VisibleText { get { return _text; } }

		internal override void ApplyAttributes(AttributeSet a)
		{
			base.ApplyAttributes(a);
			if (a.Has("text")) Text = a.String("text");
			if (a.Has("hint")) Hint = a.String("hint");
			if (a.Has("textSize")) TextSize = a.Dimension("textSize").Value;
			if (a.Color("textColor") != null) SetTextColor(a.Color("textColor").Value);
			if (a.Has("textAppearance")) SetTextAppearance(Context, a.ResourceId("textAppearance"));
			if (a.Gravity("gravity") != null) Gravity = a.Gravity("gravity").Value;
			if (a.Int("lines") != null) SetLines(a.Int("lines").Value);
			if (a.Bool("singleLine") == true) SetSingleLine(true);
			if (a.GetAttributeValue("textStyle") == "bold") _paint.SetTypeface(Typeface.Create(null, TypefaceStyle.Bold));
		}

		/// <summary>Extra room the box and mark of a subclass take beside the text.</summary>
		internal virtual int MarkWidth { get { return 0; } }

		IList<string> Lines(int width)
		{
			var shown = _text.Length == 0 && Hint != null ? Hint : _text;
			var result = new List<string>();
			foreach (var paragraph in shown.Replace('\u2028', '\n').Split('\n'))
			{
				if (width <= 0 || _paint.MeasureText(paragraph) <= width) { result.Add(paragraph); continue; }
				var line = string.Empty;
				foreach (var word in paragraph.Split(' '))
				{
					var candidate = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && _paint.MeasureText(candidate) > width) { result.Add(line); line = word; }
					else line = candidate;
				}
				result.Add(line);
			}
			return result;
		}

		float LineHeight { get { return _paint.Descent() - _paint.Ascent(); } }

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int avail = View.MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : View.MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight - MarkWidth;
			var lines = Lines(avail);
			float w = 0;
			foreach (var l in lines) w = Math.Max(w, _paint.MeasureText(l));
			int count = _lines > 0 ? _lines : Math.Max(1, lines.Count);
			SetContentSize((int)Math.Ceiling(w) + MarkWidth, (int)Math.Ceiling(count * LineHeight), widthMeasureSpec, heightMeasureSpec);
		}

		protected override void OnDraw(Canvas canvas)
		{
			int left = PaddingLeft + MarkWidth, right = Width - PaddingRight;
			var lines = Lines(right - left);
			if (_lines > 0 && lines.Count > _lines) lines = ((List<string>)lines).GetRange(0, _lines);
			float h = lines.Count * LineHeight, top;
			var vg = (int)Gravity & 0x70;
			if (vg == (int)GravityFlags.CenterVertical) top = PaddingTop + (Height - PaddingTop - PaddingBottom - h) / 2;
			else if (vg == (int)GravityFlags.Bottom) top = Height - PaddingBottom - h;
			else top = PaddingTop;
			_paint.Color = _text.Length == 0 ? Theme.Hint : (Enabled ? _textColor : Theme.Disabled);
			foreach (var line in lines)
			{
				float w = _paint.MeasureText(line), x;
				var hg = (int)Gravity & 7;
				if (hg == (int)GravityFlags.CenterHorizontal) x = left + (right - left - w) / 2;
				else if (hg == ((int)GravityFlags.Right & 7)) x = right - w;
				else x = left;
				canvas.DrawText(line, x, top - _paint.Ascent(), _paint);
				top += LineHeight;
			}
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
			int pad = (int)(8 * context.Resources.DisplayMetrics.Density);
			SetPadding(2 * pad, pad, 2 * pad, pad);
			Gravity = GravityFlags.Center;
			Background = new FrameDrawable(Theme.Button, Theme.Border);
			Clickable = true;
			SetMinimumHeight((int)(40 * context.Resources.DisplayMetrics.Density));
		}

		public Button(Context context, IAttributeSet attrs) : this(context) { }
		public Button(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			if (GetType() == typeof(Button)) Theme.DrawFrame(canvas, this);
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
			int pad = (int)(8 * context.Resources.DisplayMetrics.Density);
			SetPadding(pad, pad, pad, pad);
			Background = new FrameDrawable(Theme.Field, Theme.Border);
			Focusable = true;
			Clickable = true;
		}

		public EditText(Context context, IAttributeSet attrs) : this(context) { }
		public EditText(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		internal override void OnClicked()
		{
			Device.Focus(this);
			base.OnClicked();
		}

		/// <summary>
		/// Does nothing in this stub, unlike Android, where it moves the cursor to the index and
		/// throws when the index lies outside the text.
		/// </summary>
		public void SetSelection(int index) { }
	}

	public class CheckedTextView : TextView, ICheckable
	{
		internal enum Mark { None, Box, Radio }
		bool _checked;

		public CheckedTextView(Context context) : base(context) { }
		public CheckedTextView(Context context, IAttributeSet attrs) : this(context) { }

		internal Mark CheckMark { get; set; }

		public bool Checked { get { return _checked; } set { _checked = value; Invalidate(); } }
		public void Toggle() { Checked = !Checked; }

		internal override void ApplyAttributes(AttributeSet a)
		{
			base.ApplyAttributes(a);
			// Any checkMark value gives a plain box in this stub, unlike Android, which draws the
			// drawable it names.
			if (a.Has("checkMark")) CheckMark = Mark.Box;
			if (a.Bool("checked") == true) Checked = true;
		}

		internal override int MarkWidth { get { return CheckMark == Mark.None ? 0 : (int)(TextSize * 1.8f); } }

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			if (CheckMark != Mark.None)
				Theme.DrawMark(canvas, PaddingLeft, Height / 2f, TextSize, CheckMark == Mark.Radio, _checked);
		}
	}

	public abstract class CompoundButton : Button, ICheckable
	{
		bool _checked;

		protected CompoundButton(Context context) : base(context)
		{
			Background = null;
			Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
		}

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value) return;
				_checked = value;
				Invalidate();
				if (CheckedChange != null) CheckedChange(this, new CheckedChangeEventArgs(value));
			}
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; private set; }
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual void Toggle() { Checked = !Checked; }

		internal override void OnClicked()
		{
			Toggle();
			base.OnClicked();
		}

		internal override void ApplyAttributes(AttributeSet a)
		{
			base.ApplyAttributes(a);
			if (a.Bool("checked") == true) Checked = true;
		}

		internal override int MarkWidth { get { return (int)(TextSize * 1.8f); } }
		internal virtual bool Round { get { return false; } }

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			Theme.DrawMark(canvas, PaddingLeft, Height / 2f, TextSize, Round, _checked);
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : this(context) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : this(context) { }
		internal override bool Round { get { return true; } }
		public override void Toggle() { if (!Checked) Checked = true; }
	}

	/// <summary>
	/// Draws the same square mark as CheckBox in this stub, unlike Android, which draws a thumb on
	/// a track.
	/// </summary>
	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
		public Switch(Context context, IAttributeSet attrs) : this(context) { }
	}
}
