/*
 * Loads the main view controller: it records the main screen in a static, hands itself to
 * MainWindow.AwakeFromNib_mac, and then adds a 200x200 red layer-backed subview at (50,50) before
 * the base ViewDidLoad runs.
 */
using AppKit;
using CoreGraphics;
using DebugStuff;
using EqE_App;
using Foundation;
using ObjCRuntime;


namespace TheMathApp {
	[Register ("ViewController")]
	public class ViewController : NSViewController
	{
		/// <summary>
		/// Set in ViewDidLoad and null until a ViewController has loaded.
		/// </summary>
		public static NSScreen rootScreen;

		/// <summary>
		/// This is the only constructor, and it is protected, so instances are created from a
		/// native handle rather than with new from outside code.
		/// </summary>
		protected ViewController(NativeHandle handle) : base(handle)
		{
		}


		public override void KeyDown (NSEvent theEvent)
		{
			base.KeyDown (theEvent);

		}

		public override void ViewDidLoad ()
		{
			MyDebug.DPrint_Output(Global.sprintf($" MainWindow Did Load"));
			rootScreen = NSScreen.MainScreen;
			MainWindow.AwakeFromNib_mac (this);
			
			MyDebug.DPrint_Output(Global.sprintf($@"========= Got here in ============ MainWindow Did Load: {rootScreen.Frame.ToString()}"));
			NSView innerView = new NSView();
			innerView.Frame = new CGRect (50, 50, 200, 200); // Set position within view 
			innerView.WantsLayer = true; // Enable layer-backed rendering for background
			innerView.Layer.BackgroundColor = NSColor.Red.CGColor; // Set background color
			
			View.AddSubview(innerView); // Add it to the main view
			
			base.ViewDidLoad ();
			MyDebug.DPrint_Output(Global.sprintf($"End of MainWindow Did Load"));

		}
	}
}
