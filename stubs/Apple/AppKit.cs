// Stand-in for Apple's AppKit (.NET for macOS shape), for running on Linux: the responder chain,
// views, windows, events, images and colours the program uses, with the real class hierarchy.
// Views draw for real through SkiaSharp (see CoreGraphics): a view's coordinates have their origin
// at the bottom-left unless IsFlipped, window coordinates are bottom-left, and a window renders
// its view tree into a bitmap. The host loop and the event script are in AppKit.NSApplication.cs.
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using SkiaSharp;

namespace AppKit
{
	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlphaShiftKeyMask = 1 << 16, ShiftKeyMask = 1 << 17, ControlKeyMask = 1 << 18, AlternateKeyMask = 1 << 19,
		CommandKeyMask = 1 << 20, NumericPadKeyMask = 1 << 21, HelpKeyMask = 1 << 22, FunctionKeyMask = 1 << 23,
	}

	[Flags] public enum NSEventMask : ulong { MouseMoved = 1 << 5 }
	public delegate NSEvent LocalEventHandler(NSEvent theEvent);
	[Flags] public enum NSEventPhase : ulong { None = 0, Began = 1, Stationary = 2, Changed = 4, Ended = 8, Cancelled = 16, MayBegin = 32 }
	public enum NSKey : ulong { Return = 0x24 }
	[Flags] public enum NSWindowStyle : ulong { Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8 }
	public enum NSBackingStore : ulong { Retained, Nonretained, Buffered }
	public enum NSTextAlignment : ulong { Left = 0, Center = 1, Right = 2, Justified = 3, Natural = 4 }
	public enum NSBitmapImageFileType : ulong { Tiff, Bmp, Gif, Jpeg, Png, Jpeg2000 }

	/// <summary>A host event; the host loop builds these from the event script.</summary>
	public class NSEvent : NSObject
	{
		public NSEvent(CGPoint locationInWindow, NSEventModifierMask modifierFlags, ushort keyCode = 0, string characters = "", nint clickCount = 0, nfloat deltaY = default)
		{
			LocationInWindow = locationInWindow; ModifierFlags = modifierFlags; KeyCode = keyCode; Characters = characters; ClickCount = clickCount; DeltaY = deltaY;
		}

		public CGPoint LocationInWindow { get; }
		public NSEventModifierMask ModifierFlags { get; }
		public ushort KeyCode { get; }
		public string Characters { get; }
		public nint ClickCount { get; }
		public nfloat DeltaY { get; }
		public NSEventPhase MomentumPhase => NSEventPhase.None;
		public NSSet AllTouches => new NSSet();
		static readonly List<(NSEventMask mask, LocalEventHandler handler)> monitors = new List<(NSEventMask, LocalEventHandler)>();

		/// <summary>The handler sees each event of the mask before it is sent on; a null return drops it.</summary>
		public static NSObject AddLocalMonitorForEventsMatchingMask(NSEventMask mask, LocalEventHandler handler)
		{
			lock (monitors) monitors.Add((mask, handler));
			return new NSObject();
		}

		/// <summary>The host loop's event after the local monitors for its type: null when one dropped it.</summary>
		internal static NSEvent Monitored(NSEventMask type, NSEvent e)
		{
			(NSEventMask mask, LocalEventHandler handler)[] all;
			lock (monitors) all = monitors.ToArray();
			foreach (var m in all)
				if (e != null && (m.mask & type) != 0) e = m.handler(e);
			return e;
		}

		public override string ToString() { return $"NSEvent: loc={LocationInWindow} flags=0x{(ulong)ModifierFlags:x} keyCode={KeyCode} chars=\"{Characters}\" clicks={ClickCount} deltaY={DeltaY}"; }
	}

	/// <summary>Unhandled events go on to the next responder (superview, then window), as in AppKit.</summary>
	public class NSResponder : NSObject
	{
		public NSResponder() { }
		protected NSResponder(NativeHandle handle) : base(handle) { }

		internal virtual NSResponder NextResponder => null;

		public virtual void MouseDown(NSEvent theEvent) { NextResponder?.MouseDown(theEvent); }
		public virtual void MouseUp(NSEvent theEvent) { NextResponder?.MouseUp(theEvent); }
		public virtual void MouseMoved(NSEvent theEvent) { NextResponder?.MouseMoved(theEvent); }
		public virtual void MouseDragged(NSEvent theEvent) { NextResponder?.MouseDragged(theEvent); }
		public virtual void MouseEntered(NSEvent theEvent) { NextResponder?.MouseEntered(theEvent); }
		public virtual void MouseExited(NSEvent theEvent) { NextResponder?.MouseExited(theEvent); }
		public virtual void RightMouseDown(NSEvent theEvent) { NextResponder?.RightMouseDown(theEvent); }
		public virtual void RightMouseUp(NSEvent theEvent) { NextResponder?.RightMouseUp(theEvent); }
		public virtual void ScrollWheel(NSEvent theEvent) { NextResponder?.ScrollWheel(theEvent); }
		public virtual void KeyDown(NSEvent theEvent) { NextResponder?.KeyDown(theEvent); }
		public virtual void KeyUp(NSEvent theEvent) { NextResponder?.KeyUp(theEvent); }
		public virtual void TouchesBeganWithEvent(NSEvent theEvent) { NextResponder?.TouchesBeganWithEvent(theEvent); }
		public virtual void TouchesMovedWithEvent(NSEvent theEvent) { NextResponder?.TouchesMovedWithEvent(theEvent); }
		public virtual void BeginGestureWithEvent(NSEvent theEvent) { NextResponder?.BeginGestureWithEvent(theEvent); }
	}

	public class NSView : NSResponder
	{
		readonly List<NSView> subviews = new List<NSView>();
		internal NSWindow window;
		CALayer layer;
		string[] dragTypes = [];

		public NSView() { }
		public NSView(CGRect frameRect) { Frame = frameRect; }

		internal override NSResponder NextResponder => (NSResponder)Superview ?? window;

		public CGRect Frame { get; set; }
		public CGRect Bounds => new CGRect(0, 0, Frame.Width, Frame.Height);
		public NSView Superview { get; private set; }
		public NSView[] Subviews { get { lock (subviews) return subviews.ToArray(); } }
		public bool Hidden { get; set; }
		public virtual bool IsFlipped => false;
		public virtual nint Tag => -1;

		public bool WantsLayer { get => layer != null; set { if (value) layer ??= new CALayer(); } }
		public CALayer Layer { get => layer; set => layer = value; }

		/// <summary>Adds the view on top of its siblings, taking it from any earlier superview.</summary>
		public void AddSubview(NSView aView)
		{
			aView.RemoveFromSuperview();
			lock (subviews) subviews.Add(aView);
			aView.Superview = this;
		}

		/// <summary>Only a notification hook, called by RemoveFromSuperview; it removes nothing.</summary>
		public virtual void WillRemoveSubview(NSView subview) { }

		public void RemoveFromSuperview()
		{
			var sv = Superview;
			if (sv == null) return;
			sv.WillRemoveSubview(this);
			lock (sv.subviews) sv.subviews.Remove(this);
			Superview = null;
		}

		public virtual void DrawRect(CGRect dirtyRect) { }
		public virtual bool AcceptsFirstMouse(NSEvent theEvent) { return false; }

		public void RegisterForDraggedTypes(string[] newTypes) { dragTypes = newTypes; }
		public string[] RegisteredDragTypes() { return dragTypes; }

		/// <summary>Draws the view and its subviews now into its window, when it is in a visible chain.</summary>
		public void Display()
		{
			var m = ToWindowDevice(out var w);
			if (m != null) w.Render(this, m.Value);
		}

		public NSBitmapImageRep BitmapImageRepForCachingDisplayInRect(CGRect rect)
		{
			return new NSBitmapImageRep(new SKBitmap(Math.Max(1, (int)rect.Width), Math.Max(1, (int)rect.Height)));
		}

		/// <summary>Draws the rect of this view (in its own coordinates) and its subviews into the rep.</summary>
		public void CacheDisplay(CGRect rect, NSBitmapImageRep bitmapImageRep)
		{
			using var c = new SKCanvas(bitmapImageRep.bitmap);
			c.Clear(SKColors.Transparent);
			var m = IsFlipped ? SKMatrix.CreateTranslation(-(float)rect.X, -(float)rect.Y)
				: new SKMatrix(1, 0, -(float)rect.X, 0, -1, (float)(rect.Y + rect.Height), 0, 0, 1);
			DrawTree(c, this, m);
		}

		/// <summary>Maps this view's coordinates to its superview's (y flipped when they differ in IsFlipped).</summary>
		internal SKMatrix ToSuperview(bool superFlipped)
		{
			var f = Frame;
			return IsFlipped == superFlipped ? SKMatrix.CreateTranslation((float)f.X, (float)f.Y)
				: new SKMatrix(1, 0, (float)f.X, 0, -1, (float)(f.Y + f.Height), 0, 0, 1);
		}

		/// <summary>Maps this view's coordinates to window pixels (top-left origin); null when hidden or not in a window.</summary>
		internal SKMatrix? ToWindowDevice(out NSWindow w)
		{
			w = window;
			if (Hidden) return null;
			if (window != null) return window.ContentToDevice().PreConcat(ToSuperview(false));
			var m = Superview?.ToWindowDevice(out w);
			return m?.PreConcat(ToSuperview(Superview.IsFlipped));
		}

		/// <summary>
		/// Draws v (mapped to the canvas by m), clipped to its bounds: the layer's background and
		/// contents, then DrawRect with the current graphics context set, then the subviews in order.
		/// Hidden views and their subviews are skipped.
		/// </summary>
		internal static void DrawTree(SKCanvas c, NSView v, SKMatrix m)
		{
			if (v.Hidden) return;
			int count = c.Save();
			c.SetMatrix(m);
			var b = v.Bounds.ToSK();
			c.ClipRect(b);
			if (v.layer?.BackgroundColor != null) {
				using var paint = new SKPaint { Color = v.layer.BackgroundColor.color };
				c.DrawRect(b, paint);
			}
			if (v.layer?.contents != null) {
				c.Save();
				if (!v.IsFlipped) { c.Translate(0, b.Height); c.Scale(1, -1); }
				c.DrawImage(v.layer.contents.cgImage.image, b, new SKSamplingOptions(SKFilterMode.Linear));
				c.Restore();
			}
			var saved = NSGraphicsContext.current;
			NSGraphicsContext.current = new NSGraphicsContext(new CGContext(c));
			int inner = c.Save();
			try {
				v.DrawRect(v.Bounds);
			} finally {
				c.RestoreToCount(inner);
				NSGraphicsContext.current = saved;
			}
			foreach (var s in v.Subviews) DrawTree(c, s, m.PreConcat(s.ToSuperview(v.IsFlipped)));
			c.RestoreToCount(count);
		}

		/// <summary>The deepest non-hidden view under the point p (canvas pixels), topmost subview first.</summary>
		internal static NSView HitTest(NSView v, SKMatrix m, SKPoint p)
		{
			if (v.Hidden || !m.TryInvert(out var inv)) return null;
			var lp = inv.MapPoint(p);
			if (lp.X < 0 || lp.Y < 0 || lp.X >= (float)v.Frame.Width || lp.Y >= (float)v.Frame.Height) return null;
			var subs = v.Subviews;
			for (int i = subs.Length - 1; i >= 0; i--) {
				var hit = HitTest(subs[i], m.PreConcat(subs[i].ToSuperview(v.IsFlipped)), p);
				if (hit != null) return hit;
			}
			return v;
		}
	}

	public class NSClipView : NSView
	{
		public NSColor BackgroundColor { get; set; }

		/// <summary>Fills the bounds with the background colour.</summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			var g = NSGraphicsContext.CurrentContext?.GraphicsPort;
			if (g == null || BackgroundColor == null) return;
			g.SaveState();
			g.SetFillColor(BackgroundColor.CGColor);
			var p = new CGPath();
			p.AddRect(Bounds);
			g.AddPath(p);
			g.FillPath();
			g.RestoreState();
		}
	}

	public class NSTabView : NSView { }
	public class NSSplitView : NSView { }

	public class NSControl : NSView
	{
		public NSControl() { }
		public NSControl(CGRect frameRect) : base(frameRect) { }
		public virtual string StringValue { get; set; } = "";
	}

	public class NSTextField : NSControl
	{
		public NSTextField() { }
		public NSTextField(CGRect frameRect) : base(frameRect) { }
		public virtual void DidChange(NSNotification notification) { }
	}

	public class NSText : NSView
	{
		public NSText() { }
		public NSText(CGRect frameRect) : base(frameRect) { }
	}

	/// <summary>
	/// A window whose content view fills its content area (the frame less the title bar). It draws
	/// its view tree into a bitmap (the backing store), which Snap writes out as PNG.
	/// </summary>
	public class NSWindow : NSResponder
	{
		NSView contentView;
		SKBitmap backing;
		internal readonly object drawLock = new object();

		public NSWindow() { ContentView = new NSView(); }
		/// <summary>A titled window's frame adds its title bar (28 points) above the content rect.</summary>
		public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			titleBar = aStyle.HasFlag(NSWindowStyle.Titled) ? 28 : 0;
			Frame = new CGRect(contentRect.X, contentRect.Y, contentRect.Width, contentRect.Height + titleBar);
			ContentView = new NSView();
		}
		public NSWindow(NSCoder coder) { ContentView = new NSView(); }
		protected NSWindow(NativeHandle handle) : base(handle) { ContentView = new NSView(); }

		public CGRect Frame { get; internal set; }
		readonly nfloat titleBar;
		/// <summary>The content area's height: the frame less the title bar.</summary>
		internal nfloat ContentHeight => Frame.Height - titleBar;
		public string Title { get; set; } = "";

		/// <summary>Setting it sizes the view to the window's content area, as AppKit does.</summary>
		public NSView ContentView {
			get => contentView;
			set {
				if (contentView != null) contentView.window = null;
				contentView = value;
				value.RemoveFromSuperview();
				value.window = this;
				value.Frame = new CGRect(0, 0, Frame.Width, ContentHeight);
			}
		}

		public void MakeKeyAndOrderFront(NSObject sender) { NSApplication.SharedApplication.KeyWindow = this; }

		/// <summary>Closing the key window ends the app when the delegate asks for that.</summary>
		public virtual void Close()
		{
			var app = NSApplication.SharedApplication;
			if (app.KeyWindow != this) return;
			app.KeyWindow = null;
			if (app.Delegate?.ApplicationShouldTerminateAfterLastWindowClosed(app) == true) app.Terminate(this);
		}

		public virtual void PerformClose(NSObject sender) { Close(); }

		/// <summary>Window coordinates (bottom-left origin) to pixels (top-left origin).</summary>
		internal SKMatrix ContentToDevice() { return new SKMatrix(1, 0, 0, 0, -1, (float)ContentHeight, 0, 0, 1); }

		SKBitmap Backing()
		{
			int w = Math.Max(1, (int)Frame.Width), h = Math.Max(1, (int)ContentHeight);
			if (backing == null || backing.Width != w || backing.Height != h) {
				backing?.Dispose();
				backing = new SKBitmap(w, h);
				backing.Erase(new SKColor(0xEC, 0xEC, 0xEC));
			}
			return backing;
		}

		internal void Render(NSView v, SKMatrix m)
		{
			lock (drawLock) {
				using var c = new SKCanvas(Backing());
				NSView.DrawTree(c, v, m);
			}
		}

		/// <summary>Redraws the whole content view tree and writes the window's pixels to a PNG file.</summary>
		internal void Snap(string path)
		{
			lock (drawLock) {
				var bm = Backing();
				bm.Erase(new SKColor(0xEC, 0xEC, 0xEC));
				if (contentView != null) Render(contentView, ContentToDevice().PreConcat(contentView.ToSuperview(false)));
				using var data = bm.Encode(SKEncodedImageFormat.Png, 100);
				System.IO.File.WriteAllBytes(path, data.ToArray());
			}
		}

		/// <summary>The responder for a point in window pixels (top-left origin): the view under it, else the window.</summary>
		internal NSResponder HitTest(SKPoint p)
		{
			if (contentView == null) return this;
			return (NSResponder)NSView.HitTest(contentView, ContentToDevice().PreConcat(contentView.ToSuperview(false)), p) ?? this;
		}
	}

	public class NSWindowController : NSResponder
	{
		public NSWindowController() { }
		public NSWindowController(string windowNibName) { }
		public NSWindowController(NSCoder coder) { }
		protected NSWindowController(NativeHandle handle) : base(handle) { }

		public NSWindow Window { get; set; }
		public virtual void WindowDidLoad() { }
		public virtual void Close() { Window?.Close(); }
	}

	public class NSViewController : NSResponder
	{
		NSView view;

		public NSViewController() { }
		protected NSViewController(NativeHandle handle) : base(handle) { }

		/// <summary>Made on first use, then ViewDidLoad runs (there are no nibs here).</summary>
		public NSView View {
			get { if (view == null) { view = new NSView(); ViewDidLoad(); } return view; }
			set => view = value;
		}

		public virtual void ViewDidLoad() { }
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching(NSNotification notification) { }
		public virtual void WillTerminate(NSNotification notification) { }
		public virtual void DidBecomeActive(NSNotification notification) { }
		public virtual void DidResignActive(NSNotification notification) { }
		public virtual void DidUnhide(NSNotification notification) { }
		public virtual bool OpenFile(NSApplication sender, string filename) { return false; }
		public virtual void OpenFiles(NSApplication sender, string[] filenames) { }
		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) { return false; }
		public virtual bool ApplicationShouldHandleReopen(NSApplication sender, bool hasVisibleWindows) { return true; }
	}

	public class NSWindowDelegate : NSObject
	{
		public virtual void WillClose(NSNotification notification) { }
	}

	public class NSDraggingDestination : NSObject { }
	public class NSGestureRecognizer : NSObject { }

	public class NSScreen : NSObject
	{
		public static NSScreen MainScreen { get; } = new NSScreen();
		public CGRect Frame => new CGRect(0, 0, 1440, 900);
		public CGRect VisibleFrame => new CGRect(0, 0, 1440, 900);
	}

	/// <summary>The context DrawRect draws into; set per thread while a view draws.</summary>
	public class NSGraphicsContext : NSObject
	{
		[ThreadStatic] internal static NSGraphicsContext current;
		internal NSGraphicsContext(CGContext port) { GraphicsPort = port; }

		public static NSGraphicsContext CurrentContext => current;
		public CGContext GraphicsPort { get; }
	}

	public class NSColor : NSObject
	{
		NSColor(nfloat r, nfloat g, nfloat b, nfloat a) { CGColor = new CGColor(r, g, b, a); }

		public static NSColor FromRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) { return new NSColor(red, green, blue, alpha); }
		public static NSColor Gray => new NSColor(0.5f, 0.5f, 0.5f, 1);
		public static NSColor LightGray => new NSColor(2 / 3f, 2 / 3f, 2 / 3f, 1);
		public static NSColor Red => new NSColor(1, 0, 0, 1);
		public static NSColor Blue => new NSColor(0, 0, 1, 1);

		public CGColor CGColor { get; }

		/// <summary>Makes this the fill and stroke colour of the current graphics context.</summary>
		public void Set()
		{
			var g = NSGraphicsContext.CurrentContext?.GraphicsPort;
			g?.SetFillColor(CGColor);
			g?.SetStrokeColor(CGColor);
		}
	}

	/// <summary>Path drawing into the current graphics context (Fill and Stroke use the colour Set last).</summary>
	public class NSBezierPath : NSObject
	{
		readonly CGPath path = new CGPath();
		public nfloat LineWidth { get; set; } = 1;
		public void AppendPathWithOvalInRect(CGRect rect) { path.AddEllipseInRect(rect); }
		public void Stroke() { Draw(CGPathDrawingMode.Stroke); }
		public void Fill() { Draw(CGPathDrawingMode.Fill); }

		void Draw(CGPathDrawingMode mode)
		{
			var g = NSGraphicsContext.CurrentContext?.GraphicsPort;
			if (g == null) return;
			g.SaveState();
			g.SetLineWidth(LineWidth);
			g.AddPath(path);
			g.DrawPath(mode);
			g.RestoreState();
		}
	}

	/// <summary>
	/// Pixels decoded from a file or data, or a CGImage. With Flipped set, CGImage gives the pixels
	/// upside down, so the image shows upright when drawn into a flipped (y down) context.
	/// </summary>
	public class NSImage : NSObject
	{
		internal readonly CGImage cgImage;
		CGImage flippedImage;

		public NSImage(string fileName) : this(SKBitmap.Decode(fileName), "initWithContentsOfFile:") { }
		public NSImage(NSData data) : this(SKBitmap.Decode(data.data), "initWithData:") { }

		NSImage(SKBitmap bitmap, string init)
		{
			if (bitmap == null) throw new Exception($"Could not initialize an instance of the type 'AppKit.NSImage': the native '{init}' method returned nil.");
			cgImage = new CGImage(SKImage.FromBitmap(bitmap));
			Size = new CGSize(bitmap.Width, bitmap.Height);
			bitmap.Dispose();
		}

		public NSImage(CGImage cgImage, CGSize size) { this.cgImage = cgImage; Size = size; }

		public CGSize Size { get; set; }
		public bool Flipped { get; set; }

		public CGImage CGImage {
			get {
				if (!Flipped) return cgImage;
				if (flippedImage == null) {
					using var surface = SKSurface.Create(new SKImageInfo(cgImage.image.Width, cgImage.image.Height));
					surface.Canvas.Translate(0, cgImage.image.Height);
					surface.Canvas.Scale(1, -1);
					surface.Canvas.DrawImage(cgImage.image, 0, 0, new SKSamplingOptions(SKFilterMode.Nearest));
					flippedImage = new CGImage(surface.Snapshot());
				}
				return flippedImage;
			}
		}
	}

	public class NSImageRep : NSObject { }

	public class NSBitmapImageRep : NSImageRep
	{
		internal readonly SKBitmap bitmap;
		internal NSBitmapImageRep(SKBitmap bitmap) { this.bitmap = bitmap; }

		public CGImage CGImage => new CGImage(SKImage.FromBitmap(bitmap));

		public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType)
		{
			var format = storageType == NSBitmapImageFileType.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png;
			using var data = bitmap.Encode(format, 100);
			return new NSData(data.ToArray());
		}
	}

	public class NSPasteboard : NSObject
	{
		public static NSString NSPasteboardTypeFileUrl => new NSString("public.file-url");
	}

	/// <summary>
	/// No dialog is shown on this host: the event script's `choose PATH` answers the next panel,
	/// whose RunModal then returns OK (1) with that path, else Cancel (0). An open panel takes only
	/// an existing file or folder of the kinds it lets the user choose.
	/// </summary>
	public class NSSavePanel : NSWindow
	{
		internal static string chosen;
		internal NSUrl url;

		public string[] AllowedFileTypes { get; set; }
		public string Directory { get; set; }

		public nint RunModal()
		{
			string path = System.Threading.Interlocked.Exchange(ref chosen, null);
			if (path == null) return 0;
			if (!Takes(path)) { Console.Error.WriteLine($"NSSavePanel: '{path}' cannot be chosen here: Cancel"); return 0; }
			url = new NSUrl(path, System.IO.Directory.Exists(path));
			return 1;
		}

		internal virtual bool Takes(string path) { return true; }
	}

	public class NSOpenPanel : NSSavePanel
	{
		public static NSOpenPanel OpenPanel => new NSOpenPanel();
		public bool CanChooseFiles { get; set; } = true;
		public bool CanChooseDirectories { get; set; }
		public NSUrl[] Urls => url == null ? [] : [url];

		internal override bool Takes(string path) { return CanChooseDirectories && System.IO.Directory.Exists(path) || CanChooseFiles && System.IO.File.Exists(path); }
	}
}
