// Stand-in for Android.Graphics.Bitmap and BitmapFactory of Mono.Android: pixels held in an SKBitmap.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public sealed class Bitmap : Java.Lang.Object
	{
		// Every config is held as 32-bit premultiplied colour.
		public enum Config { Alpha8, Rgb565, Argb4444, Argb8888 }

		public enum CompressFormat { Jpeg, Png, Webp }

		internal Bitmap(SKBitmap native) { Native = native; }

		internal SKBitmap Native { get; private set; }

		public int Width { get { return Native.Width; } }
		public int Height { get { return Native.Height; } }

		internal static SKImageInfo Info(int width, int height)
		{
			return new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
		}

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("width and height must be > 0");
			SKBitmap native = new SKBitmap(Info(width, height));
			native.Erase(SKColors.Transparent);
			return new Bitmap(native);
		}

		/// <summary>Returns src itself when the size is unchanged, as Android does.</summary>
		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			if (src.Width == dstWidth && src.Height == dstHeight)
				return src;
			if (dstWidth <= 0 || dstHeight <= 0)
				throw new ArgumentException("width and height must be > 0");
			SKBitmap native = new SKBitmap(Info(dstWidth, dstHeight));
			src.Native.ScalePixels(native, new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest));
			return new Bitmap(native);
		}

		/// <summary>Writes the pixels as a PNG, JPEG or WebP file; quality (0..100) applies to the lossy formats.</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			SKEncodedImageFormat skFormat = format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg
				: format == CompressFormat.Webp ? SKEncodedImageFormat.Webp : SKEncodedImageFormat.Png;
			using (SKData data = Native.Encode(skFormat, Math.Max(0, Math.Min(100, quality))))
			{
				if (data == null)
					return false;
				data.SaveTo(stream);
				return true;
			}
		}

		// An image over the bitmap's own pixels (no copy; the image keeps the bitmap alive), or with copy
		// a snapshot, for recordings that are played back after the pixels may have changed.
		internal SKImage ToImage(bool copy)
		{
			using (SKPixmap pixmap = Native.PeekPixels())
			{
				if (copy)
					return SKImage.FromPixelCopy(pixmap);
				return SKImage.FromPixels(pixmap, (pixels, context) => GC.KeepAlive(context), this);
			}
		}
	}

	public class BitmapFactory : Java.Lang.Object
	{
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			if (data == null || offset < 0 || length <= 0 || offset + length > data.Length)
				return null;
			using (SKData skData = SKData.CreateCopy(new ReadOnlySpan<byte>(data, offset, length)))
			{
				return Decode(skData);
			}
		}

		public static Bitmap DecodeStream(Stream stream)
		{
			if (stream == null)
				return null;
			MemoryStream copy = new MemoryStream();
			stream.CopyTo(copy);
			byte[] bytes = copy.ToArray();
			return DecodeByteArray(bytes, 0, bytes.Length);
		}

		public static Bitmap DecodeFile(string pathName)
		{
			if (pathName == null || !File.Exists(pathName))
				return null;
			byte[] bytes = File.ReadAllBytes(pathName);
			return DecodeByteArray(bytes, 0, bytes.Length);
		}

		// Null for data that is not an image, as on Android.
		static Bitmap Decode(SKData data)
		{
			using (SKCodec codec = SKCodec.Create(data))
			{
				if (codec == null)
					return null;
				SKBitmap native = SKBitmap.Decode(codec, Bitmap.Info(codec.Info.Width, codec.Info.Height));
				return native == null ? null : new Bitmap(native);
			}
		}
	}
}
