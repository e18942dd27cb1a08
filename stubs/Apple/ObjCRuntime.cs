// Stand-in for Apple's ObjCRuntime (.NET for macOS shape), for running on Linux: only the native
// handle type that the handle constructors take. No Objective-C runtime exists here.
using System;

namespace ObjCRuntime
{
	public readonly struct NativeHandle
	{
		public NativeHandle(IntPtr handle) { Handle = handle; }
		public IntPtr Handle { get; }
		public static implicit operator NativeHandle(IntPtr handle) { return new NativeHandle(handle); }
		public static implicit operator IntPtr(NativeHandle handle) { return handle.Handle; }
	}
}
