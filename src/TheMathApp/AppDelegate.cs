/*
 * Runs the app's AppKit delegate. At launch it creates the main window by hand, installs a gray
 * layer-backed view as both the window content and the single shared physical view, routes local
 * mouse-move events to MyForms, and then passes that view to MainWindow.AwakeFromNib_mac. Paths
 * opened from Finder are collected into a MyArrayList and given to MyFileSystem.myFS_DoFileDrop. A
 * Dock reopen and the openDocument: action both restore the window size.
 */
using System;
using AppKit;
using Foundation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using CoreGraphics;

using DebugStuff;
using EqE_App;

// https://developer.apple.com/documentation/appkit/nsscreen
// https://learn.microsoft.com/en-us/dotnet/api/appkit.nsscreen.frame?view=xamarin-mac-sdk-14
// https://learn.microsoft.com/en-us/dotnet/api/appkit.nsscreen.mainscreen?view=xamarin-mac-sdk-14#appkit-nsscreen-mainscreen

namespace TheMathApp {
	[Register ("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		private NSDraggingDestination nSDraggingDestination;
		/// <summary>
		/// Set in DidFinishLaunching and null before then.
		/// </summary>
		MainWindowController mainWindowController;

		/// <summary>
		/// Returning true makes AppKit quit once the last window closes, so closing the main window
		/// ends the process.
		/// </summary>
		public override bool ApplicationShouldTerminateAfterLastWindowClosed (NSApplication sender)
		{
			return true;
		}

		public AppDelegate ()
		{
			Console.WriteLine ("AppDelegate: ");

		}


		/// <summary>
		/// All paths that pass APP.isValid go to myFS_DoFileDrop in one call, as a single list,
		/// with each path logged on the way. If the array is rejected, only a log line is written.
		/// </summary>
		public override void OpenFiles (NSApplication sender, string[] filenames)
		{
			var indent = "---- OpenFiles: ";
			if (APP.isValid(filenames)) {
				var theArray = new MyArrayList<string>();
				foreach (var file in filenames) {
					theArray.Add (file);
					MyDebug.DPrint_Log_or_Output(Global.sprintf($"{indent} Files: {file} "));
				}
				MyFileSystem.myFS_DoFileDrop (indent, theArray);
			}else {
				MyDebug.DPrint_Log_or_Output(Global.sprintf($" Here in OpenFiles filenames is invalid "));

			}
		}


		/// <summary>
		/// Wraps the path in a one-item list for myFS_DoFileDrop and also keeps it in APP.TestPath.
		/// It returns true even when APP.isValid rejects the path, so AppKit is told the open
		/// succeeded in both cases.
		/// </summary>
		public override bool OpenFile (NSApplication sender, string file_path) {
			var indent = "---- OpenFile: ";
			MyDebug.DPrint_Log_or_Output(Global.sprintf($" Here in OpenFile {file_path}"));
			if (APP.isValid (file_path)) {
				var theArray = new MyArrayList<string>();
				theArray.Add (file_path);
				MyDebug.DPrint_Log_or_Output(Global.sprintf($"{indent} Files: {file_path} "));
				MyFileSystem.myFS_DoFileDrop (indent, theArray);
				APP.TestPath = file_path;
			}
			return true;
		}


		/// <summary>
		/// Order matters here: the window must exist before its frame is copied to the view, and
		/// before APP._myMainWindow and AwakeFromNib_mac see it.
		/// </summary>
		public override void DidFinishLaunching (NSNotification notification)
		{
			MyDebug.myConsoleWrite ("DidFinishLaunching: ");
			MyDebug.DPrint_Output("DidFinishLaunching: " + RuntimeInformation.ProcessArchitecture.ToString());


			mainWindowController = new MainWindowController ();
			var mainScreen = NSScreen.MainScreen;
			// The content rect starts 100 points from the screen origin but takes the main
			// screen's full frame size, e.g. 1440x900 on a 1440x900 screen.
			mainWindowController.Window = new MainWindow (
				new CGRect (100, 100, mainScreen.Frame.Width, mainScreen.Frame.Height), 
				NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Resizable, 
				NSBackingStore.Buffered, 
				false);
			
			mainWindowController.Window.MakeKeyAndOrderFront (mainWindowController);
			// The top view starts from a default MyRectangle and gets its real size from the
			// window frame just below.
			MyPhysicalView my_view = new MyPhysicalView ("==: ", "TopPhys", new MyRectangle (), eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);

			// Window.Frame is the outer window size, title bar included; assigning the view as
			// ContentView below lets the window fit it to the content area.
			my_view.Frame = mainWindowController.Window.Frame;
			// Layer exists only for layer-backed views, so WantsLayer must be set first, or the
			// next line would dereference a null Layer.
			my_view.WantsLayer = true;
			my_view.Layer.BackgroundColor = NSColor.Gray.CGColor;
			// Stored in a static so other code can reach the one top-level view without a window
			// reference.
			MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__ =  my_view;
			mainWindowController.Window.ContentView = my_view;

			APP._myMainWindow = mainWindowController.Window;

			// Mouse moves reach the forms' hover and tooltips through this monitor.
			NSEvent.AddLocalMonitorForEventsMatchingMask (NSEventMask.MouseMoved, MyForms.MouseMoved);


			// Runs last, once the view is the content view and the mouse monitor is installed.
			MainWindow.AwakeFromNib_mac (my_view);
		}

		/// <summary>
		/// Restores the window size whether or not windows are visible; returning true lets AppKit
		/// also do its default reopen handling.
		/// </summary>
		public override bool ApplicationShouldHandleReopen (NSApplication sender, bool hasVisibleWindows)
		{
			MyDebug.DPrint(Global.sprintf($"Handling reopen from Dock icon click: hasVisibleWindows: {hasVisibleWindows}"));
			MainWindow.RestoreMainWindowSize ("Dock Clicked: ");

			return true;
		}

		/// <summary>
		/// Bound to the openDocument: selector, so that action behaves like a Dock click, down to
		/// the same log tag.
		/// </summary>
		[Export ("openDocument:")]
		void OpenDialog (NSObject sender)
		{
			MainWindow.RestoreMainWindowSize ("Dock Clicked: ");
		}


		public override void WillTerminate (NSNotification notification)
		{
			Console.WriteLine ("WillTerminate: ");
		}

		public void myDidHide ()
		{
			Console.WriteLine ("DidHide: ");
		}

		public override void DidResignActive (NSNotification notification)
		{
			Console.WriteLine ("DidResignActive: ");
		}



		[Export ("applicationDidUnhide:")]
		public override void DidUnhide (NSNotification notification)
		{
		}

		[Export ("applicationDidBecomeActive:")]
		public override void DidBecomeActive (NSNotification notification)
		{
			Console.WriteLine ("DidBecomeActive: ");
		}
		/// <summary>
		/// Controller subclass whose overrides pass events to the base; scroll events go through
		/// override_ScrollWheel first.
		/// </summary>
		public class myMainWindowController : MainWindowController
		{
			public myMainWindowController () : base ()
			{
			}


			public class WindowDelegate : NSWindowDelegate
			{
				// We want to raise an event when the window is closing so that the
				// view controller can do any cleanup it needs to do
				public event EventHandler Closing;

				public override void WillClose (NSNotification notification)
				{
					// Copying the event to a local first means a handler removed between the null
					// check and the call cannot cause a NullReferenceException.
					var handler = Closing;
					if (handler != null)
						handler (this, EventArgs.Empty);
				}
			}

			public override void Close ()
			{
				base.Close ();
			}

			public override void DidChange (NSKeyValueChange changeKind, NSIndexSet indexes, NSString forKey)
			{
				base.DidChange (changeKind, indexes, forKey);
			}

			public override void MouseDown (NSEvent theEvent)
			{
				base.MouseDown (theEvent);
			}

			public override void MouseMoved (NSEvent theEvent)
			{
				base.MouseMoved (theEvent);
			}

			/// <summary>
			/// The base call comes after the custom handling, so it still runs when
			/// override_ScrollWheel returns early.
			/// </summary>
			public override void ScrollWheel (NSEvent theEvent)
			{
				override_ScrollWheel ("SW->>>: ", theEvent);

				base.ScrollWheel (theEvent);

			}

			/// <summary>
			/// Zero vertical deltas are ignored. For the editor, the delta is scaled by 20 and
			/// rounded to pixels (DeltaY 1.3 gives 26). Other forms get a queued eScrollWheel to-do
			/// with the delta times 12, truncated (1.3 gives 15). Any exception goes to
			/// APP.removeWarning instead of reaching AppKit.
			/// </summary>
			public static void override_ScrollWheel (string indent, NSEvent theEvent)
			{
				try {
					nfloat delt_Y = theEvent.DeltaY;

					MyDebug.DPrint_Output (Global.sprintf ($"{indent} x:y: {theEvent.LocationInWindow.X}:{theEvent.LocationInWindow.Y}   Delta Y: {theEvent.DeltaY}"));
					if (delt_Y != 0) {
						var cur_frm = MyForms.getTop (indent);
						switch (cur_frm) {
						case MyForms.eForms.none:
							break;
						case MyForms.eForms.eForm_Editor:
							// The editor ignores scrolling while a note shape is being added,
							// because a Magic Mouse sends scroll deltas on clicks.
							if (APP.addingNoteShape) {
								MyDebug.DPrint_Output(Global.sprintf($"{indent} Skip scrolling on Mac if doing addNote: (Magic-Mouse scrolls on every click)"));
								return;
							}
							var toDo_scroll = (int)Math.Round(delt_Y * 20);
							// The Command key state is what gets passed on as ctrl_down.
							var isShiftDown = theEvent.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask);
							MyDebug.DPrint_Output(Global.sprintf($"{indent}{MyForms.getTopInstance(indent)?.NamedPtr}  the editor  delta_Y: {delt_Y}    theEvent.MomentumPhase: {theEvent.MomentumPhase}     pixels: {toDo_scroll}"));

							MyForms.MyControl_BitMap.BM_doMouseScroll("BMs->>>: ", toDo_scroll, ctrl_down: isShiftDown);
							break;
						default:
							MyDebug.DPrint (Global.sprintf ($"{indent}{MyForms.getTopInstance(indent)?.NamedPtr}  not the editor, check if form needs it"));
							const int scroll_ticks = 12;
							APP.addMyToDo (indent, APP.eToDo.eScrollWheel, cur_frm, (int)(delt_Y * scroll_ticks));
							break;
						}
					}
				}catch(Exception e) {APP.removeWarning(e);}
			}

			public override void TouchesBeganWithEvent (NSEvent theEvent)
			{
				MyDebug.DPrint_Output(Global.sprintf($"{""}Gesture: {theEvent.AllTouches.ToString()}  "));
				base.TouchesBeganWithEvent (theEvent);
			}

			public override void BeginGestureWithEvent (NSEvent theEvent)
			{
				MyDebug.DPrint_Output(Global.sprintf($"{""}Gesture: {theEvent.AllTouches.ToString()}  "));
				base.BeginGestureWithEvent (theEvent);
			}
		}
	}
}
