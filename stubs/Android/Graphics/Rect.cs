// Stand-in for Android.Graphics.Rect and RectF of Mono.Android: rectangles with public edge fields.
using SkiaSharp;

namespace Android.Graphics
{
	/// <summary>
	/// Neither Rect nor RectF overrides Equals here, so two rectangles with the same edges are not
	/// equal. Android's equals compares the four edges.
	/// </summary>
	public sealed class Rect : Java.Lang.Object
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public Rect() { }
		public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }

		public int Width() { return Right - Left; }
		public int Height() { return Bottom - Top; }
		public int CenterX() { return (Left + Right) >> 1; }
		public int CenterY() { return (Top + Bottom) >> 1; }

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public void SetEmpty() { Left = Top = Right = Bottom = 0; }

		public bool Contains(int x, int y)
		{
			return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
		}

		public override string ToString() { return "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")"; }

		internal SKRect ToSK() { return new SKRect(Left, Top, Right, Bottom); }
	}

	public class RectF : Java.Lang.Object
	{
		public float Left;
		public float Top;
		public float Right;
		public float Bottom;

		public RectF() { }
		public RectF(float left, float top, float right, float bottom) { Set(left, top, right, bottom); }

		public float Width() { return Right - Left; }
		public float Height() { return Bottom - Top; }

		public void Set(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public void SetEmpty() { Left = Top = Right = Bottom = 0; }

		public override string ToString() { return "RectF(" + Left + ", " + Top + ", " + Right + ", " + Bottom + ")"; }

		internal SKRect ToSK() { return new SKRect(Left, Top, Right, Bottom); }
	}
}
