// Stand-in for Android.Graphics.PorterDuff, ColorFilter and PorterDuffColorFilter of Mono.Android: Skia blend modes.
using SkiaSharp;

namespace Android.Graphics
{
	public class PorterDuff : Java.Lang.Object
	{
		public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Darken, Lighten, Multiply, Screen, Add, Overlay }

		internal static SKBlendMode ToSK(Mode mode)
		{
			switch (mode)
			{
				case Mode.Clear: return SKBlendMode.Clear;
				case Mode.Src: return SKBlendMode.Src;
				case Mode.Dst: return SKBlendMode.Dst;
				case Mode.DstOver: return SKBlendMode.DstOver;
				case Mode.SrcIn: return SKBlendMode.SrcIn;
				case Mode.DstIn: return SKBlendMode.DstIn;
				case Mode.SrcOut: return SKBlendMode.SrcOut;
				case Mode.DstOut: return SKBlendMode.DstOut;
				case Mode.SrcAtop: return SKBlendMode.SrcATop;
				case Mode.DstAtop: return SKBlendMode.DstATop;
				case Mode.Xor: return SKBlendMode.Xor;
				case Mode.Darken: return SKBlendMode.Darken;
				case Mode.Lighten: return SKBlendMode.Lighten;
				// Android's MULTIPLY is [Sa * Da, Sc * Dc], which Skia calls Modulate.
				case Mode.Multiply: return SKBlendMode.Modulate;
				case Mode.Screen: return SKBlendMode.Screen;
				case Mode.Add: return SKBlendMode.Plus;
				case Mode.Overlay: return SKBlendMode.Overlay;
				default: return SKBlendMode.SrcOver;
			}
		}
	}

	public class ColorFilter : Java.Lang.Object
	{
		internal SKColorFilter Native { get; set; }
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
		{
			Native = SKColorFilter.CreateBlendMode(color.ToSK(), PorterDuff.ToSK(mode));
		}
	}
}
