// Stand-in for Apple's CoreGraphics (.NET for macOS shape), for running on Linux: geometry with
// nfloat members, and Quartz drawing done through SkiaSharp. A CGContext wraps an SKCanvas whose
// matrix is the CTM; like Quartz, a bitmap context starts with a bottom-left origin (y up), and
// DrawImage puts the image's top row at the rectangle's maximum y, so images in a flipped (y down)
// context come out upside down unless the caller flips the CTM, as on a Mac.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace CoreGraphics
{
	public struct CGPoint
	{
		public nfloat X { get; set; }
		public nfloat Y { get; set; }
		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }
		public CGPoint(float x, float y) { X = x; Y = y; }
		public override string ToString() { return $"{{X={X}, Y={Y}}}"; }
	}

	public struct CGSize
	{
		public nfloat Width { get; set; }
		public nfloat Height { get; set; }
		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
		public CGSize(float width, float height) { Width = width; Height = height; }
		public CGSize(int width, int height) { Width = width; Height = height; }
		public override string ToString() { return $"{{Width={Width}, Height={Height}}}"; }
	}

	public struct CGRect
	{
		public CGPoint Location;
		public CGSize Size { get; set; }

		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(float x, float y, float width, float height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(int x, int y, int width, int height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }

		public nfloat X { get => Location.X; set => Location.X = value; }
		public nfloat Y { get => Location.Y; set => Location.Y = value; }
		public nfloat Width { get => Size.Width; set => Size = new CGSize(value, Size.Height); }
		public nfloat Height { get => Size.Height; set => Size = new CGSize(Size.Width, value); }

		internal SKRect ToSK() { return new SKRect((float)X, (float)Y, (float)(X + Width), (float)(Y + Height)); }
		internal static CGRect FromSK(SKRect r) { return new CGRect(r.Left, r.Top, r.Width, r.Height); }
		public override string ToString() { return $"{{X={X},Y={Y},Width={Width},Height={Height}}}"; }
	}

	public struct CGAffineTransform
	{
		public nfloat A, B, C, D, Tx, Ty;

		public CGAffineTransform(nfloat a, nfloat b, nfloat c, nfloat d, nfloat tx, nfloat ty) { A = a; B = b; C = c; D = d; Tx = tx; Ty = ty; }
		public static CGAffineTransform MakeIdentity() { return new CGAffineTransform(1, 0, 0, 1, 0, 0); }

		internal SKMatrix ToSK() { return new SKMatrix((float)A, (float)C, (float)Tx, (float)B, (float)D, (float)Ty, 0, 0, 1); }
		internal static CGAffineTransform FromSK(SKMatrix m) { return new CGAffineTransform(m.ScaleX, m.SkewY, m.SkewX, m.ScaleY, m.TransX, m.TransY); }
		public override string ToString() { return $"[{A}, {B}, {C}, {D}, {Tx}, {Ty}]"; }
	}

	public enum CGPathDrawingMode { Fill, EOFill, Stroke, FillStroke, EOFillStroke }
	public enum CGLineCap { Butt, Round, Square }
	public enum CGLineJoin { Miter, Round, Bevel }
	public enum CGImageAlphaInfo : uint { None, PremultipliedLast, PremultipliedFirst, Last, First, NoneSkipLast, NoneSkipFirst, Only }
	[Flags] public enum CGGradientDrawingOptions : uint { DrawsBeforeStartLocation = 1, DrawsAfterEndLocation = 2 }

	public class CGColor
	{
		internal readonly SKColor color;
		internal CGColor(SKColor color) { this.color = color; }
		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { color = new SKColor(Byte(red), Byte(green), Byte(blue), Byte(alpha)); }
		internal static byte Byte(nfloat v) { return (byte)Math.Round(Math.Clamp((double)v, 0, 1) * 255); }
		public override string ToString() { return color.ToString(); }
	}

	public class CGColorSpace
	{
		public static CGColorSpace CreateDeviceRGB() { return new CGColorSpace(); }
		public static CGColorSpace CreateSrgb() { return new CGColorSpace(); }
	}

	public class CGGradient
	{
		internal readonly SKColor[] colors;
		public CGGradient(CGColorSpace colorspace, CGColor[] colors) { this.colors = Array.ConvertAll(colors, c => c.color); }
	}

	public class CGFont
	{
		internal readonly SKTypeface typeface;
		internal CGFont(SKTypeface typeface) { this.typeface = typeface; }
	}

	/// <summary>Pixels of an image, held as a raster SKImage.</summary>
	public class CGImage : IDisposable
	{
		internal readonly SKImage image;
		internal CGImage(SKImage image) { this.image = image; }

		public nint Width => image.Width;
		public nint Height => image.Height;
		public nint BytesPerRow => image.Width * 4;
		public void Dispose() { image.Dispose(); }
	}

	public class CGPath
	{
		internal readonly SKPath path = new SKPath();

		public void MoveToPoint(nfloat x, nfloat y) { path.MoveTo((float)x, (float)y); }
		public void AddLines(CGPoint[] points) { CGContext.Lines(path, points); }
		public void AddRect(CGRect rect) { path.AddRect(rect.ToSK()); }
		public void AddEllipseInRect(CGRect rect) { path.AddOval(rect.ToSK()); }
		public void AddRoundedRect(CGRect rect, nfloat cornerWidth, nfloat cornerHeight) { path.AddRoundRect(rect.ToSK(), (float)cornerWidth, (float)cornerHeight); }
		public void AddArc(nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise) { CGContext.Arc(path, x, y, radius, startAngle, endAngle, clockwise); }
		public void AddArcToPoint(nfloat x1, nfloat y1, nfloat x2, nfloat y2, nfloat radius) { path.ArcTo((float)x1, (float)y1, (float)x2, (float)y2, (float)radius); }
		public void CloseSubpath() { path.Close(); }
	}

	/// <summary>
	/// A Quartz context over an SKCanvas. The canvas matrix is the CTM and the canvas clip is the
	/// clip; SaveState/RestoreState save both with the colours, line and font settings. The current
	/// path is kept in user space and is not part of the saved state, as in Quartz.
	/// </summary>
	public class CGContext : IDisposable
	{
		class GState
		{
			public SKColor fill = SKColors.Black, stroke = SKColors.Black;
			public float lineWidth = 1, dashPhase;
			public float[] dash;
			public SKStrokeCap cap = SKStrokeCap.Butt;
			public SKStrokeJoin join = SKStrokeJoin.Miter;
			public SKTypeface typeface;
			public float fontSize = 12;
			public GState Clone() { return (GState)MemberwiseClone(); }
		}

		internal SKCanvas canvas;
		SKPath path = new SKPath();
		GState gs = new GState();
		readonly Stack<GState> saved = new Stack<GState>();

		internal CGContext(SKCanvas canvas) { this.canvas = canvas; }
		protected CGContext() { }

		public CGAffineTransform TextMatrix { get; set; } = CGAffineTransform.MakeIdentity();

		public void SaveState() { saved.Push(gs.Clone()); canvas.Save(); }
		public void RestoreState()
		{
			if (saved.Count == 0) return;
			gs = saved.Pop();
			canvas.Restore();
		}

		public void TranslateCTM(nfloat tx, nfloat ty) { canvas.Translate((float)tx, (float)ty); }
		public void ScaleCTM(nfloat sx, nfloat sy) { canvas.Scale((float)sx, (float)sy); }
		public void RotateCTM(nfloat angle) { canvas.RotateRadians((float)angle); }
		public CGAffineTransform GetCTM() { return CGAffineTransform.FromSK(canvas.TotalMatrix); }

		public CGRect GetClipBoundingBox()
		{
			if (!canvas.TotalMatrix.TryInvert(out var inv)) return new CGRect();
			return CGRect.FromSK(inv.MapRect(canvas.DeviceClipBounds));
		}

		public void SetFillColor(CGColor color) { gs.fill = color.color; }
		public void SetFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { gs.fill = new CGColor(red, green, blue, alpha).color; }
		public void SetStrokeColor(CGColor color) { gs.stroke = color.color; }
		public void SetLineWidth(nfloat w) { gs.lineWidth = (float)w; }
		public void SetLineCap(CGLineCap cap) { gs.cap = (SKStrokeCap)(int)cap; }
		public void SetLineJoin(CGLineJoin join) { gs.join = (SKStrokeJoin)(int)join; }

		/// <summary>An odd number of lengths is repeated, as Quartz does; none gives a solid line.</summary>
		public void SetLineDash(nfloat phase, nfloat[] lengths)
		{
			gs.dashPhase = (float)phase;
			gs.dash = null;
			if (lengths == null || lengths.Length == 0) return;
			var d = Array.ConvertAll(lengths, l => (float)l);
			gs.dash = d.Length % 2 == 0 ? d : [.. d, .. d];
		}

		internal static void Lines(SKPath p, CGPoint[] points)
		{
			if (points == null || points.Length == 0) return;
			p.MoveTo((float)points[0].X, (float)points[0].Y);
			for (int i = 1; i < points.Length; i++) p.LineTo((float)points[i].X, (float)points[i].Y);
		}

		/// <summary>
		/// Quartz arcs: angles in radians from the x axis towards the y axis; clockwise sweeps
		/// towards decreasing angles. A span of a full turn or more is a whole circle either way. A
		/// line joins the current point to the arc's start.
		/// </summary>
		internal static void Arc(SKPath p, nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise)
		{
			var oval = new SKRect((float)(x - radius), (float)(y - radius), (float)(x + radius), (float)(y + radius));
			double start = (double)startAngle, span = (double)(endAngle - startAngle);
			float startDeg = (float)(start * 180 / Math.PI);
			if (Math.Abs(span) >= 2 * Math.PI) {
				float half = clockwise ? -180 : 180;
				p.ArcTo(oval, startDeg, half, false);
				p.ArcTo(oval, startDeg + half, half, false);
				return;
			}
			double sweep = clockwise ? -(((-span) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI)) : ((span % (2 * Math.PI)) + 2 * Math.PI) % (2 * Math.PI);
			p.ArcTo(oval, startDeg, (float)(sweep * 180 / Math.PI), false);
		}

		public void MoveTo(nfloat x, nfloat y) { path.MoveTo((float)x, (float)y); }
		public void AddLineToPoint(nfloat x, nfloat y) { path.LineTo((float)x, (float)y); }
		public void AddLines(CGPoint[] points) { Lines(path, points); }
		public void AddPath(CGPath p) { path.AddPath(p.path); }
		public void AddArc(nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise) { Arc(path, x, y, radius, startAngle, endAngle, clockwise); }
		public void ClosePath() { path.Close(); }

		SKPaint Paint(bool stroke)
		{
			var paint = new SKPaint { IsAntialias = true, Color = stroke ? gs.stroke : gs.fill, Style = stroke ? SKPaintStyle.Stroke : SKPaintStyle.Fill };
			if (stroke) {
				paint.StrokeWidth = gs.lineWidth; paint.StrokeCap = gs.cap; paint.StrokeJoin = gs.join;
				if (gs.dash != null) paint.PathEffect = SKPathEffect.CreateDash(gs.dash, gs.dashPhase);
			}
			return paint;
		}

		void Fill(SKPath p, bool evenOdd)
		{
			p.FillType = evenOdd ? SKPathFillType.EvenOdd : SKPathFillType.Winding;
			using var paint = Paint(false);
			canvas.DrawPath(p, paint);
		}

		void Stroke(SKPath p)
		{
			using var paint = Paint(true);
			canvas.DrawPath(p, paint);
		}

		/// <summary>Draws the current path, then clears it.</summary>
		public void DrawPath(CGPathDrawingMode mode)
		{
			if (mode != CGPathDrawingMode.Stroke) Fill(path, mode == CGPathDrawingMode.EOFill || mode == CGPathDrawingMode.EOFillStroke);
			if (mode >= CGPathDrawingMode.Stroke) Stroke(path);
			path = new SKPath();
		}

		public void FillPath() { DrawPath(CGPathDrawingMode.Fill); }

		public void Clip()
		{
			canvas.ClipPath(path, SKClipOperation.Intersect, true);
			path = new SKPath();
		}

		public void ClipToRect(CGRect rect) { canvas.ClipRect(rect.ToSK(), SKClipOperation.Intersect, true); }

		public void ReplacePathWithStrokedPath()
		{
			using var paint = Paint(true);
			path = paint.GetFillPath(path) ?? new SKPath();
		}

		public void StrokeEllipseInRect(CGRect rect) { var p = new SKPath(); p.AddOval(rect.ToSK()); Stroke(p); }
		public void FillEllipseInRect(CGRect rect) { var p = new SKPath(); p.AddOval(rect.ToSK()); Fill(p, false); }

		/// <summary>Strokes each pair of points as its own segment; the current path is left alone.</summary>
		public void StrokeLineSegments(CGPoint[] points)
		{
			var p = new SKPath();
			for (int i = 0; i + 1 < points.Length; i += 2) Lines(p, [points[i], points[i + 1]]);
			Stroke(p);
		}

		public void DrawImage(CGRect rect, CGImage image)
		{
			if (image == null) return;
			canvas.Save();
			canvas.Translate((float)rect.X, (float)(rect.Y + rect.Height));
			canvas.Scale(1, -1);
			using var paint = new SKPaint { IsAntialias = true };
			canvas.DrawImage(image.image, new SKRect(0, 0, (float)rect.Width, (float)rect.Height), new SKSamplingOptions(SKFilterMode.Linear), paint);
			canvas.Restore();
		}

		/// <summary>Fills the clip area; with no extend options nothing is painted past the ends.</summary>
		public void DrawLinearGradient(CGGradient gradient, CGPoint startPoint, CGPoint endPoint, CGGradientDrawingOptions options)
		{
			var tile = options != 0 ? SKShaderTileMode.Clamp : SKShaderTileMode.Decal;
			using var paint = new SKPaint { IsAntialias = true, Shader = SKShader.CreateLinearGradient(
				new SKPoint((float)startPoint.X, (float)startPoint.Y), new SKPoint((float)endPoint.X, (float)endPoint.Y), gradient.colors, null, tile) };
			canvas.DrawPaint(paint);
		}

		public void SetFont(CGFont font) { gs.typeface = font?.typeface; }
		public void SetFontSize(nfloat size) { gs.fontSize = (float)size; }

		/// <summary>
		/// Draws the text in the fill colour at the text matrix's origin, glyphs upright in a y-up
		/// space (so upside down in a flipped one, as in Quartz), and moves the text position on.
		/// </summary>
		public void ShowText(string text)
		{
			using var font = new SKFont(gs.typeface ?? SKTypeface.Default, gs.fontSize);
			using var paint = Paint(false);
			var tm = TextMatrix;
			canvas.Save();
			canvas.Concat(tm.ToSK());
			canvas.Scale(1, -1);
			canvas.DrawText(text, 0, 0, SKTextAlign.Left, font, paint);
			canvas.Restore();
			float w = font.MeasureText(text);
			tm.Tx += w * tm.A; tm.Ty += w * tm.B;
			TextMatrix = tm;
		}

		/// <summary>Draws glyphs of the current font as ShowText does, with the text position set to (x, y).</summary>
		public void ShowGlyphsAtPoint(nfloat x, nfloat y, ushort[] glyphs)
		{
			using var font = new SKFont(gs.typeface ?? SKTypeface.Default, gs.fontSize);
			using var paint = Paint(false);
			var tm = TextMatrix;
			tm.Tx = x; tm.Ty = y;
			canvas.Save();
			canvas.Concat(tm.ToSK());
			canvas.Scale(1, -1);
			using var blob = SKTextBlob.Create(MemoryMarshal.AsBytes(glyphs.AsSpan()), SKTextEncoding.GlyphId, font);
			if (blob != null) canvas.DrawText(blob, 0, 0, paint);
			canvas.Restore();
		}

		public CGBitmapContext AsBitmapContext() { return this as CGBitmapContext; }

		public virtual void Dispose() { }
	}

	/// <summary>
	/// A context drawing into the caller's byte array (kept pinned), RGBA 8 bits a channel, with a
	/// bottom-left origin as in Quartz. ToImage copies the pixels.
	/// </summary>
	public class CGBitmapContext : CGContext
	{
		readonly SKBitmap bitmap = new SKBitmap();
		GCHandle pin;

		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo)
		{
			data ??= new byte[bytesPerRow * height];
			pin = GCHandle.Alloc(data, GCHandleType.Pinned);
			var alpha = bitmapInfo == CGImageAlphaInfo.PremultipliedLast ? SKAlphaType.Premul : bitmapInfo == CGImageAlphaInfo.Last ? SKAlphaType.Unpremul : SKAlphaType.Opaque;
			bitmap.InstallPixels(new SKImageInfo((int)width, (int)height, SKColorType.Rgba8888, alpha), pin.AddrOfPinnedObject(), (int)bytesPerRow);
			canvas = new SKCanvas(bitmap);
			canvas.SetMatrix(new SKMatrix(1, 0, 0, 0, -1, (float)height, 0, 0, 1));
		}

		public nint Width => bitmap.Width;
		public nint Height => bitmap.Height;

		public CGImage ToImage() { return new CGImage(SKImage.FromBitmap(bitmap)); }

		public override void Dispose()
		{
			canvas.Dispose();
			bitmap.Dispose();
			if (pin.IsAllocated) pin.Free();
		}
	}
}
