/*
 * Declares font options and a text label contract carrying text, style, a native text object, and
 * a measured size with a flag telling whether measurement happened.
 */
namespace Common.Core.UI
{
    public enum FontWeight { 
        Normal, 
        Bold
    }
    
    public enum FontStyle { 
        Normal, 
        Italic
    }
    
    public enum FontDecoration { 
        None, 
        Underlined 
    }
    
	public interface ITextLabel
	{
        TextLabelStyle Style { get; set; }
		string Text { get; set; }
		
		Size MeasuredSize { get; set; }
		
		bool IsMeasured { get; }
		
		object NativeText { get; }
	}
}
