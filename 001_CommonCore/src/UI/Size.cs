/*
 * Plain mutable width and height pair, both defaulting to zero.
 */
namespace Common.Core.UI {
	public class Size
	{
		public Size (double width = 0, double height = 0)
		{
			this.Width = width;
			this.Height = height;
		}
		
		public double Width { get; set; }
		public double Height { get; set; }
	}
}
