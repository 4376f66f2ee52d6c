// Part of the stand-in host: the plain look of the stand-in's widgets (colours, a framed box,
// check marks).
using System;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Host
{
	public static class Theme
	{
		public static readonly Color Text = Color.Argb(255, 33, 33, 33);
		public static readonly Color Hint = Color.Argb(255, 117, 117, 117);
		public static readonly Color Disabled = Color.Argb(255, 170, 170, 170);
		public static readonly Color Button = Color.Argb(255, 230, 230, 230);
		public static readonly Color Field = Color.Argb(255, 255, 255, 255);
		public static readonly Color Border = Color.Argb(255, 170, 170, 170);
		public static readonly Color Accent = Color.Argb(255, 0, 121, 180);
		public static readonly Color Bar = Color.Argb(255, 245, 245, 245);
		public static readonly Color Window = Color.Argb(255, 255, 255, 255);

		/// <summary>The outline of a button, whatever its background.</summary>
		public static void DrawFrame(Canvas canvas, Android.Views.View view)
		{
			var p = new Paint { StrokeWidth = 1, Color = view.Enabled ? Border : Disabled };
			p.SetStyle(Paint.Style.Stroke);
			canvas.DrawRect(0.5f, 0.5f, view.Width - 0.5f, view.Height - 0.5f, p);
		}

		/// <summary>A check box (or a radio circle) whose left edge is at x, centred on y.</summary>
		public static void DrawMark(Canvas canvas, float x, float y, float size, bool round, bool isChecked)
		{
			var p = new Paint { AntiAlias = true, StrokeWidth = Math.Max(1, size / 8) };
			p.SetStyle(Paint.Style.Stroke);
			p.Color = isChecked ? Accent : Border;
			float r = size * 0.55f, cx = x + r, cy = y;
			if (round) canvas.DrawCircle(cx, cy, r, p);
			else canvas.DrawRect(cx - r, cy - r, cx + r, cy + r, p);
			if (!isChecked) return;
			p.SetStyle(Paint.Style.Fill);
			if (round) canvas.DrawCircle(cx, cy, r * 0.5f, p);
			else canvas.DrawRect(cx - r * 0.55f, cy - r * 0.55f, cx + r * 0.55f, cy + r * 0.55f, p);
		}
	}

	/// <summary>A box filled with one colour inside a one-pixel border.</summary>
	public class FrameDrawable : Drawable
	{
		readonly Color _fill, _border;

		public FrameDrawable(Color fill, Color border) { _fill = fill; _border = border; }

		public override void Draw(Canvas canvas)
		{
			var b = Bounds;
			var p = MakePaint();
			var fill = _fill;
			fill.A = (byte)(fill.A * Alpha / 255);
			p.Color = fill;
			canvas.DrawRect(b.Left, b.Top, b.Right, b.Bottom, p);
			p.SetStyle(Paint.Style.Stroke);
			p.StrokeWidth = 1;
			p.Color = _border;
			canvas.DrawRect(b.Left + 0.5f, b.Top + 0.5f, b.Right - 0.5f, b.Bottom - 0.5f, p);
		}
	}
}
