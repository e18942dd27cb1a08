/*
 * Starts the app: creates the shared application, installs its delegate, then runs the main loop.
 */
using AppKit;

namespace TheMathApp
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init();
			// Set before Main, which calls the delegate's DidFinishLaunching as it starts.
			NSApplication.SharedApplication.Delegate = new AppDelegate();
			NSApplication.Main(args);
		}
	}
}
