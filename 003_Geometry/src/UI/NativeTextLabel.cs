/*
 * Keeps a label's text and style, and lazily caches the text with special symbols unescaped. It
 * also tracks whether the stored measured size is still valid: assigning MeasuredSize marks the
 * label measured, and changing the text or certain style fields clears that mark.
 */
using Geometry.Core.Formatters;
using Common.Core.UI;

namespace Geometry.UI
{
	public class NativeTextLabel : ITextLabel
	{		
		private Common.Core.UI.TextLabelStyle _style;
		private string _text;
		private string _formatted;
		private Common.Core.UI.Size _measuredSize = new Common.Core.UI.Size(0, 0);

		public NativeTextLabel ()
		{
			Style = new Common.Core.UI.TextLabelStyle(0, Common.Core.UI.FontWeight.Normal, Common.Core.UI.FontStyle.Normal, Common.Core.UI.FontDecoration.None, 1.0);
			Text = string.Empty;
			MeasuredSize = new Common.Core.UI.Size(1, 1);
			// Assigning MeasuredSize sets IsMeasured to true, so it is reset here afterwards.
			IsMeasured = false;
		}

		#region ITextLabel implementation

		public Common.Core.UI.TextLabelStyle Style
		{
			get
			{
				return _style;
			}
			set
			{
				// A measurement survives a style change only if size factor, weight and font style
				// all match; other style fields do not invalidate it.
				if(IsMeasured) {
					IsMeasured = _style != null && _style.SizeFactor == value.SizeFactor 
						&& _style.FontWeight == value.FontWeight && _style.FontStyle == value.FontStyle;
				}
				_style = value;
			}
		}

		public string Text {
			get {
				return _text;
			}
			set {
				if(_text != value) {
					IsMeasured = false;
					_text = value;
					// Dropping the cached formatted text makes FormattedText compute it again.
					_formatted = null;
				}
			}
		}

		public string FormattedText {
			get {
				if(_formatted == null) {
					_formatted = FormatterUtil.UnescapeSpecialSymbols(_text);
				}
				return _formatted;
			}
		}

		public object NativeText {
			get {
				return null;
			}
		}

		public Common.Core.UI.Size MeasuredSize {
			get {
				return _measuredSize;
			}
			set {
				// Copies the values into the existing size object.
				_measuredSize.Width = value.Width;
				_measuredSize.Height = value.Height;
				IsMeasured = true;
			}
		}

		public bool IsMeasured {
			get;
			private set;
		}

		#endregion
	}
}
