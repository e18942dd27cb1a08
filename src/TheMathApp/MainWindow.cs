/*
 * Hosts the app's main macOS window: it turns key and mouse events into work items for the shared
 * APP queue and runs the startup sequence when the window is loaded from its nib. A key press
 * travels from KeyDown to myKeyDown to getKeys_eToDo, which sorts the key code and modifiers into
 * an APP.eToDo action and falls back to ToAscii for plain characters. Special actions are queued
 * with APP.addMyToDo, and printable characters go to APP.myKeyPress. KeyUp separately queues Enter
 * and Shift-up. AwakeFromNib_mac records the main thread, builds the first page on the single
 * physical view, and starts event consumption and timers. Resize_MainWindow and Resize_Project
 * push the size held in MyMainWindow.MyWidth/MyHeight into the shared APP views, and the static
 * firstTime flag makes the startup work queue only once.
 */
using System;
using System.Resources;
using System.Threading;
using System.Runtime.CompilerServices;

using EqE_App;
using DebugStuff;
using MathNet.Numerics.LinearAlgebra;

using Foundation;
using CoreGraphics;
using AppKit;

namespace TheMathApp
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so the nib can refer to it
    /// and instantiate it.
    /// </summary>
    [Register("MainWindow")]
    public class MainWindow : MyMainWindow
    {

        private NSObject NSWindowDidResizeNotification_Object;

        private NSObject NSWindowDidMiniaturizeNotification_Object;

        private NSObject NSWindowDidBecomeKeyNotification_Object;



        /// <summary>
        /// Returns a fixed name for this window, independent of any instance state.
        /// </summary>
        public string NamedPtr
        {
            get { return "MainWindow";}
        }



        /// <summary>
        /// Only writes a debug line; the window's full-screen state is not changed here.
        /// </summary>
        public void GoToFullScreen()
        {
            string prefix = "first-full-screen";
            MyDebug.DPrint(Global.sprintf("{0}  First line of MainWindow()", prefix), false);

            return;
        }




        /// <summary>
        /// Writes a debug message only; normal picks the "normal" message, and false picks the
        /// "Notice" message. Startup calls it with normal set to true.
        /// </summary>
        public static void setIcon(string indent, bool normal=true)
        {

            if (normal)
            {
                MyDebug.DPrint(Global.sprintf( "{0}   Set Icon normal ", indent ));
                return;
            }

            MyDebug.DPrint(Global.sprintf("{0}   Set Icon Notice ", indent));

            return;
        }



        /// <summary>
        /// Xamarin.Mac uses this constructor to wrap a native window that already exists; it logs
        /// the caller and defers all setup to AwakeFromNib.
        /// </summary>
        public MainWindow(System.IntPtr handle) : base (handle)
        {

            MyDebug.DPrint_whereFrom(Global.sprintf("MainWindow: starting"));

            return;
        }       


        /// <summary>
        /// Logs only the first character of e.Characters, because that string can be null or empty,
        /// for example for bare modifier keys. The whole event then goes to myKeyDown for
        /// classification and queuing.
        /// </summary>
        public override void KeyDown(NSEvent e)
        {
            string indent = MyDebug.GetIndent();
            MyDebug.DPrint_Output(Global.sprintf("{0}KeyDown:  {1}    {2:x}", indent, (string.IsNullOrEmpty(e.Characters) ? "" : e.Characters.Substring(0, 1)), e.ModifierFlags)) ;

            myKeyDown(e);

            return;
        }



        /// <summary>
        /// Passes the event straight to the base window with no local handling.
        /// </summary>
        public override void MouseMoved(NSEvent theEvent)
        {
            base.MouseMoved(theEvent);

            return;
        }



        /// <summary>
        /// Handles the release side of keys whose press side is deliberately not queued. Either of
        /// the two Return key codes queues eButton_Enter here, because myKeyDown drops Enter on the
        /// way down. A release of either Shift key code queues eButton_ShiftUp, which pairs with
        /// the eButton_ShiftDown that getKeys_eToDo produces on press. Any other released key is
        /// only logged.
        /// </summary>
        public override void KeyUp(NSEvent e)
        {
            string indent = MyDebug.GetIndent();
            MyDebug.DPrint_Output(Global.sprintf("{0}{1}  {2:x}", indent, e.Characters, e.ModifierFlags));

            if (e.KeyCode == 0x24 || e.KeyCode == 0x4c ) // 0x24 == 'return'   
            {
                APP.addMyToDo(indent, APP.eToDo.eButton_Enter);
                return;
            }

            if (e.KeyCode == 0x38 || e.KeyCode == 0x3c) // shift 
            {
                APP.addMyToDo(indent, APP.eToDo.eButton_ShiftUp);
                return;
            }

            // Diagnostic output for keys that matched neither branch; it prints the key code in
            // decimal and hex beside NSKey.Return for comparison.
            MyDebug.DPrint_Output(Global.sprintf("{0}not a 'return'    {1}  {1:x}   return:rea {2}   {2:x}", indent, e.KeyCode, NSKey.Return));

            return;
        }


        /// <summary>
        /// Logs the click position truncated to whole window coordinates, then lets the base window
        /// process the click.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            MyDebug.DPrint(Global.sprintf("x:y {0}:{1}", (int)theEvent.LocationInWindow.X, (int)theEvent.LocationInWindow.Y), false);

            base.MouseDown(theEvent);

            return;
        }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);

            return;
        }


        /// <summary>
        /// Notification callback for window resizes; it currently returns without doing anything.
        /// </summary>
        public void ResizeObserver(NSNotification notify)
        {

            return;
        }

        /// <summary>
        /// Logs a "Minimize: " line through MyDebug.DPrint and echoes the indent string it returns
        /// to the console.
        /// </summary>
        public void MinimizeObserver(NSNotification notify)
        {
            string indent;
            string prefix = "Minimize: ";

            indent = MyDebug.DPrint(Global.sprintf("{0}", prefix), false);
            MyDebug.myConsoleWrite(indent);

            return;
        }


        /// <summary>
        /// Same as MinimizeObserver, but the log line records where the call came from.
        /// </summary>
        public void ResumeObserver(NSNotification notify)
        {
            string indent;
            string prefix = "Resume: ";

            indent = MyDebug.DPrint_whereFrom( Global.sprintf("{0}", prefix));
            MyDebug.myConsoleWrite(indent);

            return;
        }


        /// <summary>
        /// Always reports that the window is not in full screen.
        /// </summary>
        bool isAppInFullscreen()
        {
            return (false);
        }


        /// <summary>
        /// Maps this constructor to Objective-C's initWithCoder:, the initializer the runtime calls
        /// when it unarchives the window from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public MainWindow(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Creates the window in code from a frame, style mask and backing store; nothing beyond
        /// the base constructor runs.
        /// </summary>
        public MainWindow(CGRect rect, NSWindowStyle style, NSBackingStore backing, bool _b) : base(rect, style, backing, _b)
        {   
            return;
        }


        /// <summary>
        /// The base call comes first so the nib outlets are connected before the shared startup
        /// sequence runs against this window.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            AwakeFromNib_mac(this);

            return;
        }


        /// <summary>
        /// Runs the app's startup steps in a fixed order. The main-page setup needs the physical
        /// view assigned first, and event consumption and timers start only after a main page
        /// exists. Window-size restoration comes last.
        /// </summary>
        public static void AwakeFromNib_mac(object theView)
        {

            MyDebug.DPrint(Global.sprintf("AwakeFromNib C."));

            string    indent = "Main: ";

            MyDebug.myConsoleWrite(   Global.sprintf( "{0}  First line of MainWindow()", indent) );


            // first time AwakeFromNib_mac() is called   
            APP.MainStarted = true;

            // Saves the current debug-print enable state so Restore_DebugDPrints can put it back
            // once the page is set up.
            bool test_Enabled = MyDebug.Enable_DebugDPrints();


            Global.Disable_OnPaint = false;

            // Records the thread running AwakeFromNib as the app's main thread and raises its
            // priority; other code reads APP.myMainThread.
            APP.myMainThread = Thread.CurrentThread;

            MyDebug.DPrint(Global.sprintf("AwakeFromNib E.1"));
            APP.myMainThread.Priority = ThreadPriority.Highest;

            MyDebug.DPrint(Global.sprintf("AwakeFromNib E.2"));

            // An exception from setIcon is dumped and swallowed, so a failure here does not stop
            // startup.
            try
            {
                MyDebug.DPrint(Global.sprintf("AwakeFromNib E.3"));

                setIcon( "Startup: " , true);

                MyDebug.DPrint( Global.sprintf( "AwakeFromNib E.4") );

            }
            catch (Exception ex)
            {
                Global.DumpException(ex); // in 'catch'
            }

 
            MyDebug.DPrint(Global.sprintf("AwakeFromNib E."));


            // MyWidth and MyHeight come from the MyMainWindow base and are logged here before any
            // resize logic runs.
            MyDebug.myConsoleWrite(  Global.sprintf( "{0}  _myMainWindow  w:h {1}:{2}", indent, MyWidth, MyHeight));

            // Device Dependent Build
            APP.GetDeviceAndBuildData();

            // This is the single physical view for all pages (the content view the caller passes, if
            // any). It is assigned before CreateNewPage and SetMainPage run.
            EqE_App.MyView_Stk_Page.__THE_ONLY_PHYS_VIEW__ = theView as MyPhysicalView ?? new MyPhysicalView(indent, "TopPhys", new MyRectangle(),
                eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);  

            // Creates page 0, which the next call makes the main page; the second argument to
            // SetMainPage is passed as 1.
            APP.CreateNewPage();

            MyDebug.DPrint(Global.sprintf("MainWindow() here"));
            APP.SetMainPage(APP.GetPage(0), 1);

            MyDebug.Restore_DebugDPrints( "",  test_Enabled);

            MyDebug.myConsoleWrite(  Global.sprintf(  "{0}MyToDoSemaphore.doConsumeEvents", indent));
            // Starts consuming queued to-do events. Work queued earlier through APP.addMyToDo is
            // handled from this point on.
            MyToDoSemaphore.doConsumeEvents(indent);

            // Starts the app timers only after the page and event consumer exist, so timer work
            // has a page to act on.
            APP.InitTimerAsync(indent);


            MyDebug.DPrint(Global.sprintf( "{0}timers started,   _myMainWindow w:h {1}:{2}", indent, MyWidth, MyHeight));


            RestoreMainWindowSize(indent);

            return;
        }


        /// <summary>
        /// Static switch shared by getKeys_eToDo and myKeyDown; while false, their keystroke
        /// diagnostics are skipped.
        /// </summary>
        private static bool Debug_KeyStrokes = false;


        /// <summary>
        /// Writes a "maximized A" debug line when raised; it has no other effect.
        /// </summary>
        private void MainWindow_MaximumSizeChanged(object sender, EventArgs e)
        {
            string indent = MyDebug.GetIndent();
            MyDebug.DPrint(Global.sprintf("{0}   maximized A", indent));
        }


        /// <summary>
        /// Writes a "maximized B" debug line when raised; it has no other effect.
        /// </summary>
        private void MainWindow_MaximizedBoundsChanged(object sender, EventArgs e)
        {
            string indent = MyDebug.GetIndent();
            MyDebug.DPrint(Global.sprintf("{0}   maximized B", indent));
        }


        private void MainWindow_LostFocus(object sender, EventArgs e)
        {
            string indent = MyDebug.GetIndent();

            return;
        }


        private void MainWindow_GotFocus(object sender, EventArgs e)
        {
            string indent = MyDebug.GetIndent();

            return;
        }


        /// <summary>
        /// Returns without changing the cursor; SetWaitCursor_Off matches it.
        /// </summary>
        public static void SetWaitCursor_On(  string indent)
        {
            return;
        }



        public static void SetWaitCursor_Off(  string indent)
        {
            return;
        }




        /// <summary>
        /// Asks MyCntx for the saved window location and size through out parameters and keeps the
        /// result in the ok local.
        /// </summary>
        public static  void RestoreMainWindowSize(string indent)
        {
            MyPoint  p;
            MySize  sz;

            bool ok = MyCntx.get_SavedSizeLoc(indent, out p, out sz);

            return;
        }


        /// <summary>
        /// Shared across calls: true until Resize_MainWindow first finds a size change, after which
        /// later size changes resize the form stack instead of queuing startup work.
        /// </summary>
        public static bool firstTime = true;


        /// <summary>
        /// Returns true only for a size change after the first one. Example: the first call with
        /// UserSpace_VS._fixed_Size null stores the size, queues startup work and returns false. A
        /// second call with the same size logs "Resize not required" and returns false. A later
        /// call with a new size resizes the current stack, refreshes the top form and returns true.
        /// </summary>
        public static bool Resize_MainWindow(string indent)
        {
            bool firstTimeSz = false;

            // resize the Main MyForms to a fixed size

            MySize myWindowSz = new MySize( MyMainWindow.MyWidth, MyMainWindow.MyHeight);

            // The top-level view's fixed size follows the window on every call, even when the
            // user-space check below finds nothing to do.
            EqE_App.APP.TopLevel_VS._fixed_Size = myWindowSz;

            // The top form takes the window's width and height only if one exists; a null result
            // skips the step.
            MyForms.MyFormType mft = MyForms.getTopInstance(indent);
            if(mft != null)
            {
                mft.set_W(myWindowSz.Width); 
                mft.set_H(myWindowSz.Height);
            }

            // Two separate MySize objects with the same window dimensions: one for the pages' user
            // space and one for the top-level view.
            MySize user_size = new MySize( MyMainWindow.MyWidth, MyMainWindow.MyHeight);
            MySize mainWin_size = new MySize( MyMainWindow.MyWidth, MyMainWindow.MyHeight);

            // A null stored size counts as a change, so the first call always enters this branch.
            // Otherwise the Equals comparison with the stored size decides whether any resize work
            // happens.
            if (EqE_App.APP.UserSpace_VS._fixed_Size == null || !EqE_App.APP.UserSpace_VS._fixed_Size.Equals(user_size))
            {
                MyDebug.DPrint_eyeCatcher( Global.sprintf("{0}  call UserSpace_VS.myResize  size: {1}", indent, user_size.ToString()), "Resize_MainWindow");

                EqE_App.APP.UserSpace_VS._fixed_Size = user_size;
                EqE_App.APP.UserSpace_VS.setMySize_MinChk(indent, user_size);     // the pages' space takes the window's size
                EqE_App.APP.TopLevel_VS._fixed_Size = mainWin_size;

                MyDebug.DPrint(Global.sprintf("{0}  MyForms.Form_CurrentStack: {1}", indent, EqE_App.MyForms.get_CurrentStack()));

                // The startup items are queued in order: a delay, the splash screen, then building
                // the forms. They run later, once the to-do consumer processes them. When
                // APP.isDrd is true, nothing is queued.
                if(firstTime)
                {
                    // APP initialization
                    if (!EqE_App.APP.isDrd)
                    {
                        // windows initialzation,  delay to allow windows initialization
                        APP.addDoNothingDelay(indent);

                        EqE_App.APP.addMyToDo(indent, EqE_App.APP.eToDo.eDoSplashScreen);

                        EqE_App.APP.addMyToDo(indent, EqE_App.APP.eToDo.eBuildForms);
                    }
                    // Stays false on the first pass, so callers can tell the startup pass apart
                    // from a real resize.
                    firstTimeSz = false;

                }
                else
                {
                    // On later size changes, the existing form stack is resized to the new user
                    // size and the top form, if any, redraws itself.
                    EqE_App.MyForms.resize_CurrentStack(indent, user_size);
                    EqE_App.MyForms.getTopInstance(indent)?.refreshMe(indent);
                    firstTimeSz = true;
                }
                // Cleared whenever a size change is handled, so the startup items are queued at
                // most once.
                firstTime = false;

            }
            else
            {
                MyDebug.DPrint_whereFrom(Global.sprintf("{0}Resize not required: {1}", indent, user_size.ToString()));
            }

            return firstTimeSz;
        }






        /// <summary>
        /// Does nothing when no project is open. Otherwise the project is sized first and then its
        /// fixed minimum is set from that size. The keyboard is switched off before the sections
        /// are laid out again, with debug output turned off for that step.
        /// </summary>
        public static void Resize_Project(string indent, MySize sz)
        {
            if(EqE_App.APP.OpenProject != null)
            {
                MyDebug.DPrint_whereFrom( Global.sprintf("{0}    new size:  {1}", indent, sz.ToString()));
                EqE_App.APP.OpenProject.setMySize_MinChk(indent, sz);
                EqE_App.APP.OpenProject.Set_fixed_MinSize(indent);
                EqE_App.APP.Keyboard_Off(indent);
                EqE_App.APP.OpenProject.ResizeSections(eDebug.Turn_Off);
            }

            
            return;
        }



        /// <summary>
        /// Maps a key code to a character. The modifier is tested against three literal bit masks:
        /// containing all bits of either of the first two sets shifted, and containing the third
        /// toggles it. Example: key 18 gives '1' unshifted and '!' shifted. Keypad codes 82 to 92
        /// and the keypad operators ignore shifted. Any unmapped code returns 0xFF, which callers
        /// treat as a value above 127.
        /// </summary>
        private static char ToAscii(int key, int modifier)
        {
            bool shifted = false;
            if (((modifier & 131076) == 131076) || ((modifier & 131074) == 131074))
            {
                shifted = true;
            }

            if ((modifier & 262148) == 262148)
            {
                shifted = !shifted;
            }

            switch (key)
            {
                case 0: { if (!shifted) return ('a'); return ('A'); }
                case 11: { if (!shifted) return ('b'); return ('B'); }
                case 8: { if (!shifted) return ('c'); return ('C'); }
                case 2: { if (!shifted) return ('d'); return ('D'); }
                case 14: { if (!shifted) return ('e'); return ('E'); }
                case 3: { if (!shifted) return ('f'); return ('F'); }
                case 5: { if (!shifted) return ('g'); return ('G'); }
                case 4: { if (!shifted) return ('h'); return ('H'); }
                case 34: { if (!shifted) return ('i'); return ('I'); }
                case 38: { if (!shifted) return ('j'); return ('J'); }
                case 40: { if (!shifted) return ('k'); return ('K'); }
                case 37: { if (!shifted) return ('l'); return ('L'); }
                case 46: { if (!shifted) return ('m'); return ('M'); }
                case 45: { if (!shifted) return ('n'); return ('N'); }
                case 31: { if (!shifted) return ('o'); return ('O'); }
                case 35: { if (!shifted) return ('p'); return ('P'); }
                case 12: { if (!shifted) return ('q'); return ('Q'); }
                case 15: { if (!shifted) return ('r'); return ('R'); }
                case 1: { if (!shifted) return ('s'); return ('S'); }
                case 17: { if (!shifted) return ('t'); return ('T'); }
                case 32: { if (!shifted) return ('u'); return ('U'); }
                case 9: { if (!shifted) return ('v'); return ('V'); }
                case 13: { if (!shifted) return ('w'); return ('W'); }
                case 7: { if (!shifted) return ('x'); return ('X'); }
                case 16: { if (!shifted) return ('y'); return ('Y'); }
                case 6: { if (!shifted) return ('z'); return ('Z'); }

                case 50: { if (!shifted) return ('`'); return ('~'); }

                case 18: { if (!shifted) return ('1'); return ('!'); }
                case 19: { if (!shifted) return ('2'); return ('@'); }
                case 20: { if (!shifted) return ('3'); return ('#'); }
                case 21: { if (!shifted) return ('4'); return ('$'); }
                case 22: { if (!shifted) return ('6'); return ('^'); }
                case 23: { if (!shifted) return ('5'); return ('%'); }
                case 26: { if (!shifted) return ('7'); return ('&'); }
                case 28: { if (!shifted) return ('8'); return ('*'); }
                case 25: { if (!shifted) return ('9'); return ('('); }
                case 29: { if (!shifted) return ('0'); return (')'); }
                case 27: { if (!shifted) return ('-'); return ('_'); }
                case 24: { if (!shifted) return ('='); return ('+'); }

                case 33: { if (!shifted) return ('['); return ('{'); }
                case 30: { if (!shifted) return (']'); return ('}'); }

                case 42: { if (!shifted) return ('\\'); return ('|'); }

                case 41: { if (!shifted) return (';'); return (':'); }
                case 39: { if (!shifted) return ('\''); return ('"'); }

                case 43: { if (!shifted) return (','); return ('<'); }

                case 47: { if (!shifted) return ('.'); return ('>'); }
                case 44: { if (!shifted) return ('/'); return ('?'); }

                case 82: {  return ('0'); }
                case 83: {  return ('1'); }
                case 84: {  return ('2'); }
                case 85: {  return ('3'); }
                case 86: {  return ('4'); }
                case 87: {  return ('5'); }
                case 88: {  return ('6'); }
                case 89: {  return ('7'); }
                case 91: {  return ('8'); }
                case 92: {  return ('9'); }

                case 65: { return ('.'); }
                case 69: { return ('+'); }
                case 78: { return ('-'); }
                case 75: { return ('/'); }
                case 67: { return ('*'); }

                default: break;
            }

            return ((char)0xFF);
        }



        /// <summary>
        /// Classifies a key press into an APP.eToDo action. _char is set only when the result stays
        /// eButton_Char. Keys with no explicit case, or whose case needs a modifier that is absent,
        /// fall through to ToAscii. Example: key 25 with Shift becomes eButton_LeftParen, while key
        /// 25 without Shift stays a character and comes back as '9'.
        /// </summary>
        public static APP.eToDo getKeys_eToDo(NSEvent e, out char _char)
        {
            APP.eToDo todo = APP.eToDo.eButton_Char;
            _char = (char)(0);

            ushort key_char = e.KeyCode;
            string eye_catch = "myKeyUp--" + key_char + "--: ";

            if (Debug_KeyStrokes)
            {
                MyDebug.DPrint(Global.sprintf("{0}", eye_catch));
            }

            // The raw modifier flags are also passed to ToAscii below, which does its own shift
            // test on them.
            NSEventModifierMask modifier = e.ModifierFlags;

            bool shift = false;
            bool cmd = false;
            bool cntrl = false;

            if ((modifier & NSEventModifierMask.ShiftKeyMask) == NSEventModifierMask.ShiftKeyMask)
            {
                shift = true;
            }

            if ((modifier & NSEventModifierMask.ControlKeyMask) == NSEventModifierMask.ControlKeyMask)
            {
                cntrl = true;
            }

            if ((modifier & NSEventModifierMask.CommandKeyMask) == NSEventModifierMask.CommandKeyMask)
            {
                cmd = true;
            }

            // From here on Control counts as Command, so Control+C and Command+C both become
            // eButton_Ctrl_C.
            cmd = cmd | cntrl;

            switch (key_char)
            {
                case 56:    // 0x38:
                case 60:    // 0x3c:
                    todo = APP.eToDo.eButton_ShiftDown;
                    break;

                // These modifier key codes are all reported as eButton_CtrlDown.
                case 55:    // command
                case 58:    // option/alt
                case 59:    // control
                case 61:    // option/alt
                case 62:    // control
                    MyDebug.DPrint(Global.sprintf("{0} ignore these and we likely don't even get them", key_char));
                    todo = APP.eToDo.eButton_CtrlDown;
                    break;

                case 48:    // 0x30: // Tab
                    todo = APP.eToDo.eButton_Tab;
                    break;

                case 49:    // 0x31: // spacebar
                    todo = APP.eToDo.eButton_Space;
                    break;


                case 117:   // 0x75:    Delete
                    todo = APP.eToDo.eButton_Delete;
                    break;
                case 51:    // 0x33:// backspace
                    if(shift)
                        todo = APP.eToDo.eButton_Shift_Delete;
                    else
                        todo = APP.eToDo.eButton_BackSpace;
                    break;
                // Return sets eButton_Enter only with Shift. Plain Return stays a character, and
                // ToAscii returns 0xFF for it, so myKeyDown drops it; KeyUp queues Enter on
                // release instead.
                case  36:    //   0x24:    //  Return  'Enter'
                    if (shift)
                        todo = APP.eToDo.eButton_Enter;      // used
                    break;
                case  53:    // 0x35:   Escape
                    todo = APP.eToDo.eButton_Escape;
                    break;


                // Shift takes priority over Command, so Shift+Command+Up yields
                // eButton_Up_Shifted.
                case 126:   // 0x7e:    Arrow -- Up
                    if (shift)
                        todo = APP.eToDo.eButton_Up_Shifted;
                    else if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_ArrowUp;
                    else
                        todo = APP.eToDo.eButton_Up;
                    break;
                case 125:   // 0x7d:    Arrow -- Down
                    if (shift)
                        todo = APP.eToDo.eButton_Down_Shifted;
                    else if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_ArrowDown;
                    else
                        todo = APP.eToDo.eButton_Down;
                    break;
                case 123:   // 0x7b:    Arrow -- Left
                    if (shift)
                        todo = APP.eToDo.eButton_Left_Shifted;
                    else
                        todo = APP.eToDo.eButton_Left;
                    break;
                case 124:   // 0x7c:    Arrow -- Right
                    if (shift)
                        todo = APP.eToDo.eButton_Right_Shifted;
                    else
                        todo = APP.eToDo.eButton_Right;
                    break;

                case 0x74:   // 0x74:    Up Page
                    todo = APP.eToDo.eButton_PgUp;
                    break;
                case 0x79:   // 0x79:    Down Page
                    todo = APP.eToDo.eButton_PgDn;
                    break;

                // Without Command or Control, these letter cases keep eButton_Char and ToAscii
                // returns the plain or shifted letter.
                case 0x08:  // CTRL-C (^C)
                    if (cmd)   // only cmd is used, shift is included
                        todo = APP.eToDo.eButton_Ctrl_C;
                    break;
                case 0x28:  // CTRL-K (^K)  used
                    if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_K;
                    break;
                case 0x02:  // CTRL-D (^D)  used
                    if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_D;
                    break;
                case 0x0f:  // CTRL-R (^R)  used
                    if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_R;
                    break;
                case 0x2e:  // CTRL-M (^M)
                    if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_M;
                    break;
                case 0x2d:  // CTRL-N (^N)
                    if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_N;
                    break;
                // Checks both modifiers before Command alone, so Command+Shift+S becomes
                // eButton_Ctrl_Shift_S rather than eButton_Ctrl_S.
                case 0x01:  // CTRL-S (^S) and CTRL-SHIFT-S
                    if(shift && cmd)
                        todo = APP.eToDo.eButton_Ctrl_Shift_S;
                    else if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_S;
                    break;
                case 0x09:  // CTRL-V (^V)  
                    if (cmd)   // only cmd is used, shift is included
                        todo = APP.eToDo.eButton_Ctrl_V;
                    break;
                case 0x07:  // CTRL-X (^X)
                    if (cmd)   // only cmd is used, shift is included
                        todo = APP.eToDo.eButton_Ctrl_X;
                    break;
                case 0x10:  // CTRL-Y (^Y)  used
                    if (cmd)   // only cmd is used, shift is included
                        todo = APP.eToDo.eButton_Ctrl_Y;
                    break;
                case 0x06:  // CTRL-Z (^Z)
                    if (cmd)   // only cmd is used, shift is included
                        todo = APP.eToDo.eButton_Ctrl_Z;
                    break;
                case 0x23:  // CTRL-P (^P)  
                    if (cmd)   // only cmd is used, shift is included
                        todo = APP.eToDo.eButton_Ctrl_P;
                    break;




                case 25:  // left-parentheses
                    if (shift)
                        todo = APP.eToDo.eButton_LeftParen;
                    break;
                case 33:  // left-brace / left-bracket
                    if (shift)
                        todo = APP.eToDo.eButton_LeftBrace;
                    else
                        todo = APP.eToDo.eButton_LeftBrack;

                    break;

                case 69: // 0x45:   Ctrl-Plus
                    if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_Plus;
                    break;

                // Command wins over Shift on the keypad minus key; with neither, it falls through
                // to ToAscii, which returns '-' and is then turned into eButton_Minus below.
                case 78: // 0x4e:   Ctrl-Minus (keypad)
                    if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_Minus;
                    else if (shift)
                        todo = APP.eToDo.eButton_Underscore;
                    break;

                // Both codes become eButton_Slash whether or not Shift is held, so the shifted
                // character of the main slash key is never produced here.
                case 0x2c: // solid  get the shifted value
                case 0x4b: // solid  get the shifted value
                    todo = APP.eToDo.eButton_Slash;
                    break;

                case 22:
                    if (shift)
                        todo = APP.eToDo.eButton_Caret;
                    break;

                // Shift wins over Command here, the reverse of the keypad minus order above.
                // Unmodified, the key reaches ToAscii as '-'.
                case 27:  // Minus ---    Underscore  && Ctrl Minus - zoom Out
                    if (shift)
                        todo = APP.eToDo.eButton_Underscore;
                    else if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_Minus;

                    break;

                case 24: // 0x18:   Plus
                    if (cmd)
                        todo = APP.eToDo.eButton_Ctrl_Plus;
                    break;
                default:
                    break;
            }

            // Only unclassified keys get a character. A '-' from either minus key is turned into
            // the eButton_Minus action, and _char is reset to 0.
            if (todo == APP.eToDo.eButton_Char)
            {
                _char = ToAscii(key_char, (int)modifier);

                if (_char == '-')
                {
                    _char = (char)(0);
                    todo = APP.eToDo.eButton_Minus;
                }

            }

            if ( Debug_KeyStrokes )
            {
                if (cmd)
                {
                    MyDebug.DPrint_Output(Global.sprintf("{0}{1} {2:x} key: {3}  command is set ", eye_catch, todo.ToString(), e.ModifierFlags, key_char));
                }
                else
                {
                    MyDebug.DPrint_Output(Global.sprintf("{0}{1} {2:x} key: {3}  char: '{4}'  shift: {5}   cmd: {6}   Ctrl: {7} ", eye_catch, todo.ToString(), e.ModifierFlags, key_char, _char, shift, cmd, cntrl));
                }
            }

            return todo;
        }



        /// <summary>
        /// Handles the press side of keys. Enter is left to KeyUp, and non-character actions, or a
        /// zero char, are queued with APP.addMyToDo. Printable characters go to APP.myKeyPress
        /// together with the Shift state. Example: key 0 with Shift gives 'A', which is passed on
        /// with shift set to true.
        /// </summary>
        static void myKeyDown(NSEvent e)
        {

            ushort key_char = e.KeyCode;
            string eye_catch = "myKeyUp--" + key_char + "--: ";

            if (Debug_KeyStrokes)
            {
                MyDebug.DPrint(Global.sprintf("{0}", eye_catch));
            }

            NSEventModifierMask modifier = e.ModifierFlags;

            if (Debug_KeyStrokes)
            {
                MyDebug.DPrint_Output(Global.sprintf("{0}  key: {1}  Modifier: {2:x}", eye_catch, key_char, modifier));
            }


            char chr;
            // getKeys_eToDo does the classification; the rest of this method only routes its
            // result.
            APP.eToDo tdt = getKeys_eToDo(e, out chr);

            if (Debug_KeyStrokes)
            {
                MyDebug.DPrint(Global.sprintf("{0}  todo: {1}   _char: '{2}'  ", eye_catch, tdt.ToString(), chr));
            }

            // Returning here prevents Enter from being queued twice, since KeyUp already queues it
            // on release.
            if (tdt == APP.eToDo.eButton_Enter)
            {
                return;
            }

            if( tdt == APP.eToDo.eButton_None )
            {
                return; 
            }

            if ((tdt != APP.eToDo.eButton_Char) || chr == 0)
            {
                // don't handle the key downs of all the 'special' keys
                APP.addMyToDo(eye_catch, tdt);
                return;
            }

            // the key down of normal text characters
            char chr2 = ToAscii(key_char, (int)modifier);
            if (chr2 > 127)
            {
                // drop this one
                return;
            }


            if(Debug_KeyStrokes)
            {
                MyDebug.DPrint(Global.sprintf("{0}  call myKeyUp: {1}", eye_catch, chr2));
            }

            // The Shift state is read straight from the modifier bits, separately from ToAscii's
            // own shifted test.
            bool chr_shift = (((long)modifier & (long)NSEventModifierMask.ShiftKeyMask) != 0);
            APP.myKeyPress(eye_catch, chr2, chr_shift);

            return;
        }

    }
}
