/*
 * Holds text styling flags and a size factor, defaulting to plain text at size factor 1, with
 * copy, clone and value comparison.
 */
namespace Geometry.Core.Model
{
	public class GraphTextFormat
	{
		public GraphTextFormat()
		{
			Bold = false;
			Italic = false;
			SizeFactor = 1;
			Underlined = false;
		}

		public bool Bold
		{get; set;}

		public bool Italic
		{get; set;}

		public double SizeFactor
		{get; set;}

		public bool Underlined
		{get; set;}

		public GraphTextFormat Clone()
		{
			GraphTextFormat fmt = new GraphTextFormat();
			fmt.Copy(this);
			return fmt;
		}

		public void Copy(GraphTextFormat source)
		{
			Bold = source.Bold;
			Italic = source.Italic;
			Underlined = source.Underlined;
			SizeFactor = source.SizeFactor;
		}

		/// <summary>
		/// SizeFactor is compared with exact equality, so 1.0 and a computed 0.9999999 count as
		/// different.
		/// </summary>
		public bool Compare(GraphTextFormat format)
		{
			return Bold == format.Bold
				&& Italic == format.Italic
				&& Underlined == format.Underlined
				&& SizeFactor == format.SizeFactor;
		}
	}
}
