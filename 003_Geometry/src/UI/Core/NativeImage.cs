/*
 * Describes an image region as either a Drawable or a Bitmap, plus an X, Y origin and a width and
 * height. The default constructor leaves everything empty for the caller to fill through the
 * setters.
 */
using System;

namespace Geometry.UI.Core
{
	public class NativeImage : Geometry.Core.UI.INativeImage, IDisposable
	{
        public NativeImage(Android.Graphics.Drawables.Drawable image, int x, int y, int width, int height)
        {
            Drawable = image;
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public NativeImage(Android.Graphics.Bitmap bmp, int x, int y, int width, int height)
        {
            Bitmap = bmp;
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public NativeImage()
        {
        }

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }

        public Android.Graphics.Bitmap Bitmap { get; set; }

        public Common.Core.UI.Size Size
        {
            get
            {
                // Reads the Drawable's intrinsic size, so it needs an object built with the
                // Drawable constructor. After the Bitmap or empty constructor, Drawable is null
                // and this throws.
                return new Common.Core.UI.Size(Drawable.IntrinsicWidth, Drawable.IntrinsicHeight);
            }
        }

        public void Dispose()
        {
            // Only the Drawable is disposed; a Bitmap set on this object is left alone.
            if (Drawable != null)
                Drawable.Dispose();
        }
	}
}
