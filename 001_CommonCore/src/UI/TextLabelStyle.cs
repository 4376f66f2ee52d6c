/*
 * Mutable text style holding a color as an unsigned integer, a font weight, style and decoration,
 * and a size multiplier. The constructor defaults give color 0, normal weight and style, no
 * decoration and a size factor of 1.0.
 */
using Common.Core.UI;

namespace Common.Core.UI
{
	public class TextLabelStyle
	{
		public TextLabelStyle (uint color = 0x000000, FontWeight weight = FontWeight.Normal, FontStyle fontStyle = FontStyle.Normal, 
		                       FontDecoration decor = FontDecoration.None, double sizeFactor = 1.0)
		{
			this.Color = color;
			this.FontWeight = weight;
			this.FontStyle = fontStyle;
			this.FontDecoration = decor;
			this.SizeFactor = sizeFactor;
		}
		
		public FontWeight FontWeight { get; set; } 
		public FontStyle FontStyle { get; set; }
		public FontDecoration FontDecoration { get; set; }
		public double SizeFactor { get; set; }
		public uint Color { get; set; }
	}
}
