// Stand-in for Android.Graphics.Shader and BitmapShader of Mono.Android: built into an SKShader at draw time.
using SkiaSharp;

namespace Android.Graphics
{
	public class Shader : Java.Lang.Object
	{
		public enum TileMode { Clamp, Repeat, Mirror }

		public Shader() { LocalMatrix = SKMatrix.Identity; }

		internal SKMatrix LocalMatrix { get; private set; }

		public void SetLocalMatrix(Matrix localM) { LocalMatrix = localM == null ? SKMatrix.Identity : localM.Native; }

		internal virtual SKShader CreateNative(SKSamplingOptions sampling, bool copy) { return null; }

		internal static SKShaderTileMode ToSK(TileMode mode)
		{
			switch (mode)
			{
				case TileMode.Repeat: return SKShaderTileMode.Repeat;
				case TileMode.Mirror: return SKShaderTileMode.Mirror;
				default: return SKShaderTileMode.Clamp;
			}
		}
	}

	public class BitmapShader : Shader
	{
		readonly Bitmap _bitmap;
		readonly TileMode _tileX;
		readonly TileMode _tileY;

		public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY)
		{
			_bitmap = bitmap;
			_tileX = tileX;
			_tileY = tileY;
		}

		// Made anew for each draw, so it shows the bitmap's pixels as they are then.
		internal override SKShader CreateNative(SKSamplingOptions sampling, bool copy)
		{
			using (SKImage image = _bitmap.ToImage(copy))
			{
				return image.ToShader(ToSK(_tileX), ToSK(_tileY), sampling, LocalMatrix);
			}
		}
	}
}
