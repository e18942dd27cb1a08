// Stand-in for Apple's ImageIO (.NET for macOS shape), for running on Linux: a PNG image
// destination that writes the added image to the file URL through SkiaSharp on Close.
using System.IO;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace ImageIO
{
	public class CGImageDestinationOptions { }

	public class CGImageDestination
	{
		readonly string path;
		CGImage image;

		CGImageDestination(string path) { this.path = path; }

		/// <summary>Only PNG ("public.png") is supported; other types give null.</summary>
		public static CGImageDestination Create(NSUrl url, string typeIdentifier, int imageCount)
		{
			return typeIdentifier == MobileCoreServices.UTType.PNG ? new CGImageDestination(url.Path) : null;
		}

		public void AddImage(CGImage image, CGImageDestinationOptions options = null) { this.image = image; }

		public bool Close()
		{
			if (image == null) return false;
			using var data = image.image.Encode(SKEncodedImageFormat.Png, 100);
			File.WriteAllBytes(path, data.ToArray());
			return true;
		}
	}
}
