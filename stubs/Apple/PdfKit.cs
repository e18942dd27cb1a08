// Stand-in for Apple's PdfKit (.NET for macOS shape), for running on Linux: a PDF document of
// image pages, written through SkiaSharp's PDF backend.
using System.Collections.Generic;
using AppKit;
using SkiaSharp;

namespace PdfKit
{
	public class PdfPage
	{
		internal readonly NSImage image;
		public PdfPage(NSImage image) { this.image = image; }
	}

	public class PdfDocument
	{
		readonly List<PdfPage> pages = new List<PdfPage>();

		/// <summary>No such call on the Mac binding; kept as a no-op for the caller.</summary>
		public void Init() { }

		public void InsertPage(PdfPage page, nint index) { pages.Insert((int)index, page); }

		/// <summary>One PDF page per image page, sized to the image's Size in points.</summary>
		public bool Write(string path)
		{
			using var doc = SKDocument.CreatePdf(path);
			foreach (var page in pages) {
				var size = page.image.Size;
				var canvas = doc.BeginPage((float)size.Width, (float)size.Height);
				canvas.DrawImage(page.image.CGImage.image, new SKRect(0, 0, (float)size.Width, (float)size.Height), new SKSamplingOptions(SKFilterMode.Linear));
				doc.EndPage();
			}
			doc.Close();
			return true;
		}
	}
}
