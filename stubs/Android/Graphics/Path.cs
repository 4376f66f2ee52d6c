// Stand-in for Android.Graphics.Path, PathEffect and DashPathEffect of Mono.Android: an SKPath and Skia path effects.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	public class Path : Java.Lang.Object
	{
		public enum Direction { Cw, Ccw }

		public Path() { Native = new SKPath(); }

		internal SKPath Native { get; private set; }

		static SKPathDirection ToSK(Direction dir)
		{
			return dir == Direction.Ccw ? SKPathDirection.CounterClockwise : SKPathDirection.Clockwise;
		}

		public void MoveTo(float x, float y) { Native.MoveTo(x, y); }
		public void LineTo(float x, float y) { Native.LineTo(x, y); }
		public void Close() { Native.Close(); }
		public void Reset() { Native.Reset(); }

		// Angles in degrees, clockwise from 3 o'clock, as in Skia.
		public void AddArc(RectF oval, float startAngle, float sweepAngle) { Native.AddArc(oval.ToSK(), startAngle, sweepAngle); }
		public void AddCircle(float x, float y, float radius, Direction dir) { Native.AddCircle(x, y, radius, ToSK(dir)); }
		public void AddRect(float left, float top, float right, float bottom, Direction dir) { Native.AddRect(new SKRect(left, top, right, bottom), ToSK(dir)); }
		public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { Native.AddRoundRect(rect.ToSK(), rx, ry, ToSK(dir)); }
	}

	public class PathEffect : Java.Lang.Object
	{
		internal SKPathEffect Native { get; set; }
	}

	public class DashPathEffect : PathEffect
	{
		public DashPathEffect(float[] intervals, float phase)
		{
			// Too few entries throw ArgumentException here; Android throws
			// ArrayIndexOutOfBoundsException.
			if (intervals == null || intervals.Length < 2)
				throw new ArgumentException("intervals must have at least 2 entries");
			// As on Android, an odd last entry is ignored.
			float[] even = new float[intervals.Length & ~1];
			Array.Copy(intervals, even, even.Length);
			Native = SKPathEffect.CreateDash(even, phase);
		}
	}
}
