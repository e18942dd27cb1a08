using System;
using AppKit;
using CoreGraphics;

namespace EqE_App
{
	/// <summary>
	/// The native view under MyPhysicalView: the window's content view that holds the open form
	/// (OpenForm_Physical adds it as the only subview). Forms and their bitmaps draw themselves and
	/// take their own clicks; mouse moves that reach this view up the responder chain feed the
	/// hover timer (MyPhysicalView.checkMouseHover).
	/// </summary>
	public class MyPhysViewWrapper : NSView
	{
		public string Name;

		public MyPhysViewWrapper(string name, MySize size)
			: base(new CGRect(0, 0, size.Width, size.Height))
		{
			Name = name;
		}

		// top-left origin, as the forms and MyRectangle use
		public override bool IsFlipped { get { return true; } }

		public override void MouseMoved(NSEvent e)
		{
			MyPhysicalView.handleMouseMove((int)e.LocationInWindow.X, (int)e.LocationInWindow.Y);
			base.MouseMoved(e);
		}
	}
}
