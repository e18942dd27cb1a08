// Stand-in for Apple's Foundation (.NET for macOS shape), for running on Linux: NSObject and the
// few value classes the program uses. InvokeOnMainThread runs on the host loop's main thread
// (see AppKit.NSApplication.Main).
global using nfloat = System.Runtime.InteropServices.NFloat;

using System;
using System.IO;
using System.Runtime.InteropServices;
using ObjCRuntime;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector) { Selector = selector; }
		public string Selector { get; }
	}

	public class NSObject
	{
		public NSObject() { }
		protected NSObject(NativeHandle handle) { }

		public virtual void AwakeFromNib() { }

		public virtual void DidChange(NSKeyValueChange changeKind, NSIndexSet indexes, NSString forKey) { }

		/// <summary>
		/// Runs the action on the main thread and waits for it, as on a Mac (inline when already
		/// there).
		/// </summary>
		public void InvokeOnMainThread(Action action) { AppKit.NSApplication.RunOnMainThread(action); }
	}

	public class NSString : NSObject
	{
		readonly string value;
		public NSString(string str) { value = str; }
		public static implicit operator string(NSString str) { return str?.value; }
		public override string ToString() { return value; }
	}

	public class NSNotification : NSObject { }

	public class NSCoder : NSObject { }

	public class NSIndexSet : NSObject { }

	public enum NSKeyValueChange : ulong { Setting = 1, Insertion = 2, Removal = 3, Replacement = 4 }

	public class NSSet : NSObject
	{
		public nuint Count => 0;
		public override string ToString() { return "{(\n)}"; }
	}

	public struct NSRange
	{
		public nint Location;
		public nint Length;
		public NSRange(nint start, nint len) { Location = start; Length = len; }
	}

	public class NSUrl : NSObject
	{
		readonly string url;
		readonly string path;

		public NSUrl(string urlString) { url = urlString; path = Uri.TryCreate(urlString, UriKind.Absolute, out var u) ? Uri.UnescapeDataString(u.AbsolutePath) : urlString; }

		/// <summary>A file URL for a local path.</summary>
		public NSUrl(string path, bool isDir) { this.path = System.IO.Path.GetFullPath(path); url = new Uri(this.path).AbsoluteUri; }

		public string Path => path;
		public override string ToString() { return url; }
	}

	/// <summary>
	/// Bytes in pinned managed memory, so Bytes can be handed to Marshal.Copy.
	/// </summary>
	public class NSData : NSObject
	{
		internal readonly byte[] data;
		GCHandle pin;

		internal NSData(byte[] bytes) { data = bytes; pin = GCHandle.Alloc(data, GCHandleType.Pinned); }
		~NSData() { if (pin.IsAllocated) pin.Free(); }

		public static NSData FromStream(Stream stream)
		{
			var ms = new MemoryStream();
			stream.CopyTo(ms);
			return new NSData(ms.ToArray());
		}

		public nuint Length => (nuint)data.Length;
		public IntPtr Bytes => pin.AddrOfPinnedObject();
	}

	public class NSAttributedString : NSObject
	{
		internal readonly string text;
		internal readonly CoreText.CTStringAttributes attributes;

		public NSAttributedString(string str, CoreText.CTStringAttributes attributes) { text = str ?? ""; this.attributes = attributes; }
		public override string ToString() { return text; }
	}
}
