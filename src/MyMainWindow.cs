/*
 * Wraps an AppKit NSWindow as the app's main window and exposes its frame size as integers, always
 * read from APP._myMainWindow rather than from the instance. The size-change handler copies that
 * size onto the top form and its panels, then has the form redo its layout.
 */
using System;
using DebugStuff;
using EqE_App;
using static EqE_App.MyForms;
using AppKit;
using CoreGraphics;

public class MyMainWindow : NSWindow
{
	public MySize MyMargins = new (10, 0);

	public MyMainWindow(Foundation.NSCoder coder)
		: base(coder)
	{
	}

	public MyMainWindow(IntPtr handle)
		: base(handle)
	{
	}

	/// <summary>
	/// Truncates the frame width to int, and throws when APP._myMainWindow is null.
	/// </summary>
	public static int MyWidth => (int)(APP._myMainWindow?.Frame.Width ?? throw new InvalidOperationException());
	public static int MyHeight => (int)(APP._myMainWindow?.Frame.Height ?? throw new InvalidOperationException());

	/// <summary>
	/// These instance properties also read APP._myMainWindow, not this window.
	/// </summary>
	public int Width => (int)(APP._myMainWindow?.Frame.Width ?? throw new InvalidOperationException());
	public int Height => (int)(APP._myMainWindow?.Frame.Height ?? throw new InvalidOperationException());

	public IntPtr Handle => throw new NotImplementedException();

	public MyMainWindow(CGRect rect, NSWindowStyle style, NSBackingStore backing, bool _b)
		: base(rect, style, backing, _b)
	{
	}

	void MyMainWindow_Load(object? sender, EventArgs e)
	{
	}

	/// <summary>
	/// Acts only when APP.isWin holds and the top form is initialized. In that
	/// case the main panel is always resized to the full window, and then CalcFormSizes redoes the
	/// layout.
	/// </summary>
	void MyMainWindow_SzChanged(object? sender, EventArgs e)
	{
		string pfx = "Sz: ";

		MyDebug.DPrint(Global.sprintf("changed to  {0}:{1}", MyWidth, MyHeight));
		if (APP.isWin)
		{
			var x = MyForms.getTopInstance();
			if (x != null && x.this_IsInitialized)
			{
				x.W = MyWidth;
				x.H = MyHeight;
				if (x._myMainPnl != null)
					x._myMainPnl.WH = (MyWidth, MyHeight);

				// Waiting forms keep their content panel and border at the old size; only the form
				// and main panel follow the window.
				if (x.theType != eForms.eForm_Waiting)
				{
					if (x._myContentPnlBrdr != null)
						x._myContentPnlBrdr.WH = (MyWidth, MyHeight);
					if (x._myContentPnl != null)
						x._myContentPnl.WH = (MyWidth, MyHeight);
				}

				// Runs after every size is assigned, so the layout uses the new dimensions.
				x.CalcFormSizes(pfx);
			}
		}
	}
}
