/*
 * Manages the main window with a Window property that hides the base one behind a plain field, so
 * reading it returns only what was assigned through this type. Only the handle constructor records
 * the instance in the static _myMwc. The other overrides log and then defer to the base.
 */
using System;
using AppKit;
using DebugStuff;
using Foundation;


namespace TheMathApp
{
	public class MainWindowController : NSWindowController
	{
		public static MainWindowController _myMwc;
		public MainWindow __Window;

		#region Constructors

		public MainWindowController (IntPtr handle) : base (handle)
		{

			_myMwc = this;
		}

		[Export ("initWithCoder:")]
		public MainWindowController (NSCoder coder) : base (coder)
		{
		}

		public MainWindowController () : base ("MainWindow")
		{
		}

		#endregion
		public override void AwakeFromNib ()
		{
			Console.WriteLine ("MainWindow: AwakeFromNib: ");
			MyDebug.DPrint (Global.sprintf ($"AwakeFromNib B."));

			base.AwakeFromNib ();
		}


		public override void TouchesBeganWithEvent (NSEvent theEvent)
		{
			Console.WriteLine ("MainWindow: TouchesBeganWithEvent: " + theEvent.ToString ());
			base.TouchesBeganWithEvent (theEvent);
		}

		public override void WindowDidLoad ()
		{
			Console.WriteLine ("MainWindow: WindowDidLoad: ");
			base.WindowDidLoad ();
		}


		new public MainWindow Window
		{
			get { return __Window; }
			set { __Window = value; }
		}

	}

}
