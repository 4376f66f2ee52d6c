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
	}
}
