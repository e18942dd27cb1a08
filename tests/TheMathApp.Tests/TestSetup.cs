using System.Threading;
using AppKit;
using CoreGraphics;
using EqE_App;
using TheMathApp;
using Xunit;

// The program keeps its state in statics (APP, MyCntx, xCloud), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TheMathApp.Tests
{
    /// <summary>
    /// The program's start without its timers: what DidFinishLaunching, AwakeFromNib_mac and
    /// StartupTimerTick do, then the program's own ticks pumped on the test's thread until the
    /// to-do queue is empty (this builds the forms and opens Form_Signin).
    /// </summary>
    static class TestApp
    {
        public static void Start()
        {
            APP.myMainThread = Thread.CurrentThread;
            if (APP._myMainWindow != null) { Pump(); return; }
            NSApplication.Init();
            MainWindow win = new MainWindow(new CGRect(0, 0, NSScreen.MainScreen.Frame.Width, NSScreen.MainScreen.Frame.Height),
                NSWindowStyle.Titled | NSWindowStyle.Resizable, NSBackingStore.Buffered, false);
            MyPhysicalView view = new MyPhysicalView("==: ", "TopPhys", new MyRectangle(), eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);
            view.Frame = win.Frame;
            MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__ = view;
            win.ContentView = view;
            APP._myMainWindow = win;
            APP.MainStarted = true;
            APP.GetDeviceAndBuildData();
            APP.CreateNewPage();
            APP.SetMainPage(APP.GetPage(0), 1);
            APP.setInitialized("", true);
            APP.doInitOnce = false;
            Entity.init_Entity("");
            APP.DoInitializationStuff("");
            APP.Init_Main(win);
            APP.waitForStartupTimer = false;
            Pump();
        }

        /// <summary>The lines of the message boxes queued while pumping.</summary>
        public static readonly List<string> Messages = new List<string>();

        /// <summary>The main timer's tick and the background tick, until nothing is queued.</summary>
        public static void Pump(int max = 400)
        {
            APP.myMainThread = Thread.CurrentThread;
            for (int i = 0, idle = 0; i < max && idle < 3; i++)
            {
                Messages.AddRange(APP.ToDoSync_FIFO.ToArray().Where(td => td._myToDo == APP.eToDo.eSendErrMsg).SelectMany(td => td._myStrList));
                APP.TimerTick("test: ");
                APP.BG__TimerTick();
                APP.CursorTick();
                idle = APP.ToDoSync_FIFO.Count == 0 ? idle + 1 : 0;
            }
        }
    }
}
