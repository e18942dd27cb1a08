// Stand-in for Apple's CoreAnimation (.NET for macOS shape), for running on Linux: the layer
// properties a layer-backed NSView shows (background colour and contents image), drawn by the
// AppKit stand-in behind the view's own DrawRect.
using AppKit;
using CoreGraphics;

namespace CoreAnimation
{
	public class CALayer
	{
		public CGColor BackgroundColor { get; set; }
		internal NSImage contents;
		public void SetContents(NSImage image) { contents = image; }
	}

	public class CAShapeLayer : CALayer
	{
		public CGPath Path { get; set; }
		public CGPoint Position { get; set; }
		public CGColor FillColor { get; set; }
		public CGColor StrokeColor { get; set; }
		public nfloat LineWidth { get; set; }
	}
}
