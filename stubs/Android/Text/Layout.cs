// Stand-in for Android.Text.Layout, StaticLayout and TextPaint of Mono.Android: text broken into lines and drawn through SkiaSharp.
using System;
using System.Collections.Generic;
using Android.Graphics;
using SkiaSharp;

namespace Android.Text
{
	public class TextPaint : Paint
	{
		public TextPaint() { }
		public TextPaint(Paint p) : base(p) { }
	}

	public abstract class Layout : Java.Lang.Object
	{
		public enum Alignment { AlignNormal, AlignOpposite, AlignCenter }

		internal struct Line
		{
			public string Text;
			public float Width;
			public int Baseline;
		}

		internal readonly List<Line> Lines = new List<Line>();
		internal TextPaint Paint;
		internal int LayoutWidth;
		internal Alignment Align;
		int _height;

		internal Layout() { }

		public int Height { get { return _height; } }
		internal void SetHeight(int height) { _height = height; }

		/// <summary>Draws the lines with the first line's top at 0,0.</summary>
		public void Draw(Canvas canvas)
		{
			SKFont font = Paint.Font;
			SKPaint skPaint = canvas.Sk(Paint);
			foreach (Line line in Lines)
			{
				if (line.Text.Length == 0)
					continue;
				float x = 0;
				if (Align == Alignment.AlignOpposite)
					x = LayoutWidth - line.Width;
				else if (Align == Alignment.AlignCenter)
					x = (LayoutWidth - line.Width) / 2;
				canvas.Native.DrawText(line.Text, x, line.Baseline, SKTextAlign.Left, font, skPaint);
			}
		}
	}

	public class StaticLayout : Layout
	{
		/// <summary>Breaks source at '\n' and U+2028, then at spaces (or inside a word too long for a line) so lines fit width.</summary>
		public StaticLayout(string source, TextPaint paint, int width, Layout.Alignment align, float spacingMult, float spacingAdd, bool includePad)
		{
			Paint = paint;
			LayoutWidth = width;
			Align = align;
			List<string> texts = new List<string>();
			foreach (string paragraph in (source ?? string.Empty).Split('\n', '\u2028'))
				BreakParagraph(paragraph, texts);

			// Vertical metrics as Android's FontMetricsInt: top/bottom only with includePad, on the outer lines.
			SKFontMetrics m = paint.Font.Metrics;
			int top = (int)Math.Floor(m.Top);
			int ascent = (int)Math.Round(m.Ascent);
			int descent = (int)Math.Round(m.Descent);
			int bottom = (int)Math.Ceiling(m.Bottom);
			int v = 0;
			for (int i = 0; i < texts.Count; i++)
			{
				bool last = i == texts.Count - 1;
				int above = includePad && i == 0 ? top : ascent;
				int below = includePad && last ? bottom : descent;
				int extra = 0;
				if (!last && (spacingMult != 1 || spacingAdd != 0))
				{
					double ex = (below - above) * (spacingMult - 1) + spacingAdd;
					extra = ex >= 0 ? (int)(ex + 0.5) : -(int)(-ex + 0.5);
				}
				string text = texts[i].TrimEnd(' ');
				Lines.Add(new Line { Text = text, Width = paint.MeasureText(text), Baseline = v - above });
				v += below - above + extra;
			}
			SetHeight(v);
		}

		void BreakParagraph(string paragraph, List<string> lines)
		{
			if (paragraph.Length == 0)
			{
				lines.Add(string.Empty);
				return;
			}
			int start = 0;
			while (start < paragraph.Length)
			{
				// Longest run of whole words (each with its trailing spaces) that fits.
				int end = start;
				int pos = start;
				while (pos < paragraph.Length)
				{
					int next = paragraph.IndexOf(' ', pos);
					next = next < 0 ? paragraph.Length : next;
					while (next < paragraph.Length && paragraph[next] == ' ')
						next++;
					if (Fits(paragraph, start, next))
						end = next;
					else
						break;
					pos = next;
				}
				if (end == start)
				{
					// A word wider than the line: cut it, at least one character per line.
					end = start + 1;
					while (end < paragraph.Length && Fits(paragraph, start, end + 1))
						end++;
					if (end < paragraph.Length && char.IsLowSurrogate(paragraph[end]))
						end++;
				}
				lines.Add(paragraph.Substring(start, end - start));
				start = end;
			}
		}

		bool Fits(string text, int start, int end)
		{
			return Paint.MeasureText(text.Substring(start, end - start).TrimEnd(' ')) <= LayoutWidth;
		}
	}
}
