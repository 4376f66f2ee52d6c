// Stand-in for Android.Graphics.Matrix of Mono.Android: a 3x3 transform held as an SKMatrix.
using SkiaSharp;

namespace Android.Graphics
{
	public class Matrix : Java.Lang.Object
	{
		public Matrix() { Native = SKMatrix.Identity; }

		internal SKMatrix Native { get; set; }

		public void SetTranslate(float dx, float dy) { Native = SKMatrix.CreateTranslation(dx, dy); }

		// Post: the new transform applies after the current one.
		public bool PostScale(float sx, float sy)
		{
			Native = Native.PostConcat(SKMatrix.CreateScale(sx, sy));
			return true;
		}

		public bool PostTranslate(float dx, float dy)
		{
			Native = Native.PostConcat(SKMatrix.CreateTranslation(dx, dy));
			return true;
		}

		/// <summary>Maps x,y pairs in place.</summary>
		public void MapPoints(float[] pts)
		{
			SKMatrix m = Native;
			for (int i = 0; i + 1 < pts.Length; i += 2)
			{
				SKPoint p = m.MapPoint(pts[i], pts[i + 1]);
				pts[i] = p.X;
				pts[i + 1] = p.Y;
			}
		}
	}
}
