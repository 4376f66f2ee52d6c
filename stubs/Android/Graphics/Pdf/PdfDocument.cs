// Stand-in for Android.Graphics.Pdf.PdfDocument of Mono.Android: pages recorded as SKPictures, written through Skia's PDF backend.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace Android.Graphics.Pdf
{
	public class PdfDocument : Java.Lang.Object
	{
		readonly List<Page> _pages = new List<Page>();
		Page _current;
		bool _closed;

		public PdfDocument() { }

		public Page StartPage(PageInfo pageInfo)
		{
			// Mono.Android raises Java.Lang.IllegalStateException for these cases, but this stub
			// throws InvalidOperationException, so a catch clause for the Java type does not see
			// it.
			if (_closed || _current != null)
				throw new InvalidOperationException(_closed ? "document is closed" : "current page not finished");
			_current = new Page(pageInfo);
			return _current;
		}

		public void FinishPage(Page page)
		{
			if (page == null || page != _current)
				throw new InvalidOperationException("invalid page");
			page.Finish();
			_pages.Add(page);
			_current = null;
		}

		/// <summary>Writes every finished page; the stream is left open.</summary>
		public void WriteTo(Stream output)
		{
			if (_closed || _current != null)
				throw new InvalidOperationException(_closed ? "document is closed" : "current page not finished");
			using (SKManagedWStream wstream = new SKManagedWStream(output, false))
			{
				using (SKDocument document = SKDocument.CreatePdf(wstream))
				{
					foreach (Page page in _pages)
					{
						SKCanvas canvas = document.BeginPage(page.Info.Width, page.Info.Height);
						canvas.DrawPicture(page.Picture);
						document.EndPage();
					}
					document.Close();
				}
				wstream.Flush();
			}
		}

		public void Close()
		{
			_closed = true;
			foreach (Page page in _pages)
				page.Picture.Dispose();
			_pages.Clear();
		}

		public sealed class Page : Java.Lang.Object
		{
			readonly SKPictureRecorder _recorder = new SKPictureRecorder();

			internal Page(PageInfo info)
			{
				Info = info;
				Canvas = new Canvas(_recorder.BeginRecording(new SKRect(0, 0, info.Width, info.Height)), info.Width, info.Height);
				Canvas.Records = true;
			}

			internal PageInfo Info { get; private set; }
			internal SKPicture Picture { get; private set; }

			public Canvas Canvas { get; private set; }

			internal void Finish()
			{
				// The recorder is left to the collector, so a stray draw on the old canvas stays harmless.
				Picture = _recorder.EndRecording();
			}
		}

		public sealed class PageInfo : Java.Lang.Object
		{
			PageInfo() { }

			// In points (1/72 inch), as on Android.
			internal int Width { get; private set; }
			/// <summary>
			/// Width, Height and Number are internal here. Mono.Android's PageInfo exposes them
			/// publicly as PageWidth, PageHeight and PageNumber.
			/// </summary>
			internal int Height { get; private set; }
			internal int Number { get; private set; }

			public sealed class Builder : Java.Lang.Object
			{
				readonly PageInfo _info = new PageInfo();

				public Builder(int pageWidth, int pageHeight, int pageNumber)
				{
					if (pageWidth <= 0 || pageHeight <= 0 || pageNumber < 0)
						throw new ArgumentException("page width and height must be > 0 and the number >= 0");
					_info.Width = pageWidth;
					_info.Height = pageHeight;
					_info.Number = pageNumber;
				}

				public PageInfo Create() { return _info; }
			}
		}
	}
}
